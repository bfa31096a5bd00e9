/*
 * Holds a list view model's selection as a collection that keeps each item's IsSelected flag
 * matched to its membership. The constructor picks the collection once: a writable one from
 * CreateSelectedItemsCollection, emptied first, or else a SelectedItemsCollection. Adding or
 * removing in that collection sets or clears the item's flag, and the item's own flag change tries
 * to add or remove itself again. The collection refuses that echo for the item it is currently
 * syncing. Turning MultiSelectionEnabled off clears the selection.
 */
using System;
using System.Collections.Generic;

namespace Pelvira.Wpf.ViewModels
{
  /// <summary>
  /// Базовый класс для коллекций списочных элементов.
  /// </summary>
  public class ListViewModelBase : ItemsSourceViewModelBase, IListViewModel
  {
    bool _multiSelectionEnabled = false;
    readonly IItemsCollection _selectedItems;

    /// <summary>
    /// Инициализация нового экземпляра класса ListViewModelBase с параметрами по умолчанию.
    /// </summary>
    public ListViewModelBase()
      : base()
    {
      // CreateSelectedItemsCollection is virtual and called from this constructor, so an override
      // runs before the derived class's constructor body and cannot rely on fields set there.
      IItemsCollection selectedItems = CreateSelectedItemsCollection();

      if (selectedItems != null && !selectedItems.IsReadOnly)
      {
        selectedItems.Clear();
        _selectedItems = selectedItems;
      }
      else
        _selectedItems = CreateDefaultSelectedItemsCollection();
    }

    /// <summary>
    /// Признак возможности выделения нескольких дочерних элементов.
    /// </summary>
    /// <returns>true, если возможно выделение нескольких дочерних элементов.</returns>
    public bool MultiSelectionEnabled
    {
      get
      {
        return _multiSelectionEnabled;
      }
      set
      {
        if (_multiSelectionEnabled != value)
        {
          NotifyPropertyChanging("MultiSelectionEnabled");
          _multiSelectionEnabled = value;
          NotifyPropertyChanged("MultiSelectionEnabled");
        }
      }
    }

    /// <summary>
    /// Выделенные дочерние элементы.
    /// </summary>
    public IItemsCollection SelectedItems
    {
      get
      {
        return _selectedItems;
      }
    }

    internal virtual IItemsCollection CreateDefaultSelectedItemsCollection()
    {
      return new SelectedItemsCollection(this);
    }
    /// <summary>
    /// Создает коллекцию выделенных дочерних элементов.
    /// </summary>
    protected virtual IItemsCollection CreateSelectedItemsCollection()
    {
      return null;
    }

    protected override void NotifyPropertyChanged(string propertyName)
    {
      base.NotifyPropertyChanged(propertyName);

      // With the default collection, clearing goes through SelectedItemsCollection.ClearItems,
      // which also resets each former member's IsSelected.
      if (propertyName == "MultiSelectionEnabled" && !MultiSelectionEnabled && SelectedItems != null)
      {
        SelectedItems.Clear();
      }
    }

    /// <summary>
    /// Коллекция выделенных объектов.
    /// </summary>
    public class SelectedItemsCollection : Pelvira.Wpf.ViewModels.ItemsCollection
    {
      /// <summary>
      /// The item whose IsSelected is being set by this collection. While it is non-null,
      /// CanAddItem and CanRemoveItem refuse that item, so its own flag change does not add or
      /// remove it a second time.
      /// </summary>
      IItemViewModel _selectingItem;

      public SelectedItemsCollection(IListViewModel list)
        : base(list)
      {
      }

      protected override bool CanAddItem(IItemViewModel item)
      {
        return item != null && item != _selectingItem;
      }
      protected override bool CanRemoveItem(IItemViewModel item)
      {
        return item != _selectingItem;
      }

      protected override void ClearItems()
      {
        // A copy is taken because base.ClearItems empties Items, and the former members are still
        // needed afterwards to reset their flags.
        List<IItemViewModel> originalItems = new List<IItemViewModel>(Items);
        base.ClearItems();

        foreach (IItemViewModel item in originalItems)
        {
          if (item is IListItemViewModel)
            ((IListItemViewModel)item).IsSelected = false;
        }
      }

      protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
      {
        switch (e.Action)
        {
          case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
            SelectItems(e.NewItems);
            break;
          case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
            UnselectItems(e.OldItems);
            break;
          case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
            UnselectItems(e.OldItems);
            SelectItems(e.NewItems);
            break;
        }

        // Flags are synced before the base raises the event, so handlers already see matching
        // IsSelected values. Move and Reset actions change no flags here.
        base.OnCollectionChanged(e);
      }
      void SelectItems(System.Collections.IList items)
      {
        if (items != null)
        {
          foreach (IItemViewModel item in items)
          {
            IListItemViewModel sourceItem = item as IListItemViewModel;

            if (sourceItem != null && !sourceItem.IsSelected)
            {
              _selectingItem = item;
              sourceItem.IsSelected = true;
              _selectingItem = null;
            }
          }
        }
      }
      void UnselectItems(System.Collections.IList items)
      {
        if (items != null)
        {
          foreach (IItemViewModel item in items)
          {
            IListItemViewModel sourceItem = item as IListItemViewModel;

            if (sourceItem != null && sourceItem.IsSelected)
            {
              _selectingItem = item;
              sourceItem.IsSelected = false;
              _selectingItem = null;
            }
          }
        }
      }
    }
  }
}
