/*
 * Event data for a collection change: an action and a list of the affected items. Each constructor
 * checks its input and stores a new List, so the event carries its own list of item references.
 */
using System;
using System.Collections.Generic;

namespace Pelvira.Architecture
{
    /// <summary>
    /// Аргументы события CollectionChanged
    /// </summary>
    public class CollectionChangedEventArgs<T> : EventArgs
    {
        private IEnumerable<T> _changedItems;
        private CollectionChangedAction _changeAction;

        /// <summary>
        /// Измененные объекты
        /// </summary>
        public IEnumerable<T> ChangedItems
        {
            get { return this._changedItems; }
            set { this._changedItems = value; }
        }

        /// <summary>
        /// Действие
        /// </summary>
        public CollectionChangedAction ChangeAction
        {
            get { return this._changeAction; }
            set { this._changeAction = value; }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="changeAction">Производимое действие</param>
        public CollectionChangedEventArgs(CollectionChangedAction changeAction)
        {
            // Only Reset may be built without items; any other action passed here throws
            // ArgumentOutOfRangeException, and ChangedItems stays null for a reset.
            if (changeAction != CollectionChangedAction.Reset)
                throw new ArgumentOutOfRangeException("changeAction");

            ChangedItems = null;
            ChangeAction = CollectionChangedAction.Reset;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="changeAction">Производимое действие</param>
        /// <param name="changedItem">Измененный элемент</param>
        public CollectionChangedEventArgs(CollectionChangedAction changeAction, T changedItem)
        {
            // A null item is rejected, and the single item is wrapped in a one-element list, so
            // handlers read ChangedItems the same way for every non-reset event.
            if (changedItem == null)
                throw new ArgumentNullException("changedItem");

            var changedItems = new List<T>();
            changedItems.Add(changedItem);

            ChangedItems = changedItems;
            ChangeAction = changeAction;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="changeAction">Производимое действие</param>
        /// <param name="changedItems">Измененные элемента</param>
        public CollectionChangedEventArgs(CollectionChangedAction changeAction, IEnumerable<T> changedItems)
        {
            if (changedItems == null)
                throw new ArgumentNullException("changedItems");

            // The source sequence is enumerated once, here, and copied; later changes to it do not
            // reach the event, though the items themselves are shared, not cloned. An empty
            // sequence gives an empty list.
            var objIds = new List<T>();
            objIds.AddRange(changedItems);

            ChangedItems = objIds;
            ChangeAction = changeAction;
        }
    }
}
