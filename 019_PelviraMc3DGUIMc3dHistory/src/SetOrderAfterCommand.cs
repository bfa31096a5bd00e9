/*
 * The part-level version of the two-step reorder. ItemToSet weakly holds the history item to move,
 * and targets must be object items directly under a part. The command checks the move with
 * CanPutAfter(assemblyLevel: false), performs it with PutAfter, and then refreshes the part that
 * contains the moved item.
 */
using System;
using System.Windows;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Runtime;
using Pelvira.Mc3D.GUI.Mc3dHistory;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	public class SetOrderAfterCommand : CmdRequiredMenuCommandBase
	{
		public static readonly SetOrderAfterCommand Instance = new SetOrderAfterCommand();

		/// <summary>
		/// A weak reference, so a stored view model that has been discarded reads back as null and
		/// disables the command.
		/// </summary>
		private readonly WeakReference _itemToSet = new WeakReference(null);

		private SetOrderAfterCommand()
		{ }

		public HistoryItemTreeItemViewModel ItemToSet
		{
			get { return (HistoryItemTreeItemViewModel) _itemToSet.Target; }
			set { _itemToSet.Target = value; }
		}

		public override bool SupportedByItem(TreeItemViewModel item)
		{
			return (item is ObjectTreeItemViewModel) && (item.Parent is PartTreeItemViewModel);
		}


		protected override bool CanExecuteForItem(TreeItemViewModel item)
		{
			if (!SupportedByItem(item)) return false;
			HistoryItemTreeItemViewModel itemToSet = ItemToSet;
			// No stored item means nothing to move, so the command is disabled.
			if (itemToSet == null) return false;
			HistoryItem historyItem = itemToSet.GetObjectOfType<HistoryItem>();
			if (historyItem == null) return false;
			return historyItem.CanPutAfter(((ObjectTreeItemViewModel) item).ObjectId, assemblyLevel: false);
		}

		protected override void ExecuteForItem(TreeItemViewModel item)
		{
			if (!SupportedByItem(item)) return;

			HistoryItemTreeItemViewModel itemToSet = ItemToSet;
			if (itemToSet == null) return;

			HistoryItem historyItem = itemToSet.GetObjectOfType<HistoryItem>();
			if (historyItem == null) return;

			McObjectId itemToBeAfterId = ((ObjectTreeItemViewModel) item).ObjectId;


			// The check and the move run back to back, because the stored item may have become
			// invalid since CanExecuteForItem ran.
			if (historyItem.CanPutAfter(itemToBeAfterId, assemblyLevel: false)
				&& historyItem.PutAfter(itemToBeAfterId, assemblyLevel: false))
			{
				// Only the moved item's parent is refreshed, and only when that parent is a part.
				PartTreeItemViewModel pm = itemToSet.Parent as PartTreeItemViewModel;
				if (pm != null)
				{
					pm.UpdateChildren();
				}
			}
		}
	}
}
