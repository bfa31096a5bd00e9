using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Objects;
using Pelvira.Wpf.Controls;
using MCADDO = Pelvira.DatabaseServices;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	/// <summary>
	/// The command to edit a 3D object in the current drawing.
	/// </summary>
	public class EditInPlaceCommand : MenuCommandBase
	{
		#region Constructor
		private EditInPlaceCommand()
		{
			Header = Resources.CommandHeader_EditInPlace;

			// The command stays enabled on read-only items.
			CanExecuteIfItemIsReadonly = true;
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
			if (item is DocumentTreeItemViewModel)
			{
				DocumentTreeItemViewModel itemObject = (DocumentTreeItemViewModel)item;
				// Standard parts are excluded first because EditCommand offers its own edit for
				// them, so their block references never show this entry.
				McObjectId stdPartId = itemObject.GetStdPartFirstReflectionId();
				McParametricObject stdPart = stdPartId.GetObjectOfType<McParametricObject>();
				if (stdPart != null && stdPart.IsStdPart)
					return false;
				// Unlike OpenInEditorCommand, Xref block references are not filtered out here.
				return itemObject.ObjectIsBlockReference;
			}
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

			// Disabled while an external editor is active, matching OpenInEditorCommand.
			if (McNativeGate.IsExternalEditorActive())
				return false;

			if (base.CanExecuteForItem(item))
			{
				DocumentTreeItemViewModel treeItem = item as DocumentTreeItemViewModel;
				if (treeItem == null)
					return false;
				// Suppressed items, and items being edited or depending on an edited object, are
				// unavailable.
				return !treeItem.ObjectIsSuppressed && !InternalTools.IsObjectInEditStateOrDependsOnEditedObject(treeItem.ObjectId);
			}
			return false;
		}

		/// <summary>
		/// Executes the command for the specified tree item.
		/// </summary>
		/// <param name="item">The <see cref="TreeItemViewModel"/> presenting an item that to execute command.</param>
		protected override void ExecuteForItem(TreeItemViewModel item)
		{
			if (!CanExecuteForItem(item))
				return;

			// The block reference is passed by its ComplexId, not by its ObjectId.
			Service.InplaceEdit(((DocumentTreeItemViewModel)item).ComplexId);
		}
		#endregion

		#region Public Members
		/// <summary>
		/// Gets the single instance of the <see cref="EditInPlaceCommand"/>.
		/// </summary>
		public static readonly EditInPlaceCommand Instance = new EditInPlaceCommand();
		#endregion
	}
}
