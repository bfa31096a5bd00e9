/*
 * Rebuilds the children of a folder under an array feature item so they match the feature's source
 * items, in source-item order. Existing child view models are matched by object id and reused; new
 * ones are created otherwise. After the rebuild the folder's caption switches between the solids
 * and elements captions, depending on whether the first child is a part item.
 */
using Pelvira;
using System.Collections.Generic;
using System.Linq;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    /// <summary>
    /// View model for a folder containing array features source items.
    /// </summary>
    public class ArraySourceFolderTreeItemViewModel : FolderTreeItemViewModel
    {
        public ArraySourceFolderTreeItemViewModel() : base(Resources.ElementsFolderTreeItemName)
        {
        }

        /// <summary>
        /// Nothing changes unless the parent is an array feature item whose ArrayFeature resolves;
        /// in that case the current children are kept as they are.
        /// </summary>
        protected override void UpdateChildrenOverride()
        {
            ArrayFeatureTreeItemViewModel arrayItem = Parent as ArrayFeatureTreeItemViewModel;
            if ( arrayItem == null)
                return;

            ArrayFeature arrayFeature = arrayItem.GetObjectOfType<ArrayFeature>();
            if (arrayFeature == null)
                return;

            // The current children are copied before clearing so matching items can be re-added
            // with their state intact. Any items still in the copy after the loop are not
            // re-added, so they leave the tree.
            List<Wpf.ViewModels.IItemViewModel> items = Items.ToList();
            RemoveAllChildren();

            int count = arrayFeature.SourceItemsCount;
            for (int i=0; i < count; i++)
            {
                McObjectId itemId = arrayFeature.GetSourceItem(i);

                ObjectTreeItemViewModel item = null;
                foreach (var i_item in items)
                {
                    if (i_item is ObjectTreeItemViewModel && ((ObjectTreeItemViewModel)i_item).ObjectId == itemId)
                    {
                        item = (ObjectTreeItemViewModel)i_item;
                        break;
                    }
                }

                if (item != null)
                {
                    // Taking the reused item out of the copy means it can match only once. If the
                    // feature lists the same id twice, the second entry gets a newly created item.
                    items.Remove(item);
                    if (Add(item))
                        item.UpdateState();
                }
                else
                {
                    TreeItemViewModel newItem = null;
                    HistoryItem histItem = itemId.GetObjectOfType<HistoryItem>();
                    // A source item that is a history item of a different host solid than the
                    // array feature is shown as a part. Any other id, including ids that are not
                    // history items, goes through the generic document factory.
                    if (histItem != null && histItem.HostSolidID != arrayFeature.HostSolidID)
                        newItem = new PartTreeItemViewModel(itemId);
                    else
                        newItem = DocumentTreeItemViewModel.CreateItem(itemId, false);

                    if (Add(newItem))
                        newItem.UpdateState();
                }
            }

            // With no children the caption is left as it was.
            if(Items.Count > 0)
            {
                if (Items[0] is PartTreeItemViewModel)
                    Name = Resources.SolidsFolderTreeItemName;
                else
                    Name = Resources.ElementsFolderTreeItemName;
            }
        }
    }
}
