/*
 * Provides a list view model whose SelectedItems collection stays in step, in both directions,
 * with the items' own IsSelected flags. Adding, removing or replacing entries in the collection
 * sets the flags on the affected items. An item whose flag changes adds or removes itself through
 * its own notifications. The collection records the item it is changing at that moment, so the
 * item's echoing call back into Add or Remove is declined rather than applied twice. Turning
 * MultiSelectionEnabled off clears the selection, and the default collection deselects every item
 * it clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Pelvira.Wpf.ViewModels {
    /// <summary>
    /// Базовый класс списков.
    /// </summary>
    public class ListViewModelBase : ItemsSourceViewModelBase, IListViewModel {

        /// <summary>
        /// Базовый класс для коллекций отмеченных элементов
        /// </summary>
        public class SelectedItemsCollection : ItemsCollection {

            #region Fields

            /// <summary>
            /// Set only for the duration of one IsSelected assignment in SelectItems or
            /// UnselectItems, and reset to null right after it.
            /// </summary>
            private IItemViewModel _selectingItem;

            #endregion

            #region Methods

            /// <summary>
            /// Создает объект.
            /// </summary>
            /// <param name="list">Список, которому принадлежит объект</param>
            public SelectedItemsCollection(IListViewModel list)
                : base(list) {
                // Создает объект.
            }

            /// <summary>
            /// Проверяет, возможно ли добавление в коллекцию.
            /// </summary>
            /// <param name="item">проверяемый объект</param>
            /// <returns>Возвращает true, если добавление возможно</returns>
            protected override bool CanAddItem(IItemViewModel item) {
                // Refuses null. It also refuses the item whose flag this collection is setting at
                // that moment, because that item's IsSelected notification calls Add on this
                // collection again.
                return item != null && item != _selectingItem;
            }

            /// <summary>
            /// Проверяет, можно ли удалить объект из коллекции.
            /// </summary>
            /// <param name="item">удаляемый объект</param>
            /// <returns>Возвращает true, если удаление возможно</returns>
            protected override bool CanRemoveItem(IItemViewModel item) {
                // The same guard applies to removal: the item that UnselectItems is deselecting
                // tries to remove itself and is declined here.
                return item != _selectingItem;
            }

            /// <summary>
            /// Удаляет все элементы из коллекции.
            /// </summary>
            protected override void ClearItems() {
                // The items are copied before the base clear because the clear empties the live
                // list; the copy is what gets deselected afterwards. Because deselection happens
                // after the clear, each item's own Remove call no longer finds itself in the
                // collection.
                List<IItemViewModel> removedItems = new List<IItemViewModel>(Items);
                base.ClearItems();

                foreach(IItemViewModel item in removedItems)
                    if(item is IListItemViewModel selectableItem)
                        selectableItem.IsSelected = false;
            }

            /// <summary>
            /// Процедура-обработчик изменения элементов коллекции.
            /// </summary>
            /// <param name="e">Параметры события</param>
            protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e) {
                // Only Add, Remove and Replace update the items' flags. Other actions fall through
                // without touching any flag, and deselection on clear is handled in ClearItems.
                switch(e.Action) {
                    case NotifyCollectionChangedAction.Add:
                        SelectItems(e.NewItems);
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        UnselectItems(e.OldItems);
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        UnselectItems(e.OldItems);
                        SelectItems(e.NewItems);
                        break;
                    default:
                        break;
                }

                // The flags are updated before the base handling runs, so whatever the base does
                // with this change sees the items' new IsSelected values.
                base.OnCollectionChanged(e);
            }

            /// <summary>
            /// Items that are already selected are skipped, so an item that added itself from its
            /// own notification is not touched a second time.
            /// </summary>
            private void SelectItems(IList items) {
                if(items != null)
                    foreach(IItemViewModel item in items)
                        if(item is IListItemViewModel selectableItem && !selectableItem.IsSelected) {
                            _selectingItem = item;
                            selectableItem.IsSelected = true;
                            _selectingItem = null;
                        }
            }

            /// <summary>
            /// Mirrors SelectItems for items leaving the collection; items that are already
            /// unselected are skipped.
            /// </summary>
            private void UnselectItems(IList items) {
                if(items != null)
                    foreach(IItemViewModel item in items)
                        if(item is IListItemViewModel selectableItem && selectableItem.IsSelected) {
                            _selectingItem = item;
                            selectableItem.IsSelected = false;
                            _selectingItem = null;
                        }
            }
            #endregion
        }

        #region Fields

        /// <summary>
        /// False by default, which means a single selection.
        /// </summary>
        private bool _multiSelectionEnabled;

        /// <summary>
        /// Assigned once in the constructor and never replaced afterwards.
        /// </summary>
        private readonly IItemsCollection _selectedItems;

        #endregion

        #region Properties

        /// <summary>
        /// Устанавливает или возвращает признак выбора нескольких элементов списка.
        /// </summary>
        public bool MultiSelectionEnabled {
            get { return _multiSelectionEnabled; }
            set {
                if(_multiSelectionEnabled != value) {
                    NotifyPropertyChanging("MultiSelectionEnabled");
                    _multiSelectionEnabled = value;
                    NotifyPropertyChanged("MultiSelectionEnabled");
                }
            }
        }

        /// <summary>
        /// Возвращает коллекцию отмеченных элементов.
        /// </summary>
        public IItemsCollection SelectedItems {
            get { return _selectedItems; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Создает объект.
        /// </summary>
        public ListViewModelBase() {
            // Создает объект.

            IItemsCollection items = CreateSelectedItemsCollection();

            // A read-only collection returned by the hook cannot take adds and removes, so it is
            // replaced by the default collection. A writable one is emptied before use.
            if(items != null && !items.IsReadOnly) {
                items.Clear();

                _selectedItems = items;
            }
            else
                _selectedItems = CreateDefaultSelectedItemsCollection();
        }

        internal virtual IItemsCollection CreateDefaultSelectedItemsCollection() => new SelectedItemsCollection(this);
        /// <summary>
        /// This hook is called from the base constructor, before any derived constructor body has
        /// run. Returning null selects the built-in SelectedItemsCollection.
        /// </summary>
        protected virtual IItemsCollection CreateSelectedItemsCollection() => null;

        /// <summary>
        /// Уведомляет об изменении свойства
        /// </summary>
        /// <param name="propertyName">имя свойства</param>
        protected override void NotifyPropertyChanged(string propertyName) {
            base.NotifyPropertyChanged(propertyName);

            // Switching to single selection empties the whole selection rather than keeping one
            // item. With the default collection, ClearItems then sets IsSelected to false on each
            // cleared item.
            if(propertyName == "MultiSelectionEnabled")
                if(!MultiSelectionEnabled && SelectedItems != null)
                    SelectedItems.Clear();
        }

        #endregion
    }
}
