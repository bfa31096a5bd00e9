using System;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;

namespace Pelvira.Wpf.Menus
{
    /// <summary>
    /// Represent a collection of menu items of different types, including commands and separators.
    /// </summary>
    public class MenuItemCollection : IList, ICloneable, INotifyPropertyChanged, INotifyCollectionChanged
    {
        #region Fields

        /// <summary>
        /// Created lazily by the Items getter, so it stays null until first use. Code inside this
        /// class goes through Items rather than this field.
        /// </summary>
        private ArrayList _items;

        #endregion

        #region Constructors

        /// <summary>
        /// Construct empty collection.
        /// </summary>
        public MenuItemCollection()
        {
        }

        /// <summary>
        /// Construct collection with some initial items.
        /// </summary>
        /// <param name="items">Collection of initial items.</param>
        public MenuItemCollection(ICollection items)
        {
            // A null collection leaves the storage unset, which gives the same result as the empty
            // constructor.
            if (null != items)
            {
                // The items are copied into a new list, so later changes to the source collection
                // do not show up here.
                _items = new ArrayList(items);
            }
        }
        #endregion

        #region Public

        #region Items

        /// <summary>
        /// Internal items storage.
        /// </summary>
        protected ArrayList Items
        {
            // Lazy creation means an empty collection allocates nothing until it is read or
            // written.
            get
            {
                if (null == _items)
                {
                    _items = new ArrayList();
                }
                return _items;
            }
        }

        /// <summary>
        /// Adds an <see cref="MenuItem"/> to the end of the <see cref="MenuItemCollection"/>.
        /// </summary>
        /// <param name="item">The object to add to the <see cref="MenuItemCollection"/>. It can be a MenuItem, VM or ICommand.</param>
        public virtual void Add(object item)
        {
            // Read once so the Count used for the event index comes from the same list the item
            // was added to.
            ArrayList itemsArray = Items;

            // Duplicates and null are accepted, because ArrayList places no limits on its
            // contents.
            itemsArray.Add(item);
            // The new index is Count - 1 after the add. For example, adding to a list of 3 items
            // reports index 3.
            NotifyCollectionChangedEventArgs args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add,
                item, itemsArray.Count - 1);
            // Count is raised before CollectionChanged, so listeners that read Count while
            // handling the change already see the new value.
            NotifyCollectionChanged(args, /*countChanged=*/true);
        }

        /// <summary>
        /// Adds the elements of an <see cref="ICollection"/> to the end of the 
        /// <see cref="MenuItemCollection"/>.
        /// </summary>
        /// <param name="collection">
        /// The <see cref="ICollection"/> whose elements should be
        /// added to the end of the <see cref="MenuItemCollection"/>.
        /// The collection itself cannot be <see langword="null "/>
        /// but it can contain the elements that are <see langword="null"/>.
        /// </param>
        /// <exception cref="Exception">
        /// <paramref name="collection"/> is <see langword="null"/>.
        /// </exception>
        public virtual void AddRange(ICollection collection)
        {
            // ignore the result
            ArrayList items = Items;

            // Each element goes through Add, so every item raises its own Add event and a Count
            // change. There is no batched notification. A null collection throws as soon as it is
            // enumerated.
            foreach (object item in collection)
            {
                // rely on Add implementation that could be different
                // in the inherited classes
                Add(item);
            }
        }

        /// <summary>
        /// Add an separator menu item.
        /// </summary>
        public virtual void AddSeparator()
        {
            // Separators are stored as WPF Separator controls beside commands and view models, so
            // readers of this list must handle mixed element types.
            Add(new System.Windows.Controls.Separator());
        }

