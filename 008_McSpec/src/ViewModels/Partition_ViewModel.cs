/*
 * Pairs a partition id and name with the icon for that partition type. The icon is chosen once in
 * the constructor: ids 0 through 7 each map to one ImageStore image, and any other id leaves Image
 * null. The object cannot be changed after construction.
 */
using System.Windows;
using System.Windows.Media;

using McSpec.Resources;

namespace McSpec.ViewModels
{
    public class Partition_ViewModel : Pelvira.Wpf.ViewModels.ViewModelBase
    {
        #region private fields
        private ImageSource m_image;
        private int m_PartitionID = -1;
        private string m_strName = string.Empty;
        #endregion
        /// <summary>
        /// Each id matches at most one branch, so the order of the comparisons does not affect the
        /// result; neither argument is checked, and a null name is stored as given.
        /// </summary>
        public Partition_ViewModel(int iPartID, string name)
        {
            m_strName = name;
            m_PartitionID = iPartID;
            // 0 Докум./Уст.ди./Documentation
            if (0 == m_PartitionID)
            {
                m_image = ImageStore.Document_ImageSource;
            }
            // 1 Сборочн./Комплекс./Complex
            else if (1 == m_PartitionID)
            {
                m_image = ImageStore.Complex_ImageSource;
            }
            // 6 Материал./Material
            else if (6 == m_PartitionID)
            {
                m_image = ImageStore.Material_ImageSource;
            }
            // 7 Комплект/Kompleks
            else if (7 == m_PartitionID)
            {
                m_image = ImageStore.Kit_ImageSource;
            }
            // 4 Станд. изд./Standard Product
            else if (4 == m_PartitionID)
            {
                m_image = ImageStore.StandardProduct_ImageSource;
            }
            // 5 Проч. изд./Other product
            else if (5 == m_PartitionID)
            {
                m_image = ImageStore.OtherProduct_ImageSource;
            }
            // 2 Сб.ед.или Комп./Ут.ед.или комп./Assembly unit or CAU
            else if (2 == m_PartitionID)
            {
                m_image = ImageStore.AssemblyUnit_ImageSource;
            }
            // 3 Деталь/Detail
            else if (3 == m_PartitionID)
            {
                m_image = ImageStore.Detail_ImageSource;
            }
        }
        /// <summary>
        /// ID number of current Partition.
        /// </summary>
        public int PartitionID
        {
            get { return m_PartitionID; }
        }
        /// <summary>
        /// Gets the partition's name.
        /// </summary>
        public string Name
        {
            get { return this.m_strName; }
        }
        /// <summary>
        /// Gets the image
        /// </summary>
        public ImageSource Image
        {
            get { return this.m_image; }
        }
    }
}
