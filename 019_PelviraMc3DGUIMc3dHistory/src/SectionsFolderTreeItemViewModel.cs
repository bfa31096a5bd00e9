/*
 * Shows the document history's sections as children, in GetSections order, and stays hidden while
 * empty. Each update reuses an earlier SectionTreeItemViewModel with the same ObjectId or creates
 * a new one. Old items that no longer match are dropped.
 */
using System.ComponentModel;
using System.Linq;
using Pelvira.Mc3D.GUI.Mc3dHistory;
using Pelvira.DatabaseServices;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    /// <summary>
    /// Класс для узла-разрезов в дереве истории.
    /// </summary>
    public class SectionsFolderTreeItemViewModel : FolderTreeItemViewModel 
    {
        #region Constructors
        /// <summary>
        /// Конструктор.
        /// </summary>
        public SectionsFolderTreeItemViewModel()
            : base(Resources.SectionsFolderTreeItemName)
        {
            // Starts hidden. Items_PropertyChanged sets IsVisible from the collection's IsEmpty
            // flag.
            IsVisible = false;

            Items.PropertyChanged += Items_PropertyChanged;
        }
        #endregion

        #region Protected methods
        protected override void UpdateChildrenOverride()
        {
            DocHistory documentHistory = GetDocumentHistory();

            // Returning before RemoveAllChildren means that, without a history, the current
            // children are kept unchanged.
            if (documentHistory == null)
            {
                return;
            }

            var oldChildren = Items.ToList();

            RemoveAllChildren();

            foreach (var objectId in documentHistory.GetSections() )
            {
                SectionTreeItemViewModel item = null;

                foreach (var oldItem in oldChildren)
                {
                    if (oldItem is SectionTreeItemViewModel && ((SectionTreeItemViewModel)oldItem).ObjectId == objectId )
                    {
                        item = (SectionTreeItemViewModel)oldItem;
                        break;
                    }
                }

                if (item != null)
                {
                    // Taking the match out of the copy gives a section id listed twice a new item
                    // the second time.
                    oldChildren.Remove(item);
                    if (Add(item))
                    {
                        item.UpdateState();
                    }
                }
                else
                {
                    SectionTreeItemViewModel newItem = new SectionTreeItemViewModel(objectId);

                    // UpdateState runs only when Add accepts the item.
                    if (newItem != null && Add(newItem))
                    {
                        newItem.UpdateState();
                    }
                }
            }
        }
        #endregion

        #region Event handlers
        private void Items_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEmpty")
            {
                IsVisible = !Items.IsEmpty;
            }
        }
        #endregion
    }
}
