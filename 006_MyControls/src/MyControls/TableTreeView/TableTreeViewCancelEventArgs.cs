/*
 * Event data naming a node and the tree action on it. Node and Action are fixed by the
 * constructor, while Cancel is a public field a handler can set.
 */
using System;
using System.Windows.Forms;

namespace MyControls.TableTreeView
{
	public class TableTreeViewCancelEventArgs : EventArgs
	{
		private TableTreeNode node;
		public bool Cancel;
		private TreeViewAction action;

		public TableTreeNode Node
		{
			get { return node; }
			private set { node = value; }
		}

		public TreeViewAction Action
		{
			get { return action; }
			private set { action = value; }
		}

		public TableTreeViewCancelEventArgs(TableTreeNode node, bool cancel, TreeViewAction action)
		{
			this.Node = node;
			this.Cancel = cancel;
			this.Action = action;
		}
	}
}
