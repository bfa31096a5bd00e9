/*
 * Hit-test result for the table tree: the node hit, WinForms location flags, a
 * TableTreeViewHitTarget kind and a column index. Every value is fixed by the constructor through
 * private setters.
 */
using System;
using System.Windows.Forms;

namespace MyControls.TableTreeView
{
	public class TableTreeViewHitTestInfo
	{
		private int columnIndex;
		private TableTreeViewHitTarget type;
		private TreeViewHitTestLocations hitLocation;
		private TableTreeNode node;

		public TableTreeViewHitTestInfo(TableTreeNode node, TreeViewHitTestLocations hitLocation, TableTreeViewHitTarget type, int columnIndex)
		{
			this.Node = node;
			this.HitLocation = hitLocation;
			this.Type = type;
			this.ColumnIndex = columnIndex;
		}

		public int ColumnIndex
		{
			get { return columnIndex; }
			private set { columnIndex = value; }
		}

		public TableTreeViewHitTarget Type
		{
			get { return type; }
			private set { type = value; }
		}

		public TreeViewHitTestLocations HitLocation
		{
			get { return hitLocation; }
			private set { hitLocation = value; }
		}

		public TableTreeNode Node
		{
			get { return node; }
			private set { node = value; }
		}
	}
}
