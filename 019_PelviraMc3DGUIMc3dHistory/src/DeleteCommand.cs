using System.Collections.Generic;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Objects;
using Pelvira.Wpf.Controls;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	/// <summary>
	/// The command to delete an historical item.
	/// </summary>
	/// <remarks>
	/// Implementation details are subject to change without notice.<br/>
	/// All operations with Mc3dHistoryCommands members may be thread-unsafe.<br/>
	/// </remarks>
	public class DeleteCommand : CmdRequiredMenuCommandBase
	{
		#region Constructor
		private DeleteCommand()
		{
			Header = Resources.CommandHeader_Delete;

			// This sets only the shortcut text shown beside the header.
			KeyGestureText = "Del";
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
			// Loft sub-items are always deletable; deleting one changes the owning loft instead of
			// erasing an object.
			if (item is LoftGuideRailTreeItemViewModel)
				return true;

			if (item is LoftPathTreeItemViewModel)
				return true;

			if (item is LoftSectionTreeItemViewModel)
				return true;

			if (item is AssemblySchemeTreeItemViewModel)
				return true;

			if (item is ConstraintTreeItemViewModel)
				return true;

			// Every history item is deletable except coordinate-system GCS elements.
			if (item is HistoryItemTreeItemViewModel)
				return !((item is CoordSysObjectTreeItemViewModel) && ((CoordSysObjectTreeItemViewModel)item).ObjectIsGcsElement);
			
			// Among document items, only block references can be deleted.
			if (item is DocumentTreeItemViewModel)
				return ((DocumentTreeItemViewModel)item).ObjectIsBlockReference;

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

			// Items that are not object items skip the edit-state test.
			return base.CanExecuteForItem(item) &&
				   (!(item is ObjectTreeItemViewModel) || !InternalTools.IsObjectInEditStateOrDependsOnEditedObject(((ObjectTreeItemViewModel)item).ObjectId));
		}

		/// <summary>
		/// Executes the command for the specified tree items.
		/// </summary>
		/// <param name="items">The <see cref="TreeItemViewModel"/> presenting items that to execute command.</param>
		protected sealed override void ExecuteForItems(IEnumerable<TreeItemViewModel> items)
		{
			if (items != null)
			{
				// All selected object ids go to SelectLinkedObjectToKeep before anything is
				// erased, so the choice covers the whole selection at once.
				List<McObjectId> toLeave = new List<McObjectId>();
				foreach (TreeItemViewModel item in items)
				{
					if (item is ObjectTreeItemViewModel)
						toLeave.Add(((ObjectTreeItemViewModel)item).ObjectId);
				}
				Service.SelectLinkedObjectToKeep(toLeave);
				// Items are then processed in selection order, not dependency order.
				foreach (TreeItemViewModel item in items)
				{
					ExecuteForItem(item);
				}
			}
		}

		/// <summary>
		/// Executes the command for the specified tree item.
		/// </summary>
		/// <param name="item">The <see cref="TreeItemViewModel"/> presenting an item that to execute command.</param>
		protected override void ExecuteForItem(TreeItemViewModel item)
		{
			if (item is LoftGuideRailTreeItemViewModel)
			{
				LoftGuideRailTreeItemViewModel guideRailItem = (LoftGuideRailTreeItemViewModel)item;
				LoftFeature loftFeature = guideRailItem.GetLoftFeature();
				if (loftFeature != null)
					loftFeature.RemoveGuideRailsParams(guideRailItem.GuideRailIndex);
			}
			else if (item is LoftPathTreeItemViewModel)
			{
				LoftFeature loftFeature = ((LoftPathTreeItemViewModel)item).GetLoftFeature();
				if (loftFeature != null)
					loftFeature.LoftType = LoftType.Regular;
			}
			else if (item is LoftSectionTreeItemViewModel)
			{
				LoftSectionTreeItemViewModel treeItem = (LoftSectionTreeItemViewModel)item;
				LoftFeature loftFeature = treeItem.GetLoftFeature();
				if (loftFeature != null)
					loftFeature.RemoveSection(treeItem.SectionIndex);
			}
			else if (item is AssemblySchemeTreeItemViewModel)
			{
				AssemblySchemeTreeItemViewModel assemblyScheme = (AssemblySchemeTreeItemViewModel)item;
				Animation3D.PeldeNorManager animationManager = assemblyScheme.GetAnimationManager();
				if (animationManager != null && animationManager.Delete(assemblyScheme.AssemblySchemeHandle).IsFailure())
				{
					McContext.DebugOutputMessage("Unable to delete assembly scheme \"" + assemblyScheme.Name + "\".",
						McContext.DebugMessageTypeEnum.Error);
				}
			}
			else if (item is PartTreeItemViewModel)
			{
				// A part is erased through its solid's ID, and nothing happens if it has no
				// Mc3dSolid.
				Mc3dSolid solid = ((PartTreeItemViewModel)item).GetObjectOfType<Mc3dSolid>();
				if (solid != null)
					McObjectManager.Erase(solid.ID);
			}
			else if (item is HistoryItemTreeItemViewModel || item is DocumentTreeItemViewModel || item is ConstraintTreeItemViewModel)
			{
				McObjectManager.Erase(((ObjectTreeItemViewModel)item).ObjectId);
			}
		}
		#endregion

		#region Public Members
		/// <summary>
		/// Gets the single instance of the <see cref="DeleteCommand"/>.
		/// </summary>
		public static readonly DeleteCommand Instance = new DeleteCommand();
		#endregion
	}
}
