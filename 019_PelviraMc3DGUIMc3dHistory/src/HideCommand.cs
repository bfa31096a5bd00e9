/*
 * Base for the tree's hide and show commands, plus the hide command itself. Visibility is tracked
 * by a per-entity HideCount custom property alongside the entity's Visibility value. Hiding raises
 * the count and sets Visibility to 0. Showing lowers the count and restores Visibility to 1 only
 * when it reaches 0. SetPartVisibility applies this to a part's history items, and
 * UpdateItemsForObjectId refreshes every tree item bound to the object.
 * HideCommand.ExecuteForItems groups parts, drops history items whose host part is selected, then
 * hides parts and the remaining items.
 */
using System.Collections.Generic;
using System.Linq;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Wpf.Media;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public abstract class HideShowCommandBase : CmdRequiredMenuCommandBase
    {
        public const string HideCountPropertyName = "HideCount";

        protected override bool CanExecuteForItem(TreeItemViewModel item)
        {
            if (base.CanExecuteForItem(item))
            {
                // Sweep paths and welds pass as soon as the base check passes, without the
                // suppression and edit-state checks below.
                if (item is SweepPathTreeItemViewModel || item is Weld3dTreeItemViewModel)
                {
                    return true;
                }

                if (item is ObjectTreeItemViewModel objItem)
                {
                    // Other object items are refused when suppressed, or when the object is being
                    // edited or depends on an edited object. Any other item type gets false.
                    return !objItem.ObjectIsSuppressed && !InternalTools.IsObjectInEditStateOrDependsOnEditedObject(objItem.ObjectId);
                }
            }

            return false;
        }

        /// <summary>
        /// bForced skips the already-visible check when showing; it has no effect when hiding.
        /// </summary>
        protected void SetObjectVisibility(McObjectId objectId, bool visible, bool bForced)
        {
            var entity = objectId.GetObjectOfType<McDbEntity>();
            if (entity is null)
                return;

            McProperties props = entity.CustomProperties; // Same as '((McPropertySource)entity).CustomProperties'.
            if (props is null)
                return;

            // A missing HideCount reads as -1, which the code treats separately from 0.
            int hideCount = (int)props.GetValueEx(HideCountPropertyName, -1);

            if (visible)
            {
                // With no HideCount and no forcing, a history item whose ID differs from its host
                // solid's ID counts as already visible and is left alone.
                if (hideCount == -1 && !bForced)
                {
                    var lastHistoryItem = entity.Cast<HistoryItem>();
                    if (lastHistoryItem is not null && lastHistoryItem.ID != lastHistoryItem.HostSolidID)
                    {
                        // It is already visible.
                        return;
                    }
                }

                // Showing decrements the count but never below 0. Example: HideCount 2 becomes 1
                // and the entity stays hidden; HideCount 1 or -1 becomes 0 and the entity becomes
                // visible.
                hideCount = hideCount > 0 ? hideCount - 1 : 0;
                props[HideCountPropertyName] = hideCount;

                if (hideCount == 0)
                {
                    entity.Visibility = 1.0;
                    entity.Update();

                    UpdateItemsForObjectId(Tree, objectId);
                }
            }
            else
            {
                // An entity that is already invisible without a positive count is treated as
                // hidden once. It ends with count 2 and needs two shows to reappear.
                if (entity.Visibility == 0.0 && hideCount <= 0)
                    hideCount = 1;

                entity.Visibility = 0.0;

                // Example: HideCount 1 becomes 2, and a missing count (-1) on a visible entity
                // becomes 1.
                if (hideCount >= 0)
                    props[HideCountPropertyName] = hideCount + 1;
                else
                    props[HideCountPropertyName] = 1;

                entity.Update();

                UpdateItemsForObjectId(Tree, objectId);
            }
        }

        protected void SetPartVisibility(McObjectId partId, bool visible)
        {
            // Only 3D solid ids are handled. Each history item among the part's contents goes
            // through SetObjectVisibility without forcing.
            if (!partId.IdentifiesObjectOfType<Mc3dSolid>())
                return;

            Mc3dSolid solid = partId.GetObjectOfType<Mc3dSolid>();
            if (solid is null)
                return;

            List<McObjectId> contentIds = solid.GetPartContents(true);
            if (contentIds is null)
                return;

            bool isHoleOrQuilt = false;
            {
                if (solid is Mc3dAlienSolid alienSolid)
                {
                    if (!alienSolid.HostSmFlattenFeature.IsNull)
                        isHoleOrQuilt = true;           // Hole or Quilt.
                }
            }

            bool is3dSketchEditing = Service.GetActiveEditSketch() is not null;

            foreach (var histItemId in contentIds)
            {
                // Skip history items from other parts.
                if (!histItemId.IdentifiesObjectOfType<HistoryItem>())
                    continue;

                if (isHoleOrQuilt && histItemId.IdentifiesObjectOfType<DrawingView>())
                {
                    // Hole or Quilt:
                    // Do not show:
                    // * sketches (DrawingView);
                    continue;
                }

                if (is3dSketchEditing && histItemId.IdentifiesObjectOfType<ProjectionSketchEnt>())
                {
                    // Do not change visibility of projection entities during 3D sketch editing.
                    continue;
                }

                SetObjectVisibility(histItemId, visible, false);
            }
        }

        /// <summary>
        /// Recursion into subdocument items makes every tree item for this object id, at any depth,
        /// call UpdateState. A null document item ends that branch.
        /// </summary>
        protected void UpdateItemsForObjectId(DocumentTreeItemViewModel docItem, McObjectId objectId)
        {
            if (docItem is null)
                return;

            foreach (ObjectTreeItemViewModel objItem in docItem.RecallObjectItems(objectId))
            {
                objItem.UpdateState();
            }

            foreach (DocumentTreeItemViewModel subdocItem in docItem.GetSubdocumentItems())
            {
                UpdateItemsForObjectId(subdocItem, objectId);
            }
        }
    }

    public class HideCommand : HideShowCommandBase
    {
        public static readonly HideCommand Instance = new HideCommand();

        private HideCommand()
        {
            Header = Resources.CommandHeader_Hide;

            // The lamp image is shared with ShowCommand; UpdateImages requests it with false here
            // and true there.
            ImageLibrary = Images.ImageLib;
            LibraryImageId = ImageIndex.CMN_Lamp;
        }

        public override void UpdateImages()
        {
            EnabledImage = ImageLibrary.GetImage(LibraryImageId, false);
        }

        public override bool SupportedByItem(TreeItemViewModel item)
        {
            if (item is SweepPathTreeItemViewModel || item is Weld3dTreeItemViewModel
                || (item is HistoryItemTreeItemViewModel && item is not SolidTreeItemViewModel && item is not FeatureTreeItemViewModel)
                || (item is DocumentTreeItemViewModel docItem && docItem.ObjectIsBlockReference))
            {
                var objItem = (ObjectTreeItemViewModel)item;

                // Offered only for items that are visible now and not always visible. Solid and
                // feature items are excluded among history items.
                return !objItem.ObjectIsVisibleAlways && objItem.ObjectIsVisible;
            }

            return base.SupportedByItem(item);
        }

        protected override void ExecuteForItems(IEnumerable<TreeItemViewModel> items)
        {
            if (items is null)
                return;

            // List of items on which executed command will have effect.
            List<TreeItemViewModel> itemsToAct = new List<TreeItemViewModel>(items.ToList());

            // List of options available for command execution.
            Dictionary<McObjectId, PartTreeItemViewModel> availableParts = new Dictionary<McObjectId, PartTreeItemViewModel>();

            // Settle a list of unique parts.
            for (int i = 0; i < itemsToAct.Count; i++)                              // Use 'for' loop for performance.
            {
                // Parts move out of the item list into a dictionary keyed by object id, so a part
                // selected twice is hidden once. Decrementing i after RemoveAt keeps the next
                // element from being skipped.
                if ((itemsToAct[i] as PartTreeItemViewModel) is PartTreeItemViewModel pItem)
                {
                    itemsToAct.RemoveAt(i--);                                       // Remove part from list of items.

                    if (!availableParts.ContainsKey(pItem.ObjectId))
                        availableParts.Add(pItem.ObjectId, pItem);
                }
            }

            // Remove duplicates of part with history items from items.

            for (int i = 0; i < itemsToAct.Count; i++)
            {
                // Example: selecting a part and a sketch whose HostSolidID is that part drops the
                // sketch item, leaving it to the part's own pass.
                if ((itemsToAct[i] as HistoryItemTreeItemViewModel) is HistoryItemTreeItemViewModel hItem
                    && hItem.GetObjectOfType<HistoryItem>() is HistoryItem item
                    && availableParts.ContainsKey(item.HostSolidID))                // Host part is in the list.
                    itemsToAct.RemoveAt(i--);                                       // Remove history item.
            }

            // Process parts.
            foreach (var pItem in availableParts.Values)
                SetPartVisibility(pItem.ObjectId, false);

            // Process other items.
            foreach (var item in itemsToAct)
            {
                if (item is SweepPathTreeItemViewModel spItem)                      // sweep path is special.
                {
                    // Each geometry id is hidden separately, then the sweep path item itself is
                    // refreshed.
                    foreach (var objectId in spItem.GeometryIds)
                    {
                        SetObjectVisibility(objectId, false, false);
                    }

                    spItem.UpdateState();
                }
                else if (item is ObjectTreeItemViewModel objItem)
                {
                    SetObjectVisibility(objItem.ObjectId, false, false);
                }
            }
        }
    }
}
