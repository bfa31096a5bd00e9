/*
 * Draws a tree on a scrollable WinForms control and paints it itself, with one row per visible
 * node and one cell per column. RecalculateNodeBounds lays the visible nodes into visibleNodes,
 * with bounds in unscrolled content space below the header. OnPaint and HitTest both read that
 * list and shift it by AutoScrollPosition, so layout must be redone after nodes, columns or size
 * change. In a mouse press, the glyph toggles through Toggle and its cancellable events, the check
 * box flips IsChecked, and anything else selects. The header is painted last at the top and
 * scrolls only sideways.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MyControls.TableTreeView
{
	/// <summary>What a point of the control falls on.</summary>
	public enum TableTreeViewHitTarget { None, Header, Node }

	/// <summary>
	/// Tree whose rows carry one cell per column, under a header of column captions. The first
	/// column holds the indented tree with its expand glyph. Top-level nodes are the children of a
	/// hidden root node.
	/// </summary>
	public class TableTreeView : ScrollableControl
	{
		/// <summary>
		/// Pixels per tree level in the first column. The glyph of a level-2 node starts 2 * 16 + 2
		/// = 34 pixels from the row's left edge.
		/// </summary>
		private const int Indent = 16;
		private readonly TableTreeNode root;
		private readonly List<TableTreeNode> visibleNodes = new List<TableTreeNode>();
		private TableTreeNode selectedNode;

		public List<TableTreeViewColumn> DataColumns { get; private set; }
		public TableTreeViewHeader Header { get; private set; }
		public int ItemHeight { get { return Font.Height + 4; } }
		public bool CheckBoxes { get; set; }
		public TableTreeNodeCollection Nodes { get { return root.Nodes; } }

		public event EventHandler<TableTreeViewCancelEventArgs> BeforeExpand;
		public event EventHandler<TableTreeViewCancelEventArgs> BeforeCollapse;
		public event EventHandler<TableTreeViewEventArgs> AfterExpand;
		public event EventHandler<TableTreeViewEventArgs> AfterCollapse;
		public event EventHandler<TableTreeViewEventArgs> AfterSelect;
		public event EventHandler<DrawTableTreeNodeEventArgs> DrawNode;

		public TableTreeView()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			BackColor = Color.White;
			AutoScroll = true;
			root = new TableTreeNode();
			root.TreeView = this;
			root.IsVisible = true;
			root.IsExpanded = true;
		}

		public TableTreeNode SelectedNode
		{
			get { return selectedNode; }
			set
			{
				// Setting the same node does nothing. A change repaints and raises AfterSelect
				// with TreeViewAction.Unknown, even when the mouse made the selection.
				if (selectedNode == value) return;
				selectedNode = value;
				Invalidate();
				AfterSelect?.Invoke(this, new TableTreeViewEventArgs(value, TreeViewAction.Unknown));
			}
		}

		/// <summary>Adds a column showing the cell at its index; nodes made for this tree get a cell for it.</summary>
		public TableTreeViewColumn AddColumn(string caption, string dataMember, int width)
		{
			if (DataColumns == null) DataColumns = new List<TableTreeViewColumn>();
			// A column's Index is its position in DataColumns and also the index of its cell in
			// each node's CellsValues. The header is rebuilt on every call.
			TableTreeViewColumn col = new TableTreeViewColumn(caption, dataMember, DataColumns.Count, width);
			DataColumns.Add(col);
			Header = new TableTreeViewHeader(DataColumns) { Height = ItemHeight };
			RecalculateNodeBounds();
			return col;
		}

		/// <summary>The visible nodes in display order, one row each.</summary>
		public IList<TableTreeNode> VisibleNodes { get { return visibleNodes.AsReadOnly(); } }

		private int HeaderHeight { get { return Header == null ? 0 : Header.Height; } }

		private IEnumerable<TableTreeViewColumn> Columns
		{
			// With no columns added, one zero-width pseudo-column fills the client width, so the
			// tree still lays out and draws.
			get { return DataColumns ?? new List<TableTreeViewColumn> { new TableTreeViewColumn("", null, 0, 0) }; }
		}

		private int ColumnWidth(TableTreeViewColumn col, int x)
		{
			// Width 0 means fill the rest: the column gets the client width minus its left edge x,
			// never less than zero. With client width 300 and columns of 100 and 0, the second
			// gets 200. A further zero-width column would get 0.
			return col.Width > 0 ? col.Width : Math.Max(ClientSize.Width - x, 0);
		}

		/// <summary>Lays the visible nodes out one row under another below the header.</summary>
		internal void RecalculateNodeBounds()
		{
			if (root == null) return;
			visibleNodes.Clear();
			int width = 0;
			foreach (TableTreeViewColumn col in Columns) width += ColumnWidth(col, width);
			// Rows start below the header. AutoScrollMinSize then spans the total column width and
			// the bottom of the last row, which sizes the scroll bars.
			int y = HeaderHeight;
			AddVisible(root.Nodes, ref y, width);
			AutoScrollMinSize = new Size(width, y);
			Invalidate();
		}

		private void AddVisible(TableTreeNodeCollection nodes, ref int y, int width)
		{
			foreach (TableTreeNode node in nodes)
			{
				// A hidden node is skipped together with its whole subtree, and a collapsed node's
				// children get no rows.
				if (!node.IsVisible) continue;
				node.Bounds = new Rectangle(0, y, width, ItemHeight);
				visibleNodes.Add(node);
				y += ItemHeight;
				if (node.IsExpanded) AddVisible(node.Nodes, ref y, width);
			}
		}

		/// <summary>Expands the node's parents and scrolls its row into view.</summary>
		internal void EnsureVisibleNode(TableTreeNode node)
		{
			for (TableTreeNode p = node.Parent; p != null; p = p.Parent)
				if (!p.IsExpanded) p.Expand();
			RecalculateNodeBounds();
			// AutoScrollPosition reads negative, so top is the height scrolled off. A row above
			// the view is scrolled to sit just under the header, and one below is scrolled until
			// its bottom meets the client bottom. With header 20, row 220–240 and client height
			// 100, the position becomes 140 and the row shows at 80–100.
			int top = -AutoScrollPosition.Y;
			if (node.Bounds.Top - HeaderHeight < top)
				AutoScrollPosition = new Point(-AutoScrollPosition.X, node.Bounds.Top - HeaderHeight);
			else if (node.Bounds.Bottom > top + ClientSize.Height)
				AutoScrollPosition = new Point(-AutoScrollPosition.X, node.Bounds.Bottom - ClientSize.Height);
		}

		private Rectangle GlyphBounds(TableTreeNode node, Rectangle row)
		{
			// A 9×9 box indented by level and centred vertically. HitTest and OnPaint share it, so
			// clicks match the drawing.
			return new Rectangle(row.X + node.Level * Indent + 2, row.Y + (row.Height - 9) / 2, 9, 9);
		}

		/// <summary>Tells what lies at a point in client coordinates: header, node part, column.</summary>
		public TableTreeViewHitTestInfo HitTest(Point pt)
		{
			int x = pt.X - AutoScrollPosition.X, column = -1, left = 0, i = 0;
			foreach (TableTreeViewColumn col in Columns)
			{
				int w = ColumnWidth(col, left);
				if (x >= left && x < left + w) { column = i; break; }
				left += w; i++;
			}
			if (pt.Y < HeaderHeight)
				return new TableTreeViewHitTestInfo(null, TreeViewHitTestLocations.None, TableTreeViewHitTarget.Header, column);
			Point content = new Point(x, pt.Y - AutoScrollPosition.Y);
			TableTreeNode node = visibleNodes.FirstOrDefault(n => n.Bounds.Contains(content));
			if (node == null)
				return new TableTreeViewHitTestInfo(null, TreeViewHitTestLocations.None, TableTreeViewHitTarget.None, column);
			Rectangle glyph = GlyphBounds(node, node.Bounds);
			TreeViewHitTestLocations loc = TreeViewHitTestLocations.Label;
			// In the first column, the glyph plus 2 pixels to its right is PlusMinus, only for
			// nodes with children. The next 14 pixels are the check box when CheckBoxes is set,
			// and anything left of the glyph is Indent. All else, including every other column, is
			// Label.
			if (column == 0 && node.Nodes.Count > 0 && x >= glyph.Left && x < glyph.Right + 2)
				loc = TreeViewHitTestLocations.PlusMinus;
			else if (column == 0 && CheckBoxes && x >= glyph.Right + 2 && x < glyph.Right + 16)
				loc = TreeViewHitTestLocations.StateImage;
			else if (column == 0 && x < glyph.Left)
				loc = TreeViewHitTestLocations.Indent;
			return new TableTreeViewHitTestInfo(node, loc, TableTreeViewHitTarget.Node, column);
		}

		/// <summary>Expands or collapses a node as the user does, asking the Before* handlers first.</summary>
		public void Toggle(TableTreeNode node, TreeViewAction action)
		{
			// The direction comes from the current state. A handler that sets Cancel stops both
			// the change and the After event.
			bool expand = !node.IsExpanded;
			var cancel = new TableTreeViewCancelEventArgs(node, false, action);
			(expand ? BeforeExpand : BeforeCollapse)?.Invoke(this, cancel);
			if (cancel.Cancel) return;
			if (expand) node.Expand(); else node.Collapse();
			(expand ? AfterExpand : AfterCollapse)?.Invoke(this, new TableTreeViewEventArgs(node, action));
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// The mouse button is not checked, so any button acts. A check-box press flips
			// IsChecked without changing the selection.
			Focus();
			TableTreeViewHitTestInfo hit = HitTest(e.Location);
			if (hit.Node == null) return;
			if (hit.HitLocation == TreeViewHitTestLocations.PlusMinus)
				Toggle(hit.Node, TreeViewAction.ByMouse);
			else if (hit.HitLocation == TreeViewHitTestLocations.StateImage)
			{
				hit.Node.IsChecked = !hit.Node.IsChecked;
				Invalidate();
			}
			else
				SelectedNode = hit.Node;
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			TableTreeViewHitTestInfo hit = HitTest(e.Location);
			// Only label presses toggle here; a double click on the glyph is left to the presses
			// handled in OnMouseDown.
			if (hit.Node != null && hit.HitLocation == TreeViewHitTestLocations.Label && hit.Node.Nodes.Count > 0)
				Toggle(hit.Node, TreeViewAction.ByMouse);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			RecalculateNodeBounds();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			Point off = AutoScrollPosition;
			foreach (TableTreeNode node in visibleNodes)
			{
				Rectangle row = node.Bounds;
				row.Offset(off);
				if (!row.IntersectsWith(e.ClipRectangle)) continue;
				bool selected = node.IsSelected;
				Color back = selected ? SystemColors.Highlight : node.IsSearchResult ? ColorOperations.DarkenColor(node.BackColor) : node.BackColor;
				using (Brush b = new SolidBrush(back)) g.FillRectangle(b, row);
				Font font = node.NodeFont ?? Font;
				Color fore = selected ? SystemColors.HighlightText : node.ForeColor;
				int x = row.X, i = 0;
				foreach (TableTreeViewColumn col in Columns)
				{
					// Widths are measured from the row's left edge, as in layout, so painted cells
					// line up with RecalculateNodeBounds and HitTest.
					int w = ColumnWidth(col, x - row.X);
					Rectangle cell = new Rectangle(x, row.Y, w, row.Height);
					if (i == 0)
					{
						Rectangle glyph = GlyphBounds(node, row);
						if (node.Nodes.Count > 0)
						{
							g.DrawRectangle(SystemPens.ControlDark, glyph);
							g.DrawLine(SystemPens.ControlText, glyph.Left + 2, glyph.Top + 4, glyph.Right - 2, glyph.Top + 4);
							if (!node.IsExpanded) g.DrawLine(SystemPens.ControlText, glyph.Left + 4, glyph.Top + 2, glyph.Left + 4, glyph.Bottom - 2);
						}
						int textLeft = glyph.Right + 4;
						if (CheckBoxes)
						{
							ButtonState st = node.CheckState == CheckState.Checked ? ButtonState.Checked : node.CheckState == CheckState.Indeterminate ? ButtonState.Checked | ButtonState.Inactive : ButtonState.Normal;
							ControlPaint.DrawCheckBox(g, textLeft, glyph.Top - 2, 13, 13, st);
							textLeft += 16;
						}
						// In the first column the text starts after the glyph and any check box,
						// so it moves right with the node's level.
						cell = Rectangle.FromLTRB(textLeft, row.Y, x + w, row.Bottom);
					}
					// A node with no cell list for this column draws nothing. Null entries are
					// dropped and the rest are joined with ", ".
					List<string> values = col.Index < node.CellsValues.Count ? node.CellsValues[col.Index] : null;
					if (values != null)
						TextRenderer.DrawText(g, string.Join(", ", values.Where(v => v != null)), font, cell, fore, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
					x += w; i++;
				}
				TreeNodeStates state = (selected ? TreeNodeStates.Selected : 0) | (node.CheckState == CheckState.Checked ? TreeNodeStates.Checked : 0);
				DrawNode?.Invoke(this, new DrawTableTreeNodeEventArgs(g, node, row, state));
			}
			// The header is painted after the rows and covers any row scrolled under it. Its x
			// follows off.X, so the captions stay over their columns.
			if (Header != null)
			{
				Rectangle hr = new Rectangle(0, 0, ClientSize.Width, Header.Height);
				g.FillRectangle(SystemBrushes.Control, hr);
				int x = off.X;
				for (int i = 0; i < Header.DataColumns.Count; i++)
				{
					int w = ColumnWidth(Header.DataColumns[i], x - off.X);
					Rectangle cell = new Rectangle(x, 0, w, Header.Height);
					ControlPaint.DrawBorder3D(g, cell, Border3DStyle.Etched);
					TextRenderer.DrawText(g, Header.CellsValues[i], Font, cell, SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
					x += w;
				}
			}
		}
	}
}
