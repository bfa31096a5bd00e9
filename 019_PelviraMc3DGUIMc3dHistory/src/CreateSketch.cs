/*
 * Menu command for the history tree that starts the "psadd" command on a plane. It shows only for
 * plane coordinate-system items and is enabled when no command is running and the plane is not
 * suppressed. It finds the plane's object id, makes that plane the only selection, then runs
 * "psadd".
 */
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	///<summary> Построить наброски </summary>
	public class CreateSketch : MenuCommandBase
	{
		private CreateSketch() {
			Header = Resources.CommandHeader_CreateSketch;
		}

		/// <summary>
		/// Single shared instance, since the constructor is private.
		/// </summary>
		public static readonly CreateSketch Instance = new CreateSketch();

		public override bool SupportedByItem(TreeItemViewModel item) {
			// For coordinate-system items, plane status alone decides support and the base check
			// is skipped.
			if (item is CoordSysObjectTreeItemViewModel)
				return ((CoordSysObjectTreeItemViewModel)item).ObjectIsPlane;
			return base.SupportedByItem(item);
		}

		protected override bool CanExecuteForItem(TreeItemViewModel item) {
			// Disabled while another command is active.
			if (McObjectManager.IsInCommand)
				return false;
			if (base.CanExecuteForItem(item)) {
				CoordSysObjectTreeItemViewModel csItem = item as CoordSysObjectTreeItemViewModel;
				return (csItem != null) && !csItem.ObjectIsSuppressed;
			}
			return false;
		}
		protected override void ExecuteForItem(TreeItemViewModel item) {
			if (item == null || !(item is CoordSysObjectTreeItemViewModel))
				return;
			CoordSysObjectTreeItemViewModel csItem = (CoordSysObjectTreeItemViewModel)item;
			if (!csItem.ObjectIsPlane)
				return;
			McObjectId csObjId = McObjectId.Null;
			// Global coordinate-system elements are looked up by element type through the document
			// history, not by ObjectId.
			if (csItem.ObjectIsGcsElement) {
				DocHistory hist = csItem.GetDocumentHistory();
				if (hist == null)
					return;
				CoordSysObject cs = hist.GetGCSElement(csItem.GcsElementType);
				if (cs != null)
					csObjId = cs.ID;
			}
			else {
				csObjId = csItem.ObjectId;
			}
			// Nothing runs if no id was found.
			if (csObjId != McObjectId.Null) {
				// The selection is replaced with just this plane before the command is run.
				McObjectManager.SelectionSet.SetSelection(new McObjectId[] { csObjId });
				McContext.ExecuteCommand("psadd");
			}
		}

	}//CreateSketch
}
