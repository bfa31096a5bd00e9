/*
 * An observable collection of item view models that tracks an IsEmpty flag and raises a
 * property-change notification only when the flag flips. Insert, remove and replace do nothing for
 * out-of-range indices or when CanAddItem or CanRemoveItem refuse.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Pelvira.Wpf.ViewModels {
	public class ItemsCollection : ObservableCollection<IItemViewModel>, IItemsCollection {
		private object _owner;
		/// <summary>
		/// Starts as true; the constructors that fill the collection from a sequence set it themselves,
		/// because the base constructor doesn't go through InsertItem.
		/// </summary>
		private bool _empty = true;

		public ItemsCollection(object owner) {
			_owner = owner;
		}
		public ItemsCollection(object owner, IEnumerable<IItemViewModel> collection)
			: base(collection) {
			_owner = owner;
			_empty = Count == 0;
		}
		public ItemsCollection(object owner, List<IItemViewModel> list)
			: base(list) {
			_owner = owner;
			_empty = Count == 0;
		}

		public bool IsEmpty => _empty;
		protected object Owner => _owner;

		protected override void ClearItems() {
			base.ClearItems();
			SetIsEmpty(true);
		}

		protected override void InsertItem(int index, IItemViewModel item) {
			// An index equal to Count appends. Any index outside 0..Count drops the insert without
			// an exception.
			if (index >= 0 && index <= Count && CanAddItem(item)) {
				base.InsertItem(index, item);
				SetIsEmpty(Count == 0);
			}
		}
		protected override void RemoveItem(int index) {
			if (index >= 0 && index < Count) {
				IItemViewModel item = this[index];
				if (CanRemoveItem(item)) {
					base.RemoveItem(index);
					SetIsEmpty(Count == 0);
				}
			}
		}
		protected override void SetItem(int index, IItemViewModel item) {
			if (index >= 0 && index < Count) {
				IItemViewModel replacedItem = this[index];
				// A replace needs both the old item's removal and the new item's addition allowed.
				// The count does not change, so IsEmpty is left alone.
				if (CanRemoveItem(replacedItem) && CanAddItem(item)) {
					base.SetItem(index, item);
				}
			}
		}

		protected virtual bool CanAddItem(IItemViewModel item) => true;
		protected virtual bool CanRemoveItem(IItemViewModel item) => true;
		protected virtual void SetIsEmpty(bool value) {
			if (_empty != value) {
				_empty = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsEmpty)));
			}
		}
	}
}
