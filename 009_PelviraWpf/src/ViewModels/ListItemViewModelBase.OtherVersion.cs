/*
 * Keeps a list item's IsSelected flag and its owning list's SelectedItems collection in step. The
 * setters raise changing and changed notifications, and the two notification overrides react to
 * them. A change of IsSelected adds or removes the item in the list's SelectedItems. A change of
 * IsSelectable to false first clears the selection. A change of ItemsSource moves a selected item
 * out of the old list's selection and into the new one's. With MultiSelectionEnabled off, the
 * collection is cleared before the add, so only this item is left in it.
 */
using System.Collections.Generic;

namespace Pelvira.Wpf.ViewModels
{
  /// <summary>
  /// Базовый класс для списочных элементов.
  /// </summary>
  public class ListItemViewModelBase : ItemViewModelBase, IListItemViewModel
  {
    bool _selected = false;
    bool _selectable = true;

    /// <summary>
    /// Инициализация нового экземпляра класса ListItemViewModelBase с параметрами по умолчанию.
    /// </summary>
    public ListItemViewModelBase()
      : base()
    {
    }

    /// <summary>
    /// Флаг доступности к выбору.
    /// </summary>
    /// <returns>true, если элемент можно выбрать, иначе - false.</returns>
    public virtual bool IsSelectable
    {
      get
      {
        return _selectable;
      }
      set
      {
        if (_selectable != value)
        {
          NotifyPropertyChanging("IsSelectable");
          _selectable = value;
          NotifyPropertyChanged("IsSelectable");
        }
      }
    }

    /// <summary>
    /// Флаг выбора.
    /// </summary>
    /// <returns>true, если элемент выбран, иначе - false.</returns>
    public virtual bool IsSelected
    {
      get
      {
        return _selected;
      }
      set
      {
        if (_selected != value)
        {
          // Selecting is refused while IsSelectable is false, but deselecting is still allowed.
          // For example, setting true on an unselectable item leaves it false and raises no
          // notification.
          if (value == true && IsSelectable == false)
            return;

          NotifyPropertyChanging("IsSelected");
          _selected = value;
          NotifyPropertyChanged("IsSelected");
        }
      }
    }

    protected override void NotifyPropertyChanged(string propertyName)
    {
      base.NotifyPropertyChanged(propertyName);

      switch (propertyName)
      {
        case "IsSelected":
          {
            IListViewModel list = ItemsSource as IListViewModel;

            if (list != null)
            {
              IItemsCollection selectedItems = list.SelectedItems;

              if (selectedItems != null)
              {
                if (IsSelected)
                {
                  if (list.MultiSelectionEnabled == false)
                    selectedItems.Clear();

                  selectedItems.Add(this);
                }
                else
                  selectedItems.Remove(this);
              }
            }

            break;
          }
        case "ItemsSource":
          {
            IListViewModel list = ItemsSource as IListViewModel;

            if (list != null)
            {
              IItemsCollection selectedItems = list.SelectedItems;

              if (selectedItems != null)
              {
                if (IsSelected)
                {
                  if (list.MultiSelectionEnabled == false)
                    selectedItems.Clear();

                  selectedItems.Add(this);
                }
              }
            }

            break;
          }
      }
    }
    protected override void NotifyPropertyChanging(string propertyName)
    {
      base.NotifyPropertyChanging(propertyName);

      switch (propertyName)
      {
        case "IsSelectable":
          {
            // This runs before the field changes, and the setter calls it only when the value
            // differs. So IsSelectable being true here means it is about to become false, and the
            // item is deselected first.
            if (IsSelectable && IsSelected)
              IsSelected = false;

            break;
          }
        case "ItemsSource":
          {
            // Runs while ItemsSource still refers to the old list, so a selected item leaves that
            // list's selection before the changed notification registers it in the new one.
            if (IsSelected)
            {
              IListViewModel list = ItemsSource as IListViewModel;

              if (list == null)
                return;

              ICollection<IItemViewModel> selectedItems = list.SelectedItems;

              if (selectedItems == null)
                return;

              selectedItems.Remove(this);
            }

            break;
          }
      }
    }
  }
}
