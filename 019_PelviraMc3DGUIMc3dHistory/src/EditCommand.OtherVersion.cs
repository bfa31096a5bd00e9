/*
 * Provides the Edit menu command for history-tree items. Assembly schemes open in their animation
 * manager, and object items call OnEdit on their entity. SupportedByItem decides by item kind
 * where the command appears. CanExecuteForItem adds run-time checks: no command is running, the
 * object's host document is the active sheet, and the object is neither suppressed nor edited or
 * dependent on an edited object.
 */
namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    using AplicationServices;
    using DatabaseServices;
    using Pelvira.Animation3D;

    public class EditCommand : CmdRequiredMenuCommandBase
    {
        public static readonly EditCommand Instance = new EditCommand();

        EditCommand()
        {
            Header = Resources.CommandHeader_Edit;
        }

        /// <summary>
        /// The tests run in order and the first match decides, so a type tested earlier takes
        /// precedence over any later test the item also satisfies.
        /// </summary>
        public override bool SupportedByItem(TreeItemViewModel item)
        {
            if (item is SweepPathTreeItemViewModel)
                return ((SweepPathTreeItemViewModel)item).PathIsPlanarSketch && !((SweepPathTreeItemViewModel)item).SketchIsInEditMode;
            if (item is AssemblySchemeTreeItemViewModel)
                return true;
            if (item is PlanarSketchTreeItemViewModel)
                return !((PlanarSketchTreeItemViewModel)item).SketchIsInEditMode;
            if (item is SolidTreeItemViewModel)
            {
                return !((SolidTreeItemViewModel)item).IsObjectOfType<Mc3dAlienSolid>();
            }
            if (item is BooleanFeatureTreeItemViewModel)
            {
                return false;
            }
            if (item is FeatureTreeItemViewModel)
                return true;
            if (item is PartTreeItemViewModel)
            {
                // A part item is editable only when it refers to an alien solid whose
                // HostSmFlattenFeature is not null; every other part is rejected.
                var alienSolid = ((PartTreeItemViewModel)item).ObjectId.GetObjectOfType<Mc3dAlienSolid>();
                if (alienSolid != null)
                {
                    if (!alienSolid.HostSmFlattenFeature.IsNull)
                    {
                        return true;
                    }
                }
                return false;
            }
            if (item is ConstraintTreeItemViewModel)
                return true;
            return base.SupportedByItem(item);
        }

        protected override bool CanExecuteForItem(TreeItemViewModel item)
        {
            if (McObjectManager.IsInCommand)
                return false;
            // Object items from a document other than the active sheet are rejected before any
            // other check.
            var obji = item as ObjectTreeItemViewModel;
            if (obji != null)
            {
                var currSheetId = McDocumentsManager.ActiveSheetID;
                var hostId = obji.ObjectId.IdHostDoc;
                if (currSheetId != hostId)
                    return false;
            }
            if (base.CanExecuteForItem(item))
            {
                if (item is SweepPathTreeItemViewModel)
                {
                    var path = (SweepPathTreeItemViewModel)item;
                    // A sweep path that is not a planar sketch falls through to the final false.
                    if (path.PathIsPlanarSketch)
                        return !InternalTools.IsObjectInEditStateOrDependsOnEditedObject(path.ObjectId);
                }
                else if (item is AssemblySchemeTreeItemViewModel)
                {
                    // Assembly schemes skip the suppression and edit-state checks.
                    return true;
                }
                else
                {
                    if (obji != null)
                        return !obji.ObjectIsSuppressed && !InternalTools.IsObjectInEditStateOrDependsOnEditedObject(obji.ObjectId);
                }
            }
            return false;
        }

        protected override void ExecuteForItem(TreeItemViewModel item)
        {
            if (item == null)
                return;
            if (item is AssemblySchemeTreeItemViewModel)
            {
                var animationItem = (AssemblySchemeTreeItemViewModel)item;
                PeldeNorManager animationManager = animationItem.GetAnimationManager();
                if (animationManager != null)
                {
                    // A failed edit only writes a debug message; no other state is changed.
                    if (animationManager.Edit(animationItem.AssemblySchemeHandle).IsFailure())
                    {
                        McContext.DebugOutputMessage("Unable to edit assembly scheme \"" + animationItem.Name + "\".", McContext.DebugMessageTypeEnum.Error);
                        return;
                    }
                }
            }
            else if (item is ObjectTreeItemViewModel)
            {
                var itemId = ((ObjectTreeItemViewModel)item).ObjectId;
                // Items whose object is not an entity are ignored.
                var ent = itemId.GetObjectOfType<McEntity>();
                if (ent != null)
                    ent.OnEdit();
            }
        }
    }
}
