/*
 * Show command for the history tree, built on the shared hide/show base, offered for items that
 * are hidden and not always visible. ExecuteForItems moves parts into a de-duplicated set and
 * shows their contents. It then shows sweep-path geometry with forcing. Other objects go through
 * ShowObject, which sets Visibility to 1 and resets HideCount to 0 instead of decrementing it. A
 * hidden Gcs element first gets its object from EnsureGcsElement.
 */
using System.Collections.Generic;
using System.Linq;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Wpf.Media;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class ShowCommand : HideShowCommandBase
    {
        public static readonly ShowCommand Instance = new ShowCommand();

        private ShowCommand()
        {
            Header = Resources.CommandHeader_Show;

            ImageLibrary = Images.ImageLib;
            LibraryImageId = ImageIndex.CMN_Lamp;
        }

        public override void UpdateImages()
        {
            // Same lamp image as HideCommand, requested with true.
            EnabledImage = ImageLibrary.GetImage(LibraryImageId, true);
        }

        public override bool SupportedByItem(TreeItemViewModel item)
        {
            if (item is SweepPathTreeItemViewModel || item is Weld3dTreeItemViewModel
                || (item is HistoryItemTreeItemViewModel && item is not SolidTreeItemViewModel && item is not FeatureTreeItemViewModel)
                || (item is DocumentTreeItemViewModel docItem && docItem.ObjectIsBlockReference))
            {
                var objItem = (ObjectTreeItemViewModel)item;

                // Mirror of HideCommand: offered only when the object is not visible now.
                return !objItem.ObjectIsVisibleAlways && !objItem.ObjectIsVisible;
            }

            return base.SupportedByItem(item);
        }

        protected override void ExecuteForItems(IEnumerable<TreeItemViewModel> items)
        {
            if (items is null)
                return;

            List<TreeItemViewModel> itemsToAct = new List<TreeItemViewModel>(items.ToList()); // List of items on which executed command will have effect.
            Dictionary<McObjectId, PartTreeItemViewModel> availableParts = new Dictionary<McObjectId, PartTreeItemViewModel>(); // List of options available for command execution.

            // Settle a list of unique parts.
            for (int i = 0; i < itemsToAct.Count; i++)                              // Use 'for' loop for performance.
            {
                // Unlike HideCommand, history items whose host part is also selected stay in the
                // list and are shown on their own as well.
                if ((itemsToAct[i] as PartTreeItemViewModel) is PartTreeItemViewModel pItem)
                {
                    itemsToAct.RemoveAt(i--);                                       // Remove part from list of items.

                    if (!availableParts.ContainsKey(pItem.ObjectId))
                        availableParts.Add(pItem.ObjectId, pItem);
                }
            }

            // Process parts.
            foreach (var pItem in availableParts.Values)
                SetPartVisibility(pItem.ObjectId, true);

            // Process other items.
            foreach (var item in itemsToAct)
            {
                if(item is SweepPathTreeItemViewModel spItem)                       // sweep path is special.
                {
                    foreach (var objectId in spItem.GeometryIds)
                    {
                        // Forcing skips the already-visible check in SetObjectVisibility, but each
                        // call still lowers HideCount by only one.
                        SetObjectVisibility(objectId, true, true);
                    }

                    spItem.UpdateState();
                }
                else if (item is ObjectTreeItemViewModel objItem)
                {
                    McObjectId objectId = McObjectId.Null;
                    if (objItem is CoordSysObjectTreeItemViewModel coordObjItem)    // Coordinate systems are specific object items...
                    {
                        // A Gcs element with a null id is hidden. EnsureGcsElement supplies an
                        // item with a usable id; if it returns null, objectId stays
                        // McObjectId.Null and is passed on as is.
                        if (coordObjItem.ObjectIsGcsElement && coordObjItem.ObjectId == McObjectId.Null) // Element of GCS is hidden. Show it.
                        {
                            coordObjItem = coordObjItem.EnsureGcsElement();
                            if (coordObjItem is not null)
                                objectId = coordObjItem.ObjectId;
                        }
                        else
                            objectId = coordObjItem.ObjectId;
                    }
                    else
                        objectId = objItem.ObjectId;                                // ...that's why they are handled separately.

                    ShowObject(objectId);                                           // Actual command execution.
                }
            }
        }

        private void ShowObject(McObjectId objectId)
        {
            // Ids that are not database entities are ignored.
            if (!objectId.IdentifiesObjectOfType<McDbEntity>())
                return;

            McDbEntity entity = objectId.GetObjectOfType<McDbEntity>();
            if (entity is not null)
            {
                entity.Visibility = 1.0;
                // Resetting HideCount to 0 means one show undoes any number of hides. Example: an
                // entity hidden three times (count 3) becomes visible here with count 0, where
                // SetObjectVisibility would need three shows.
                entity.CustomProperties[HideCountPropertyName] = 0;
                entity.Update();

                UpdateItemsForObjectId(Tree, objectId);
            }
        }
    }
}
