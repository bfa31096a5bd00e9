using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Objects;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	/// <summary>
	/// The command to start editing a local cutting sketch.
	/// </summary>
	/// <remarks>
	/// Implementation details are subject to change without notice.<br/>
	/// All operations with Mc3dHistoryCommands members may be thread-unsafe.<br/>
	/// </remarks>
	public class EditLocalCutCommand : CmdRequiredMenuCommandBase
	{
		#region Constructor
		private EditLocalCutCommand()
		{
			Header = Resources.CommandHeader_EditLocalCut;
		}
		#endregion

		#region CmdRequiredMenuCommandBase Members
		/// <summary>
		/// Returns <see langword="true"/> if the command is supported for the specified tree item.
		/// </summary>
		/// <param name="item">The <see cref="TreeItemViewModel"/> presenting an item that to check.</param>
		/// <returns>True or false.</returns>
		public override bool SupportedByItem(TreeItemViewModel item)
		{
			// Only planar sketches flagged as local cuts get this entry; other items defer to the
			// base class.
			if (item is PlanarSketchTreeItemViewModel)
				return ((PlanarSketchTreeItemViewModel)item).SketchIsLocalCut;
			return base.SupportedByItem(item);
		}

		/// <summary>
		/// Returns <see langword="true"/> if the command is available for the specified tree item.
		/// </summary>
		/// <param name="item">The <see cref="TreeItemViewModel"/> presenting an item that to check.</param>
		/// <returns>True or false.</returns>
		protected override bool CanExecuteForItem(TreeItemViewModel item)
		{
			if (McObjectManager.IsInCommand)
				return false;

			// Items that are not planar sketches are never executable, even if the base class
			// supports them.
			var sketch = item as PlanarSketchTreeItemViewModel;
			if (sketch == null)
				return false;

			return base.CanExecuteForItem(item) &&
				   !sketch.ObjectIsSuppressed && !InternalTools.IsObjectInEditStateOrDependsOnEditedObject(sketch.ObjectId);
		}

		/// <summary>
		/// Executes the command for the specified tree item.
		/// </summary>
		/// <param name="item">The <see cref="TreeItemViewModel"/> presenting an item that to execute command.</param>
		protected override void ExecuteForItem(TreeItemViewModel item)
		{
			// Availability is checked again here, so a sketch that became suppressed or entered
			// editing after the menu opened is left alone.
			if (!CanExecuteForItem(item))
				return;

			McObjectId sketchId = ((PlanarSketchTreeItemViewModel)item).ObjectId;
			PlanarSketch sketch = sketchId.GetObjectOfType<PlanarSketch>();
			// Point3d.Unknown supplies no pick point; the EditLocalCut flag selects local-cut
			// editing instead of plain sketch editing.
			if (sketch != null)
				sketch.OnEdit(Point3d.Unknown, McEntity.EditFlags.EditLocalCut);
		}
		#endregion

		#region Public Members
		/// <summary>
		/// Gets the single instance of the <see cref="EditLocalCutCommand"/>.
		/// </summary>
		public static readonly EditLocalCutCommand Instance = new EditLocalCutCommand();
		#endregion
	}
}
