/*
 * Builds a sorted list of the file's context menus for selection. Each menu gets a MenuViewModel
 * with no parent, created once in the constructor, so later changes to the file's menus are not
 * reflected. The default view sorts with the custom comparer when it is a list view, and otherwise
 * by ItemName.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using GalaSoft.MvvmLight;
using VelveNix.Helpers;
using VelveNix.Models;

namespace VelveNix.ViewModels.Menus
{
    internal class PopupMenuSelectorViewModel : ViewModelBase
    {
        private readonly ObservableCollection<MenuViewModel> _items;
        private readonly ICollectionView _collectionView;


        public PopupMenuSelectorViewModel(CustomizationFile file)
        {
            _items = new ObservableCollection<MenuViewModel>(file.ContextMenuCollection.Menus.Select(x => new MenuViewModel(x, file, null)));
            _collectionView = CollectionViewSource.GetDefaultView(_items);

            if (_collectionView is ListCollectionView c)
            {
                c.CustomSort = new TreeItemViewModelComparer();
            }
            else
            {
                _collectionView.SortDescriptions.Add(new SortDescription("ItemName", ListSortDirection.Ascending));
            }
        }


        public ICollectionView CollectionView => _collectionView;
    }
}
