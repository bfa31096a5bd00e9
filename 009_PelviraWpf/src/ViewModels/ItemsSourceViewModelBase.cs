using System.ComponentModel;

namespace Pelvira.Wpf.ViewModels {
	public class ItemsSourceViewModelBase : ViewModelBase, IItemsSourceViewModel {


		/// <summary>
		/// A custom collection is cleared before use. A null or read-only collection is replaced by
		/// the default one.
		/// </summary>
		public ItemsSourceViewModelBase() {
			IItemsCollection items = CreateItemsCollection();
			if (items != null && !items.IsReadOnly) {
				items.Clear();
				items.PropertyChanged += OnItemsCollectionPropertyChanged;
				_items = items;
			} else {
				_items = CreateDefaultItemsCollection();
				_items.PropertyChanged += OnItemsCollectionPropertyChanged;
			}
		}

		private IItemsCollection _items;

		/// <summary>
		/// The PropertyChanged notification for HasItems is driven by the collection's IsEmpty
		/// changes.
		/// </summary>
		public virtual bool HasItems => Items != null && !Items.IsEmpty;
		public IItemsCollection Items => _items;

		internal virtual IItemsCollection CreateDefaultItemsCollection() => new ItemsCollection(this);

		/// <summary>Дочерние классы могут переопределить этот метод, чтобы в качестве
		/// свойства <see cref="Items">Items</see> использовалась
		/// пользовательские коллекция.
		/// Предоставляемый объект должен реализовывать интерфейс 
		/// <see cref="IItemsCollection">IItemsCollection</see>.
		/// Коллекция, возвращаемая методом, не должна быть <i>ReadOnly</i>.
		/// Для стандартной реализации коллекции можно вернуть null - тогда свойство
		/// <see cref="Items">Items</see> получит стандартную реализацию коллекции.</summary>
		/// <returns>Коллекция, используемая в качестве значения свойства
		/// <see cref="Items">Items</see>.</returns>
		protected virtual IItemsCollection CreateItemsCollection() => null;

		private void OnItemsCollectionPropertyChanged(object collection, PropertyChangedEventArgs e) {
			if (e.PropertyName == nameof(IItemsCollection.IsEmpty)) {
				NotifyPropertyChanged(nameof(HasItems));
			}
		}

		/// <summary>
		/// A collection that sets each item's ItemsSource to the owning view model and clears it
		/// when the item leaves the collection.
		/// </summary>
		public class ItemsCollection : Wpf.ViewModels.ItemsCollection {
			public ItemsCollection(IItemsSourceViewModel owningItemsSource)
				: base(owningItemsSource) {
			}

			private IItemsSourceViewModel ItemsSource => Owner as IItemsSourceViewModel;

			/// <summary>
			/// Back-references are released before the base clear, because after it the items can
			/// no longer be enumerated.
			/// </summary>
			protected override void ClearItems() {
				// Освобождаем элементы от ссылки на ItemsSource перед очисткой
				foreach (IItemViewModel item in Items) {
					if (item != null) {
						item.ItemsSource = null;
					}
				}
				base.ClearItems();
			}

			protected override void InsertItem(int index, IItemViewModel item) {
				if (item != null) {
					// The item's ItemsSource is compared with the owner view model, which is
					// what it is set to.
					if (item.ItemsSource != null &&
						!ReferenceEquals(item.ItemsSource, ItemsSource)) {
						// Если этот IItemViewModel принадлежит другой коллекции - 
						// ничего не выполняется.
						return;
					}
					item.ItemsSource = ItemsSource;
				}
				base.InsertItem(index, item);
			}

			/// <summary>
			/// The base class checks are skipped here, so CanRemoveItem is not consulted.
			/// </summary>
			protected override void RemoveItem(int index) {
				if (index >= 0 && index < Count) {
					IItemViewModel item = this[index];
					if (item != null) {
						item.ItemsSource = null;
					}
					base.RemoveItem(index);
				}
			}

			protected override void SetItem(int index, IItemViewModel item) {
				if (item != null &&
					item.ItemsSource != null &&
					!ReferenceEquals(item.ItemsSource, ItemsSource)) {
					// Если этот IItemViewModel принадлежит другой коллекции - 
					// ничего не выполняется.
					return;
				}

				// The replaced item is detached before base.SetItem, which can still refuse the
				// swap through CanRemoveItem or CanAddItem.
				if (index >= 0 && index < Count) {
					IItemViewModel replacedItem = this[index];
					if (replacedItem != null) {
						replacedItem.ItemsSource = null;
					}
				}
				if (item != null) {
					item.ItemsSource = ItemsSource;
				}
				base.SetItem(index, item);
			}
		}
	}
}
