/*
 * View model for one node in a solution tree, wrapping an optional model object. Children are
 * loaded lazily from the owning tree's TreeBuilder and reconciled against its current output on
 * each refresh. A tri-state check mark pushes down to the children and is recomputed up through
 * CreatingParent. Commands are built once through the overridable InitCommandsCore and cached
 * until ResetCommands. The owning tree is inherited through CreatingParent when it is not set
 * directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using Pelvira.Architecture.Tools;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;

namespace Pelvira.Architecture.ViewModels
{
    class TreeNodeViewModel : TreeItemViewModelBase
    {
        public TreeNodeViewModel(SolutionTreeViewModel treeView)
        {
            _treeViewModel = treeView;
        }

        public TreeNodeViewModel(IModelObject modelObject, SolutionTreeViewModel treeView, TreeNodeViewModel creatingParent)
            : this(treeView)
        {
            CreatingParent = creatingParent;
            if (modelObject != null)
            {
                _modelObject = modelObject;
                // The Id is captured once into a readonly field, so replacing ModelObject later
                // changes neither ModelObjectId nor ComplexId; with a null model it stays at its
                // default value.
                _modelObjectId = modelObject.Id;
            }
        }

        public virtual bool IsReadOnlyProperties
        {
            get { return false; }
            // In this base class the value is always false and the setter ignores assignments.
            set { }
        }

        public virtual ICustomTypeDescriptor Source
        {
            get { return ModelObjectWithProperties?.Properties; }
        }


        public bool HasContextMenu
        {
            // The backing field is nullable so the first assignment always notifies, even of
            // false; it reads false until Commands has been evaluated.
            get { return _hasContextMenu ?? false; }
            private set
            {
                if (_hasContextMenu != value || _hasContextMenu == null)
                {
                    _hasContextMenu = value;
                    NotifyPropertyChanged(() => HasContextMenu);
                }
            }
        }

        public IEnumerable<ICommandItem> ContextMenu
        {
            get
            {
                return Commands;
            }
        }

        public IEnumerable<ICommandItem> Commands
        {
            get
            {
                // A null from InitCommandsCore becomes an empty sequence, so Commands and
                // ContextMenu never return null, and HasContextMenu is recalculated only when the
                // list is built.
                if (_commands == null)
                {
                    _commands = InitCommandsCore();

                    if (_commands == null) _commands = Enumerable.Empty<ICommandItem>();
                    HasContextMenu = _commands.Any();
                }
                return _commands;
            }
        }

        public void ResetCommands()
        {
            // The next read of Commands rebuilds the list and updates HasContextMenu; ContextMenu
            // gets no change notification here.
            _commands = null;
            NotifyPropertyChanged(() => Commands);
        }

        #region Name

        /// <summary>
        /// Gets or Sets a Name
        /// </summary>
        public virtual string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    NotifyPropertyChanged(() => Name);
                }
            }
        }

        public bool IsUsingFallbackName
        {
            get { return _isUsingFallbackName; }
            set
            {
                if (_isUsingFallbackName != value)
                {
                    _isUsingFallbackName = value;
                    NotifyPropertyChanged(() => IsUsingFallbackName);
                }
            }
        }

        #endregion

        public SolutionTreeViewModel TreeViewModel
        {
            // Example: a child created with a null tree view and a parent that has one returns the
            // parent's tree; with neither, the result is null.
            get { return _treeViewModel ?? CreatingParent?.TreeViewModel; }
            set { _treeViewModel = value; }
        }

        private SolutionTreeViewModel _treeViewModel;
        private IModelObject _modelObject;
        private readonly Guid _modelObjectId;
        private bool _hasCheckBox;
        private bool? _isChecked;
        private string _name;
        private IPlatformCommandExecutorBase _platformCommandExecutor;
        private IEnumerable<ICommandItem> _commands;
        private ImageSource _image;
        private bool _isUsingFallbackName;
        private bool? _hasContextMenu;

        public virtual bool HasCheckBox
        {
            get { return _hasCheckBox; }
            set
            {
                if (_hasCheckBox != value)
                {
                    _hasCheckBox = value;
                    NotifyPropertyChanged(() => HasCheckBox);
                }
            }
        }

        public bool? IsChecked
        {
            get { return _isChecked; }
            set { SetIsChecked(value, true, true); }
        }

        /// <summary>
        /// Order matters: children are loaded and set first, with parent updates off so they do not
        /// each recompute this node. Then this node's own value is stored, and only then is the
        /// parent recomputed, so the parent sees the new value. A null value is not pushed down, so
        /// the children keep their own states.
        /// </summary>
        private void SetIsChecked(bool? isChecked, bool bUupdateParent, bool bUpdateChildren)
        {
            if (_isChecked != isChecked)
            {
                if (bUpdateChildren)
                {
                    RefreshChildren(isForcedChildrenRebuild: false);
                    if (isChecked != null)
                    {
                        foreach (TreeNodeViewModel child in Items.OfType<TreeNodeViewModel>())
                            child.SetIsChecked(isChecked, false, true);
                    }
                }
                
                _isChecked = isChecked;

                if (bUupdateParent)
                {
                    CreatingParent?.RefreshIsChecked();
                }
                NotifyPropertyChanged(() => IsChecked);
            }
        }
        /// <summary>
        /// Acts only when the node is checked or indeterminate: all children checked gives true,
        /// anything else gives null, and it never sets false. The update continues upward through
        /// the parent but not back down. Example: a checked parent with one unchecked child becomes
        /// null.
        /// </summary>
        protected virtual void RefreshIsChecked()
        {
            if (_isChecked == true || _isChecked == null)
            {
                bool? bChildrenChecked = IsChildrenChecked();
                if (bChildrenChecked == true)
                {
                    SetIsChecked(true, true, false);
                }
                else if (bChildrenChecked == null)
                {
                    SetIsChecked(null, true, false);
                }
            }
        }
        /// <summary>
        /// Returns only true or null, never false; a node with no children counts as all checked.
        /// </summary>
        private bool? IsChildrenChecked()
        {
            bool bChildrenChecked = true;
            foreach (TreeNodeViewModel child in Children)
            {
                if (child.IsChecked != true)
                {
                    bChildrenChecked = false;
                    break;
                }
            }
            if (bChildrenChecked)
            {
                return true;
            }
            else
            {
                return null;
            }
        }

        protected virtual ImageSource ImageCore
        {
            get
            {
                // The image is chosen by the model object's runtime type; without a model object,
                // a null type is passed.
                return TreeViewModel.TreeBuilder.GetImage(_modelObject?.GetType());
            }
        }
        public ImageSource Image
        {
            get
            {
                // A null result is not cached, so the lookup runs again on the next read.
                if (_image == null) _image = ImageCore;
                return _image;
            }
            set { _image = value; }
        }

        public TreeNodeViewModel CreatingParent { get; set; }

        internal Guid ModelObjectId { get { return _modelObjectId; } }

        public override bool IsSelected
        {
            get
            {
                return base.IsSelected;
            }
            set
            {
                if (base.IsSelected != value)
                {
                    base.IsSelected = value;
                    // The owning tree is told only on a real change, so setting the same value
                    // twice sends no selection event.
                    TreeViewModel?.OnSelectionChanged(this);
                }
            }
        }

        public ComplexGuid ComplexId { get { return new ComplexGuid(_modelObjectId, GetContextId()); } }

        /// <summary>
        /// An empty context in this base class; overrides can give several nodes for the same model
        /// object different ComplexIds.
        /// </summary>
        public virtual string GetContextId() { return string.Empty; }

        public ListCollectionView ObservableChildren
        {
            get
            {
                // Every read refreshes the children, so binding to this property loads and
                // reconciles the subtree; ChildrenView returns the same view without refreshing.
                Refresh();
                // The as-cast yields null if the default view is not a ListCollectionView.
                return CollectionViewSource.GetDefaultView(Items) as ListCollectionView;
            }
        }
        public ListCollectionView ChildrenView
        {
            get
            {
                return CollectionViewSource.GetDefaultView(Items) as ListCollectionView;
            }
        }

        public IEnumerable<TreeNodeViewModel> Children
        {
            // Cast throws if Items holds anything other than TreeNodeViewModel.
            get { return Items.Cast<TreeNodeViewModel>(); }
        }

        public IModelObject ModelObject
        {
            get { return _modelObject; }
            set { _modelObject = value; }
        }
        public IModelObjectWithProperties ModelObjectWithProperties
        {
            get { return _modelObject as IModelObjectWithProperties; }
        }

        public IPlatformCommandExecutorBase PlatformCommandExecutor
        {
            get { return _platformCommandExecutor; }
            set { _platformCommandExecutor = value; }
        }

        internal bool IsChildrenInitialized { get; set; }

        public virtual void Refresh()
        {
            RefreshChildren(isForcedChildrenRebuild: false);
            RefreshIsChecked();
        }

        /// <summary>
        /// After the first load, and without forcing, it only refreshes the existing children
        /// recursively. Otherwise it reconciles: children missing from the builder's list are
        /// removed, survivors are refreshed and keep their state, and new ones are appended.
        /// Example: old [A, B] and new [B, C] give [B, C].
        /// </summary>
        public void RefreshChildren(bool isForcedChildrenRebuild)
        {
            if (IsChildrenInitialized && isForcedChildrenRebuild == false)
            {
                var nodeVms = Items.OfType<TreeNodeViewModel>();
                foreach (var nodeVm in nodeVms)
                {
                    nodeVm.Refresh();
                }
            }

            else
            {
                var oldChildVmCollection = Items.OfType<TreeNodeViewModel>().ToArray();
                TreeNodeViewModel[] newChildVmCollection = null;
                // Without a TreeBuilder no child is removed or added, but the existing children
                // are still refreshed and the node is marked initialized.
                if (TreeViewModel.TreeBuilder != null)
                {
                    newChildVmCollection = this.TreeViewModel.TreeBuilder.GetChildren(this).ToArray();

                    foreach (var obsoleteChildVm in oldChildVmCollection.Where(i => newChildVmCollection.Contains(i) == false))
                    {
                        Items.Remove(obsoleteChildVm);
                    }
                }

                foreach (var nodeVm in Items.OfType<TreeNodeViewModel>())
                {
                    nodeVm.Refresh();
                }

                if (newChildVmCollection != null)
                {
                    // Newly added children are not refreshed here; they load their own children
                    // when refreshed later.
                    foreach (var childVm in newChildVmCollection.Except(oldChildVmCollection))
                    {
                        if (childVm != null)
                            Items.Add(childVm);
                    }
                }
            }
            IsChildrenInitialized = true;
        }

        /// <summary>
        /// Disposes the disposable children but leaves them in Items.
        /// </summary>
        protected void ClearChildren()
        {
            foreach (var child in Items.OfType<IDisposable>())
            {
                child.Dispose();
            }
        }

        /// <summary>
        /// Sets the initial state without propagating it or raising a notification.
        /// </summary>
        internal void InitIsChecked(bool isChecked)
        {
            _isChecked = isChecked;
        }

        public void OnUpdateProperties()
        {
            // Tells bindings on Source to read the property descriptor again after the model's
            // properties change.
            NotifyPropertyChanged(() => Source);
        }

        public override string ToString()
        {
            return Name;
        }

        public ICommandItem LeftMouseButtonClickCommand { get; set; }

        /// <summary>
        /// The base class supplies no commands, so HasContextMenu becomes false.
        /// </summary>
        protected virtual IEnumerable<ICommandItem> InitCommandsCore()
        {
            return null;
        }

        public virtual void PrepareForFastSort()
        {
        }
    }
}
