using System.Windows.Controls;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Objects;
using Pelvira.Wpf.Controls;
using MD = Pelvira.DatabaseServices;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	/// <summary>
	/// The command to edit a 3D object in a separate drawing.
	/// </summary>
	public class OpenInEditorCommand : MenuCommandBase
	{
		#region Constructor
		private OpenInEditorCommand()
		{
			Header = Resources.CommandHeader_OpenInEditor;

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
				// Only block references that are not Xrefs qualify; external references are
				// handled by OpenExternalReferenceCommand.
				return itemObject.ObjectIsBlockReference && !itemObject.ComplexId.IsXref;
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

			// Disabled while an external editor is already active.
			if (McNativeGate.IsExternalEditorActive())
				return false;

			if (base.CanExecuteForItem(item))
			{
				DocumentTreeItemViewModel treeItem = item as DocumentTreeItemViewModel;
				if (treeItem == null)
					return false;
				// Suppressed blocks, and blocks that are being edited or depend on an edited
				// object, cannot be opened.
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

			// The block is identified to the native -3DBEDIT command by the tree item's Name, and
			// ^M submits it.
			McContext.ExecuteCommand("$nativecmd:-3DBEDIT " + item.Name + "^M", false);
		}
		#endregion

		#region Public Members
		/// <summary>
		/// Gets the single instance of the <see cref="OpenInEditorCommand"/>.
		/// </summary>
		public static readonly OpenInEditorCommand Instance = new OpenInEditorCommand();
		#endregion
	}
}
