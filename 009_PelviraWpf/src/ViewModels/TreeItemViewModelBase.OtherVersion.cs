/*
 * Gives a tree node expansion, selection and a child collection, and keeps the root tree's
 * SelectedItems in step with the IsSelected flags of the nodes under it. The setters raise
 * changing and changed notifications, and the two notification overrides do the work. Selection is
 * registered in the tree found at the root. Collapsing a node deselects its descendants. Moving a
 * node to another parent takes it and its selected descendants out of the old tree's selection and
 * puts them into the new one's. The child collection exists only while CanHaveItems is true, and
 * its IsEmpty changes drive HasItems.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Pelvira.Wpf.ViewModels
{
  /// <summary>
  /// Базовый класс для сложных элементов.
  /// </summary>
  public class TreeItemViewModelBase : ItemViewModelBase, ITreeItemViewModel
  {
    bool _expanded;
    IItemsCollection _items;
    bool _selected;

    /// <summary>
    /// Defaults to true, so the constructor creates a child collection.
    /// </summary>
    bool _canHaveItems = true;
    bool _selectable = true;

    /// <summary>
    /// Инициализация нового экземпляра класса TreeItemViewModelBase с параметрами по умолчанию.
    /// </summary>
    public TreeItemViewModelBase()
      : base()
    {
      InitItemsCollection();
    }

    /// <summary>
    /// Значение, определяющее возможность наличия дочерних элементов.
    /// </summary>
    public virtual bool CanHaveItems
    {
      get
      {
        return _canHaveItems;
      }
      set
      {
        if (_canHaveItems != value)
        {
          NotifyPropertyChanging("CanHaveItems");
          _canHaveItems = value;
          NotifyPropertyChanged("CanHaveItems");
        }
      }
    }

    /// <summary>
    /// Значение, которое определяет наличие дочерних элементов.
    /// </summary>
    public virtual bool HasItems
    {
      get
      {
        // False both when the node cannot have items, so that Items is null, and when the
        // collection is empty.
        return Items != null && Items.IsEmpty == false;
      }
    }

    /// <summary>
    /// Флаг развернутости дочерних элементов.
    /// </summary>
    /// <returns>true, если дочерние элементы развернуты, иначе - false.</returns>
    public virtual bool IsExpanded
    {
      get
      {
        return _expanded;
      }
      set
      {
        if (_expanded != value)
        {
          NotifyPropertyChanging("IsExpanded");
          _expanded = value;
          NotifyPropertyChanged("IsExpanded");
        }
      }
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
          if (value == true && IsSelectable == false)
            return;

          NotifyPropertyChanging("IsSelected");
          _selected = value;
          NotifyPropertyChanged("IsSelected");
        }
      }
    }

    /// <summary>
    /// Источник элементов.
    /// </summary>
    /// <returns>Коллекция элементов или null, если элемент не обладает возможностью иметь дочерние элементы.</returns>
    public IItemsCollection Items
    {
      get
      {
        return _items;
      }
    }

    public override IItemsSourceViewModel ItemsSource
    {
      get
      {
        return base.ItemsSource;
      }
      set
      {
        // Parent and Tree are computed from ItemsSource, so their notifications surround the
        // assignment.
        NotifyPropertyChanging("Parent");
        NotifyPropertyChanging("Tree");
        base.ItemsSource = value;
        NotifyPropertyChanged("Parent");
        NotifyPropertyChanged("Tree");
      }
    }

    /// <summary>
    /// Родительский элемент.
    /// </summary>
    /// <returns>Родительский элемент или null, отсутствует.</returns>
    public ITreeItemViewModel Parent
    {
      get
      {
        return ItemsSource as ITreeItemViewModel;
      }
    }

    /// <summary>
    /// Родительское дерево.
    /// </summary>
    /// <returns>Родительское дерево или null, отсутствует.</returns>
    public ITreeViewModel Tree
    {
      get
      {
        // Tree is the root items source rather than the immediate parent, so the selection is kept
        // by the whole tree, not per level.
        return IItemViewModelExtensions.GetRootItemsSource(this) as ITreeViewModel;
      }
    }

    /// <summary>
    /// Инициализирует ссылку на коллекцию дочерних элементов.
    /// </summary>
    private void InitItemsCollection()
    {
      // Runs from the constructor and on every CanHaveItems change. It creates the collection when
      // items become allowed and none exists, and drops it when they are no longer allowed.
      bool bCanHaveItems = CanHaveItems;

      if (bCanHaveItems && _items == null)
      {
        NotifyPropertyChanging("Items");
        IItemsCollection itemsCollection = CreateItemsCollection();

        // An overriding CreateItemsCollection is used only if it returns a writable collection,
        // which is then emptied; otherwise the default ItemsCollection owned by this node is used.
        if (itemsCollection != null && !itemsCollection.IsReadOnly)
        {
          itemsCollection.Clear();
          itemsCollection.PropertyChanged += OnItemsCollectionPropertyChanged;
          _items = itemsCollection;
        }
        else
        {
          _items = CreateDefaultItemsCollection();
          _items.PropertyChanged += OnItemsCollectionPropertyChanged;
        }

        NotifyPropertyChanged("Items");
      }
      else if (bCanHaveItems == false && _items != null)
      {
        NotifyPropertyChanging("Items");

        // Children are detached before the collection is dropped, so none keeps this node as its
        // source.
        foreach (IItemViewModel item in _items)
          item.ItemsSource = null;

        _items = null;
        NotifyPropertyChanged("Items");
      }
    }

    internal virtual IItemsCollection CreateDefaultItemsCollection()
    {
      return new ItemsSourceViewModelBase.ItemsCollection(this);
    }
    /// <summary>
    /// Создает коллекцию дочерних элементов.
    /// </summary>
    /// <returns>Коллекция дочерних элементов или null, если объект не обладает возможностью иметь дочерние элементы.</returns>
    protected virtual IItemsCollection CreateItemsCollection()
    {
      return null;
    }

    protected override void NotifyPropertyChanged(string propertyName)
    {
      base.NotifyPropertyChanged(propertyName);

      switch (propertyName)
      {
        case "CanHaveItems":
          {
            InitItemsCollection();

            break;
          }
        case "IsExpanded":
          {
            // Only collapsing needs handling here: every selected tree item the visitor is given
            // below this node is deselected.
            if (!IsExpanded)
            {
              this.Enumerate(0, (item) =>
              {
                ITreeItemViewModel tneItem = item as ITreeItemViewModel;

                if (tneItem != null && tneItem.IsSelected)
                  tneItem.IsSelected = false;

                return false;
              }
              , (item) => { return true; }, (item) => { return false; }, false, false);
            }

            break;
          }
        case "IsSelected":
          {
            ITreeViewModel tree = Tree;

            if (tree != null)
            {
              IItemsCollection selectedItems = tree.SelectedItems;

              if (selectedItems != null)
              {
                if (IsSelected)
                {
                  if (tree.MultiSelectionEnabled == false)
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
            ITreeViewModel tree = Tree;

            if (tree != null)
            {
              IItemsCollection selectedItems = tree.SelectedItems;

              if (selectedItems != null)
              {
                // Read once, so the same mode applies to this node and to its descendants. With
                // single selection, each selected node found clears the collection before adding
                // itself.
                bool multiSel = tree.MultiSelectionEnabled;
                
                if (IsSelected)
                {
                  if (multiSel == false)
                    selectedItems.Clear();

                  selectedItems.Add(this);
                }

                this.Enumerate(0, (item) =>
                {
                  ITreeItemViewModel tneItem = item as ITreeItemViewModel;

                  if (tneItem != null && tneItem.IsSelected)
                  {
                    if (multiSel == false)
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
    }
    protected override void NotifyPropertyChanging(string propertyName)
    {
      base.NotifyPropertyChanging(propertyName);

      switch (propertyName)
      {
        case "IsSelectable":
          {
            // Called only on a real change, so IsSelectable being true here means it is about to
            // become false; the node is deselected first.
            if (IsSelectable && IsSelected)
              IsSelected = false;

            break;
          }
        case "ItemsSource":
          {
            // Runs while ItemsSource still points to the old parent, so Tree still finds the old
            // root, and the node and its selected descendants leave that root's selection.
            ITreeViewModel tree = Tree;

            if (tree != null)
            {
              IItemsCollection selectedItems = tree.SelectedItems;

              if (selectedItems != null)
              {
                if (IsSelected)
                  selectedItems.Remove(this);

                this.Enumerate(0, (item) =>
                {
                  ITreeItemViewModel tneItem = item as ITreeItemViewModel;

                  if (tneItem != null && tneItem.IsSelected)
                    selectedItems.Remove(item);

                  return false;
                }, null, null, false, false);
              }
            }

            break;
          }
      }
    }

    /// <summary>
    /// Turns the collection's IsEmpty change into a HasItems notification, because HasItems is
    /// computed and has no setter.
    /// </summary>
    private void OnItemsCollectionPropertyChanged(object collection, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case "IsEmpty":
          {
            NotifyPropertyChanged("HasItems");
            break;
          }
      }
    }
  }
}
