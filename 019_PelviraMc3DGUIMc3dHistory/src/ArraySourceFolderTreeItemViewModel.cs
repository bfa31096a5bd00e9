/*
 * Rebuilds this folder's children from the source items of the ArrayFeature held by its parent
 * node. Child view models whose ObjectId still appears among the sources are reused, and new ones
 * are created for the rest. After the rebuild, the folder's caption is chosen from the type of its
 * first child.
 */
using System.Collections.Generic;
using System.Linq;
using Pelvira.DatabaseServices;
using Pelvira.Wpf.ViewModels;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class ArraySourceFolderTreeItemViewModel : FolderTreeItemViewModel 
    {
        #region Constructors
        public ArraySourceFolderTreeItemViewModel()
            : base(Resources.ElementsFolderTreeItemName)
        {

        }
        #endregion

        #region Protected methods

        /// <summary>
        /// Does nothing unless Parent is an ArrayFeatureTreeItemViewModel that yields an
        /// ArrayFeature. In that case the existing children stay as they are.
        /// </summary>
        protected override void UpdateChildrenOverride()
        {
            ArrayFeatureTreeItemViewModel featureItem = Parent as ArrayFeatureTreeItemViewModel;

            if (featureItem == null) return;

            ArrayFeature arrayFeature = featureItem.GetObjectOfType<ArrayFeature>();

            if (arrayFeature == null) return;
  
            // The children are copied before they are cleared, so old items can be found by
            // ObjectId and re-added in source order with their state kept.
            List<IItemViewModel> oldChildren = Items.ToList();

            RemoveAllChildren();

            for (int i = 0, count = arrayFeature.SourceItemsCount; i < count; ++i)
            {
                McObjectId objectId = arrayFeature.GetSourceItem(i);

                ObjectTreeItemViewModel item = null;

                foreach (var oldItem in oldChildren)
                {
                    if (oldItem is ObjectTreeItemViewModel && ((ObjectTreeItemViewModel)oldItem).ObjectId == objectId)
                    {
                        item = (ObjectTreeItemViewModel)oldItem;
                        break;
                    }
                }

                if (item != null)
                {
                    // The matched item is taken out of the copy. If the same id appears twice
                    // among the sources, the second occurrence gets a new item rather than the
                    // same instance a second time.
                    oldChildren.Remove(item);
                    if (Add(item))
                    {
                        item.UpdateState();
                    }
                }
                else
                {
                    TreeItemViewModel newItem = null;
                    var child = objectId.GetObjectOfType<HistoryItem>();
                    // A source whose HostSolidID differs from the array's own host solid becomes a
                    // PartTreeItemViewModel. A source that is not a HistoryItem, or that shares
                    // the host solid, goes through DocumentTreeItemViewModel.CreateItem.
                    if( child != null && child.HostSolidID != arrayFeature.HostSolidID )
                    {
                        newItem = new PartTreeItemViewModel(objectId);
                    }
                    else
                    {
                        newItem = DocumentTreeItemViewModel.CreateItem(objectId, false);                        
                    }
                    
                    if (Add(newItem))
                    {
                        newItem.UpdateState();
                    }
                }
            }

            // The caption changes only when there are children, so an empty folder keeps its
            // previous name. Only Items[0] is checked: if the first child is a part item, the
            // folder takes the solids caption even when later children are other kinds.
            if (Items.Count > 0)
            {
                if(Items[0] is PartTreeItemViewModel)
                {
                    Name = Resources.SolidsFolderTreeItemName;
                    return;
                }
                Name = Resources.ElementsFolderTreeItemName;
            }
        }
        #endregion
    }
}
