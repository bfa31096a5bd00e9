using System.Linq.Expressions;

namespace McSpec.ViewModels
{
    /// <summary>
    /// Represents an autocomplete item for specification.
    /// </summary>
    public class AutoCompleteItem_ViewModel : Pelvira.Wpf.ViewModels.ViewModelBase
    {
        #region Private fields
        private bool m_IsSelected;
        private string m_name;
        #endregion
        public AutoCompleteItem_ViewModel(string strName)
        {
            // Setting it through the property is a no-op at construction, since the field already
            // defaults to false.
            this.IsSelected = false;
            m_name = strName;
        }
        /// <summary>
        /// Gets or sets the value if the item is selected.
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
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set
            {
                if (m_name != value)
                {
                    m_name = value;
                    this.NotifyPropertyChanged(() => this.Name);
                }
            }
        }
        public override string ToString()
        {
            return m_name;
        }

    }
}
