/*
 * Keeps a key-to-value map and a parallel observable list of the same values, so UI code can bind
 * to a read-only view while callers look items up by key. Every change goes through the Set,
 * Remove and Clear methods, which update the dictionary and the list together so the two stay in
 * step. The nested collection raises its own Add and Remove notifications instead of running the
 * base ObservableCollection logic.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Pelvira.Architecture.Tools
{
    class ObservableDictionaryContainer<TKey, TValue>
    {
        private readonly CustomObservableCollection<TValue> _solutions;
        private readonly ReadOnlyObservableCollection<TValue> _readOnlyItems;
        private readonly IDictionary<TKey, TValue> _keyValueMap;

        public ObservableDictionaryContainer()
        {
            // The read-only wrapper is built over this same list, so changes made through Set and
            // Remove show up in Items without copying.
            _solutions = new CustomObservableCollection<TValue>();
            _readOnlyItems = new ReadOnlyObservableCollection<TValue>(_solutions);
            _keyValueMap = new Dictionary<TKey, TValue>();
        }

        public TValue GetItemBy(TKey key)
        {
            TValue value;
            // A missing key yields default(TValue), null for reference types; a null key makes
            // Dictionary throw ArgumentNullException.
            return _keyValueMap.TryGetValue(key, out value) == false ? default(TValue) : value;
        }

        /// <summary>
        /// Setting an existing key replaces its old value in Items; the map keeps only the last value set for a key.
        /// </summary>
        public void Set(TValue value, TKey key)
        {
            // Removing first and then appending puts a replaced value at the end of Items, not at
            // the old value's position.
            Remove(key);
            _keyValueMap[key] = value;
            _solutions.Add(value);
        }

        public void Remove(TKey key)
        {
            TValue item;
            if (_keyValueMap.TryGetValue(key, out item))
            {
                _keyValueMap.Remove(key);
                // The list removes the first element equal to the stored value.
                _solutions.Remove(item);
            }
        }

        public void Clear()
        {
            _keyValueMap.Clear();
            _solutions.Clear();
        }

        public ReadOnlyObservableCollection<TValue> Items { get { return _readOnlyItems; } }

        /// <summary>
        /// Does not call the base methods, so there is no reentrancy check, and PropertyChanged is
        /// raised only for Count, not for the indexer. Clear still uses the base ClearItems, which
        /// raises a Reset.
        /// </summary>
        private class CustomObservableCollection<T> : ObservableCollection<T>
        {
            protected override void RemoveItem(int index)
            {
                var oldItem = Items[index];
                Items.RemoveAt(index);
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, oldItem, index));
                OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            }

            protected override void InsertItem(int index, T item)
            {
                Items.Insert(index, item);
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
                OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            }
        }
    }
}
