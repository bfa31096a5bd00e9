/*
 * Exposes a flat, sorted view of one MenuViewModel per context menu in a file, each built with no
 * parent. The list is copied from the file's menus when constructed, so later changes to those
 * menus are not reflected. Sorting uses TreeItemViewModelComparer when the view is a
 * ListCollectionView, otherwise ItemName ascending.
 */
using GalaSoft.MvvmLight;
using VelveNix.Helpers;
using VelveNix.Models;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

namespace VelveNix.ViewModels.Menus;

internal class PopupMenuSelectorViewModel : ViewModelBase
{
    private readonly ObservableCollection<MenuViewModel> _items;
    private readonly ICollectionView _collectionView;

    public PopupMenuSelectorViewModel(CustomizationFile file)
    {
        _items = new ObservableCollection<MenuViewModel>(file.ContextMenuCollection.Menus.Select(x => new MenuViewModel(x, file, null)));

        _collectionView = CollectionViewSource.GetDefaultView(_items);
        if (_collectionView is ListCollectionView lcv)
        {
            lcv.CustomSort = new TreeItemViewModelComparer();
        }
        else
        {
            _collectionView.SortDescriptions.Add(new SortDescription("ItemName", ListSortDirection.Ascending));
        }
    }

    public ICollectionView CollectionView => _collectionView;
}
