/*
 * Starts sketch creation on a planar coordinate-system item of the history tree: the plane becomes
 * the sole selection, and the "psadd" command runs. For a global coordinate-system element, the
 * plane object is found through the document history by its element type; otherwise the item's own
 * object id is used.
 */
namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    using DatabaseServices;

    public class CreateSketchCommand : CmdRequiredMenuCommandBase
    {
        public static readonly CreateSketchCommand Instance = new CreateSketchCommand();

        CreateSketchCommand()
        {
            Header = Resources.CommandHeader_CreateSketch;
        }

        /// <summary>
        /// Coordinate-system items qualify only when they are planes; every other kind falls to the
        /// base, which returns false.
        /// </summary>
        public override bool SupportedByItem(TreeItemViewModel item)
        {
            var csItem = item as CoordSysObjectTreeItemViewModel;
            if (csItem != null)
                return csItem.ObjectIsPlane;
            return base.SupportedByItem(item);
        }

        protected override bool CanExecuteForItem(TreeItemViewModel item)
        {
            if (McObjectManager.IsInCommand)
                return false;
            // The item must also be an unsuppressed coordinate-system item.
            if (base.CanExecuteForItem(item))
            {
                var csItem = item as CoordSysObjectTreeItemViewModel;
                return csItem != null && !csItem.ObjectIsSuppressed;
            }
            return false;
        }

        protected override void ExecuteForItem(TreeItemViewModel item)
        {
            if (item == null || !(item is CoordSysObjectTreeItemViewModel))
                return;
            var planeItem = (CoordSysObjectTreeItemViewModel)item;
            if (!planeItem.ObjectIsPlane)
                return;
            var objectToSelectId = McObjectId.Null;
            if (planeItem.ObjectIsGcsElement)
            {
                var history = planeItem.GetDocumentHistory();
                if (history == null)
                    return;
                // When the history has no element of this type, objectToSelectId stays Null and
                // nothing happens.
                var coordSys = history.GetGCSElement(planeItem.GcsElementType);
                if (coordSys != null)
                    objectToSelectId = coordSys.ID;
            }
            else
                objectToSelectId = planeItem.ObjectId;
            // The command runs only after a plane id was found, so "psadd" always starts with that
            // plane selected.
            if (objectToSelectId != McObjectId.Null)
            {
                // select plane
                McObjectManager.SelectionSet.SetSelection(new[] { objectToSelectId });
                AplicationServices.McContext.ExecuteCommand("psadd");
            }
        }
    }
}
