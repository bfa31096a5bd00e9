/*
 * Shows a boolean feature (cut, intersect or join) as a history-tree node whose icon follows the
 * operation and whose children are the bodies being combined. A children refresh keeps the
 * previous child nodes, clears the list, and rebuilds it from the feature's OtherItems. FirstItem
 * goes in front only when it is a block reference. Existing nodes are matched by object ID and
 * reused, and missing ones are created through DocumentTreeItemViewModel.CreateItem. Adding a
 * single object later inserts one node instead of rebuilding the whole list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Pelvira;
using Pelvira.Runtime;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;

using Pelvira.Wpf.ViewModels;


namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class BooleanFeatureTreeItemViewModel : FeatureTreeItemViewModel
    {
        public BooleanFeatureTreeItemViewModel(McObjectId objectId)
            : base(objectId)
        {
        }


        /// <summary>
        /// Returns early when children are not loaded yet, because the full rebuild picks the
        /// object up then. A null from CreateItem adds nothing.
        /// </summary>
        protected override void AddObjectOverride(McObjectId objectId)
        {
            // check
            if (!CanHaveItems || !ChildrenAreLoaded)
                return;

            // create new child
            TreeItemViewModel custom3dItem = DocumentTreeItemViewModel.CreateItem(objectId, true);
            if (custom3dItem == null)
                return;

            // insert it at valid index
            BooleanFeature feature = GetObjectOfType<BooleanFeature>();
            if (feature != null)
            {
                // The new child goes to the same position that its ID has in OtherItems.
                int index = feature.OtherItems.IndexOf(objectId);
                Insert(index, custom3dItem);
            } // if
        } // AddObjectOverride


        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();

            // operation icon
            BooleanFeature feature = GetObjectOfType<BooleanFeature>();

            if (feature == null)
                return;

            // Any other operation value only writes a debug message and keeps the current icon.
            switch (feature.Operation)
            {
                case BoolOperType.Cut:
                    ImageIndex = Mc3dHistory.ImageIndex.TI_Subtraction;
                    break;

                case BoolOperType.Intersect:
                    ImageIndex = Mc3dHistory.ImageIndex.TI_Intersection;
                    break;

                case BoolOperType.Join:
                    ImageIndex = Mc3dHistory.ImageIndex.TI_Union;
                    break;

                default:
                    McContext.DebugOutputMessage("");
                    break;
            }
        } // UpdateStateOverride


        protected override void UpdateChildrenOverride()
        {
            BooleanFeature feature = GetObjectOfType<BooleanFeature>();

            if (feature == null)
                return;

            // remember old children
            List<IItemViewModel> oldItems = Items.ToList();
            // The list is cleared only after the snapshot above, so the old nodes can be reused
            // below.
            RemoveAllChildren();

            List<McObjectId> itemIds = feature.OtherItems;

            // add base item
            if (feature.FirstItem.IdentifiesObjectOfType<McBlockRef>())
                itemIds.Insert(0, feature.FirstItem);

            // Each matched node is removed from oldItems. An ID listed twice therefore gets the
            // old node the first time and a newly created node the second time.
            foreach (McObjectId itemId in itemIds)
            {
                // get old object
                ObjectTreeItemViewModel item = ExtractObjectItemForObjectId(oldItems, itemId);

                // add to list
                if (item != null)
                {
                    if (Add(item))
                        item.UpdateState();
                } // if
                else
                {
                    // create new
                    TreeItemViewModel customItem = 
                        DocumentTreeItemViewModel.CreateItem(itemId, true);
                    if (Add(customItem))
                        customItem.UpdateState();
                } // else    
            } // foreach
        } // UpdateChildrenOverride


        /// <summary>
        /// Finds the first ObjectTreeItemViewModel in items with the given ID, removes it from the
        /// list and returns it. Returns null when none matches.
        /// </summary>
        static ObjectTreeItemViewModel ExtractObjectItemForObjectId(List<IItemViewModel> items, McObjectId objectId)
        {
            ObjectTreeItemViewModel olditem = null;

            foreach (IItemViewModel item in items)
            {
                if (item is ObjectTreeItemViewModel && ((ObjectTreeItemViewModel)item).ObjectId == objectId){
                    olditem = (ObjectTreeItemViewModel) item;
                    break;
                }
            }

            items.Remove(olditem);

            return olditem;
        } // ExtractObjectItemForObjectId
    } // class BooleanFeatureTreeItemViewModel : FeatureTreeItemViewModel
}
