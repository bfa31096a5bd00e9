/*
 * Sets a history item as the end of its part. The item must be a history item directly under a
 * part, and support is decided by calling SetAsLastPartItem(true). Execution is also blocked while
 * McObjectManager reports that a command is running, and executing calls SetAsLastPartItem(false).
 */
using System.Windows;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Runtime;
using Pelvira.Mc3D.GUI;
using Pelvira.Mc3D.GUI.Mc3dHistory;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	public class SetEndOfPartCommand : CmdRequiredMenuCommandBase
	{
		public static readonly SetEndOfPartCommand Instance = new SetEndOfPartCommand();

		private SetEndOfPartCommand()
		{ }

		public override bool SupportedByItem(TreeItemViewModel item)
		{
			if (item != null && item.Parent is PartTreeItemViewModel && item is HistoryItemTreeItemViewModel)
			{
				HistoryItem historyItem = ((HistoryItemTreeItemViewModel) item).GetObjectOfType<HistoryItem>();

				// The result of this call decides whether the menu entry is offered, so opening
				// the menu already calls into the history item.
				return historyItem != null && historyItem.SetAsLastPartItem(true);

			}
			
			return false;
		}

		protected override bool CanExecuteForItem(TreeItemViewModel item)
		{
			return SupportedByItem(item) && !McObjectManager.IsInCommand;
			
		}

		protected override void ExecuteForItem(TreeItemViewModel item)
		{
			HistoryItemTreeItemViewModel itemViewModel = item as HistoryItemTreeItemViewModel;
			if (itemViewModel == null) return;
			HistoryItem historyItem = itemViewModel.GetObjectOfType<HistoryItem>();
			if (historyItem == null) return;
			// The return value is ignored and the tree is not refreshed here.
			historyItem.SetAsLastPartItem(false);
		}
	}
}
