/*
 * Adds range insert and range remove to ObservableCollection: each changes the underlying List<T>
 * in one call and then raises a single Reset plus change notices for Count and the indexer,
 * instead of one event per item. TreeDataGrid keeps its visible rows in one of these, so expanding
 * or collapsing a subtree updates the grid once.
 */
namespace Pelvira.Wpf.Controls.TreeDataGrid
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Collections.Specialized;

    #region class AdvancedObservableCollection<T>

    public class AdvancedObservableCollection<T> : ObservableCollection<T>
    {
        public void RemoveRange(int index, int count)
        {
            // CheckReentrancy throws before anything changes if a CollectionChanged handler tries
            // to modify the collection while that event is being raised.
            CheckReentrancy();
            (Items as List<T>).RemoveRange(index, count);
            OnReset();
        }

        public void InsertRange(int index, IEnumerable<T> collection)
        {
            CheckReentrancy();
            (Items as List<T>).InsertRange(index, collection);
            OnReset();
        }

        /// <summary>
        /// Event - PropertyChanged etc. isn't fired with an AddRange or RemoveRange operation in the IO collection.
        /// </summary>
        private void OnReset()
        {
            OnPropertyChanged("Count");
            OnPropertyChanged("Item[]");
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        private void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }
    }

    #endregion
}
