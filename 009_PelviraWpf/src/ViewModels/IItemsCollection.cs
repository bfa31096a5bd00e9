/*
 * An observable list of item view models that raises collection and property change events, with
 * an emptiness flag.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.Collections.Generic;

namespace Pelvira.Wpf.ViewModels {
    public interface IItemsCollection : IList<IItemViewModel>, INotifyCollectionChanged, INotifyPropertyChanged {
        bool IsEmpty { get; }
    }
}
