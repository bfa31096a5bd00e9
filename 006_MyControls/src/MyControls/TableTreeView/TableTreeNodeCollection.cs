/*
 * Ordered child list of one master node. Add, Insert, Clear, Remove, RemoveAt and the indexer
 * setter keep each node's Parent matched to membership, which passes down the master's tree view
 * and visibility. Add, Clear, Remove, RemoveAt and the indexer setter then ask an attached view to
 * recompute node bounds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace MyControls.TableTreeView
{
	public class TableTreeNodeCollection : IEnumerable<TableTreeNode>, ICollection
	{
		private List<TableTreeNode> nodes;
		private TableTreeNode MasterNode;

		void ICollection.CopyTo(Array myArr, int index)
		{
			// Copies in list order from index onward; the array needs room for Count items past
			// index.
			for (int i = 0; i < nodes.Count; i++)
				myArr.SetValue(nodes[i], index + i);
		}

		public TableTreeNode Last
		{
			// Null for an empty collection rather than an exception.
			get { return nodes.LastOrDefault(); }
		}

		public TableTreeView TreeView
		{
			get
			{
				return MasterNode.TreeView;
			}
		}

		public TableTreeNodeCollection(TableTreeNode masterNode)
		{
			nodes = new List<TableTreeNode>();
			MasterNode = masterNode;
		}

		public TableTreeNode Add(string text)
		{
			TableTreeNode t = new TableTreeNode(text);
			return Add(t);
		}

		public TableTreeNode Add(TableTreeNode treeNode)
		{
			// Уже присоединен к какой то иной коллекции
			if (treeNode.Parent != null)
				treeNode.Parent.Nodes.Remove(treeNode);

			treeNode.Parent = MasterNode;
			nodes.Add(treeNode);
			// Setting IsChecked to its own value recomputes CheckState and passes it on to the new
			// parent's tri-state.
			treeNode.IsChecked = treeNode.IsChecked;

			// Пересчитать размер дерева, если узел уже на дереве, иначе при добавлении к дереву это будет сделано
			if (MasterNode.TreeView != null)
				MasterNode.TreeView.RecalculateNodeBounds();
			return treeNode;
		}

		public void AddRange(IEnumerable<TableTreeNode> treeNodes)
		{
			foreach (TableTreeNode tnode in treeNodes)
			{
				Add(tnode);
			}
		}

		public void Clear()
		{
			foreach (TableTreeNode node in nodes)
			{
				node.Parent = null;
			}
			nodes.Clear();
			if (MasterNode.TreeView != null)
				MasterNode.TreeView.RecalculateNodeBounds();
		}

		public bool Contains(TableTreeNode treeNode)
		{
			return nodes.Contains(treeNode);
		}

		public int Count
		{
			get { return nodes.Count; }
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return nodes.GetEnumerator();
		}

		public System.Collections.Generic.IEnumerator<TableTreeNode> GetEnumerator()
		{
			return nodes.GetEnumerator();
		}

		public int IndexOf(TableTreeNode treeNode)
		{
			return nodes.IndexOf(treeNode);
		}

		public void Insert(int index, string text)
		{
			// Both Insert overloads skip the detaching and bounds recalculation that Add performs.
			TableTreeNode t = new TableTreeNode(text);
			t.Parent = MasterNode;
			nodes.Insert(index, t);
		}

		public void Insert(int index, TableTreeNode treeNode)
		{
			treeNode.Parent = MasterNode;
			nodes.Insert(index, treeNode);
		}

		bool ICollection.IsSynchronized
		{
			get { return false; }
		}

		public void Remove(TableTreeNode treeNode)
		{
			treeNode.Parent = null;
			nodes.Remove(treeNode);
			if (MasterNode.TreeView != null)
				MasterNode.TreeView.RecalculateNodeBounds();
		}

		public void RemoveAt(int index)
		{
			// Indexes at or past Count are ignored, but bounds are still recalculated.
			if (index < Count)
			{
				nodes[index].Parent = null;
				nodes.RemoveAt(index);
			}

			if (MasterNode.TreeView != null)
				MasterNode.TreeView.RecalculateNodeBounds();
		}

		object ICollection.SyncRoot
		{
			get { return nodes; }
		}

		public TableTreeNode this[int index]
		{
			get
			{
				// Out-of-range reads return null; out-of-range writes are ignored by the setter.
				if (index < 0 || index >= nodes.Count)
					return null;

				return nodes[index];
			}

			set
			{
				if (index < Count && index >= 0)
				{
					// The replaced node is detached before the new one is attached to the master.
					nodes[index].Parent = null;
					nodes[index] = value;
					nodes[index].Parent = MasterNode;
					if (MasterNode.TreeView != null)
						MasterNode.TreeView.RecalculateNodeBounds();
				}
			}
		}
	}
}
