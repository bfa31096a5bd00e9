using Pelvira.DatabaseServices;
using Pelvira.Geometry;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	/// <summary>
	/// The command to starts editing of the item.
	/// </summary>
	/// <remarks>
	/// Implementation details are subject to change without notice.<br/>
	/// All operations with Mc3dHistoryCommands members may be thread-unsafe.<br/>
	/// </remarks>
	public class RedefineCommand : CmdRequiredMenuCommandBase
	{
		#region Constructor
		private RedefineCommand()
		{
			Header = Resources.CommandHeader_Redefine;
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
			// Coordinate-system objects qualify unless they are GCS elements.
			if (item is CoordSysObjectTreeItemViewModel)
				return !((CoordSysObjectTreeItemViewModel)item).ObjectIsGcsElement;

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

			// Only coordinate-system items can execute, and only when they are not suppressed and
			// neither being edited nor depending on an edited object.
			CoordSysObjectTreeItemViewModel coordSysItem = item as CoordSysObjectTreeItemViewModel;
			return coordSysItem != null && !coordSysItem.ObjectIsSuppressed && !InternalTools.IsObjectInEditStateOrDependsOnEditedObject(coordSysItem.ObjectId);
		}

		/// <summary>
		/// Executes the command for the specified tree item.
		/// </summary>
		/// <param name="item">The <see cref="TreeItemViewModel"/> presenting an item that to execute command.</param>
		protected override void ExecuteForItem(TreeItemViewModel item)
		{
			// A null item or a non-coordinate-system item is ignored without error.
			if (item == null || (!(item is CoordSysObjectTreeItemViewModel)))
				return;

			// The entity is resolved from the tree item itself; if it is not an McEntity, nothing
			// happens.
			McEntity entity = ((CoordSysObjectTreeItemViewModel)item).GetObjectOfType<McEntity>();
			if (entity != null)
				entity.OnEdit();
		}
		#endregion

		#region Public Members
		/// <summary>
		/// Gets the single instance of the <see cref="RedefineCommand"/>.
		/// </summary>
		public static readonly RedefineCommand Instance = new RedefineCommand();
		#endregion
	}
}
