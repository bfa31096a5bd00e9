/*
 * Event data carrying a node and the TreeViewAction that raised the event; both are set only
 * through the constructor.
 */
using System;
using System.Windows.Forms;

namespace MyControls.TableTreeView
{
	public class TableTreeViewEventArgs : EventArgs
	{
		private TableTreeNode node;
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

		public TableTreeViewEventArgs(TableTreeNode node, TreeViewAction action)
		{
			this.Node = node;
			this.Action = action;
		}
	}
}
