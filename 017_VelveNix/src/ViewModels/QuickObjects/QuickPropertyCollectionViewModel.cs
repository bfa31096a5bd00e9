/*
 * Serves as the drag-and-drop target for a quick-object tree and holds its selected item. A drop
 * reorders categories within one object, or properties within one category, by calling Move on the
 * model collection. The tree nodes then follow, because the object and category view models mirror
 * Move events from those collections. Items starts empty and is not filled by the constructor.
 */
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using GongSolutions.Wpf.DragDrop;
using VelveNix.Models.QuickObjects;

namespace VelveNix.ViewModels.QuickObjects
{
    internal class QuickPropertyCollectionViewModel : ViewModelBase, IDropTarget
    {
        private readonly ObservableCollection<QuickObject> _collection;
        private readonly ObservableCollection<QuickObjectViewModel> _items;
        /// <summary>
        /// The SelectedItem setter raises PropertyChanged on every assignment, even when the value
        /// is unchanged.
        /// </summary>
        private QuickObjectViewModel _selectedItem;

        public QuickPropertyCollectionViewModel(ObservableCollection<QuickObject> collection)
        {
            _collection = collection;

            _items = new ObservableCollection<QuickObjectViewModel>();
        }

        public ObservableCollection<QuickObjectViewModel> Items => _items;

        public QuickObjectViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// When no branch matches, neither adorner nor effects are set here, so the drag gets no
        /// highlight or move effect from this method.
        /// </summary>
        public void DragOver(IDropInfo dropInfo)
        {
            // Categories may be dropped only on a category of the same object, because Drop takes
            // the object from the source's parent only.
            if (dropInfo.Data is QuickObjectPropertyCategoryViewModel && dropInfo.TargetItem is QuickObjectPropertyCategoryViewModel
                && ((QuickObjectPropertyCategoryViewModel)dropInfo.Data).Parent == ((QuickObjectPropertyCategoryViewModel)dropInfo.TargetItem).Parent)
            {
                dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
                dropInfo.Effects = System.Windows.DragDropEffects.Move;
            }
            else if (dropInfo.Data is QuickObjectPropertyViewModel && dropInfo.TargetItem is QuickObjectPropertyViewModel)
            {
                var source = (QuickObjectPropertyViewModel)dropInfo.Data;
                var target = (QuickObjectPropertyViewModel)dropInfo.TargetItem;

                if (source.Parent == target.Parent)
                {
                    dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
                    dropInfo.Effects = System.Windows.DragDropEffects.Move;
                }
            }
        }

        public void Drop(IDropInfo dropInfo)
        {
            if (dropInfo.Data is QuickObjectPropertyCategoryViewModel && dropInfo.TargetItem is QuickObjectPropertyCategoryViewModel)
            {
                var source = (QuickObjectPropertyCategoryViewModel)dropInfo.Data;
                var target = (QuickObjectPropertyCategoryViewModel)dropInfo.TargetItem;

                // Both categories share a parent, as DragOver requires, so the source's object
                // also holds the target's category.
                var @object = ((QuickObjectViewModel)source.Parent).GetObject();

                // For categories [A, B, C], dropping A on C gives Move(0, 2) and [B, C, A]; the
                // object view model then moves child 0 to 2.
                var sourceIndex = @object.Categories.IndexOf(source.GetCategory());
                var targetIndex = @object.Categories.IndexOf(target.GetCategory());

                @object.Categories.Move(sourceIndex, targetIndex);
            }
            else if (dropInfo.Data is QuickObjectPropertyViewModel && dropInfo.TargetItem is QuickObjectPropertyViewModel)
            {
                var source = (QuickObjectPropertyViewModel)dropInfo.Data;
                var target = (QuickObjectPropertyViewModel)dropInfo.TargetItem;

                var category = ((QuickObjectPropertyCategoryViewModel)source.Parent).GetCategory();

                // For properties [p, q, r], dropping r on p gives Move(2, 0) and [r, p, q]; the
                // category view model then moves child 3 to 1, after the select-all row.
                var sourceIndex = category.Properties.IndexOf(source.GetProperty());
                var targetIndex = category.Properties.IndexOf(target.GetProperty());

                category.Properties.Move(sourceIndex, targetIndex);
            }
        }
    }
}
