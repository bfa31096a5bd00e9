/*
 * Builds the view models for the items of a document's history tree: an abstract base item and
 * several concrete kinds. The base item takes its owning document item from the parent it is
 * attached to and passes that owner down to the children it has already loaded. It loads children
 * lazily on first expansion, raises change notifications for display state, and builds its
 * context-menu command list on first request, keeping it until an invalidation clears it. New
 * objects are queued per item, handed to the tree once per batch through DeferAddObjects, and
 * later merged in dependency order by CompleteAddObjects. The derived kinds are an end-of-part
 * marker, an editable property leaf that clamps its value, a folder whose icon follows its
 * expansion, and a coordinate-system folder that keeps one slot per GCS element type.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Pelvira.DatabaseServices;
using Pelvira.Wpf.ViewModels;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    /// <summary>
    /// Base for every history tree item: it tracks the owning document item, the lazy loading of
    /// children, the display flags and images, and the cached context commands.
    /// </summary>
    public abstract class TreeItemViewModel : TreeItemViewModelBase
    {
        #region Constructors
        protected TreeItemViewModel()
        {
        }
        #endregion
        #region Properties
        /// <summary>
        /// Static, so a single value is shared by every tree item instance.
        /// </summary>
        internal static SelectionSource SelectionSource { get; set; }

        private DocumentTreeItemViewModel _owner;
        /// <summary>
        /// Document item that owns this item. The setter is private, so the owner changes only
        /// through the ItemsSource setter or through recursion from an ancestor's owner change.
        /// </summary>
        public DocumentTreeItemViewModel Owner
        {
            get { return _owner; }
            private set
            {
                if (_owner != value)
                {
                    // This runs before _owner is assigned, so an override can still read the
                    // previous Owner while it receives the new one as the argument.
                    OnOwnerChanging(value);
                    _owner = value;
                    // Устанавливаем владельца всем элементам ветви вместе с элементами поддерева:
                    if (!(this is DocumentTreeItemViewModel) &&
                        CanHaveItems)
                    {
                        // Only the children currently in Items are visited. Each recursive call
                        // stops at the equality check when a child already has the same owner. A
                        // document item does not push itself down here, because its children take
                        // it as their owner directly.
                        foreach (TreeItemViewModel item in Items)
                            item.Owner = value;
                    }
                }
            }
        }

        public override IItemsSourceViewModel ItemsSource
        {
            get { return base.ItemsSource; }
            set
            {
                if (base.ItemsSource != value)
                {
                    // The cast throws InvalidCastException when the assigned source is not a
                    // TreeItemViewModel.
                    TreeItemViewModel newParent = (TreeItemViewModel)value;
                    if (newParent != null)
                    {
                        // Example: an item placed directly under document item D gets owner D, and
                        // an item placed under a folder whose owner is D also gets D.
                        if (newParent is DocumentTreeItemViewModel)
                            Owner = (DocumentTreeItemViewModel)newParent;
                        else
                            Owner = newParent.Owner;
                    }
                    else
                    {
                        Owner = null;
                    }
                    // Owner and OnParentChanging are both handled before base.ItemsSource is
                    // assigned, so both hooks run while the old source is still in place.
                    OnParentChanging(newParent);
                    base.ItemsSource = value;
                }
            }
        }

        /// <summary>
        /// Возвращает родитель элемента дерева.
        /// </summary>
        public TreeItemViewModel Parent
        {
            get { return base.Parent as TreeItemViewModel; }
        }

        public bool IsAtAssemblyLevel
        {
            // True only when the direct parent is a document item.
            get { return (Parent != null && Parent.IsDocumentItem); }
        }

        public virtual bool IsDocumentItem
        {
            get { return false; }
        }

        public override bool CanHaveItems
        {
            get
            {
                return base.CanHaveItems;
            }
            set
            {
                // Unloading happens while base.CanHaveItems is still true. Otherwise the
                // CanHaveItems check inside UnloadChildren would fail and the loaded children
                // would remain.
                if (!value)
                    UnloadChildren();
                base.CanHaveItems = value;
            }
        }

        public override bool IsExpanded
        {
            get
            {
                return base.IsExpanded;
            }
            set
            {
                base.IsExpanded = value;
                // base.IsExpanded is read back rather than value, so the load follows whatever the
                // base actually stored. Only the first expansion loads children, and collapsing
                // never unloads them.
                if (base.IsExpanded &&
                    CanHaveItems &&
                    !ChildrenAreLoaded)
                {
                    LoadChildren();
                }
            }
        }

        private bool _highlighted;
        public bool IsHighlighted
        {
            get { return _highlighted; }
            set
            {
                if (_highlighted != value)
                {
                    _highlighted = value;
                    NotifyPropertyChanged("IsHighlighted");
                    // IsUsefulForInput is recomputed only when the highlight changes. It becomes
                    // true only for a highlighted item while McObjectManager reports a command in
                    // progress, and clearing the highlight always resets it to false.
                    if (_highlighted && McObjectManager.IsInCommand)
                        IsUsefulForInput = IsUsefulForInputOverride();
                    else
                        IsUsefulForInput = false;
                }
            }
        }

        public bool IsInBooleanFeature
        {
            get
            {
                // Delegates to IItemViewModelExtensions.EnumerateParents with a predicate that
                // matches BooleanFeatureTreeItemViewModel instances.
                return IItemViewModelExtensions.EnumerateParents(
                    this, isrc => isrc is BooleanFeatureTreeItemViewModel);
            }
        }

        private bool _preselected;
        public bool IsPreselected
        {
            get { return _preselected; }
            set
            {
                if (_preselected != value)
                {
                    _preselected = value;
                    NotifyPropertyChanged("IsPreselected");
                }
            }
        }

        public bool IsPresented
        {
            get
            {
                // Items at the root, or directly under it, need only to be visible, so the root's
                // own expansion is never checked. Trace for root→A→B→item: item needs B expanded
                // and presented, B needs A expanded and presented, and A needs only IsVisible.
                return (IsVisible &&
                    (Parent == null || Parent.Parent == null ||
                        (Parent.IsExpanded && Parent.IsPresented)));
            }
        }

        private bool _readOnly;
        public bool IsReadOnly
        {
            get { return _readOnly; }
            protected set
            {
                if (_readOnly != value)
                {
                    _readOnly = value;
                    NotifyPropertyChanged("IsReadOnly");
                    // The command list depends on read-only mode (see
                    // CreateContextCommandsOverride), so it is invalidated here.
                    SetNeedUpdateContextCommands();
                }
            }
        }

        private bool _usefulForInput;
        public bool IsUsefulForInput
        {
            get { return _usefulForInput; }
            private set
            {
                if (_usefulForInput != value)
                {
                    _usefulForInput = value;
                    NotifyPropertyChanged("IsUsefulForInput");
                }
            }
        }

        private bool _visible = true;
        public virtual bool IsVisible
        {
            get { return _visible; }
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    NotifyPropertyChanged("IsVisible");
                }
            }
        }

        private ImageSource _image;
        public ImageSource Image
        {
            get { return _image; }
            protected set
            {
                if (_image != value)
                {
                    _image = value;
                    NotifyPropertyChanged("Image");
                }
            }
        }

        /// <summary>
        /// -1 means no image has been chosen yet. The setter calls UpdateImageOverride only when
        /// the index changes, so the initial value never triggers it. The overlay and status
        /// indexes below follow the same pattern.
        /// </summary>
        private int _imageIndex = -1;
        protected int ImageIndex
        {
            get { return _imageIndex; }
            set
            {
                if (_imageIndex != value)
                {
                    _imageIndex = value;
                    UpdateImageOverride();
                }
            }
        }

        private ImageSource _overlayImage;
        public ImageSource OverlayImage
        {
            get { return _overlayImage; }
            protected set
            {
                if (_overlayImage != value)
                {
                    _overlayImage = value;
                    NotifyPropertyChanged("OverlayImage");
                }
            }
        }

        private int _overlayImageIndex = -1;
        protected int OverlayImageIndex
        {
            get { return _overlayImageIndex; }
            set
            {
                if (_overlayImageIndex != value)
                {
                    _overlayImageIndex = value;
                    UpdateOverlayImageOverride();
                }
            }
        }

        private ImageSource _statusImage;
        public ImageSource StatusImage
        {
            get { return _statusImage; }
            protected set
            {
                if (_statusImage != value)
                {
                    _statusImage = value;
                    NotifyPropertyChanged("StatusImage");
                }
            }
        }

        private int _statusImageIndex = -1;
        protected int StatusImageIndex
        {
            get { return _statusImageIndex; }
            set
            {
                if (_statusImageIndex != value)
                {
                    _statusImageIndex = value;
                    UpdateStateImageOverride();
                }
            }
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    NotifyPropertyChanged("Name");
                }
            }
        }

        private string _value;
        public string Value
        {
            get { return _value; }
            set
            {
                if (_value != value)
                {
                    _value = value;
                    NotifyPropertyChanged("Value");
                }
            }
        }

        private List<ICommand> _contextCommands;
        public List<ICommand> ContextCommands
        {
            get
            {
                // Built on first read and cached until SetNeedUpdateContextCommands clears it. A
                // null result from the override becomes an empty list, so callers never get null.
                if (_contextCommands == null)
                {
                    _contextCommands = CreateContextCommandsOverride();
                    if (_contextCommands == null)
                        _contextCommands = new List<ICommand>();
                }
                return _contextCommands;
            }
        }

        /// <summary>
        /// Set by LoadChildren and cleared by UnloadChildren. It separates an item whose children
        /// are not loaded yet from one that simply has no children.
        /// </summary>
        protected bool ChildrenAreLoaded { get; private set; }
        #endregion
        #region Methods
        /// <summary>
        /// Возвращает менеджер анимации.
        /// </summary>
        public virtual Animation3D.PeldeNorManager GetAnimationManager()
        {
            // Document-level services come from the owner, so an item without an owner gets null.
            return (Owner != null ? Owner.GetAnimationManager() : null);
        }

        /// <summary>
        /// Возвращает файл истории документа.
        /// </summary>
        public virtual DocHistory GetDocumentHistory()
        {
            if (Owner == null)
                return null;
            return Owner.GetDocumentHistory();
        }

        /// <summary>
        /// Merges the object ids queued by AddObjectOverride into Items and then clears the queue.
        /// A null or empty queue just resets the field.
        /// </summary>
        public void CompleteAddObjects()
        {
            if (_newObjectIds == null)
                return;
            int ct = _newObjectIds.Count;
            if (ct == 0)
            {
                _newObjectIds = null;
                return;
            }
            // Пользователем добавлены новые объекты.

            // Список целей в порядке отображения в дереве.
            List<McObjectId> trgList = new List<McObjectId>();
            // Seeds the target list with the ids of existing object children, in display order.
            // Children that are not object items, such as folders, are skipped.
            foreach (TreeItemViewModel item in Items)
            {
                if (item is ObjectTreeItemViewModel)
                    trgList.Add(((ObjectTreeItemViewModel)item).ObjectId);
            }
            // Queued ids that are already shown are dropped. The i-- and ct-- keep the loop
            // aligned after RemoveAt. Example: queue [A,B] with A already shown removes A at i=0,
            // then B is examined at index 0 with ct=1.
            for (int i = 0; i < ct; i++)
            {
                McObjectId trgId = _newObjectIds[i];
                if (trgList.Contains(trgId))
                {
                    // Объект уже отображается в дереве: исключаем его из списка добавляемых.
                    _newObjectIds.RemoveAt(i--);
                    ct--;
                    continue;
                }
                trgList.Add(trgId);
            }
            // Находим новый порядок отображения соответствующих элементов истории в дереве.
            if (trgList.Count > 1)
                // Сохраняем порядок взаимодействия с документом PelviRa.
                trgList = Service.ReorderObjectsDueToTheirDepends(trgList, false, true);
            for (int i = 0; i < ct; i++)
            {
                McObjectId trgId = _newObjectIds[i];
                // Ids for which no item can be created are skipped, though they stay in trgList.
                TreeItemViewModel trgItem = DocumentTreeItemViewModel.CreateItem(trgId, true);
                if (trgItem == null)
                    continue;
                // Определяем позицию, на которую помещаем элемент дерева.
                int insIndex = -1;
                int trgIndex = trgList.IndexOf(trgId);
                // Finds the first object child that comes later in trgList than the new id.
                // Example: trgList [X,N,Y] and Items [X,Y]: N has index 1, X (0) is not greater, Y
                // (2) is, so N goes in at j=1. Items inserted earlier in this loop take part in
                // later searches.
                for (int j = 0; j < Items.Count; j++)
                {
                    ObjectTreeItemViewModel item = Items[j] as ObjectTreeItemViewModel;
                    if (item == null)
                        continue;
                    int curIndex = trgList.IndexOf(item.ObjectId);
                    if (curIndex > trgIndex)
                    {
                        insIndex = j;
                        break;
                    }
                }
                // Вставляем новый элемент дерева в нужное место (или добавляем в конец).
                bool itemIsInserted = false;
                // With no later object child, the item is appended after every child, including
                // non-object children.
                if (insIndex == -1)
                    itemIsInserted = Add(trgItem);
                else
                    itemIsInserted = Insert(insIndex, trgItem);
                // Insert or Add returns false when the item is rejected, for example because it
                // already has a parent or a different owner. Such an item gets no state update.
                if (itemIsInserted)
                {
                    // Если добавлен элемент документа или детали, обновляем и текущий элемент.
                    if ((trgItem is DocumentTreeItemViewModel) || (trgItem is PartTreeItemViewModel))
                        UpdateState();
                    trgItem.UpdateState();
                }
            }
            // Clearing the queue lets the next AddObjectOverride see a count of 1 and request a
            // new deferred batch.
            _newObjectIds = null;
        }

        /// <summary>
        /// Добавляет новый объект в качестве дочернего для данного элемента дерева.
        /// </summary>
        public void AddObject(McObjectId objectId)
        {
            if (!CanHaveItems)
                return;
            // A document item looks up objects in itself, and any other item uses its owner.
            DocumentTreeItemViewModel docItem =
                (this is DocumentTreeItemViewModel ?
                    (DocumentTreeItemViewModel)this :
                    Owner);
            if (docItem != null)
            {
                List<ObjectTreeItemViewModel> itemList = docItem.RecallObjectItems(objectId);
                // If a direct child already shows the object, that child is only refreshed and
                // nothing is added. Items showing the object under other parents do not block the
                // add.
                foreach (ObjectTreeItemViewModel trgItem in itemList)
                {
                    if (trgItem.Parent == this)
                    {
                        // Объект уже содержится в данном элементе дерева.
                        trgItem.UpdateState();
                        return;
                    }
                }
            }
            // Also reached when there is no owning document item.
            AddObjectOverride(objectId);
        }

        /// <summary>
        /// Удаляет из данного элемента дерева все дочерние элементы для указанного объекта.
        /// </summary>
        public void RemoveObject(McObjectId objectId)
        {
            DocumentTreeItemViewModel docItem =
                (this is DocumentTreeItemViewModel ?
                    (DocumentTreeItemViewModel)this :
                    Owner);
            if (docItem != null)
            {
                List<ObjectTreeItemViewModel> itemList = docItem.RecallObjectItems(objectId);
                foreach (ObjectTreeItemViewModel trgItem in itemList)
                {
                    // Only direct children of this item are removed. Items showing the same object
                    // elsewhere in the tree are left in place.
                    if (trgItem.Parent == this)
                        Remove(trgItem);
                }
            }
        }

        /// <summary>
        /// Добавляет новый элемент дерева последним дочерним для данного элемента.
        /// </summary>
        public bool Add(TreeItemViewModel item)
        {
            return Insert(Items.Count, item);
        }

        /// <summary>
        /// Вставляет новый элемент дерева дочерним для данного элемента в указанную позицию.
        /// </summary>
        public bool Insert(int index, TreeItemViewModel item)
        {
            // Rejects the insert when children are not allowed, the item is null, it already has a
            // parent, or it is owned by a different document. An item with no owner is accepted.
            if (!CanHaveItems)
                return false;
            if ((item == null) ||
                (item.Parent != null))
                return false;
            if ((item.Owner != null) &&
                (item.Owner != Owner))
                return false;
            try
            {
                Items.Insert(index, item);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Удаляет элемент дерева из дочерних элементов данного элемента.
        /// </summary>
        public bool Remove(TreeItemViewModel item)
        {
            // Short-circuits, so Items is not touched when children are not allowed. The result is
            // false also when the item was not a child.
            return (CanHaveItems && Items.Remove(item));
        }

        /// <summary>
        /// Удаляет все дочерние элементы из данного элемента.
        /// </summary>
        public void RemoveAllChildren()
        {
            if (CanHaveItems)
                Items.Clear();
        }

        /// <summary>
        /// Загружает дочерние элементы данного.
        /// </summary>
        public void LoadChildren()
        {
            if (CanHaveItems &&
                !ChildrenAreLoaded)
            {
                // The flag is set only after the override runs, so while it fills Items,
                // ChildrenAreLoaded still reads false.
                UpdateChildrenOverride();
                ChildrenAreLoaded = true;
            }
        }

        /// <summary>
        /// Устанавливает состояние выделения данного элемента дерева.
        /// </summary>
        public void SetIsSelected(bool value)
        {
            IsSelected = value;
        }

        /// <summary>
        /// Просит обновить меню элемента при следующей попытке его открытия.
        /// </summary>
        public void SetNeedUpdateContextCommands()
        {
            // When no list is cached there is nothing to invalidate, so neither a notification nor
            // a signal to the tree is sent.
            if (_contextCommands != null)
            {
                _contextCommands = null;
                NotifyPropertyChanged("ContextCommands");
                // Сигнализируем дереву.
                TreeViewModel tree = Tree as TreeViewModel;
                // The tree is signalled only when it is a TreeViewModel.
                if (tree != null)
                    tree.SetNeedUpdateContextCommands();
            }
        }

        /// <summary>
        /// Отменяет загрузку дочерних элементов данного.
        /// </summary>
        public void UnloadChildren()
        {
            if (CanHaveItems &&
                ChildrenAreLoaded)
            {
                // After clearing, the flag is reset so that the next expansion or UpdateChildren
                // loads the children again.
                RemoveAllChildren();
                ChildrenAreLoaded = false;
            }
        }

        /// <summary>
        /// Обновляет дочерние элементы текущего.
        /// </summary>
        public void UpdateChildren()
        {
            // Loaded children are refreshed, unloaded children of an expanded item are loaded, and
            // a collapsed item with unloaded children is left for lazy loading.
            if (CanHaveItems)
            {
                if (ChildrenAreLoaded)
                {
                    UpdateChildrenOverride();
                }
                else if (IsExpanded)
                {
                    LoadChildren();
                }
            }
        }

        /// <summary>
        /// Same refresh rule as UpdateChildren, then applied to every child present in Items after
        /// the refresh.
        /// </summary>
        public virtual void UpdateRecursively()
        {
            if (CanHaveItems)
            {
                if (ChildrenAreLoaded)
                {
                    UpdateChildrenOverride();
                }
                else if (IsExpanded)
                {
                    LoadChildren();
                }
                foreach (TreeItemViewModel child in Items)
                {
                    child.UpdateRecursively();
                }
            }
        }

        /// <summary>
        /// Обновляет состояние текущего элемента, например, устанавливает изображения и признак видимости.
        /// При этом дочерние элементы не обновляются.
        /// </summary>
        public void UpdateState()
        {
            // The command list is invalidated after the state update, because which commands apply
            // depends on that state.
            UpdateStateOverride();
            SetNeedUpdateContextCommands();
        }

        public virtual void UseForInput()
        {
        }

        /// <summary>
        /// Ignored until children are loaded, since a later load builds the full child set. The
        /// queue holds no duplicates. Only the first id of a new batch asks the tree to defer, so
        /// one CompleteAddObjects call handles the whole batch. The cast throws when Tree is not a
        /// TreeViewModel.
        /// </summary>
        protected virtual void AddObjectOverride(McObjectId objectId)
        {
            if (!CanHaveItems || !ChildrenAreLoaded)
                return;
            if (_newObjectIds == null)
                _newObjectIds = new List<McObjectId>();
            if (!_newObjectIds.Contains(objectId))
            {
                _newObjectIds.Add(objectId);
                if (_newObjectIds.Count == 1)
                    ((TreeViewModel)Tree).DeferAddObjects(this);
            }
        }

        protected virtual List<ICommand> CreateContextCommandsOverride()
        {
            // In read-only mode no commands are offered.
            if (IsReadOnly)
            {
                // Считаем, что внешние ссылки в режиме Readonly.
                return new List<ICommand>();
            }
            // Each shared command instance is added when it reports support for this item, and the
            // order of the checks sets the menu order.
            List<ICommand> cmdList = new List<ICommand>();
            if (EditCommand.Instance.SupportedByItem(this))
                cmdList.Add(EditCommand.Instance);
            if (EditLocalCutCommand.Instance.SupportedByItem(this))
                cmdList.Add(EditLocalCutCommand.Instance);
            if (OpenExternalReferenceCommand.Instance.SupportedByItem(this))
                cmdList.Add(OpenExternalReferenceCommand.Instance);
            if (OpenInEditorCommand.Instance.SupportedByItem(this))
                cmdList.Add(OpenInEditorCommand.Instance);
            if (EditInPlaceCommand.Instance.SupportedByItem(this))
                cmdList.Add(EditInPlaceCommand.Instance);
            if (FinishEditingCommand.Instance.SupportedByItem(this))
                cmdList.Add(FinishEditingCommand.Instance);
            if (EditPositionCommand.Instance.SupportedByItem(this))
                cmdList.Add(EditPositionCommand.Instance);
            if (RedefineCommand.Instance.SupportedByItem(this))
                cmdList.Add(RedefineCommand.Instance);
            if (RenameCommand.Instance.SupportedByItem(this))
                cmdList.Add(RenameRoutedCommand.Instance);
            if (InvertSectionDirectionCommand.Instance.SupportedByItem(this))
                cmdList.Add(InvertSectionDirectionCommand.Instance);
            if (EnableLiveSectionCommand.Instance.SupportedByItem(this))
                cmdList.Add(EnableLiveSectionCommand.Instance);
            if (DisableLiveSectionCommand.Instance.SupportedByItem(this))
                cmdList.Add(DisableLiveSectionCommand.Instance);
            if (DeleteCommand.Instance.SupportedByItem(this))
                cmdList.Add(DeleteCommand.Instance);
            if (CreateSketchCommand.Instance.SupportedByItem(this))
            {
                // Для систем координат эту команду вставляем в начало списка.
                if (this is CoordSysObjectTreeItemViewModel)
                    cmdList.Insert(0, CreateSketchCommand.Instance);
                else
                    cmdList.Add(CreateSketchCommand.Instance);
            }
            if (ShowCommand.Instance.SupportedByItem(this))
                cmdList.Add(ShowCommand.Instance);
            if (HideCommand.Instance.SupportedByItem(this))
                cmdList.Add(HideCommand.Instance);
            if (SuppressCommand.Instance.SupportedByItem(this))
                cmdList.Add(SuppressCommand.Instance);
            if (UnsuppressCommand.Instance.SupportedByItem(this))
                cmdList.Add(UnsuppressCommand.Instance);
            if (FixCommand.Instance.SupportedByItem(this))
                cmdList.Add(FixCommand.Instance);
            if (UnfixCommand.Instance.SupportedByItem(this))
                cmdList.Add(UnfixCommand.Instance);
            if (ShowInvisibleLinesCommand.Instance.SupportedByItem(this))
                cmdList.Add(ShowInvisibleLinesCommand.Instance);
            if (HideInvisibleLinesCommand.Instance.SupportedByItem(this))
                cmdList.Add(HideInvisibleLinesCommand.Instance);
            if (ShowInDocumentCommand.Instance.SupportedByItem(this))
                cmdList.Add(ShowInDocumentCommand.Instance);
            if (RebuildCommand.Instance.SupportedByItem(this))
                cmdList.Add(RebuildCommand.Instance);
            if (RedefineSketchBasePlaneCommand.Instance.SupportedByItem(this))
                cmdList.Add(RedefineSketchBasePlaneCommand.Instance);
            if (SetSketchCoordSystemCommand.Instance.SupportedByItem(this))
                cmdList.Add(SetSketchCoordSystemCommand.Instance);
            if (DisbandCommand.Instance.SupportedByItem(this))
                cmdList.Add(DisbandCommand.Instance);
            if (SaveToFileCommand.Instance.SupportedByItem(this))
                cmdList.Add(SaveToFileCommand.Instance);
            if (EditAssemblyPropertiesCommand.Instance.SupportedByItem(this))
                cmdList.Add(EditAssemblyPropertiesCommand.Instance);
            if (EditPartPropertiesCommand.Instance.SupportedByItem(this))
                cmdList.Add(EditPartPropertiesCommand.Instance);
            if (EditStandardPropertiesCommand.Instance.SupportedByItem(this))
                cmdList.Add(EditStandardPropertiesCommand.Instance);
            if (ShowStatusInfoRoutedCommand.Instance.SupportedByItem(this))
                cmdList.Add(ShowStatusInfoRoutedCommand.Instance);
            return cmdList;
        }

        protected virtual bool IsUsefulForInputOverride()
        {
            // The default is false, so IsUsefulForInput stays false unless a derived item
            // overrides this.
            return false;
        }

        protected virtual void UpdateChildrenOverride()
        {
        }

        protected virtual void UpdateImageOverride()
        {
            // Maps the current index to an image from the shared Images.TreeItem table. The
            // overlay uses the same table, and the status image uses Images.TreeItemStatus.
            Image = Images.TreeItem[ImageIndex];
        }

        protected virtual void UpdateOverlayImageOverride()
        {
            OverlayImage = Images.TreeItem[OverlayImageIndex];
        }

        protected virtual void UpdateStateOverride()
        {
        }

        protected virtual void UpdateStateImageOverride()
        {
            StatusImage = Images.TreeItemStatus[StatusImageIndex];
        }

        protected virtual void OnOwnerChanging(DocumentTreeItemViewModel newOwner)
        {
            // With a new owner, read-only mode follows that owner's ObjectIsBlockReference.
            // Detaching (null) leaves IsReadOnly as it was.
            if (newOwner != null)
            {
                // По умолчанию используется свойство внешнего владельца элемента.
                IsReadOnly = newOwner.ObjectIsBlockReference;
            }
        }

        protected virtual void OnParentChanging(TreeItemViewModel newParent)
        {
        }
        #endregion
        #region Fields
        /// <summary>
        /// Object ids waiting for CompleteAddObjects. It is null when nothing is pending.
        /// </summary>
        private List<McObjectId> _newObjectIds;
        #endregion
    }

    /// <summary>
    /// Leaf marker item with a fixed name and image. Each state update turns off children, which
    /// also unloads any that were loaded.
    /// </summary>
    public class EndOfPartTreeItemViewModel : TreeItemViewModel
    {
        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();
            CanHaveItems = false;
            Name = Resources.EndOfPart;
            ImageIndex = 25;
        }
    }

    /// <summary>
    /// Leaf item that edits a single typed value within optional bounds and passes commits to a
    /// callback given at construction.
    /// </summary>
    public class PropertyTreeItemViewModel : TreeItemViewModel
    {
        #region Constructors
        public PropertyTreeItemViewModel(
            Type propertyValueType,
            PropertyControlType propertyControl,
            IEnumerable<IComparable> propertyValues,
            Func<object, string> toStringConverter,
            Action<PropertyTreeItemViewModel, IComparable> commitAction)
        {
            CanHaveItems = false;
            _propertyValueType = propertyValueType;
            _propertyValueControl = propertyControl;
            // The sequence is copied, so later changes to the caller's sequence do not affect this
            // item. A null sequence stays null until PropertyValues creates an empty list.
            _propertyValues =
                (propertyValues != null ?
                    new List<IComparable>(propertyValues) :
                    null);
            _toStringConverter = toStringConverter;
            _commitAction = commitAction;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Hides the base property to make the setter public. It still assigns through the base
        /// setter, so notifications and command invalidation still happen.
        /// </summary>
        public new bool IsReadOnly
        {
            get { return base.IsReadOnly; }
            set { base.IsReadOnly = value; }
        }

        private readonly Type _propertyValueType;
        public Type PropertyValueType
        {
            get { return _propertyValueType; }
        }

        private readonly PropertyControlType _propertyValueControl;
        public PropertyControlType PropertyValueControl
        {
            get { return _propertyValueControl; }
        }

        private IComparable _propertyValue;
        public IComparable PropertyValue
        {
            get { return _propertyValue; }
            set
            {
                if (!Object.Equals(_propertyValue, value))
                {
                    IComparable oldValue = _propertyValue;
                    try
                    {
                        IComparable minValue = PropertyMinValue;
                        IComparable maxValue = PropertyMaxValue;
                        // Clamps to the bounds. Example: with min 0 and max 10, setting 15 stores
                        // 10 and setting -3 stores 0. A null bound is not applied. Changing the
                        // bounds later does not re-clamp the stored value.
                        if (minValue != null && minValue.CompareTo(value) > 0)
                            _propertyValue = minValue;
                        else if (maxValue != null && maxValue.CompareTo(value) < 0)
                            _propertyValue = maxValue;
                        else
                            _propertyValue = value;
                    }
                    catch
                    {
                        // When CompareTo throws, for example because the types do not match, the
                        // value is stored unclamped.
                        _propertyValue = value;
                    }
                    // Notifies only when the stored value really changed. Example: with the
                    // current value 10 and max 10, setting 15 clamps to 10 and raises nothing.
                    // Value is kept in sync as text.
                    if (!Object.Equals(_propertyValue, oldValue))
                    {
                        NotifyPropertyChanged("PropertyValue");
                        Value = ConvertValueToString(_propertyValue);
                    }
                }
            }
        }

        private IComparable _propertyMinValue;
        public IComparable PropertyMinValue
        {
            get { return _propertyMinValue; }
            set
            {
                if (!Object.Equals(_propertyMinValue, value))
                {
                    _propertyMinValue = value;
                    NotifyPropertyChanged("PropertyMinValue");
                }
            }
        }

        private IComparable _propertyMaxValue;
        public IComparable PropertyMaxValue
        {
            get { return _propertyMaxValue; }
            set
            {
                if (!Object.Equals(_propertyMaxValue, value))
                {
                    _propertyMaxValue = value;
                    NotifyPropertyChanged("PropertyMaxValue");
                }
            }
        }

        private List<IComparable> _propertyValues;
        public List<IComparable> PropertyValues
        {
            get { return _propertyValues ?? (_propertyValues = new List<IComparable>()); }
            set
            {
                _propertyValues = value;
                NotifyPropertyChanged("PropertyValues");
            }
        }
        #endregion
        #region Methods
        public void CommitValue(IComparable value)
        {
            // Does nothing without a callback or in read-only mode. PropertyValue is not set here,
            // so updating it is left to the callback.
            if (_commitAction != null && !IsReadOnly)
                _commitAction(this, value);
        }

        public string ConvertValueToString(object value)
        {
            // Uses the custom converter when one is given, otherwise ToString. A null result
            // becomes an empty string, so Value is never null after PropertyValue changes.
            string stringValue = null;
            if (_toStringConverter != null)
                stringValue = _toStringConverter(value);
            else
                stringValue = value != null ? value.ToString() : null;
            if (stringValue == null)
                stringValue = String.Empty;
            return stringValue;
        }
        #endregion
        #region Fields
        private Func<object, string> _toStringConverter;
        private Action<PropertyTreeItemViewModel, IComparable> _commitAction;
        #endregion
    }

    /// <summary>
    /// Folder item whose icon switches between closed and open states as it collapses or expands.
    /// </summary>
    public class FolderTreeItemViewModel : TreeItemViewModel
    {
        public FolderTreeItemViewModel(string folderName)
        {
            Name = folderName;
            UpdateImageIndex();
        }

        public override bool IsExpanded
        {
            get { return base.IsExpanded; }
            set
            {
                // The icon is refreshed only on a real change. The base setter still triggers the
                // lazy load of children.
                if (base.IsExpanded != value)
                {
                    base.IsExpanded = value;
                    UpdateImageIndex();
                }
            }
        }

        private void UpdateImageIndex()
        {
            // Chooses index 26 when collapsed and 27 when expanded.
            ImageIndex = (!IsExpanded ? ImageIndex = 26 : 27);
        }
    }

    /// <summary>
    /// Folder that keeps one child slot per GCS element type, in GcsElementsOrder. A slot holds an
    /// item for the existing object, or a placeholder built from the element type when the object
    /// is missing.
    /// </summary>
    public class GcsFolderTreeItemViewModel : FolderTreeItemViewModel
    {
        #region Constructors
        public GcsFolderTreeItemViewModel() :
            base(Resources.GcsFolderTreeItemName)
        {
            // Watches its own children so that a slot removed from outside can be restored.
            Items.CollectionChanged += OnChildrenCollectionChanged;
        }
        #endregion
        #region Fields 
        /// <summary>
        /// Fixed order of slots, filled in by the static constructor.
        /// </summary>
        private static List<GCSElementType> GcsElementsOrder;
        #endregion
        #region Properties
        /// <summary>
        /// Counter greater than zero while the folder itself changes Items, so its own removals do
        /// not trigger a restore. A counter rather than a flag lets these operations nest.
        /// </summary>
        private int InternalOperation { get; set; }
        #endregion
        #region Methods
        /// <summary>
        /// Replaces the placeholder in the slot for the object's element type. This relies on each
        /// child's position matching that type's position in GcsElementsOrder, and the cast throws
        /// if another kind of item sits there. A slot that already holds an object is only
        /// refreshed. The base queue is not used.
        /// </summary>
        protected override void AddObjectOverride(McObjectId objectId)
        {
            InternalOperation++;
            CoordSysObject csPari = objectId.GetObjectOfType<CoordSysObject>();
            if (csPari != null && csPari.IsGCSObject)
            {
                int actualIndex = GcsElementsOrder.IndexOf(csPari.GCSItemType);
                if (actualIndex >= 0 && actualIndex < Items.Count)
                {
                    CoordSysObjectTreeItemViewModel trgItem =
                        (CoordSysObjectTreeItemViewModel)Items[actualIndex];
                    if (trgItem.ObjectId.IsNull)
                    {
                        Remove(trgItem);
                        trgItem = new CoordSysObjectTreeItemViewModel(objectId);
                        Insert(actualIndex, trgItem);
                    }
                    trgItem.UpdateState();
                }
            }
            InternalOperation--;
        }

        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();
            // Visibility follows the owner's WorkObjectsAreVisible. Without an owner the folder
            // stays visible.
            IsVisible = (Owner != null ? Owner.WorkObjectsAreVisible : true);
        }

        protected override void UpdateChildrenOverride()
        {
            // Refreshes every slot. A null history makes UpdateGcsElements fetch it.
            UpdateGcsElements(GcsElementsOrder, null);
        }

        private void OnChildrenCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (InternalOperation > 0)
                return;
            // Only removals by other code matter, because the slot for each removed element type
            // has to come back.
            if (e.Action != NotifyCollectionChangedAction.Remove)
                return;
            List<GCSElementType> typeList = new List<GCSElementType>();
            foreach (object oldItem in e.OldItems)
            {
                if (oldItem is CoordSysObjectTreeItemViewModel)
                    typeList.Add(((CoordSysObjectTreeItemViewModel)oldItem).GcsElementType);
            }
            // The restore is posted to the current thread's dispatcher, so it runs after this
            // change notification has finished rather than changing Items from inside the handler.
            Dispatcher.CurrentDispatcher.BeginInvoke(
                new Action<IEnumerable<GCSElementType>, DocHistory>(UpdateGcsElements), typeList, null);
        }

        private void UpdateGcsElements(IEnumerable<GCSElementType> gcsElementTypes, DocHistory documentHistory)
        {
            // Without a document history no slot is changed.
            if (documentHistory == null)
            {
                documentHistory = GetDocumentHistory();
                if (documentHistory == null)
                    return;
            }
            InternalOperation++;
            foreach (GCSElementType gcsElementType in gcsElementTypes)
            {
                CoordSysObjectTreeItemViewModel trgItem = null;
                // Looks for the existing child that holds this element type's slot.
                foreach (IItemViewModel item in Items)
                {
                    CoordSysObjectTreeItemViewModel coordItem = item as CoordSysObjectTreeItemViewModel;
                    if (coordItem != null && coordItem.GcsElementType == gcsElementType)
                    {
                        trgItem = coordItem;
                        break;
                    }
                }
                bool gcsElementExists = documentHistory.DoesGCSElementExist(gcsElementType);
                // McObjectId.Null stands for an element the document does not have.
                McObjectId curObjectId = McObjectId.Null;
                if (gcsElementExists)
                    curObjectId = documentHistory.GetGCSElement(gcsElementType).ID;
                if (trgItem != null)
                {
                    // The document has the element, but the slot shows a placeholder or a
                    // different object, so it is replaced in place by an item for the current
                    // object.
                    if ((trgItem.ObjectId.IsNull || trgItem.ObjectId != curObjectId) && gcsElementExists)
                    {
                        // Объект заменен, но соответствующий TreeItem существует.
                        // Устанавливаем истинный объект.
                        int index = Items.IndexOf(trgItem);
                        Remove(trgItem);
                        Insert(index, trgItem = new CoordSysObjectTreeItemViewModel(curObjectId));
                    }
                    else if (!trgItem.ObjectId.IsNull && !gcsElementExists)
                    {
                        // Объект был удален, но в дереве все еще отображается.
                        int index = Items.IndexOf(trgItem);
                        Remove(trgItem);
                        Insert(index, trgItem = new CoordSysObjectTreeItemViewModel(gcsElementType));
                    }
                    trgItem.UpdateState();
                }
                else
                {
                    CoordSysObjectTreeItemViewModel newItem =
                        (gcsElementExists ?
                            new CoordSysObjectTreeItemViewModel(curObjectId) :
                            new CoordSysObjectTreeItemViewModel(gcsElementType));
                    // A missing slot goes before the first coordinate item that comes later in
                    // GcsElementsOrder. Example: with Items [View, Facade] and Plan missing,
                    // Plan's order index is 1, View's 0 is not greater, Facade's 2 is, so Plan is
                    // inserted at index 1.
                    int newIndex = GcsElementsOrder.IndexOf(gcsElementType);
                    int curIndex = 0;
                    for (; curIndex < Items.Count; curIndex++)
                    {
                        CoordSysObjectTreeItemViewModel item = Items[curIndex] as CoordSysObjectTreeItemViewModel;
                        if (item != null)
                        {
                            int itemIndex = GcsElementsOrder.IndexOf(item.GcsElementType);
                            if (newIndex < itemIndex)
                                break;
                        }
                    }
                    Insert(curIndex, newItem);
                    newItem.UpdateState();
                }
            }
            InternalOperation--;
        }
        #endregion
        #region Static
        /// <summary>
        /// Sets the slot order once, before first use of the type.
        /// </summary>
        static GcsFolderTreeItemViewModel()
        {
            GcsElementsOrder = new List<GCSElementType>()
            {
                GCSElementType.View,
                GCSElementType.Plan,
                GCSElementType.Facade,
                GCSElementType.AbsCoordSys, 
                GCSElementType.MaterialCoordSys,
                GCSElementType.ScannerCoordSys,
                GCSElementType.CustomCoordSys
            };
        }
        #endregion
    }
}
