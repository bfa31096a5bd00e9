/*
 * Context-menu command that sets a planar sketch's coordinate system by selecting the sketch and
 * starting the host command "psdefinecs". It is offered only for sketches not in edit mode whose
 * host document is both a layout and a model. It can run only when no other command is active and
 * the sketch is not suppressed.
 */
using System.Windows;
using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class SetSketchCoordSystemCommand : MenuCommandBase
    {
        public static readonly SetSketchCoordSystemCommand Instance = new SetSketchCoordSystemCommand();

        private SetSketchCoordSystemCommand()
        {
            Header = Resources.CommandHeader_SetSketchCS;
        }

        public override bool SupportedByItem(TreeItemViewModel item)
        {
            if (item is PlanarSketchTreeItemViewModel psItem)
            {
                if (psItem.SketchIsInEditMode)
                    return false;

                // The document is looked up from the id's host document; if none is found, the
                // command is not offered.
                McDocument doc = McDocument.GetDocument(psItem.ObjectId.IdHostDoc);
                return doc is not null && doc.IsLayout && doc.IsModel;
            }

            return base.SupportedByItem(item);
        }

        protected override bool CanExecuteForItem(TreeItemViewModel item)
        {
            // Refused while any command is in progress.
            if (McObjectManager.IsInCommand)
                return false;

            if (base.CanExecuteForItem(item))
            {
                var psItem = item as PlanarSketchTreeItemViewModel;
                return psItem is not null && !psItem.ObjectIsSuppressed;
            }

            return false;
        }

        protected override void ExecuteForItem(TreeItemViewModel item)
        {
            if (item is null || !(item is PlanarSketchTreeItemViewModel))
                return;

            McObjectId objectId = (item as PlanarSketchTreeItemViewModel).ObjectId;
            if (!objectId.IsNull)
            {
                // The host command works on the current selection, so the sketch id replaces it
                // first. A null id does nothing.
                McObjectManager.SelectionSet.SetSelection(new McObjectId[] { objectId });
                McContext.ExecuteCommand("psdefinecs");
            }
        }
    }
}
