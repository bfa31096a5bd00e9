/*
 * A row of the table tree. It keeps one list of strings per data column, its children in a
 * TableTreeNodeCollection, and expansion, visibility and check flags. Setting Parent passes the
 * parent's tree view down the subtree and works out visibility from the parent. Expanding or
 * collapsing pushes visibility to the children and asks the view to recalculate node bounds. A
 * CheckState change climbs to each checked ancestor in turn to recompute its tri-state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace MyControls.TableTreeView
{
	public class TableTreeNode
	{
		private bool isExpanded;
		private TableTreeNode parent;
		private bool isVisible;
		private TableTreeView treeView;
		/// <summary>
		/// One inner list per column, indexed by the column's Index; a cell may hold several
		/// strings.
		/// </summary>
		public List<List<String>> CellsValues;
		public List<TableTreeViewColumn> DataColumns;

		private TableTreeNodeCollection nodes;

		private bool isChecked = false;
		private CheckState checkState = CheckState.Unchecked;

		public TableTreeNodeCollection Nodes
		{
			get { return nodes; }
			protected set { nodes = value; }
		}

		public bool IsChecked
		{
			get { return isChecked; }
			set
			{
				isChecked = value;
				bool hasUncheckedChild = false;
				// A checked node with any unchecked child becomes Indeterminate; for example, two
				// children with one checked gives Indeterminate. Unchecking always gives
				// Unchecked.
				foreach (TableTreeNode node in Nodes) 
				{
					if (!node.IsChecked)
					{
						hasUncheckedChild = true;
						break;
					}
				}
				if (isChecked) 
				{
					if (hasUncheckedChild) CheckState = CheckState.Indeterminate;
					else CheckState = CheckState.Checked;
				}
				else CheckState = CheckState.Unchecked;
			}
		}

		
		internal CheckState CheckState {
			get { return checkState; }
			private set 
			{ 
				checkState = value;
				// Propagation runs only while the parent is checked. The parent looks at its
				// children's CheckState, so one Indeterminate or Unchecked child makes it
				// Indeterminate. Its own setter then repeats this one level up.
				if (parent!=null && parent.IsChecked)
				{
					bool hasUncheckedChild=false;
					foreach (TableTreeNode node in parent.Nodes)
						if (!(node.CheckState== CheckState.Checked)) 
						{
							hasUncheckedChild = true;
							break;
						}
					if (!hasUncheckedChild) 
					{
						parent.CheckState = CheckState.Checked;
					}
					else parent.CheckState = CheckState.Indeterminate;
				}
			}
		}

		public bool IsSelected
		{
			get
			{
				if (TreeView == null)
					return false;
				else
					if (TreeView.SelectedNode == this)
						return true;
					else
						return false;
			}
		}

		private bool isSearchResult=false;
		public bool IsSearchResult { get { return isSearchResult; } set { isSearchResult = value; } }

		private Color backColor=Color.White;
		public Color BackColor
		{
			get { return backColor; }
			set
			{
				backColor = value;
				if (TreeView != null)
					TreeView.Invalidate();
			}
		}

		private Color foreColor=Color.Black;
		public Color ForeColor
		{
			get { return foreColor; }
			set
			{
				foreColor = value;
				if (TreeView != null)
					TreeView.Invalidate();
			}
		}

		private Font nodeFont =null;
		public Font NodeFont
		{
			get { return nodeFont; }
			set
			{
				nodeFont = value;
				if (TreeView != null)
					TreeView.Invalidate();
			}
		}

		public int Index
		{
			// Needs a parent; the position comes from a linear search of the sibling list.
			get { return parent.Nodes.IndexOf(this); }
		}

		/// <summary>
		/// Возвращает последний видимый узел данной ветки узлов
		/// </summary>
		public static TableTreeNode GetLastVisibleSubNode(TableTreeNode Node)
		{
			// Follows the last child down while nodes are expanded; a collapsed or childless node
			// ends the descent.
			if (!Node.IsExpanded)
				return Node;

			if (Node.Nodes.Count == 0)
				return Node;

			return GetLastVisibleSubNode(Node.Nodes.Last);
		}

		public bool IsExpanded
		{
			get { return isExpanded; }
			internal set
			{
				// Children take the new flag as their visibility, and their IsVisible setters pass
				// it further down.
				isExpanded = value;
				foreach (TableTreeNode node in Nodes)
					node.IsVisible = value;
				if (TreeView != null)
					TreeView.RecalculateNodeBounds();
			}
		}

		public int Level
		{
			get
			{
				// A node without a parent has Level -1, so its children are at level 0.
				if (parent == null)
					return -1;

				return parent.Level + 1;
			}
		}

		public TableTreeNode Parent
		{
			get
			{
				// Level-0 nodes report a null Parent even though the field holds the root node.
				if (Level == 0)
					return null;
				else
					return parent;
			}
			internal set
			{
				parent = value;
				if (parent != null)
				{
					// A new child shares the parent's view and is visible only if the parent is
					// visible and expanded.
					TreeView = parent.TreeView;
					if (!parent.IsVisible)
						IsVisible = false;
					else
						if (parent.IsExpanded)
						{
							IsVisible = true;
						}
						else
						{
							IsVisible = false;
						}
				}
				else TreeView = null;
			}
		}

		public bool IsVisible
		{
			get { return isVisible; }
			internal set
			{
				isVisible = value;
				// Hiding reaches the whole subtree; showing reaches children only when this node
				// is expanded, so collapsed branches stay hidden.
				if (!isVisible)
				{
					foreach (TableTreeNode node in Nodes)
					{
						node.IsVisible = false;
					}
				}
				if (isVisible)
					if (IsExpanded)
					{
						foreach (TableTreeNode node in Nodes)
						{
							node.IsVisible = true;
						}
					}
			}
		}

		public TableTreeView TreeView
		{
			get
			{
				return treeView;
			}
			internal set
			{
				// Recurses so every node in the subtree points at the same view.
				treeView = value;

				// Установка treeView для дочерних узлов
				foreach (TableTreeNode node in Nodes)
					node.TreeView = TreeView;
			}
		}

		private Rectangle bounds;
		public Rectangle Bounds
		{
			get { return bounds; }
			internal set { bounds = value; }
		}

		public TableTreeNode NextNode
		{
			get
			{
				// Sibling navigation returns null without a parent or at the end of the list;
				// PrevNode below does the same at the start.
				if (parent == null) return null;
				else
					if (parent.Nodes.Last == this) return null;
					else
						return parent.Nodes[parent.Nodes.IndexOf(this) + 1];
			}
		}

		public TableTreeNode PrevNode
		{
			get
			{
				if (parent == null) return null;
				else
					if (parent.Nodes[0] == this) return null;
					else
						return parent.Nodes[parent.Nodes.IndexOf(this) - 1];
			}
		}

		/// <summary>
		/// Возвращает количество видимых узлов в данной ветви
		/// </summary>
		internal int GetBranchVisibleNodesCount()
		{
			// Counts this node plus, when expanded, each child's branch. For example, an expanded
			// node with two collapsed children gives 3.
			int nodesCount = 1;
			if (!IsExpanded)
				return nodesCount;
			else
			{
				foreach (TableTreeNode node in Nodes)
				{
					nodesCount += node.GetBranchVisibleNodesCount();
				}
			}

			return nodesCount;
		}
		private Object associatedObject;
		public Object AssociatedObject
		{
			get { return associatedObject; }
			set { associatedObject = value; }
		}


		public String Text
		{
			// Text is the first string of the first column's cell.
			get { return CellsValues[0][0]; }
			set { CellsValues[0][0] = value; }		
		}

		public TableTreeNode(String text)
		{
			Nodes = new TableTreeNodeCollection(this);
			DataColumns = new List<TableTreeViewColumn>();
			// A plain node has one "Text" column at index 0 with width 0, holding the text or ""
			// for null.
			DataColumns.Add(new TableTreeViewColumn("Text", null, 0, 0));
			if (text == null) text = "";
			CellsValues = new List<List<string>>() { new List<string> { text } };
		}
		public TableTreeNode()
			: this(null) { }
		
		/// <summary>
		/// Reuses the view's column list object and puts Name in every column. If the view has no
		/// columns, the single Text column from the chained constructor stays.
		/// </summary>
		public TableTreeNode(String Name, TableTreeView treeView) : this() {
			if (treeView.DataColumns != null)
			{
				this.DataColumns = treeView.DataColumns;
				CellsValues = new List<List<string>>(DataColumns.Count);

				for (int i = 0; i < DataColumns.Count; i++)
					CellsValues.Add(new List<string>() { Name });
			}
		}
		
		public void Collapse(bool CollapseChildren=false)
		{
			// Only this node collapses unless CollapseChildren is true; ExpandAll, by contrast,
			// always recurses.
			IsExpanded = false;
			if (CollapseChildren)
			{
				foreach (TableTreeNode node in Nodes)
					node.Collapse(CollapseChildren);
			}
		}

		public void Expand()
		{
			IsExpanded = true;
		}

		public void ExpandAll()
		{
			IsExpanded = true;
			foreach (TableTreeNode node in Nodes)
				node.ExpandAll();
		}

		public void EnsureVisible()
		{
			// Needs an attached TreeView; the view does the scrolling.
			TreeView.EnsureVisibleNode(this);
		}
	}
}
