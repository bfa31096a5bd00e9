using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using MyControls.TableTreeView;

namespace IfcObjectsMatcher
{
	/// <summary>
	/// Joins an object to its match node and to the tree row that shows it: each column of the row
	/// shows GetMemberString of the column's DataMember ("MatchingObject": the names matched to it).
	/// </summary>
	internal abstract class MatchObjectTreeViewAdapter<TAssocObj, TSelf> : INotifyPropertyChanged
		where TSelf : MatchObjectTreeViewAdapter<TAssocObj, TSelf>
	{
		public event PropertyChangedEventHandler PropertyChanged;

		internal TAssocObj AssociatedObject { get; private set; }
		internal MatchObject<TSelf> MatchObjectNode { get; private set; }
		internal TableTreeNode TreeViewNode { get; private set; }

		protected MatchObjectTreeViewAdapter(TAssocObj associatedObject)
		{
			AssociatedObject = associatedObject;
			MatchObjectNode = new MatchObject<TSelf>(associatedObject == null ? "" : associatedObject.ToString(), (TSelf)this);
			MatchObjectNode.MatchAdded += (s, e) => OnMatchAdded();
			MatchObjectNode.MatchRemoved += (s, e) => OnMatchRemoved();
		}

		/// <summary>Makes the row of this object for a tree, one cell per column of the tree.</summary>
		internal TableTreeNode CreateTreeViewNode(TableTreeView treeView)
		{
			TreeViewNode = new TableTreeNode(MatchObjectNode.Name, treeView) { AssociatedObject = this };
			foreach (TableTreeViewColumn col in TreeViewNode.DataColumns)
				if (col.DataMember != null)
					TreeViewNode.CellsValues[col.Index] = GetMemberString(col.DataMember);
			return TreeViewNode;
		}

		protected virtual List<string> GetMemberString(string Name)
		{
			List<string> res = new List<string>();
			if (Name == "MatchingObject")
				res.AddRange(MatchObjectNode.MatchedObjects.Select(m => m.Name));
			return res;
		}

		protected virtual void NotifyPropertyChanged(string propertyName = "")
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
			if (TreeViewNode != null && propertyName == "MatchingObject")
			{
				foreach (TableTreeViewColumn col in TreeViewNode.DataColumns)
					if (col.DataMember == propertyName)
						TreeViewNode.CellsValues[col.Index] = GetMemberString(propertyName);
				if (TreeViewNode.TreeView != null)
					TreeViewNode.TreeView.Invalidate();
			}
		}

		protected virtual void OnMatchAdded() { }
		protected virtual void OnMatchRemoved() { }
	}
}
