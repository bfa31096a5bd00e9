/*
 * Walks a tree of item view models from a start position in one collection. It calls a stop
 * predicate on each item and returns true as soon as the predicate does. Both walkers enter an
 * item's children when the item is itself an items source that has items and mustLevelDown allows
 * it. When the current collection runs out, they climb to the parent collection, if this
 * collection is itself an item and mustLevelUp allows it. A null level predicate counts as
 * allowed. A null stop predicate or an empty collection gives false.
 */
using System;

namespace Pelvira.Wpf.ViewModels {
	public static class IItemsSourceViewModelExtensions {

		/// <summary>Arrange yet another way to enumerate items in collection - 
		/// with level-down and level-up predicates</summary>
		public static bool Enumerate(this IItemsSourceViewModel itemsSource,
			int startItemIndex,
			Predicate<IItemViewModel> stopEnumeration,
			Predicate<IItemsSourceViewModel> mustLevelDown,
			Predicate<IItemsSourceViewModel> mustLevelUp = null,
			bool ignoreStartItem = false,
			bool reverse = false)
		{
			// Enumerate only picks the direction and passes every argument through unchanged.
			if (reverse) {
				return EnumerateInReverseDirection(itemsSource,
					startItemIndex, stopEnumeration, mustLevelDown, mustLevelUp, ignoreStartItem);
			} else {
				return EnumerateInForwardDirection(itemsSource,
					startItemIndex, stopEnumeration, mustLevelDown, mustLevelUp, ignoreStartItem);
			}
		}

		/// <summary>
		/// Items are visited pre-order: each item is tested before its children. A descent starts
		/// at index 0, never skips its first item and gets a mustLevelUp that always returns false.
		/// So a child walk never climbs back up by itself, and the loop then goes on with the next
		/// sibling.
		/// </summary>
		private static bool EnumerateInForwardDirection(this IItemsSourceViewModel itemsSource,
			int startItemIndex,
			Predicate<IItemViewModel> stopEnumeration,
			Predicate<IItemsSourceViewModel> mustLevelDown,
			Predicate<IItemsSourceViewModel> mustLevelUp,
			bool ignoreStartItem) {
			if (itemsSource == null || stopEnumeration == null) {
				return false;
			}
			int count = itemsSource.HasItems ? itemsSource.Items.Count : 0;
			if (count == 0) {
				return false;
			}
			// A negative start gives false. A start at or past count skips the loop, so only the
			// climb can run.
			if (startItemIndex < 0) {
				return false;
			}
			// Входной области коллекции
			for (int itemIndex = startItemIndex; itemIndex < count; itemIndex++) {
				IItemViewModel cur_item = itemsSource.Items[itemIndex];
				if (cur_item == null) {
					continue;
				}
				// Анализируем те элементы, следующие за ним
				if (itemIndex != startItemIndex || !ignoreStartItem) {
					if (stopEnumeration(cur_item)) {
						return true;
					}
				}
				if (cur_item is IItemsSourceViewModel childItemsSource) {
					int cur_item_child_count = childItemsSource.HasItems ? childItemsSource.Items.Count : 0;
					// Есть дочерние элементы
					if (cur_item_child_count > 0) {
						if (mustLevelDown == null || mustLevelDown(childItemsSource)) {
							// Разрешен спуск
							if (EnumerateInForwardDirection(childItemsSource, 0, stopEnumeration, mustLevelDown, (IItemsSourceViewModel it) => false, false)) {
								return true;
							}
						}
					}
				}
			}
			// По всем родительским коллекциям
			if (itemsSource is IItemViewModel parentItem) {
				// The walk resumes in the parent collection just after the parent item, so a
				// parent at index 2 resumes at 3. The parent is not tested again, because it was
				// tested before its children. The caller's mustLevelUp is kept, so climbing can
				// repeat up to the root.
				itemsSource = parentItem.ItemsSource;
				if (itemsSource != null) {
					if (mustLevelUp == null || mustLevelUp(itemsSource)) {
						// Разрешен подъём выше
						return EnumerateInForwardDirection(itemsSource, 
							itemsSource.Items.IndexOf(parentItem) + 1, stopEnumeration, mustLevelDown, mustLevelUp, false);
					}
				}
			}
			return false;
		}


		/// <summary>
		/// This walk mirrors the forward order: an item's children are walked last to first before
		/// the item itself is tested. ignoreStartItem is nullable. When it is true or false, the
		/// start item is tested (or skipped) but its children are not entered. Null, which descents
		/// and climbs pass, treats the start item like any other.
		/// </summary>
		private static bool EnumerateInReverseDirection(this IItemsSourceViewModel itemsSource, int startItemIndex,
			Predicate<IItemViewModel> stopEnumeration,
			Predicate<IItemsSourceViewModel> mustLevelDown,
			Predicate<IItemsSourceViewModel> mustLevelUp,
			bool? ignoreStartItem) {
			if (itemsSource == null || stopEnumeration == null) {
				return false;
			}
			int count = itemsSource.HasItems ? itemsSource.Items.Count : 0;
			if (count == 0) {
				return false;
			}
			// A start at or past count gives false. A negative start skips the loop and goes
			// straight to the climb.
			if (startItemIndex >= count) {
				return false;
			}
			// Входной области коллекции
			for (int itemIndex = startItemIndex; itemIndex >= 0; itemIndex--) {
				IItemViewModel cur_item = itemsSource.Items[itemIndex];
				if (cur_item == null) {
					continue;
				}
				// Анализируем элементы в обратном порядке
				if (itemIndex == startItemIndex && ignoreStartItem != null) {
					if (!(bool)ignoreStartItem && stopEnumeration(cur_item)) {
						return true;
					}
				} else {
					if (cur_item is IItemsSourceViewModel childItemsSource) {
						int cur_item_child_count = childItemsSource.HasItems ? childItemsSource.Items.Count : 0;
						// Есть дочерние элементы
						if (cur_item_child_count > 0) {
							if (mustLevelDown == null || mustLevelDown(childItemsSource)) {
								// Разрешен спуск
								if (EnumerateInReverseDirection(childItemsSource, 
									cur_item_child_count - 1, 
									stopEnumeration, mustLevelDown, (IItemsSourceViewModel it) => false, null)) {
									return true;
								}
							}
						}
					}
					if (stopEnumeration(cur_item)) {
						return true;
					}
				}
			}
			// По всем родительским коллекциям
			if (itemsSource is IItemViewModel parentItem) {
				itemsSource = parentItem.ItemsSource;
				if (itemsSource != null) {
					if (mustLevelUp == null || mustLevelUp(itemsSource)) {
						// In reverse order a parent comes after its children, so it is tested
						// here. The walk then resumes before it: a parent at index 2 continues at
						// index 1 with a null ignore flag.
						if (stopEnumeration(parentItem)) {
							return true;
						}

						// Разрешен подъём выше
						return EnumerateInReverseDirection(itemsSource, 
							itemsSource.Items.IndexOf(parentItem) - 1,
							stopEnumeration, mustLevelDown, mustLevelUp, null);
					}
				}
			}
			return false;
		}
	}
}
