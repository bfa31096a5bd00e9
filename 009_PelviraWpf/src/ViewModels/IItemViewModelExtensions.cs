using System;
using System.Collections.Generic;

namespace Pelvira.Wpf.ViewModels {
	public static class IItemViewModelExtensions {
		/// <summary>Checks whether this item comes after the given one</summary>
		public static bool ComesAfter(this IItemViewModel thisItem, IItemViewModel item) {
			// An item never comes after itself, and a null on either side gives false.
			if (thisItem == null || item == null || ReferenceEquals(thisItem, item)) {
				return false;
			}
			// Ищем общий родительский контейнер
			IItemsSourceViewModel itemsSource;
			// Builds the chain of ancestors of thisItem, closest first, to look for a common
			// ancestor.
			List<IItemsSourceViewModel> parents = new List<IItemsSourceViewModel>();
			for (itemsSource = thisItem.ItemsSource;
				itemsSource != null;
				itemsSource = itemsSource is IItemViewModel ? ((IItemViewModel)itemsSource).ItemsSource : null) {
				// Добавляем в цепочку родителей
				parents.Add(itemsSource);
			}
			itemsSource = item.ItemsSource;
			IItemViewModel prevItem = item;
			while (itemsSource != null) {
				// Для каждого родителя искомого IItemViewModel
				// ищем общего предка
				if (parents.Contains(itemsSource)) {
					int parentIndex = parents.IndexOf(itemsSource);
					// Ищем перед текущим элементом для
					// исходного элемента, у которого
					// ItemsSource == itemsSource
					// parents[parentIndex - 1]
					if (parentIndex > 0) {
						// В коллекции itemsSource ищем соседа
						// (parents[parentIndex - 1] относится к той же коллекции)
						parentIndex = itemsSource.Items == null ? -1 : itemsSource.Items.IndexOf(parents[parentIndex-1] as IItemViewModel);
					} else {
						// В коллекции itemsSource ищем сам thisItem
						parentIndex = itemsSource.Items == null ? -1 : itemsSource.Items.IndexOf(thisItem);
					}

					// В коллекции itemsSource ищем prevItem
					int childIndex = itemsSource.Items == null ? -1 : itemsSource.Items.IndexOf(prevItem);
					// A false result can also mean the items are in different trees, not only that
					// thisItem comes first.
					if (parentIndex != -1 && childIndex != -1) {
						if (parentIndex == childIndex) { // тот же родитель переключились
							// Equal indexes mean item lies directly in the common collection and
							// thisItem is nested under it. A parent counts as coming before its
							// descendants.
							return ReferenceEquals(prevItem, item); // Если это как раз и есть искомый элемент - то он правее
						} else {
							return parentIndex > childIndex;
						}
					} else {
						return false;
					}
				}
				prevItem = itemsSource as IItemViewModel;
				itemsSource = prevItem == null ? null : prevItem.ItemsSource;
			}
			return false;
		}

		/// <summary>Checks whether this item does not come after the given one</summary>
		public static bool ComesBefore(this IItemViewModel thisItem, IItemViewModel item) {
			// This is just the negation of ComesAfter, so it is also true for the same item, for
			// null, and for unrelated trees.
			return !ComesAfter(thisItem, item);
		}

		public static bool EnumerateParents(this IItemViewModel item,
			Predicate<IItemsSourceViewModel> finish) {
			if (item != null && finish != null) {
				IItemsSourceViewModel curItemsSource;
				for (curItemsSource = item.ItemsSource;
					curItemsSource != null;
					curItemsSource = ((IItemViewModel)curItemsSource).ItemsSource) {
					if (finish(curItemsSource)) {
						return true;
					}
					// The walk stops after the first ancestor that isn't an item itself, which is
					// the root.
					if (!(curItemsSource is IItemViewModel)) {
						break;
					}
				}
			}
			return false;
		}

		public static IItemsSourceViewModel GetRootItemsSource(this IItemViewModel item) {
			if (item == null) {
				return null;
			}
			// The root is the last ancestor found. For an item with no parent, it is the item
			// itself if it is a source, and null otherwise.
			IItemsSourceViewModel rootItemsSource = item as IItemsSourceViewModel;
			EnumerateParents(item, (IItemsSourceViewModel isrc) => {
				rootItemsSource = isrc;
				return false;
			});
			return rootItemsSource;
		}
	}
}
