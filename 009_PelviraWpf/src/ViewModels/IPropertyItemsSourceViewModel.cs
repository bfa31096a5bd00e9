/*
 * A property list source that raises an item-value-changed event and accepts value change reports
 * from property items.
 */
using System;

namespace Pelvira.Wpf.ViewModels {
    public interface IPropertyItemsSourceViewModel : IListViewModel, IItemsSourceViewModel {
        event EventHandler<PropertyItemValueChangedEventArgs> PropertyItemValueChanged;

        void PropertyValueChanged(IPropertyItemViewModel propertyItem);
    }
}
