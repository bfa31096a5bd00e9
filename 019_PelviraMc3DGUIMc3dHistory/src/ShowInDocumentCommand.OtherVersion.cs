/*
 * Makes the geometry of a selected item visible in the active view of the active sheet. Visible
 * history items, visible sweep paths and block-reference document items qualify, and read-only
 * items are allowed. CanExecuteForItem also requires a visible, unsuppressed virtual object.
 * ExecuteForItem passes one object id, or all of a sweep path's geometry ids, to
 * MakeObjectsVisible.
 */
namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    using System.Collections.Generic;
    using System.Linq;
    using DatabaseServices;

    public class ShowInDocumentCommand : MenuCommandBase
    {
        public static readonly ShowInDocumentCommand Instance = new ShowInDocumentCommand();

        ShowInDocumentCommand()
        {
            CanExecuteIfItemIsReadonly = true;
            Header = Resources.CommandHeader_ShowInDocument;
        }

        public override bool SupportedByItem(TreeItemViewModel item)
        {
            if (item is SweepPathTreeItemViewModel || item is HistoryItemTreeItemViewModel)
                return ((VirtualObjectTreeItemViewModel)item).ObjectIsVisible;
            if (item is DocumentTreeItemViewModel)
                return ((DocumentTreeItemViewModel)item).ObjectIsBlockReference;
            return base.SupportedByItem(item);
        }

        protected override bool CanExecuteForItem(TreeItemViewModel item)
        {
            // Passing the base check is not enough: the item must also be a virtual object that is
            // visible and not suppressed.
            if (base.CanExecuteForItem(item))
            {
                var vobj = item as VirtualObjectTreeItemViewModel;
                return vobj != null && vobj.ObjectIsVisible && !vobj.ObjectIsSuppressed;
            }
            return false;
        }

        protected override void ExecuteForItem(TreeItemViewModel item)
        {
            if (item == null)
                return;
            List<McObjectId> objects = null;
            // History and document items pass their own id, and sweep paths pass every geometry
            // id; other kinds leave objects null, so nothing is shown.
            if (item is HistoryItemTreeItemViewModel || item is DocumentTreeItemViewModel)
            {
                objects = new List<McObjectId> { ((ObjectTreeItemViewModel)item).ObjectId };
            }
            else if (item is SweepPathTreeItemViewModel)
            {
                objects = ((SweepPathTreeItemViewModel)item).GeometryIds.ToList();
            }
            if (objects != null)
            {
                McDocument.ActiveSheet.ActiveView.MakeObjectsVisible(objects);
            }
        }
    }
}
