/*
 * Writes the block behind a document tree item to a DWG file by running the native -WBLOCK
 * command. The item's name is used as both the default file name and the block name. The command
 * is offered only when every document level from the item up to the tree root is a block reference
 * that is not an external reference.
 */
using System.IO;
using Pelvira.ApplicationServices;
using Microsoft.Win32;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	public class SaveToFileCommand : CmdRequiredMenuCommandBase
	{
		public static SaveToFileCommand Instance = new SaveToFileCommand();

		SaveToFileCommand()
		{
			Header = Resources.CommandHeader_SaveToFile;
			CanExecuteIfItemIsReadonly = true;
		}

		public override bool SupportedByItem(TreeItemViewModel item)
		{
			if (item is DocumentTreeItemViewModel)
			{
				DocumentTreeItemViewModel doc = item is DocumentTreeItemViewModel
					? (DocumentTreeItemViewModel) item
					: item.Owner;

				// Walks up the owners and rejects the item at the first level that is not a block
				// reference or is an external reference. Reaching null or the TreeViewModel root
				// means every level passed.
				while (doc != null && !(doc is TreeViewModel))
				{
					if (!doc.ObjectIsBlockReference)
						return false;

					if (doc.ObjectIsExternalReference)
						return false;

					doc = doc.Owner;
				}

				return true;
			}
			return false;
		}

		protected override void ExecuteForItem(TreeItemViewModel item)
		{
			SaveFileDialog dlg = new SaveFileDialog
			{
				AddExtension = true,
				DefaultExt = ".dwg",
				Filter = "Drawing (DWG)|*.dwg",
				FilterIndex = 0,
				OverwritePrompt = true,
				ValidateNames = true
			};

			dlg.FileName = item.Name;
			if (dlg.ShowDialog() == true)
			{
				if (File.Exists(dlg.FileName))
				{
					// The user has already confirmed overwriting through OverwritePrompt, so the
					// old file is removed before -WBLOCK writes the new one.
					File.Delete(dlg.FileName);
				}
				string cmd = "$nativecmd:";
				// FILEDIA is switched off so that -WBLOCK takes the file name from the command
				// string instead of opening a dialog. The appended "FILEDIA 1" turns it back on
				// after the command.
				bool useFileDialogForWblock = (bool) McNativeGate.GetSystemVariable(SystemVariable.FILEDIA);
				if (useFileDialogForWblock)
				{
					McNativeGate.SetSystemVariable(SystemVariable.FILEDIA, false);
				}
				// Each ^M ends one prompt answer: first the file path, then the block name.
				cmd += "-WBLOCK "+dlg.FileName+"^M"+ item.Name+"^M";
				if (useFileDialogForWblock)
				{
					cmd += "FILEDIA 1 ";
				}
				McContext.ExecuteCommand(cmd, false);

			}

		}
	}
	
}
