using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Objects;
using Pelvira.Wpf.Controls;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	/// <summary>
	/// The command to edit the 3D object position.
	/// </summary>
	/// <remarks>
	/// Implementation details are subject to change without notice.<br/>
	/// All operations with Mc3dHistoryCommands members may be thread-unsafe.<br/>
	/// </remarks>
	public class EditPositionCommand : CmdRequiredMenuCommandBase
	{
		#region Constructor
		private EditPositionCommand()
		{
			Header = Resources.CommandHeader_EditPosition;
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
			if (item is SolidTreeItemViewModel)
			{
				McObjectId id = ((SolidTreeItemViewModel)item).ObjectId;
				// A parametric solid qualifies only when its HistoryItem has a non-null ParentId;
				// top-level solids, or solids without a HistoryItem, return false.
				if (id.IdentifiesObjectOfTypeID(McParametricObject.TypeID))
				{
					HistoryItem historyItem = id.GetObjectOfType<HistoryItem>();
					if (historyItem != null)
					{
						return !historyItem.DbEntity.ParentId.IsNull;
					}
					return false;
				}
			}

			// Non-parametric solids and all other items defer to the base class.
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

			if (base.CanExecuteForItem(item))
			{
				// Items that are not object items are never available.
				if (item is ObjectTreeItemViewModel)
				{
					ObjectTreeItemViewModel treeItem = (ObjectTreeItemViewModel)item;
					return !treeItem.ObjectIsSuppressed && !InternalTools.IsObjectInEditStateOrDependsOnEditedObject(treeItem.ObjectId);
				}
			}

			return false;
		}

		/// <summary>
		/// Executes the command for the specified tree item.
		/// </summary>
		/// <param name="item">The <see cref="TreeItemViewModel"/> presenting an item that to execute command.</param>
		protected override void ExecuteForItem(TreeItemViewModel item)
		{
			McObjectId objectId = ((ObjectTreeItemViewModel)item).ObjectId;
			McEntity entity = objectId.GetObjectOfType<McEntity>();

			// Point3d.Origin is passed as the point, and the GetLocalPosition flag asks for
			// position editing rather than a full edit.
			if (entity != null)
				entity.OnEdit(Point3d.Origin, McEntity.EditFlags.GetLocalPosition);
		}
		#endregion

		#region Public Members
		/// <summary>
		/// Gets the single instance of the <see cref="EditPositionCommand"/>.
		/// </summary>
		public static readonly EditPositionCommand Instance = new EditPositionCommand();
		#endregion
	}
}
