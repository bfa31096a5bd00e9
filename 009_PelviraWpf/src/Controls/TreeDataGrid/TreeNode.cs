using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

namespace Pelvira.Wpf.Controls.TreeDataGrid
{
    /// <summary>
    /// A node of the TreeDataGrid: one model item (Value), its child nodes, loaded once on first
    /// expansion, and whether it is expanded. The grid shows the visible nodes as its rows.
    /// </summary>
    public class TreeNode : INotifyPropertyChanged
    {
        private readonly TreeDataGrid _tree;
        private readonly ObservableCollection<TreeNode> _children = new ObservableCollection<TreeNode>();
        private INotifyCollectionChanged _childrenSource;
        private bool _isExpanded;

        public TreeNode(TreeDataGrid tree, object value)
        {
            _tree = tree;
            Value = value;
            Nodes = new ReadOnlyCollection<TreeNode>(_children);
            _children.CollectionChanged += (s, e) =>
            {
                if (e.NewItems != null)
                    foreach (TreeNode child in e.NewItems)
                        child.Parent = this;
                PropertyChangedExt.Notify(this, PropertyChanged, () => IsExpandable);
            };
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public object Value { get; private set; }

        public TreeNode Parent { get; private set; }

        /// <summary>Depth below the top level: 0 for the model's root items.</summary>
        public int Level => Parent == null || Parent.Parent == null ? 0 : Parent.Level + 1;

        internal Collection<TreeNode> Children => _children;

        public ReadOnlyCollection<TreeNode> Nodes { get; private set; }

        public bool IsExpandedOnce { get; internal set; }

        /// <summary>Whether the node has (or, not loaded yet, may have) children to expand.</summary>
        public bool IsExpandable => !IsExpandedOnce || _children.Count > 0;

        /// <summary>Expanding or collapsing shows or hides the rows of the visible descendants in the grid.</summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (value == _isExpanded)
                    return;
                if (_tree != null && Parent != null)
                    _tree.SetIsExpanded(this, value);
                else
                    AssignIsExpanded(value);
            }
        }

        internal void AssignIsExpanded(bool value)
        {
            _isExpanded = value;
            PropertyChangedExt.Notify(this, PropertyChanged, () => IsExpanded);
        }

        /// <summary>A model collection of the children: its changes make the node load its children again.</summary>
        internal INotifyCollectionChanged ChildrenSource
        {
            get { return _childrenSource; }
            set
            {
                if (_childrenSource != null)
                    _childrenSource.CollectionChanged -= ChildrenSourceChanged;
                _childrenSource = value;
                if (_childrenSource != null)
                    _childrenSource.CollectionChanged += ChildrenSourceChanged;
            }
        }

        /// <summary>The visible descendants in row order: the children and, below the expanded ones, theirs.</summary>
        internal IEnumerable<TreeNode> AllVisibleChildren
        {
            get
            {
                if (!IsExpanded)
                    yield break;
                foreach (TreeNode child in _children)
                {
                    yield return child;
                    foreach (TreeNode node in child.AllVisibleChildren)
                        yield return node;
                }
            }
        }

        internal int VisibleChildrenCount => AllVisibleChildren.Count();

        /// <summary>Drops the loaded children (and their rows) so that they are loaded from the model again.</summary>
        internal void Flush()
        {
            if (_tree != null)
                _tree.DropChildrenRows(this, false);
            ChildrenSource = null;
            _children.Clear();
            IsExpandedOnce = false;
        }

        private void ChildrenSourceChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_tree != null)
                _tree.UpdateNode(this);
        }
    }

    /// <summary>Raises PropertyChanged for the property that an expression names.</summary>
    public static class PropertyChangedExt
    {
        public static void Notify<T>(object sender, PropertyChangedEventHandler handler, Expression<Func<T>> property)
        {
            if (handler != null)
                handler(sender, new PropertyChangedEventArgs(((MemberExpression)property.Body).Member.Name));
        }
    }
}
