/*
 * Displays a tree as a flat DataGrid. Rows is bound as ItemsSource and lists the TreeNode of each
 * visible row in display order; a root node that never appears in Rows holds the top level.
 * Setting Model calls Update, which loads children through ITreeModel.GetChildren once per node
 * and inserts the visible descendants right after their parent. Expanding a node inserts its
 * visible subtree below it, and collapsing removes that run of rows. Each insert or removal is one
 * range call on Rows, so it raises a single Reset.
 */
namespace Pelvira.Wpf.Controls.TreeDataGrid
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Collections.Specialized;
    using System.Collections.ObjectModel;
    using System.Collections;
    using System.ComponentModel;
    using System.Linq;
    using Pelvira.Wpf.Controls.Core.Utilities;

    /// <summary>
    /// Data grid that is able to display tree data. 
    /// To display nodes the grid contains an expanders.
    /// </summary>
    public sealed class TreeDataGrid : DataGrid, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Dependency property for the <see cref="Model"/>.
        /// </summary>
        public static readonly DependencyProperty ModelProperty;

        /// <summary>
        /// The source of displayed content.
        /// </summary>
        private TreeNode _root;

        #endregion

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Tree to display.
        /// </summary>
        public ITreeModel Model
        {
            get { return (ITreeModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        /// <summary>
        /// Any new Model value, including null, runs Update on the grid that owns the property.
        /// </summary>
        private static void ModelPropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as TreeDataGrid).Update();
        }

        /// <summary>
        /// Rows currently displayed in the grid.
        /// </summary>
        internal AdvancedObservableCollection<TreeNode> Rows { get; private set; }

        internal TreeNode Root
        {
            get { return _root; }
        }

        public ReadOnlyCollection<TreeNode> Nodes
        {
            get { return Root.Nodes; }
        }

        /// <summary>
        /// Узел, соответствующий выделенной ячейке.
        /// </summary>
        public TreeNode SelectedNode
        {
            get
            {
                // Only the first selected cell counts; the result is null when nothing is selected
                // or when that cell's row item is not a TreeNode.
                return (SelectedCells.Count > 0) ? SelectedCells[0].Item as TreeNode : null;
            }
        }

        public object SelectedNodeValue
        {
            get 
            {
                TreeNode node = SelectedNode;
                return (node != null) ? node.Value : null;
            }
        }

        #endregion

        static TreeDataGrid()
        {
            ModelProperty =
                DependencyProperty.Register("Model", typeof(ITreeModel), typeof(TreeDataGrid), new UIPropertyMetadata(null, ModelPropertyChangedCallback));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(TreeDataGrid), new FrameworkPropertyMetadata(typeof(TreeDataGrid)));
        }

        public TreeDataGrid()
        {
            Rows = new AdvancedObservableCollection<TreeNode>();
            ItemsSource = Rows;

            // The root wraps a null value, which TreeModel.GetChildren answers with its root
            // items. It starts expanded so those items show as top-level rows.
            _root = new TreeNode(this, null) { IsExpanded = true };
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            // SelectedNode and SelectedNodeValue are computed and have no setters, so they are
            // announced here for bindings each time the selection changes.
            PropertyChangedExt.Notify(this, PropertyChanged, () => SelectedNode);
            PropertyChangedExt.Notify(this, PropertyChanged, () => SelectedNodeValue);
        }

        public int GetVisibleIndexOf(TreeNode node)
        {
            return Rows.IndexOf(node);
        }

        /// <summary>
        /// Обновление дерева.
        /// </summary>
        public void Update()
        {
            UpdateNode(_root);
        }

        /// <summary>
        /// Обновление заданного узла дерева.
        /// </summary>
        public void UpdateNode(TreeNode node)        
        {
            if (node != null)
            {
                node.Flush();        //обновили информацию в узле
                ProcessChildrenAndSubchildrenNodes(node);
            }
        }

        internal void SetIsExpanded(TreeNode node, bool value)
        {
            // On expand the flag is set first, so ShowChildrenRows gathers AllVisibleChildren from
            // a node already marked expanded.
            if (value)
            {
                node.AssignIsExpanded(value);
                ProcessChildrenAndSubchildrenNodes(node);
            }
            else
            {
                // On collapse the rows are removed first, so DropChildrenRows reads
                // VisibleChildrenCount before the flag changes.
                DropChildrenRows(node, false);
                node.AssignIsExpanded(value);
            }
        }


        #region Вспомогательные методы

        /// <summary>
        /// Loads the node's children and each child's own children, one level ahead, before
        /// inserting the node's visible rows.
        /// </summary>
        private void ProcessChildrenAndSubchildrenNodes(TreeNode node)
        {
            CreateChildrenNodes(node);

            foreach (TreeNode child in node.Children)
            {
                CreateChildrenNodes(child);
            }

            ShowChildrenRows(node);
        }

        private void CreateChildrenNodes(TreeNode node)
        {
            // While IsExpandedOnce stays set the model is not queried again for this node, and its
            // existing Children are left as they are.
            if (!node.IsExpandedOnce)
            {
                node.IsExpandedOnce = true; // can be done for empty too
                // Without a Model, or when the model returns null, the node gets no children.
                IEnumerable enumerable = Model != null ? Model.GetChildren(node.Value) : null;

                if (enumerable != null)
                {
                    // Set only when the sequence raises collection-change events; otherwise the
                    // as-cast stores null.
                    node.ChildrenSource = enumerable as INotifyCollectionChanged;

                    foreach (var child in enumerable)
                    {
                        TreeNode newNode = new TreeNode(this, child);
                        node.Children.Add(newNode);
                    }
                }
            }
        }

        private void ShowChildrenRows(TreeNode node)
        {
            int index = GetVisibleIndexOf(node);

            // The root is never in Rows, so its index is -1 and its rows go in from position 0;
            // for a node at row 4 they start at row 5. A node that is not visible, other than the
            // root, adds nothing.
            if (index >= 0 || node == Root)
            {
                var newRows = node.AllVisibleChildren.ToArray<TreeNode>();
                Rows.InsertRange(index + 1, newRows);
            }
        }

        internal void DropChildrenRows(TreeNode node, bool removeParent)
        {
            int startingIndex = GetVisibleIndexOf(node);
            if (startingIndex >= 0 || node == Root)
            {
                // Example: a node at row 2 with three visible descendants removes rows 3 to 5, or
                // rows 2 to 5 when removeParent is set.
                int rowCountToDelete = node.VisibleChildrenCount;

                if (removeParent)
                {
                    rowCountToDelete++;
                }
                else
                {
                    startingIndex = startingIndex + 1;
                }

                Rows.RemoveRange(startingIndex, rowCountToDelete);
            }
        }

        #endregion
    }
}
