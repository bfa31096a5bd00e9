using System;
using System.Collections.Generic;
using System.Reflection;
using System.Collections;
using System.Collections.Specialized;

namespace Pelvira.Wpf.ViewModels
{
  /// <summary>
  /// Аргументы обработчика события "Объект был изменен".
  /// </summary>
  public class PropertyItemValueChangedEventArgs : EventArgs
  {
    readonly IPropertyItemsSourceViewModel _itemsSource;
    readonly IPropertyItemViewModel _item;

    /// <summary>
    /// Инициализация нового экземпляра класса PropertyItemValueChangedEventArgs с заданными значениями.
    /// </summary>
    /// <param name="itemsSource">Коллекция свойств редактируемых объектов.</param>
    /// <param name="item">Свойство, значение которого было изменено.</param>
    public PropertyItemValueChangedEventArgs(IPropertyItemsSourceViewModel itemsSource, IPropertyItemViewModel item)
    {
      _itemsSource = itemsSource;
      _item = item;
    }
    /// <summary>
    /// Коллекция свойств редактируемых объектов.
    /// </summary>
    public IPropertyItemsSourceViewModel ItemsSource
    {
      get
      {
        return _itemsSource;
      }
    }

    /// <summary>
    /// Свойство, значение которого было изменено.
    /// </summary>
    public IPropertyItemViewModel Item
    {
      get
      {
        return _item;
      }
    }
  }

  /// <summary>
  /// Модель представления источника элементов - коллекции свойств редактируемых объектов.
  /// </summary>
  public class PropertyItemsSourceViewModel : ListViewModelBase, IPropertyItemsSourceViewModel
  {
    object _source;

    /// <summary>
    /// Инициализация нового экземпляра класса PropertyItemsSourceViewModel с заданным объектом.
    /// </summary>
    /// <param name="source">Объект, свойства которого необходимо редактировать.</param>
    public PropertyItemsSourceViewModel(object source)
      : base()
    {
      OnSourceChanging(null, source);
      _source = source;
      Update();
    }

    /// <summary>
    /// Объект, свойства которого необходимо редактировать.
    /// </summary>
    public object Source
    {
      get
      {
        return _source;
      }
      set
      {
        // Reference comparison; assigning the same object again does not rebuild the items.
        if (_source != value)
        {
          // Unsubscribing from the old collection before the switch keeps its changes from
          // rebuilding items for the new source.
          OnSourceChanging(_source, value);
          _source = value;
          Update();
          NotifyPropertyChanged("Source");
        }
      }
    }

    event EventHandler<PropertyItemValueChangedEventArgs> _propertyItemValueChanged;

    public event EventHandler<PropertyItemValueChangedEventArgs> PropertyItemValueChanged
    {
      add { _propertyItemValueChanged += value; }
      remove { _propertyItemValueChanged -= value; }
    }
    /// <summary>
    /// Вызывает событие PropertyItemValueChanged.
    /// </summary>
    /// <param name="item">Свойство, значение которого было изменено.</param>
    protected void RaisePropertyItemValueChangedEvent(IPropertyItemViewModel item)
    {
      EventHandler<PropertyItemValueChangedEventArgs> handler = _propertyItemValueChanged;

      if (handler != null)
        handler(this, new PropertyItemValueChangedEventArgs(this, item));
    }

    /// <summary>
    /// Вызывается при изменении значения свойства.
    /// </summary>
    /// <param name="propertyItem">Модель представления свойства редактируемого объекта.</param>
    public void PropertyValueChanged(IPropertyItemViewModel propertyItem)
    {
      RaisePropertyItemValueChangedEvent(propertyItem);
    }

