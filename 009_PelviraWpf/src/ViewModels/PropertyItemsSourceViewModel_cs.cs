/*
 * Builds and maintains the list of property items shown for a source object, and reports edits of
 * their values. Update turns the source into items: one per element when the source is enumerable,
 * or one per public instance property otherwise. It merges them into the existing list by name, so
 * items already shown are reused and reordered rather than replaced. A source that raises
 * CollectionChanged is watched, and each change reruns Update. Items call PropertyValueChanged
 * when their Value changes, and this raises PropertyItemValueChanged carrying this object and the
 * item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Reflection;

namespace Pelvira.Wpf.ViewModels {
    /// <summary>
    /// Хранит аргументы события об изменении значения свойства.
    /// </summary>
    public class PropertyItemValueChangedEventArgs : EventArgs {
        private readonly IPropertyItemsSourceViewModel _itemsSource;
        private readonly IPropertyItemViewModel _item;

        /// <summary>
        /// Создает объект.
        /// </summary>
        /// <param name="itemsSource">Объект свойства</param>
        /// <param name="item">Свойство</param>
        public PropertyItemValueChangedEventArgs(IPropertyItemsSourceViewModel itemsSource, IPropertyItemViewModel item) {
            _itemsSource = itemsSource;
            _item = item;
        }

        /// <summary>
        /// Возвращает объект свойства.
        /// </summary>
        public IPropertyItemsSourceViewModel ItemsSource { get { return _itemsSource; } }

        /// <summary>
        /// Возвращает свойство.
        /// </summary>
        public IPropertyItemViewModel Item { get { return _item; } }
    }

    /// <summary>
    /// Базовый класс для наборов свойств.
    /// </summary>
    public class PropertyItemsSourceViewModel : ListViewModelBase, IPropertyItemsSourceViewModel {
        private object _source;

        /// <summary>
        /// Создает объект.
        /// </summary>
        /// <param name="source">Источник свойств</param>
        public PropertyItemsSourceViewModel(object source) {
            // Subscribes to the source before it is stored and before the first Update. The old
            // source is passed as null because nothing is being watched yet.
            OnSourceChanging(null, source);
            _source = source;
            Update();
        }

        /// <summary>
        /// Устанавливает или возвращает источник свойств.
        /// </summary>
        public object Source {
            get { return _source; }
            set {
                if(_source != value) {
                    // Unhooks the old source and hooks the new one before the rebuild, so changes
                    // from the new source from now on rerun Update.
                    OnSourceChanging(_source, value);

                    _source = value;
                    Update();

                    // Source is announced only once the item list already reflects the new source.
                    NotifyPropertyChanged("Source");
                }
            }
        }

        /// <summary>
        /// Backing delegate for the event accessors; null means there are no subscribers.
        /// </summary>
        private EventHandler<PropertyItemValueChangedEventArgs> _propertyItemValueChanged;

        /// <summary>
        /// Генерируется при изменении значения свойства.
        /// </summary>
        public event EventHandler<PropertyItemValueChangedEventArgs> PropertyItemValueChanged {
            add { _propertyItemValueChanged += value; }
            remove { _propertyItemValueChanged -= value; }
        }

        /// <summary>
        /// Обработка события об изменении значения свойства.
        /// </summary>
        /// <param name="item">Свойство</param>
        protected void RaisePropertyItemValueChangedEvent(IPropertyItemViewModel item) {
            // Reading the field once into a local means the null check and the call see the same
            // delegate, even if a handler is removed in between.
            EventHandler<PropertyItemValueChangedEventArgs> handler = _propertyItemValueChanged;
            if(handler != null)
                handler(this, new PropertyItemValueChangedEventArgs(this, item));
        }

        /// <summary>
        /// Сообщает, что свойство в списке было изменено.
        /// </summary>
        /// <param name="propertyItem">Объект нового значения свойства</param>
        public void PropertyValueChanged(IPropertyItemViewModel propertyItem) {
            // PropertyItemViewModel calls this from its Value setter unless its
            // PreventParentNotify flag is set.
            RaisePropertyItemValueChangedEvent(propertyItem);
        }

        /// <summary>
        /// Обновляет все свойства сохраняя существующие при сопоставимости.
        /// </summary>
        public void Update() {
            object source = Source;
            if(source == null) {
                // A null source empties the list, and no items are kept for a later source.
                Items.Clear();
                return;
            }

            List<IPropertyItemViewModel> newProperties = new List<IPropertyItemViewModel>();
            if(source is IEnumerable enumerable) {
                foreach(object property in enumerable) {
                    IPropertyItemViewModel item = CreateItemForProperty(property);
                    // Contains relies on the items' equality, which for PropertyItemViewModel is
                    // by name, so when two elements share a name the first one wins.
                    if(item != null && !newProperties.Contains(item))
                        newProperties.Add(item);
                }
            }
            else {
                foreach(PropertyInfo prop in source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
                    IPropertyItemViewModel item = CreateItemForProperty(prop);
                    if(item != null && !newProperties.Contains(item))
                        newProperties.Add(item);
                }
            }


            // Merge step: i is the target position. Because the names in newProperties are unique,
            // the slots before i already hold other names, so IndexOf returns i, a later index, or
            // -1. Example: old list [A, B, C], new set [B, D]. B is found at 1 and moves to 0,
            // giving [B, A, C]. D is not found and is inserted at 1, giving [B, D, A, C]. The loop
            // at the end then trims the list back to [B, D].
            IItemsCollection oldProperties = this.Items;

            int i = 0;
            foreach(IPropertyItemViewModel newProperty in newProperties) {
                int j = oldProperties.IndexOf(newProperty);
                if(i != j)
                    if(j == -1)
                        oldProperties.Insert(i, newProperty);
                    else {
                        IPropertyItemViewModel oldProperty = null;
                        // An ItemsCollection can move an entry in place; other collections get a
                        // remove followed by an insert.
                        if(oldProperties is ItemsCollection ic) {
                            oldProperty = (IPropertyItemViewModel)oldProperties[j];
                            ic.Move(j, i);
                        }
                        else {
                            oldProperty = (IPropertyItemViewModel)oldProperties[j];
                            oldProperties.RemoveAt(j);
                            oldProperties.Insert(i, oldProperty);
                        }

                        // The existing object is kept and takes over the new item's data, so
                        // anything bound to it keeps working across the rebuild.
                        oldProperty.InitFrom(newProperty);
                    }
                else
                    ((IPropertyItemViewModel)oldProperties[j]).InitFrom(newProperty);

                ++i;
            }

            // Everything after the last placed item had no match in the new set, so it is removed
            // from the end.
            while(i < oldProperties.Count)
                oldProperties.RemoveAt(oldProperties.Count - 1);
        }

        /// <summary>
        /// Создает объект свойства по внешнему объекту.
        /// </summary>
        /// <param name="property">Объект свойства или файла свойств</param>
        /// <returns>Возвращает объект свойства или значение null</returns>
        protected virtual IPropertyItemViewModel CreateItemForProperty(object property) {
            // Existing property view models are used as they are, so an enumerable of them is
            // mirrored directly.
            if(property is IPropertyItemViewModel)
                return (IPropertyItemViewModel)property;

            if(property is PropertyInfo) {
                PropertyItemViewModel item = new PropertyItemViewModel();
                // A reflected property is read together with Source, the object it belongs to.
                if(item.InitFrom((PropertyInfo)property, Source))
                    return item;
            }
            else {
                PropertyItemViewModel item = new PropertyItemViewModel();
                if(item.InitFrom(property))
                    return item;
            }

            // When InitFrom rejects a source element, this returns null and Update skips that
            // element.
            return null;
        }

        /// <summary>
        /// Вызывается перед изменением источника значений.
        /// </summary>
        /// <param name="oldSource">Старый источник</param>
        /// <param name="newSource">Новый источник</param>
        protected void OnSourceChanging(object oldSource, object newSource) {
            // {{ Monitoring source collection items
            if(oldSource is INotifyCollectionChanged)
                ((INotifyCollectionChanged)oldSource).CollectionChanged -= SourceCollectionChanged;

            // The handler is removed from the old source first, so that source no longer triggers
            // updates of this list.
            if(newSource is INotifyCollectionChanged)
                ((INotifyCollectionChanged)newSource).CollectionChanged += SourceCollectionChanged;
            // }}
        }

        private void SourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            // Any change, whatever its action, rebuilds the whole list.
            Update();
        }
    }
}
