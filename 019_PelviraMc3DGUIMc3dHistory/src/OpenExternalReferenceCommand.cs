using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Wpf.Controls;
using MCADDO = Pelvira.DatabaseServices;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	/// <summary>
	/// The command to open the referenced document.
	/// </summary>
	public class OpenExternalReferenceCommand : MenuCommandBase
	{
		#region Constructor
		private OpenExternalReferenceCommand()
		{
			Header = Resources.CommandHeader_OpenExRef;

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
			// Only external-reference documents support this command.
			return item is DocumentTreeItemViewModel && ((DocumentTreeItemViewModel)item).ObjectIsExternalReference;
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

			return base.CanExecuteForItem(item);
		}

		/// <summary>
		/// Executes the command for the specified tree item.
		/// </summary>
		/// <param name="item">The <see cref="TreeItemViewModel"/> presenting an item that to execute command.</param>
		protected override void ExecuteForItem(TreeItemViewModel item)
		{
			if (!CanExecuteForItem(item))
				return;

			MCADDO.McDocument extRefDoc = ((DocumentTreeItemViewModel)item).DocumentId.GetObjectOfType<MCADDO.McDocument>();
			if (extRefDoc != null)
			{
				// FILEDIA is turned off so OPEN reads the path from the command line instead of
				// showing a file dialog.
				bool filediaOn = (bool)McNativeGate.GetSystemVariable(SystemVariable.FILEDIA);
				if (filediaOn)
					McNativeGate.SetSystemVariable(SystemVariable.FILEDIA, false);
				// The trailing ^M acts as Enter and submits the path to OPEN.
				McContext.ExecuteCommand("OPEN " + extRefDoc.Path + "^M", false);
				// FILEDIA is switched back on only when it was on before, so a user setting of off
				// is left as found.
				if (filediaOn)
					McContext.ExecuteCommand("FILEDIA 1^M", false);
			}
		}
		#endregion

		#region Public Members
		/// <summary>
		/// Gets the single instance of the <see cref="OpenExternalReferenceCommand"/>.
		/// </summary>
		public static readonly OpenExternalReferenceCommand Instance = new OpenExternalReferenceCommand();
		#endregion
	}
}
