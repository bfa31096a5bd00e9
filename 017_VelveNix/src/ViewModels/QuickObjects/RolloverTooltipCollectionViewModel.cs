/*
 * Lists quick-object trees for rollover tooltips through a collection view sorted by translated
 * item name, and acts as their drag-and-drop target. Refresh rebuilds the list from a
 * customization file, one parentless root per tooltip object. Drops reorder categories within an
 * object or properties within a category by moving them in the model collections. The tree nodes
 * then follow through the Move handlers of the object and category view models. Allowed drops get
 * their adorner and effects from DragDropHelper.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using GalaSoft.MvvmLight;
using GongSolutions.Wpf.DragDrop;
using VelveNix.Helpers;
using VelveNix.Models;

namespace VelveNix.ViewModels.QuickObjects
{
    internal class RolloverTooltipCollectionViewModel : ViewModelBase, IDropTarget
    {
        private readonly ObservableCollection<QuickObjectViewModel> _items;
        private readonly ICollectionView _collectionView;
        private QuickObjectViewModel _selectedItem;

        public RolloverTooltipCollectionViewModel()
        {
            _items = new ObservableCollection<QuickObjectViewModel>();
            // GetDefaultView returns the view WPF shares for this collection, so the sort below
            // also applies to any control bound to the collection directly.
            _collectionView = CollectionViewSource.GetDefaultView(_items);
            // Sorting by ItemName orders the tooltips by their translated names, not by the order
            // in the file.
            _collectionView.SortDescriptions.Add(new SortDescription(nameof(QuickObjectViewModel.ItemName), ListSortDirection.Ascending));
        }

        public ICollectionView CollectionView => _collectionView;

        public QuickObjectViewModel SelectedItem
        {
            get => _selectedItem;

            set
            {
                // The equality guard skips the notification when the same item is selected again.
                if (_selectedItem != value)
                {
                    _selectedItem = value;

                    RaisePropertyChanged();
                }
            }
        }

        public void DragOver(IDropInfo dropInfo)
        {
            if (dropInfo.Data is QuickObjectPropertyCategoryViewModel && dropInfo.TargetItem is QuickObjectPropertyCategoryViewModel)
            {
                // The shared helper sets the adorner and effects for an allowed drop. Moves
                // between objects are refused, since Drop indexes both items into the source's object.
                if (((QuickObjectPropertyCategoryViewModel)dropInfo.Data).Parent == ((QuickObjectPropertyCategoryViewModel)dropInfo.TargetItem).Parent)
                {
                    DragDropHelper.SetupEffects(dropInfo);
                }
            }
            else if (dropInfo.Data is QuickObjectPropertyViewModel && dropInfo.TargetItem is QuickObjectPropertyViewModel)
            {
                var source = (QuickObjectPropertyViewModel)dropInfo.Data;
                var target = (QuickObjectPropertyViewModel)dropInfo.TargetItem;

                // Properties move only within their own category, because Drop looks up both
                // indices in the source's category.
                if (source.Parent == target.Parent)
                {
                    DragDropHelper.SetupEffects(dropInfo);
                }
            }
        }

        public void Drop(IDropInfo dropInfo)
        {
            if (dropInfo.Data is QuickObjectPropertyCategoryViewModel && dropInfo.TargetItem is QuickObjectPropertyCategoryViewModel)
            {
                var source = (QuickObjectPropertyCategoryViewModel)dropInfo.Data;
                var target = (QuickObjectPropertyCategoryViewModel)dropInfo.TargetItem;

                var @object = ((QuickObjectViewModel)source.Parent).GetObject();

                // For categories [A, B, C], dropping C on A gives Move(2, 0) and [C, A, B]; the
                // object view model then moves child 2 to 0.
                var sourceIndex = @object.Categories.IndexOf(source.GetCategory());
                var targetIndex = @object.Categories.IndexOf(target.GetCategory());

                @object.Categories.Move(sourceIndex, targetIndex);
            }
            else if (dropInfo.Data is QuickObjectPropertyViewModel && dropInfo.TargetItem is QuickObjectPropertyViewModel)
            {
                var source = (QuickObjectPropertyViewModel)dropInfo.Data;
                var target = (QuickObjectPropertyViewModel)dropInfo.TargetItem;

                var category = ((QuickObjectPropertyCategoryViewModel)source.Parent).GetCategory();

                // Indices come from the model list, where the select-all row does not exist; the
                // category view model adds the one-row offset when it moves its children.
                var sourceIndex = category.Properties.IndexOf(source.GetProperty());
                var targetIndex = category.Properties.IndexOf(target.GetProperty());

                category.Properties.Move(sourceIndex, targetIndex);
            }
        }

        public void Refresh(CustomizationFile file)
        {
            // Discards the previous roots and builds new ones in file order; the sorted view then
            // reorders them for display.
            _items.Clear();

            foreach (var @object in file.RolloverTooltips)
            {
                _items.Add(new QuickObjectViewModel(@object));
            }
        }
    }
}
