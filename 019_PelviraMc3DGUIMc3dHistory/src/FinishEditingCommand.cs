using System.Collections.Generic;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Wpf.Controls;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	/// <summary>
	/// The command to end editing history item.
	/// </summary>
	/// <remarks>
	/// Implementation details are subject to change without notice.<br/>
	/// All operations with Mc3dHistoryCommands members may be thread-unsafe.<br/>
	/// </remarks>
	public class FinishEditingCommand : MenuCommandBase
	{
		#region Constructor
		private FinishEditingCommand()
		{
			Header = Resources.CommandHeader_FinishEditing;
		}
		#endregion

		#region MenuCommandBase Members
		/// <summary>
		/// Returns <see langword="true"/> if the command is supported for the specified tree item.
		/// </summary>
		/// <param name="item">The <see cref="TreeItemViewModel"/> presenting an item that to check.</param>
		/// <returns>True or false.</returns>
		public override bool SupportedByItem(TreeItemViewModel item)
		{
			// Offered only for sketches currently in edit mode, which is the opposite of
			// EditCommand's test for the same item types.
			if (item is PlanarSketchTreeItemViewModel)
				return ((PlanarSketchTreeItemViewModel)item).SketchIsInEditMode;
			// A sweep path qualifies only when it is a planar sketch in edit mode.
			if (item is SweepPathTreeItemViewModel)
				return ((SweepPathTreeItemViewModel)item).PathIsPlanarSketch && ((SweepPathTreeItemViewModel)item).SketchIsInEditMode;
			if (item is Sketch3dTreeItemViewModel)
				return ((Sketch3dTreeItemViewModel)item).SketchIsInEditMode;
			return base.SupportedByItem(item);
		}

		/// <summary>
		/// Returns <see langword="true"/> if the command is available for the specified tree items.
		/// </summary>
		/// <param name="items">The <see cref="TreeItemViewModel"/> presenting items that to check.</param>
		/// <returns>True or false.</returns>
		protected override bool CanExecuteForItems(IEnumerable<TreeItemViewModel> items)
		{
			// This command decides availability on the whole selection and adds only the check
			// that no command is running.
			return base.CanExecuteForItems(items) && !McObjectManager.IsInCommand;
		}

		/// <summary>
		/// Executes the command for the specified tree items.
		/// </summary>
		/// <param name="items">The <see cref="TreeItemViewModel"/> presenting items that to execute command.</param>
		protected override void ExecuteForItems(IEnumerable<TreeItemViewModel> items)
		{
			// The selected items are not used; one psendedit runs once, however many items are
			// selected.
			McContext.ExecuteCommand("psendedit", false);
		}
		#endregion

		#region Public Members
		/// <summary>
		/// Gets the single instance of the <see cref="FinishEditingCommand"/>.
		/// </summary>
		public static readonly FinishEditingCommand Instance = new FinishEditingCommand();
		#endregion
	}
}
