/*
 * An item view model that records which items source holds it. It raises changing and changed
 * notifications only when a different reference is assigned.
 */
namespace Pelvira.Wpf.ViewModels {
	public class ItemViewModelBase : ViewModelBase, IItemViewModel
	{
		public ItemViewModelBase()
			: base() {
		}
		private IItemsSourceViewModel _itemsSource;
		public virtual IItemsSourceViewModel ItemsSource {
			get { return _itemsSource; }
			set {
				if (!ReferenceEquals(_itemsSource, value)) {
					NotifyPropertyChanging(nameof(ItemsSource));
					_itemsSource = value;
					NotifyPropertyChanged(nameof(ItemsSource));
				}
			}
		}
	}
}