    /// <summary>
    /// Обновляет свойства редактируемого объекта согласно свойствам источника.
    /// </summary>
    public void Update()
    {
      object source = Source;

      // With a null source the list is emptied instead of being matched.
      if (source == null)
      {
        Items.Clear();
        return;
      }

      List<IPropertyItemViewModel> sourceItems = new List<IPropertyItemViewModel>();

      // An enumerable source is taken element by element as properties; any other object
      // contributes its public instance properties through reflection.
      if (source is IEnumerable)
      {
        // Объект является коллекцией
        foreach (object sourceProp in (IEnumerable)source)
        {
          IPropertyItemViewModel sourceItem = CreateItemForProperty(sourceProp);
          
          // Contains uses PropertyItemViewModel.Equals, which compares by name, so a later entry
          // with an already-seen name is dropped and the first one wins.
          if (sourceItem != null && !sourceItems.Contains(sourceItem))
            sourceItems.Add(sourceItem);
        }
      }
      else
      {
        BindingFlags bindFlags = BindingFlags.Instance | BindingFlags.Public;

        foreach (PropertyInfo sourceProp in source.GetType().GetProperties(bindFlags))
        {
          IPropertyItemViewModel sourceItem = CreateItemForProperty(sourceProp);
          
          if (sourceItem != null && !sourceItems.Contains(sourceItem))
            sourceItems.Add(sourceItem);
        }
      }

      // The items are matched by name to reuse existing view models, which keeps their selection
      // and bindings. For example, if the existing order is [B, A] and the new order is [A, B], A
      // is moved to index 0 and refreshed, and then B is already at index 1.
      IItemsCollection itemsCollection = Items;
      int index = 0;

      foreach (IPropertyItemViewModel sourceItem in sourceItems)
      {
        int existItemIndex = itemsCollection.IndexOf(sourceItem);

        if (index == existItemIndex)
          ((IPropertyItemViewModel)itemsCollection[existItemIndex]).InitFrom(sourceItem);
        else
        {
          if (existItemIndex == -1)
            itemsCollection.Insert(index, sourceItem);
          else
          {
            IPropertyItemViewModel existItem = null;

            // Move raises a single Move change; the other path removes and inserts, which can drop
            // the item's selection.
            if (itemsCollection is ItemsCollection)
            {
              existItem = (IPropertyItemViewModel)itemsCollection[existItemIndex];
              ((ItemsCollection)itemsCollection).Move(existItemIndex, index);
            }
            else
            {
              existItem = (IPropertyItemViewModel)itemsCollection[existItemIndex];
              itemsCollection.RemoveAt(existItemIndex);
              itemsCollection.Insert(index, existItem);
            }

            existItem.InitFrom(sourceItem);
          }
        }

        index++;
      }

      // Anything past the last matched position no longer exists in the source and is removed from
      // the end.
      while (index < itemsCollection.Count)
        itemsCollection.RemoveAt(itemsCollection.Count - 1);
    }

    /// <summary>
    /// Создает экземпляр IPropertyItemViewModel на основе информации о свойстве объекта.
    /// </summary>
    /// <param name="property">Информация о свойстве объекта.</param>
    protected virtual IPropertyItemViewModel CreateItemForProperty(object property)
    {
      // Ready-made view models are returned as they are, so they become the list's items directly.
      if (property is IPropertyItemViewModel)
        return (IPropertyItemViewModel)property;
      else if (property is PropertyInfo)
      {
        PropertyItemViewModel item = new PropertyItemViewModel();

        // Reflected properties are read against the current Source.
        if (item.InitFrom((PropertyInfo)property, Source))
          return item;
      }
      else
      {
        PropertyItemViewModel item = new PropertyItemViewModel();
        
        if (item.InitFrom(property))
          return item;
      }

      return null;
    }

    /// <summary>
    /// Вызывается, когда изменяется объект.
    /// </summary>
    /// <param name="oldSource">Старый объект.</param>
    /// <param name="newSource">Новый объект.</param>
    protected void OnSourceChanging(object oldSource, object newSource)
    {
      if (oldSource is INotifyCollectionChanged)
        ((INotifyCollectionChanged)oldSource).CollectionChanged -= SourceCollectionChanged;

      if (newSource is INotifyCollectionChanged)
        ((INotifyCollectionChanged)newSource).CollectionChanged += SourceCollectionChanged;
    }
    void SourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      Update();
    }
  }
}
