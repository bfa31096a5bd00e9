/*
 * Keeps a list item's selection flag in step with the SelectedItems collection of the list that
 * owns it. Setting IsSelected raises the changing and changed notifications. The changed override
 * then adds the item to the owning list's SelectedItems or removes it, and it first empties that
 * collection when the list allows only one selection. When the owner changes, the changing
 * override takes the item out of the old list's selection, and the changed override puts a
 * selected item into the new list's selection.
 */
namespace Pelvira.Wpf.ViewModels {
    /// <summary>
    /// Базовый класс для элементов списков
    /// </summary>
    public class ListItemViewModelBase : ItemViewModelBase, IListItemViewModel {

        /// <summary>
        /// Starts true. When it is about to turn false, the changing notification deselects the
        /// item first.
        /// </summary>
        private bool _selectable = true;

        private bool _selected;

        /// <summary>
        /// Устанавливает или возвращает признак возможности выбора для элемента списка.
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
        /// Устанавливает или возвращает признак выбранного элемента списка.
        /// </summary>
        public virtual bool IsSelected {
            get { return _selected; }
            set {
                // The equality test comes first, so deselecting is always allowed. Selecting an
                // unselectable item is refused without raising any notification.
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
        /// Создает объект.
        /// </summary>
        public ListItemViewModelBase() {
            // Создает объект.
        }

        /// <summary>
        /// Уведомляет о завершении изменения свойства.
        /// </summary>
        /// <param name="propertyName">Свойство, в котором произошло изменение</param>
        protected override void NotifyPropertyChanged(string propertyName) {
            base.NotifyPropertyChanged(propertyName);

            // Only the owner found in ItemsSource is consulted. An owner that is not an
            // IListViewModel, or that has no SelectedItems, leaves the item's flag unsynced.
            switch(propertyName) {
                case "IsSelected":
                    IListViewModel sourceList = ItemsSource as IListViewModel;
                    IItemsCollection selectedItems = sourceList == null ? null : sourceList.SelectedItems;
                    if(selectedItems != null) {
                        if(IsSelected) {
                            // In single-selection mode the collection is emptied before the add,
                            // so selecting B while A is selected leaves only B.
                            if(!sourceList.MultiSelectionEnabled)
                                selectedItems.Clear();

                            selectedItems.Add(this);
                        }
                        else
                            selectedItems.Remove(this);
                    }
                    break;
                case "ItemsSource":
                    IListViewModel parentList = ItemsSource as IListViewModel;
                    if(parentList != null) {
                        IItemsCollection parentSelectedItems = parentList.SelectedItems;
                        // A reattached item keeps its selection: if it was selected before the
                        // move, it joins the new list's SelectedItems.
                        if(parentSelectedItems != null && IsSelected) {
                            if(!parentList.MultiSelectionEnabled)
                                parentSelectedItems.Clear();

                            parentSelectedItems.Add(this);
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
                    // This runs before the field changes, so IsSelectable still holds the old
                    // value. True here means it is about to become false, so the item is
                    // deselected while that is still permitted.
                    if(IsSelectable && IsSelected)
                        IsSelected = false;
                    break;
                case "ItemsSource":
                    // This runs while ItemsSource still points at the old list, which is the only
                    // point at which the item can be taken out of that list's selection.
                    if(IsSelected && ItemsSource is IListViewModel list)
                        list.SelectedItems?.Remove(this);
                    break;
            }
        }
    }
}
