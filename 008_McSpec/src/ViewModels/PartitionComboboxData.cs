using System.Linq.Expressions;

namespace McSpec.ViewModels
{
    /// <summary>
    /// Represents a partition node type.
    /// </summary>
    public class PartitionComboboxData : Pelvira.Wpf.ViewModels.ViewModelBase
    {
        public PartitionComboboxData(int iPartitionID, string displayName)
        {
            m_iPartitionID = iPartitionID;
            m_DisplayName = displayName;
        }

        private string m_DisplayName;
        private int m_iPartitionID = -1;
        private bool m_IsSelected;

        /// <summary>
        /// Gets the ID of this type.
        /// </summary>
        public int PartitionID
        {
            get { return m_iPartitionID; }
        }

        /// <summary>
        /// Gets the displayed name.
        /// </summary>
        public string DisplayName
        {
            get { return m_DisplayName; }
        }

        /// <summary>
        /// Marks that item is selected in combo box.
        /// </summary>
        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            {
                if (m_IsSelected != value)
                {
                    m_IsSelected = value;
                    this.NotifyPropertyChanged(() => this.IsSelected);
                }
            }
        }
    }
}
