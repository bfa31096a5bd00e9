/*
 * Event data for custom drawing of one tree row: the drawing surface, the node, its bounds and its
 * TreeNodeStates flags. Every value is set in the constructor, and the private setters keep it
 * fixed after that.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MyControls.TableTreeView
{
	public class DrawTableTreeNodeEventArgs : EventArgs
	{
		private TableTreeNode node;
		private Graphics graphics;
		private Rectangle bounds;
		private TreeNodeStates state;

		public TableTreeNode Node
		{
			get { return node; }
			private set { node = value; }
		}

		public Graphics Graphics
		{
			get { return graphics; }
			private set { graphics = value; }
		}

		public Rectangle Bounds
		{
			get { return bounds; }
			private set { bounds = value; }
		}

		public TreeNodeStates State
		{
			get { return state; }
			private set { state = value; }
		}

		public DrawTableTreeNodeEventArgs(Graphics graphics, TableTreeNode node, Rectangle bounds, TreeNodeStates state)
		{
			this.Node = node;
			this.Graphics = graphics;
			this.Bounds = new Rectangle(bounds.Location, bounds.Size);
			this.State = state;
		}
	}
}