        /// <summary>
        /// Removes all items from the <see cref="MenuItemCollection"/>.
        /// </summary>
        public virtual void Clear()
        {
            // A sealed collection throws here, because its storage is a read-only ArrayList.
            Items.Clear();

            // notify everybody
            NotifyCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset),
                /*countChanged=*/true);
        }

        /// <summary>
        /// Return command for command name.
        /// </summary>
        /// <param name="name">Command Name (This is the value of the RoutedUICommand or DelegateCommand name, NOT the DisplayName or UICommand Name!)</param>
        /// <returns>Return command object or null.</returns>
        public ICommand GetCommand(string name)
        {
            // The discard drops the container. Commands stored directly in the list, and not
            // wrapped in a view model, can only be found this way.
            return GetCommand(name, out _);
        }

        /// <summary>
        /// Return command for command name and MenuItemViewModel where the command was found.
        /// </summary>
        /// <param name="name">Command Name (This is the value of the RoutedUICommand or DelegateCommand name, NOT the DisplayName or UICommand Name!)</param>
        /// <param name="container">The MenuItemViewModel in the menu that contained the command</param>
        /// <returns>Return command object or null.</returns>
        public ICommand? GetCommand(string name, out MenuItemViewModel? container)
        {
            container = null;

            // Null or empty names never match, so unnamed commands cannot be looked up.
            if (string.IsNullOrEmpty(name))
                return null;

            // Look through all entries in this collection
            foreach (var menuItemOrCommand in Items)
            {
                // Reset on every pass, so a bare command never reports the view model from an
                // earlier entry.
                MenuItemViewModel? menuItemVm = null;
                ICommand? menuItemCommand = null;

                // Allow to read command directly from collection
                if (menuItemOrCommand is ICommand)
                    menuItemCommand = menuItemOrCommand as ICommand;

                // But still support MenuItemViewModels and retrieve the
                //  command from the container too
                if (menuItemOrCommand is MenuItemViewModel)
                {
                    // A MenuItemViewModel that also implements ICommand has its Command property
                    // take precedence over itself.
                    menuItemVm = (MenuItemViewModel)menuItemOrCommand;
                    menuItemCommand = menuItemVm.Command;
                }

                // Check the name if an ICommand was found
                if (menuItemCommand != null)
                {
                    // Only RoutedCommand and DelegateCommand carry a name. Any other command is
                    // skipped.
                    string? itemCommandName = null;

                    // If the command is a RoutedCommand, we can try to find it for the given name
                    if (menuItemCommand is RoutedCommand)
                        itemCommandName = (menuItemCommand as RoutedCommand)?.Name;

                    // If the command is one of MC-Specific command, compare toi the internal name
                    else if (menuItemCommand is Pelvira.Wpf.ViewModels.Commands.DelegateCommand)
                        itemCommandName = (menuItemCommand as Pelvira.Wpf.ViewModels.Commands.DelegateCommand)?.Name;

                    // Found the given command? Return it
                    if (!string.IsNullOrEmpty(itemCommandName))
                    {
                        // The comparison is ordinal and case-sensitive. The first match in list
                        // order wins, and submenus are not searched.
                        if (itemCommandName == name)
                        {
                            // Null when the match was a bare command. Callers that insert relative
                            // to a command depend on this.
                            container = menuItemVm;
                            return menuItemCommand;
                        }
                    }
                }
            }

            // Command not found for this name
            return null;
        }

        /// <summary>
        /// Inserts an element into the <see cref="MenuItemCollection"/> 
        /// at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which value should be inserted.</param>
        /// <param name="item">The object to insert. It can be a MenuItemViewModel object or an ICommand object.</param>
        /// <exception cref="Exception">
        /// <paramref name="index"/> is less than zero
        ///	<para>-or-</para>
        ///	<para><paramref name="index"/> is greater than <see cref="MenuItemCollection.Count"/>.</para>
        /// </exception>
        public virtual void Insert(int index, object item)
        {
            // ArrayList checks the bounds (0..Count) and the read-only state before anything is
            // raised, so a failed insert sends no event.
            Items.Insert(index, item);

            // notify everybody
            NotifyCollectionChangedEventArgs args = new NotifyCollectionChangedEventArgs(
                NotifyCollectionChangedAction.Add, item, index);
            NotifyCollectionChanged(args, /*countChanged=*/true);
        }

        /// <summary>
        /// Insert is an new item after a command
        /// </summary>
        /// <param name="commandName">targeted command Name</param>
        /// <param name="item">Item to insert. It can be a MenuItemViewModel object or an ICommand object.</param>
        /// <returns>return true if insert succeeded</returns>
        public virtual bool InsertAfterCommand(string commandName, object item)
        {
            // Only matches wrapped in a MenuItemViewModel count. A bare command with the given
            // name makes this return false.
            MenuItemViewModel? container;
            GetCommand(commandName, out container);
            if (container != null)
            {
                // IndexOf uses Equals and returns the first occurrence, which is the same entry
                // GetCommand found because both scan from the start.
                int commandIndex = IndexOf(container);
                // Inserting at Count, which is valid, appends after the last item.
                Insert(commandIndex + 1, item);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Insert is an new item before a command
        /// </summary>
        /// <param name="commandName">targeted command Name</param>
        /// <param name="item">Item to insert. It can be a MenuItemViewModel object or an ICommand object.</param>
        /// <returns>return true if insert succeeded</returns>
        public virtual bool InsertBeforeCommand(string commandName, object item)
        {
            // Same rule as InsertAfterCommand: only view-model containers can be found.
            MenuItemViewModel? container;
            GetCommand(commandName, out container);
            if (container != null)
            {
                int commandIndex = IndexOf(container);
                // The new item takes the command's index, and the command shifts one place later.
                Insert(commandIndex, item);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Inserts the elements of a collection into the <see cref="MenuItemCollection"/> 
        /// at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which the new elements should be inserted.</param>
        /// <param name="collection">
        /// The <see cref="ICollection"/> whose elements should be inserted.
        /// The collection itself cannot be <see langword="null"/>
        /// but it can contain the elements that are <see langword="null"/>.
        /// </param>
        /// <exception cref="Exception">
        /// <paramref name="index"/> if less than 0
        ///	<para>-or</para>
        ///	<para><paramref name="index"/> is greater than <see cref="MenuItemCollection.Count"/></para>
        /// <para>-or-</para>
        /// <para><paramref name="collection"/> is <see langword="null"/></para>
        /// </exception>
        public virtual void InsertRange(int index, ICollection collection)
        {
            // The index increases per element so the original order is kept. For example,
            // inserting [a,b] at 2 puts a at 2 and b at 3.
            int currentIndex = index;

            // Each element raises its own Add event. A null collection throws here.
            foreach (object item in collection)
            {
                Insert(currentIndex++, item);
            }
        }

        /// <summary>
        /// Insert an separator menu item at the specified index.
        /// </summary>
        public virtual void InsertSeparator(int index)
        {
            // Uses the virtual Insert, so overrides in derived classes also see separators.
            Insert(index, new System.Windows.Controls.Separator());
        }

        /// <summary>
        /// Removes an item from the view model collection.
        /// </summary>
        /// <param name="item">The object to remove. It can be a MenuItemViewModel object or an ICommand object.</param>
        /// <returns><see langword="true"/> if the item was removed, <see langword="false"/> otherwise.</returns>
        public virtual bool Remove(object item)
        {
            // Only the first equal item is removed, and later duplicates stay.
            int index = Items.IndexOf(item);

            if (-1 != index)
            {
                // Goes through RemoveAt so derived classes and notifications behave the same as a
                // direct removal.
                RemoveAt(index);
                return true;
            }

            // element not found
            return false;
        }

        /// <summary>
        /// Removes the element at the specified index of the <see cref="MenuItemCollection"/>.
        /// </summary>
        /// <param name="index">index The zero-based index of the element to remove.</param>
        /// <exception cref="Exception">
        /// <paramref name="index"/> is less than 0
        ///	<para>-or-</para>
        ///	<para><paramref name="index"/> is equal to or greater than <see cref="MenuItemCollection.Count"/></para>
        /// </exception>
        public virtual void RemoveAt(int index)
        {
            // The item is read before removal because the Remove event must carry both the old
            // item and its index.
            object item = Items[index];
            // Items is read again rather than cached, so this runs on whatever storage the getter
            // returns at this point.
            Items.RemoveAt(index);

            // notify everybody
            NotifyCollectionChangedEventArgs args = new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Remove, item, index);
            NotifyCollectionChanged(args, /*countChanged=*/true);
        }

        /// <summary>
        /// Removes a range of elements from the <see cref="MenuItemCollection"/>
        /// </summary>
        /// <param name="index">
        /// The zero-based starting index of the range of elements to remove.
        /// </param>
        /// <param name="count">
        /// The number of elements to remove.
        /// </param>
        /// <exception cref="Exception">
        /// <para><paramref name="index"/> or <paramref name="count"/> is less than 0</para>
        /// <para>-or</para>
        /// <para><paramref name="index"/> and <paramref name="count"/> do not denote a valid range of elements
        /// in the <see cref="MenuItemCollection"/>.</para>
        /// </exception>
        public virtual void RemoveRange(int index, int count)
        {
            // GetRange is used here to check index and count before anything is removed. Without
            // it, a bad range would fail partway through after some items were already gone and
            // their events raised.
            Items.GetRange(index, count).ToArray();

            // perform remove item by item
            for (int currentIndex = 0; currentIndex < count; ++currentIndex)
            {
                // The same index is removed each time because the following items shift down. For
                // example, index 2 and count 3 remove the items at 2, 3 and 4.
                RemoveAt(index);
            }
        }

        /// <summary>
        /// Make collection read-only
        /// </summary>
        public void Seal()
        {
            // Convert underlying to ReadOnly collection
            _items = ArrayList.ReadOnly(Items);

            // notify that the read-only state is changed
            NotifyPropertyChanged("IsReadOnly");
            // IList.IsFixedSize is explicit, yet it is still announced by name here.
            NotifyPropertyChanged("IsFixedSize");
        }

        #endregion

        #region this

        /// <summary>
        /// Sets or gets the item at the specified index. In C# this property is the indexer for the MenuItemCollection class.
        /// </summary>
        public object this[int index]
        {
            // Read access stays allowed after Seal.
            get { return Items[index]; }
            set
            {
                ArrayList itemsArray = Items;

                // check if previous value present
                object prevItem = itemsArray[index];

                // do nothing if values are same
                if (prevItem == value)
                {
                    // Reference equality is checked, so an equal but distinct object still counts
                    // as a replacement.
                    return;
                }

                // replace item with a new value
                itemsArray[index] = value;

                // notify that item is changed
                NotifyCollectionChangedEventArgs args = new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Replace, value, prevItem, index);

                // Replacing an item keeps the same count, so no Count notification is raised.
                NotifyCollectionChanged(args, /*countChanged=*/false);
            }
        }

        #endregion

        #region IList

        #region IsReadOnly

        /// <summary>
        /// Gets a value indicating whether the <see cref="MenuItemCollection"/> is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            // Becomes true after Seal because the storage is then a ReadOnly wrapper.
            get { return Items.IsReadOnly; }
        }

        #endregion

        #region IsFixedSize

        bool IList.IsFixedSize
        {
            get { return Items.IsFixedSize; }
        }

        #endregion

        #region Add

        /// <summary>
        /// Returns the appended index that IList expects. This holds only while Add appends at the
        /// end.
        /// </summary>
        int IList.Add(object item)
        {
            Add(item);

            // return location of last added item
            return Items.Count - 1;
        }

        #endregion

        #region Clear

        void IList.Clear()
        {
            Clear();
        }

        #endregion

        #region Contains

        /// <summary> 
        /// Determines whether the <see cref="MenuItemCollection"/> contains a specific value. 
        /// </summary> 
        /// <param name="item">The object to locate in the <see cref="MenuItemCollection"/>. It can be a MenuItemViewModel object or an ICommand object.</param>
        /// <returns>This method returns <see langword="true"/> if the item is located in the <see cref="MenuItemCollection"/>; otherwise, <see langword="false"/>.</returns>
        public bool Contains(object item)
        {
            return Items.Contains(item);
        }

        #endregion

        #region IndexOf

        /// <summary>
        /// Searches for the specified value and returns the index of the first
        /// occurrence within the entire <see cref="MenuItemCollection"/>.
        /// </summary>
        /// <param name="item">The object to locate in the <see cref="MenuItemCollection"/>. It can be a MenuItemViewModel object or an ICommand object.</param>
        /// <returns>The zero-based index of the first occurrence of <paramref name="item"/> within the entire 
        /// <see cref="MenuItemCollection"/>, if found; otherwise, -1.</returns>        
        public int IndexOf(object item)
        {
            return Items.IndexOf(item);
        }

        #endregion

        #region Insert

        void IList.Insert(int index, object item)
        {
            Insert(index, item);
        }

        #endregion

        #region Remove

        void IList.Remove(object item)
        {
            Remove(item);
        }

        #endregion

        #region RemoveAt

        void IList.RemoveAt(int index)
        {
            RemoveAt(index);
        }
        #endregion

        #endregion

        #region ICollection

        #region Count

        /// <summary>
        /// Gets the number of elements actually contained in the <see cref="MenuItemCollection"/>.
        /// </summary>
        public int Count
        {
            get { return Items.Count; }
        }

        #endregion

        #region SyncRoot

        /// <summary>
        /// Returns the sync root of the current storage, so after Seal it comes from the wrapper.
        /// </summary>
        object ICollection.SyncRoot
        {
            get { return Items.SyncRoot; }
        }

        #endregion

        #region IsSynchronized

        bool ICollection.IsSynchronized
        {
            get { return Items.IsSynchronized; }
        }

        #endregion

        #region CopyTo

        /// <summary>
        /// Copies the entire <see cref="MenuItemCollection"/> to a compatible one-dimensional <see cref="Array"/>, 
        /// starting at the specified index of the target array.
        /// </summary>
        /// <param name="array">
        /// The one-dimensional <see cref="Array"/> that is the destination of the elements copied from <see cref="MenuItemCollection"/>. The <see cref="Array"/> must have zero-based indexing.
        /// </param>
        /// <param name="index">The zero-based index in array at which copying begins.</param>
        /// <exception cref="Exception">
        /// <paramref name="array"/> is <see langword="null"/>
        /// <para>-or</para>
        /// <para><paramref name="index"/> is less than 0 or the elements do not fit into <paramref name="array"/></para>
        /// </exception>
        public void CopyTo(Array array, int index)
        {
            Items.CopyTo(array, index);
        }

        #endregion

        #endregion

        #region IEnumerable

        #region GetEnumerator

        /// <summary>
        /// Returns an enumerator that can iterate through the <see cref="MenuItemCollection"/>.
        /// </summary>
        /// <returns>An <see cref="Enumerator"/> for the entire<see cref="MenuItemCollection"/>.</returns>
        public System.Collections.IEnumerator GetEnumerator()
        {
            // This enumerator does not detect changes made during enumeration. It reads Count and
            // the indexer on every step, so items added while iterating are also visited.
            return new Enumerator(this);
        }

        #endregion

        #endregion

        #region ICloneable

        /// <summary>
        /// Create a shallow copy of the <see cref="MenuItemCollection"/>.
        /// </summary>
        public virtual object Clone()
        {
            // Sealed state is not copied: the clone gets a new, writable ArrayList holding the
            // same item references.
            return new MenuItemCollection(Items);
        }
        #endregion

        #endregion

        #region INotifyPropertyChanged

        /// <summary>
        /// Occurs when a property value is changed.
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Provide opportunity to raise PropertyChanged event with type-safe accessor method.
        /// </summary>
        /// <param name="propertyName"></param>
        protected void NotifyPropertyChanged(string propertyName)
        {
            // Copied to a local so that a handler unsubscribing mid-raise cannot produce a null
            // call.
            PropertyChangedEventHandler? temp = PropertyChanged;
            temp?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region INotifyCollectionChanged

        /// <summary>
        /// Occurs when collection of view model is changed.
        /// </summary>
        public event NotifyCollectionChangedEventHandler? CollectionChanged;

        /// <summary>
        /// Provide opportunity to raise CollectionChanged event with type-safe accessor method.
        /// </summary>
        /// <param name="args">Event data</param>
        /// <param name="countChanged">Indicates if number of items in collection is changes </param>
        protected void NotifyCollectionChanged(NotifyCollectionChangedEventArgs args, bool countChanged)
        {
            // notify count is changed
            if (countChanged)
            {
                // Raised before CollectionChanged, and only when the number of items actually
                // changed.
                NotifyPropertyChanged("Count");
            }

            // pass the notification to listeners
            NotifyCollectionChangedEventHandler? temp = CollectionChanged;
            temp?.Invoke(this, args);
        }

        #endregion



        #region Enumerator

        /// <summary>
        /// A struct, but GetEnumerator returns it as IEnumerator, so it is boxed. Callers share
        /// that one boxed copy and its state.
        /// </summary>
        private struct Enumerator : IEnumerator
        {
            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="Enumerator"/> class.
            /// </summary>
            /// <param name="collection"> <see cref="MenuItemCollection"/> to be enumerated.</param>
            public Enumerator(MenuItemCollection collection)
            {
                _collection = collection;
                _current = null;
                _nextIndex = 0;
            }

            #endregion

            #region IEnumerator

            /// <summary>
            /// Returns current element of the enumeration.
            /// </summary>
            public object Current
            {
                // Before the first MoveNext, or after Reset, this returns null despite the
                // suppression operator.
                get { return _current!; }
            }

            /// <summary>
            /// Advances the enumerator to the next element of the enumeration.
            /// </summary>
            /// <returns><see langword="true"/> if the enumerator was
            /// successfully advanced to the next
            /// element; <see langword="false"/> if the enumerator reached
            /// the end of the enumeration.</returns>
            public bool MoveNext()
            {
                // The null check covers a default-constructed struct, which has no collection.
                if (_collection != null && _nextIndex < _collection.Count)
                {
                    // Goes through the public indexer, so it reads the storage as it is now,
                    // including after Seal.
                    _current = _collection[_nextIndex];
                    ++_nextIndex;
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Sets the enumerator to its initial position, which is before
            /// the first element in the collection.
            /// </summary>
            public void Reset()
            {
                _nextIndex = 0;
                _current = null;
            }

            #endregion

            #region Fields

            readonly MenuItemCollection _collection;     // enumerated collection
            object? _current;                            // current element
            int _nextIndex;                              // Index of next element

            #endregion
        }

        #endregion
    }
}
