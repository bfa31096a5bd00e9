/*
 * Models a node of a tree view whose selection is kept in the SelectedItems of the tree at the
 * root. A node owns a child collection only while CanHaveItems is true. Otherwise Items returns a
 * shared empty, read-only collection that ignores writes. Selecting or deselecting a node updates
 * the tree's selection, and collapsing a node deselects the nodes beneath it. Moving a node to
 * another parent takes it and its selected descendants out of the old tree's selection and adds
 * them to the new one. Parent and Tree are derived from ItemsSource and are announced together
 * with it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Pelvira.Wpf.ViewModels {
    /// <summary>
    /// Базовый класс для элементов дерева
    /// </summary>
    public class TreeItemViewModelBase : ItemViewModelBase, ITreeItemViewModel {

        #region Fields

        /// <summary>
        /// True by default, so the constructor creates a child collection.
        /// </summary>
        private bool _canHaveItems = true;

        private bool _expanded;

        /// <summary>
        /// Null while CanHaveItems is false; Items then returns the shared NullCollection.
        /// </summary>
        private IItemsCollection _items;

        private bool _selectable = true;

        private bool _selected;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Устанавливает или возвращает признак наличия подчиненных элементов.
        /// </summary>
        public virtual bool CanHaveItems {
            get { return _canHaveItems; }
            set {
                if(_canHaveItems != value) {
                    NotifyPropertyChanging("CanHaveItems");
                    _canHaveItems = value;
                    NotifyPropertyChanged("CanHaveItems");
                }
            }
        }

        /// <summary>
        /// Возвращает признак наличия подчиненных элементов.
        /// </summary>
        public virtual bool HasItems { get { return Items != null && !Items.IsEmpty; } }

        /// <summary>
        /// Устанавливает или возвращает признак раскрытого представления.
        /// </summary>
        public virtual bool IsExpanded {
            get { return _expanded; }
            set {
                if(_expanded != value) {
                    NotifyPropertyChanging("IsExpanded");
                    _expanded = value;
                    NotifyPropertyChanged("IsExpanded");
                }
            }
        }

        /// <summary>
        /// Устанавливает или возвращает возможность выбора для элемента списка.
        /// </summary>
        public virtual bool IsSelectable {
            get { return _selectable; }
            set {
                if(_selectable != value) {
                    NotifyPropertyChanging("IsSelectable");
                    _selectable = value;
                    NotifyPropertyChanged("IsSelectable");
                }
            }
        }

        /// <summary>
        /// Устанавливает или возвращает признак выбранного элемента.
        /// </summary>
        public virtual bool IsSelected {
            get { return _selected; }
            set {
                // Deselecting is always allowed. Selecting an unselectable node is refused without
                // raising any notification.
                if(_selected != value) {
                    // Нельзя выбрать неселективный элемент
                    if(value && !IsSelectable)
                        return;

                    NotifyPropertyChanging("IsSelected");
                    _selected = value;
                    NotifyPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Возвращает подчиненные элементы.
        /// </summary>
        public IItemsCollection Items { get { return _items ?? _commonNullCollection; } }

        /// <summary>
        /// Устанавливает или возвращает объект каталога, которому принадлежит
        /// элемент.
        /// </summary>
        /// <returns>Каталог, которому принадлежит элемент. Если элемент не принадлежит
        /// ни одному каталогу, возвращает значение NULL.</returns>
        public override IItemsSourceViewModel ItemsSource {
            get {
                return base.ItemsSource;
            }
            set {
                // Parent and Tree are computed from ItemsSource, so their changing and changed
                // notifications surround the base assignment.
                NotifyPropertyChanging("Parent");
                NotifyPropertyChanging("Tree");
                base.ItemsSource = value;
                NotifyPropertyChanged("Parent");
                NotifyPropertyChanged("Tree");
            }
        }

        /// <summary>
        /// Возвращает обьект родительского элемента.
        /// </summary>
        public ITreeItemViewModel Parent {
            // Null when the owner is not itself a tree node.
            get { return ItemsSource as ITreeItemViewModel; }
        }

        /// <summary>
        /// Возвращает обьект корневого элемента.
        /// </summary>
        public ITreeViewModel Tree {
            // Null when the root items source is not an ITreeViewModel; in that case the selection
            // hooks below do nothing.
            get { return ((IItemViewModel)this).GetRootItemsSource() as ITreeViewModel; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Создает объект
        /// </summary>
        public TreeItemViewModelBase() {
            // Создает объект.
            InitItemsCollection();
        }

        /// <summary>
        /// Обновляет коллекцию
        /// </summary>
        private void InitItemsCollection() {
            // Brings _items in line with CanHaveItems. It creates a collection when children are
            // allowed and none exists, and drops the collection when children are not allowed. In
            // the other two cases nothing changes.
            bool canHaveItems = CanHaveItems;
            if(canHaveItems && _items == null) {
                NotifyPropertyChanging("Items");

                IItemsCollection items = CreateItemsCollection();

                // A read-only collection from the hook is replaced by the default collection.
                // Either way, the collection gets the PropertyChanged handler that relays IsEmpty
                // as HasItems.
                if(items != null && !items.IsReadOnly) {
                    items.Clear();
                    items.PropertyChanged += OnItemsCollectionPropertyChanged;

                    _items = items;
                }
                else {
                    _items = CreateDefaultItemsCollection();

                    _items.PropertyChanged += OnItemsCollectionPropertyChanged;
                }

                NotifyPropertyChanged("Items");
            }
            else if(!canHaveItems && _items != null) {
                NotifyPropertyChanging("Items");

                // Children are detached from this node before the collection is dropped, so none
                // of them keeps this node as its owner.
                foreach(IItemViewModel item in _items)
                    item.ItemsSource = null;

                _items = null;
                NotifyPropertyChanged("Items");
            }
        }

        internal virtual IItemsCollection CreateDefaultItemsCollection() => new ItemsSourceViewModelBase.ItemsCollection(this);
        /// <summary>
        /// This hook is called from the constructor, before any derived constructor body has run.
        /// Returning null selects the default ItemsCollection.
        /// </summary>
        protected virtual IItemsCollection CreateItemsCollection() => null;

        /// <summary>
        /// Уведомляет об изменении свойства
        /// </summary>
        protected override void NotifyPropertyChanged(string propertyName) {
            base.NotifyPropertyChanged(propertyName);

            switch(propertyName) {
                case "CanHaveItems":
                    InitItemsCollection();
                    break;
                case "IsExpanded":
                    // Collapsing deselects the nodes the walk reaches beneath this one, so hidden
                    // nodes drop out of the selection. Expanding changes nothing.
                    if(!IsExpanded)
                        this.Enumerate(0, delegate (IItemViewModel item) {
                            ITreeItemViewModel treeItem = item as ITreeItemViewModel;
                            if(treeItem != null && treeItem.IsSelected)
                                treeItem.IsSelected = false;

                            return false;
                        }, delegate (IItemsSourceViewModel isrc) {
                            return true;
                        }, delegate (IItemsSourceViewModel isrc) {
                            return false;
                        }, false, false);
                    break;
                case "IsSelected":
                    if(Tree is ITreeViewModel tree) {
                        IItemsCollection selectedItems = tree.SelectedItems;
                        if(selectedItems != null) {
                            if(IsSelected) {
                                // In single-selection mode the tree's selection is emptied first,
                                // so only this node stays selected.
                                if(!tree.MultiSelectionEnabled)
                                    selectedItems.Clear();

                                selectedItems.Add(this);
                            }
                            else
                                selectedItems.Remove(this);
                        }
                    }
                    break;
                case "ItemsSource":
                    if(Tree is ITreeViewModel tree2) {
                        IItemsCollection selectedItems = tree2.SelectedItems;
                        if(selectedItems != null) {
                            // Read once for the new tree, then used both for this node and
                            // throughout the walk.
                            bool bMultiSelectionEnabled = tree2.MultiSelectionEnabled;

                            // A node arriving in a new tree brings its selection with it. In
                            // single-selection mode every add is preceded by a clear, so when
                            // several of the moved nodes are selected, only the last one added
                            // stays selected.
                            if(IsSelected) {
                                if(!bMultiSelectionEnabled)
                                    selectedItems.Clear();

                                selectedItems.Add(this);
                            }

                            // Selected descendants are registered too, because they moved along
                            // with this node.
                            this.Enumerate(0, delegate (IItemViewModel item) {
                                ITreeItemViewModel treeItem = item as ITreeItemViewModel;
                                if(treeItem != null && treeItem.IsSelected) {
                                    if(!bMultiSelectionEnabled)
                                        selectedItems.Clear();

                                    selectedItems.Add(item);
                                }

                                return false;
                            }, null, null, false, false);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Уведомляет о начале изменения свойства.
        /// </summary>
        /// <param name="propertyName">Свойство, в котором происходит изменение</param>
        protected override void NotifyPropertyChanging(string propertyName) {
            base.NotifyPropertyChanging(propertyName);

            switch(propertyName) {
                case "IsSelectable":
                    // IsSelectable still holds the old value here. True means it is about to turn
                    // false, so the node is deselected while that is still allowed.
                    if(IsSelectable && IsSelected)
                        IsSelected = false;
                    break;
                case "ItemsSource":
                    // This runs while the node still belongs to the old tree, so this node and its
                    // selected descendants are taken out of that tree's selection. Their
                    // IsSelected flags stay set, which lets the changed notification add them to
                    // the new tree.
                    if(Tree?.SelectedItems is IItemsCollection selectedItems) {
                        if(IsSelected)
                            selectedItems.Remove(this);

                        this.Enumerate(0, delegate (IItemViewModel item) {
                            ITreeItemViewModel treeItem = item as ITreeItemViewModel;
                            if(treeItem != null && treeItem.IsSelected)
                                selectedItems.Remove(item);
                            return false;
                        }, null, null, false, false);
                    }

                    break;
            }
        }

        /// <summary>
        /// A single instance serves every node that has no child collection, since NullCollection
        /// holds no state.
        /// </summary>
        private static readonly TreeItemViewModelBase.NullCollection _commonNullCollection
            = new TreeItemViewModelBase.NullCollection();

        //
        // Методы-обработчики события
        //
        private void OnItemsCollectionPropertyChanged(object collection, PropertyChangedEventArgs e) {
            // Relays the collection's change of emptiness as HasItems, which is computed from
            // Items.
            if(e.PropertyName == "IsEmpty")
                NotifyPropertyChanged("HasItems");
        }

        /// <summary>
        /// A collection that is always empty and read-only: writes are ignored, Count is 0, IndexOf
        /// returns -1, the indexer yields null, and event subscriptions are discarded.
        /// </summary>
        private class NullCollection : IItemsCollection {
            class Enumerator : System.Collections.Generic.IEnumerator<IItemViewModel> {
                IItemViewModel System.Collections.Generic.IEnumerator<IItemViewModel>.Current => null;
                bool System.Collections.IEnumerator.MoveNext() => false;
                void System.Collections.IEnumerator.Reset() { }
                object System.Collections.IEnumerator.Current => null;
                void IDisposable.Dispose() { }
            }

            bool IItemsCollection.IsEmpty => true;
            int IList<IItemViewModel>.IndexOf(IItemViewModel item) => -1;
            void IList<IItemViewModel>.Insert(int index, IItemViewModel item) { }
            void IList<IItemViewModel>.RemoveAt(int index) { }
            IItemViewModel IList<IItemViewModel>.this[int index] {
                get { return null; }
                set { }
            }

            void ICollection<IItemViewModel>.Add(IItemViewModel item) { }
            void ICollection<IItemViewModel>.Clear() { }
            bool ICollection<IItemViewModel>.Contains(IItemViewModel item) => false;
            void ICollection<IItemViewModel>.CopyTo(IItemViewModel[] array, int arrayIndex) { }
            bool ICollection<IItemViewModel>.Remove(IItemViewModel item) => false;
            int ICollection<IItemViewModel>.Count => 0;
            bool ICollection<IItemViewModel>.IsReadOnly => true;

            IEnumerator<IItemViewModel> IEnumerable<IItemViewModel>.GetEnumerator() => new Enumerator();
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => new Enumerator();

            event System.Collections.Specialized.NotifyCollectionChangedEventHandler System.Collections.Specialized.INotifyCollectionChanged.CollectionChanged {
                add { }
                remove { }
            }

            event System.ComponentModel.PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged {
                add { }
                remove { }
            }
        }

        #endregion Methods
    }
}
