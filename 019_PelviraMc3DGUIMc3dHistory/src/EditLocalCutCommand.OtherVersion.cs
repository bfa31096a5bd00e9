/*
 * Offers editing of planar sketches that are marked as local cuts. ExecuteForItem reruns
 * CanExecuteForItem and then calls the sketch's OnEdit with the local-cut flag and an unknown
 * point.
 */
namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    using Geometry;
    using DatabaseServices;

    public class EditLocalCutCommand : CmdRequiredMenuCommandBase
    {
        public static readonly EditLocalCutCommand Instance = new EditLocalCutCommand();

        EditLocalCutCommand()
        {
            Header = Resources.CommandHeader_EditLocalCut;
        }

        public override bool SupportedByItem(TreeItemViewModel item)
        {
            if (item is PlanarSketchTreeItemViewModel)
                return ((PlanarSketchTreeItemViewModel)item).SketchIsLocalCut;
            return base.SupportedByItem(item);
        }

        protected override bool CanExecuteForItem(TreeItemViewModel item)
        {
            if (McObjectManager.IsInCommand)
                return false;
            var skItem = item as PlanarSketchTreeItemViewModel;
            if (skItem == null)
                return false;
            // The base check adds the null test and SupportedByItem, so the sketch must also be a
            // local cut.
            return base.CanExecuteForItem(item) && !skItem.ObjectIsSuppressed && !InternalTools.IsObjectInEditStateOrDependsOnEditedObject(skItem.ObjectId);
        }

        protected override void ExecuteForItem(TreeItemViewModel item)
        {
            // The method returns when CanExecuteForItem fails, so the edit below runs only for
            // items it accepts.
            if (!CanExecuteForItem(item))
                return;
            // CanExecuteForItem accepts only planar-sketch items, so this cast succeeds.
            McObjectId planeId = ((PlanarSketchTreeItemViewModel)item).ObjectId;
            var sketch = planeId.GetObjectOfType<PlanarSketch>();
            if (sketch != null)
                sketch.OnEdit(Point3d.Unknown, McEntity.EditFlags.edf_LocalCut);
        }
    }
}
