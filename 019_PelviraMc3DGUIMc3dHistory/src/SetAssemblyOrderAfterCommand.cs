/*
 * A two-step reorder at assembly level. First a caller stores the item to move in ItemToSet; the
 * command is then offered on target items at the tree's top level. CanExecuteForItem asks whether
 * the stored item can go after the target, and ExecuteForItem repeats that check, performs the
 * move, and refreshes the moved item's parent on success.
 */
using System;
using System.Windows;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Runtime;
using Pelvira.Geometry;
using Pelvira.Mc3D.GUI.Mc3dHistory;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	public class SetAssemblyOrderAfterCommand : CmdRequiredMenuCommandBase
	{
		public static readonly SetAssemblyOrderAfterCommand Instance = new SetAssemblyOrderAfterCommand();

		/// <summary>
		/// Held weakly, so the singleton does not keep a discarded view model alive; the getter
		/// returns null once that item has been collected.
		/// </summary>
		private readonly WeakReference _itemToSet = new WeakReference(null);

		private SetAssemblyOrderAfterCommand()
		{ }

		public ObjectTreeItemViewModel ItemToSet
		{
			get { return (ObjectTreeItemViewModel) _itemToSet.Target; }
			// Only block-reference document items and history items are stored; any other value
			// clears the selection.
			set { _itemToSet.Target = value is DocumentTreeItemViewModel || value is HistoryItemTreeItemViewModel ? value : null; }
		}

		public override bool SupportedByItem(TreeItemViewModel itemToBeAfter)
		{
			// A null target is allowed and is passed on as McObjectId.Null. Any other target must
			// be an object item directly under the TreeViewModel root.
			return itemToBeAfter == null || (itemToBeAfter is ObjectTreeItemViewModel && itemToBeAfter.Parent is TreeViewModel);
		}


		protected override bool CanExecuteForItem(TreeItemViewModel itemToBeAfter)
		{
			if (!SupportedByItem(itemToBeAfter)) return false;

			McObjectId itemToBeAfterId = itemToBeAfter != null ? ((ObjectTreeItemViewModel) itemToBeAfter).ObjectId : McObjectId.Null;
			ObjectTreeItemViewModel itemToSet = ItemToSet;

			if (itemToSet is DocumentTreeItemViewModel)
			{
				DocumentTreeItemViewModel item = (DocumentTreeItemViewModel) itemToSet;

				// A document item that is not a block reference falls through to false.
				if (item.ObjectIsBlockReference) // itemToSet is BlockReference
				{
					McBlockRef blockRef = item.GetObjectOfType<McBlockRef>();

					if (blockRef != null)
						return blockRef.CanPutAfter(itemToBeAfterId);
				}
			}
			else if (itemToSet is HistoryItemTreeItemViewModel)
			{
				HistoryItem historyItem  = itemToSet.GetObjectOfType<HistoryItem>();

				if (historyItem != null)
					return historyItem.CanPutAfter(itemToBeAfterId, assemblyLevel: true);
			}

			// Also reached when nothing is stored or the stored item has no object of the expected
			// type.
			return false;
		}

		protected override void ExecuteForItem(TreeItemViewModel itemToBeAfter)
		{
			if (!SupportedByItem(itemToBeAfter)) return;

			McObjectId itemToBeAfterId = itemToBeAfter != null ? ((ObjectTreeItemViewModel) itemToBeAfter).ObjectId : McObjectId.Null;

			bool resultOk = false;

			ObjectTreeItemViewModel itemToSet = ItemToSet;

			if (itemToSet is DocumentTreeItemViewModel)
			{
				DocumentTreeItemViewModel item = (DocumentTreeItemViewModel) itemToSet;

				if (item.ObjectIsBlockReference) // itemToSet is BlockReference
				{
					McBlockRef blockRef = item.GetObjectOfType<McBlockRef>();

					// The possibility is checked again right before the move, because the tree may
					// have changed since the menu was enabled.
					if (blockRef != null && blockRef.CanPutAfter(itemToBeAfterId))
					{
						resultOk = blockRef.PutAfter(itemToBeAfterId);
					}
				}
			}
			else if (itemToSet is HistoryItemTreeItemViewModel)
			{
				HistoryItem historyItem  = itemToSet.GetObjectOfType<HistoryItem>();

				if (historyItem != null && historyItem.CanPutAfter(itemToBeAfterId, assemblyLevel: true))
				{
					resultOk = historyItem.PutAfter(itemToBeAfterId, assemblyLevel: true);
				}
			}


			// The children are refreshed only after a successful move, so the tree shows the new
			// order.
			if (resultOk)
			{
				var parent = itemToSet.Parent;
				if (parent != null)
				{
					parent.UpdateChildren();
				}
			}
		}
	}
}
