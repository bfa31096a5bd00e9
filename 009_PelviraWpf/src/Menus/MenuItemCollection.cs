/*
 * Holds the entries of a menu, such as item view models, bare commands, separators or any object,
 * in a lazily created `ArrayList`. Changes made through `Add`, `Insert`, `RemoveAt`, `Clear` or
 * the indexer raise `CollectionChanged`, so bound WPF menus refresh. The first four also raise
 * `PropertyChanged` for `Count` first. Range, separator and command-relative operations are built
 * on these single-item methods, so each item raises its own event. `GetCommand` finds entries by
 * command name. `Seal` swaps in a read-only `ArrayList` wrapper, after which the list's own
 * mutators throw.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Automation;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Controls;
using MC = Pelvira;
using Pelvira.Wpf.ViewModels.Commands;

namespace Pelvira.Wpf.Menus {
    /// <summary>
    /// Non-generic list that reports its changes, so WPF bindings can watch it like an observable
    /// collection.
    /// </summary>
    public class MenuItemCollection : IList, ICloneable, INotifyPropertyChanged, INotifyCollectionChanged {

        #region Cotor

        public MenuItemCollection() { }

        /// <summary>
        /// The given items are copied into a new list; a null argument leaves the list to be
        /// created on first access.
        /// </summary>
        public MenuItemCollection(ICollection items) {
            if (items != null)
                _items = new ArrayList(items);
        }

        #endregion

        #region Protected propertyes

        /// <summary>
        /// Every member reads the list through here, so `_items` is never seen as null.
        /// </summary>
        protected ArrayList Items {
            get {
                return (_items == null) ? _items = new ArrayList() : _items;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The reported index is `Count - 1` after the add, that is, the appended position.
        /// </summary>
        public virtual void Add(object item) {
            ArrayList items = this.Items;
            items.Add(item);
            var args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, items.Count - 1);
            NotifyCollectionChanged(args, true);
        }

        /// <summary>
        /// Goes through `Add` per item: adding three items to an empty collection raises three Add
        /// events, at indexes 0, 1 and 2.
        /// </summary>
        public virtual void AddRange(ICollection collection) {
            var items = Items;
            foreach (Object item in collection)
                Add(item);
        }

        public virtual void AddSeparator() {
            Add(new Separator());
        }

        /// <summary>
        /// A Reset event carries no items; listeners must re-read the whole list.
        /// </summary>
        public virtual void Clear() {
            Items.Clear();
            NotifyCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset), true);
        }

        public ICommand GetCommand(string name) {
            MenuItemViewModel container = null;
            return GetCommand(name, out container);
        }

        /// <summary>
        /// Scans in list order and returns the first match. An entry may be an `ICommand` itself or
        /// a `MenuItemViewModel` whose `Command` is checked. Names come only from
        /// `RoutedCommand.Name` or `DelegateCommand.Name`, so other command types never match.
        /// `container` is set only when the match came from a view model.
        /// </summary>
        public ICommand GetCommand(string name, out MenuItemViewModel container) {
            container = null;
            if (string.IsNullOrEmpty(name))
                return null;

            foreach (var entry in this.Items) {
                MenuItemViewModel item = null;
                ICommand cmd = null;
                if (entry is ICommand)
                    cmd = ((ICommand)entry);
                if (entry is MenuItemViewModel) {
                    item = (MenuItemViewModel)entry;
                    cmd = item.Command;
                }
                if (cmd != null) {
                    string cmdName = null;
                    if (cmd is RoutedCommand)
                        cmdName = ((RoutedCommand)cmd).Name;
                    else if (cmd is DelegateCommand)
                        cmdName = ((DelegateCommand)cmd).Name;
                    if (!string.IsNullOrEmpty(cmdName) && cmdName == name) {
                        container = item;
                        return cmd;
                    }
                }
            }
            return null;
        }

        public virtual void Insert(int index, object item) {
            this.Items.Insert(index, item);
            var args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index);
            NotifyCollectionChanged(args, true);
        }

        /// <summary>
        /// Works only when the match is a `MenuItemViewModel`, so a name matching a bare command
        /// entry returns false. A container at index 2 puts the item at 3.
        /// </summary>
        public virtual bool InsertAfterCommand(string commandName, object item) {
            MenuItemViewModel container = null;
            this.GetCommand(commandName, out container);
            if (container != null) {
                int at = this.IndexOf(container);
                Insert(at + 1, item);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Inserting at the container's own index pushes the container down by one.
        /// </summary>
        public virtual bool InsertBeforeCommand(string commandName, object item) {
            MenuItemViewModel container = null;
            this.GetCommand(commandName, out container);
            if (container != null) {
                int at = this.IndexOf(container);
                Insert(at, item);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The index moves forward after each insert to keep order: inserting [a, b] at 1 puts a at
        /// 1 and b at 2.
        /// </summary>
        public virtual void InsertRange(int index, ICollection collection) {
            int i = index;
            foreach (object item in collection)
                Insert(i++, item);
        }

        public virtual void InsertSeparator(int index) {
            Insert(index, new Separator());
        }

        /// <summary>
        /// Only the first equal entry is removed, found through `ArrayList.IndexOf`.
        /// </summary>
        public virtual bool Remove(object item) {
            int index = Items.IndexOf(item);
            if (index != -1) {
                RemoveAt(index);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The item is read before removal so the Remove event can report it along with its old
        /// index.
        /// </summary>
        public virtual void RemoveAt(int index) {
            object item = Items[index];
            Items.RemoveAt(index);
            var args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index);
            NotifyCollectionChanged(args, true);
        }

        /// <summary>
        /// Removes at the same index `count` times because later items shift down: index 1, count 2
        /// on [a, b, c, d] leaves [a, d].
        /// </summary>
        public virtual void RemoveRange(int index, int count) {
            Items.GetRange(index, count).ToArray();
            for (int i = 0; i < count; i++)
                RemoveAt(index);
        }


        /// <summary>
        /// Revert this collection to a sealed read-only state
        /// </summary>
        public void Seal() {
            // Save ref to our live list
            _items = ArrayList.ReadOnly(Items);
            // Tell parent that: 
            // - this.IsReadOnly changed to true
            // - this.IsFixedSize changed to true			
            NotifyPropertyChanged("IsReadOnly");
            NotifyPropertyChanged("IsFixedSize");
        }

        #endregion

        #region IList Members

        /// <summary>
        /// Replacement compares references, so assigning the same instance raises nothing. Only
        /// `CollectionChanged` fires, since the count is unchanged.
        /// </summary>
        public object this[int index] {
            get { return Items[index]; }
            set {
                var list = this.Items;
                var prev = list[index];
                if (prev != value) {
                    list[index] = value;
                    var args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, prev, index);
                    NotifyCollectionChanged(args, false);
                }
            }
        }

        public bool IsReadOnly { get { return Items.IsReadOnly; } }

        bool IList.IsFixedSize { get { return Items.IsFixedSize; } }

        /// <summary>
        /// The explicit `IList.Add` must return the new index, which is the last position after
        /// `Add` appends.
        /// </summary>
        int IList.Add(object item) {
            Add(item);
            return this.Items.Count - 1;
        }

        void IList.Clear() { Clear(); }

        public bool Contains(object item) { return Items.Contains(item); }

        public int IndexOf(object item) { return Items.IndexOf(item); }

        void IList.Insert(int index, object item) { Insert(index, item); }

        void IList.Remove(object item) { Remove(item); }

        void IList.RemoveAt(int index) { RemoveAt(index);}

        #endregion
        #region ICollection Members

        public int Count { get { return Items.Count; } }

        object ICollection.SyncRoot { get { return Items.SyncRoot; } }

        bool ICollection.IsSynchronized { get { return Items.IsSynchronized; } }

        public void CopyTo(Array array, int index) { Items.CopyTo(array, index); }

        #endregion
        #region IEnumerable Members

        /// <summary>
        /// The enumerator reads through the indexer on each step, so changes made during
        /// enumeration show up instead of causing an exception.
        /// </summary>
        public IEnumerator GetEnumerator() {
            return new Enumerator(this);
        }

        #endregion
        #region ICloneable Members

        /// <summary>
        /// Shallow copy: the new collection gets its own writable list holding the same item
        /// references, even when this one is sealed.
        /// </summary>
        public virtual object Clone() {
            return new MenuItemCollection(Items);
        }

        #endregion
        #region private fields

        private ArrayList _items;

        #endregion

        #region Nested class

        /// <summary>
        /// Tracks the next index to read; `Current` stays null before the first `MoveNext` and
        /// after `Reset`.
        /// </summary>
        private struct Enumerator : IEnumerator {
            private readonly MenuItemCollection _collection;
            private object _current;
            private int _nextIndex;

            public Enumerator(MenuItemCollection collection) {
                _collection = collection;
                _current = null;
                _nextIndex = 0;
            }

            object IEnumerator.Current {
                get { return _current; }
            }

            bool IEnumerator.MoveNext() {
                if ((_collection != null) && (_nextIndex < _collection.Count)) {
                    _current = _collection[_nextIndex];
                    ++_nextIndex;
                    return true;
                }
                else
                    return false;
            }

            void IEnumerator.Reset() {
                _nextIndex = 0;
                _current = null;
            }
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(string propertyName) {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region INotifyCollectionChanged Members

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// `Count` is announced before the collection event, and only when the caller says the size
        /// changed.
        /// </summary>
        protected void NotifyCollectionChanged(NotifyCollectionChangedEventArgs args, bool countChanged) {
            if (countChanged)
                NotifyPropertyChanged("Count");
            if (this.CollectionChanged != null)
                this.CollectionChanged(this, args);

        }

        #endregion
    }

}
