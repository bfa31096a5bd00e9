/*
 * Offers a filterable, sorted list of control view models from a customization file so the user
 * can pick one. The constructor wraps the default collection view of the items, attaches the
 * ItemMatch filter and the sort, and then adds one ControlViewModel for each Control in the file's
 * tool collection. Edits to the filter text or the category refresh the view. The first item still
 * visible is moved into SelectedItem on construction and after category changes.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VelveNix.Helpers;
using VelveNix.Models;
using VelveNix.Models.Tools;
using VelveNix.ViewModels.General;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;

namespace VelveNix.ViewModels.Tools
{
    internal class ControlSelectorViewModel : ViewModelBase
    {
        private readonly ObservableCollection<ToolBaseViewModel> _items = [];
        /// <summary>
        /// The list starts with a single entry, the controls label, and nothing in this class adds
        /// more, so index 0 is the only category that can be chosen.
        /// </summary>
        private readonly ObservableCollection<string> _categories = [Properties.Resources.ComboBox_Controls];
        private readonly ICollectionView _collectionView;
        private string _filterString;
        private string _selectedCategory;
        private int _selectedCategoryIndex;
        private ToolBaseViewModel _selectedItem;

        public ControlSelectorViewModel(CustomizationFile file)
        {
            _collectionView = CollectionViewSource.GetDefaultView(_items);
            // The filter is set before sorting and before any item exists, so every control added
            // below is tested on entry.
            CollectionView.Filter = ItemMatch;

            // A ListCollectionView sorts with the tree comparer; any other view sorts by ItemName
            // in ascending order.
            if (CollectionView is ListCollectionView view)
            {
                view.CustomSort = new TreeItemViewModelComparer();
            }
            else
            {
                _collectionView.SortDescriptions.Add(new SortDescription("ItemName", ListSortDirection.Ascending));
            }
            
            foreach (Control command in file.ToolCollection.Tools.OfType<Control>())
            {
                // Controls are added without grouping them by category.
                _items.Add(new ControlViewModel(command));
            }

            // Because _selectedCategoryIndex already defaults to 0, this assignment changes
            // nothing and raises no notification.
            SelectedCategoryIndex = 0;
            MoveFocusToFirstItem();
        }        

        public ObservableCollection<string> Categories => _categories;

        public ICollectionView CollectionView => _collectionView;

        public ToolBaseViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    RaisePropertyChanged(nameof(SelectedItem));
                }
            }
        }

        public string SelectedCategory
        {
            get => _selectedCategory;
            set
            {
                if (_selectedCategory != value)
                {
                    _selectedCategory = value;
                    RaisePropertyChanged(nameof(SelectedCategory));
                    // The filter is re-run before re-selecting, so the new selection is the first
                    // item that still passes.
                    CollectionView.Refresh();
                    MoveFocusToFirstItem();
                }
            }
        }

        public int SelectedCategoryIndex
        {
            get => _selectedCategoryIndex;
            set
            {
                if (_selectedCategoryIndex != value)
                {
                    _selectedCategoryIndex = value;
                    RaisePropertyChanged(nameof(SelectedCategoryIndex));
                    // The view is not refreshed here; ItemMatch picks up the new index only when
                    // the filter text or SelectedCategory next changes.
                    RaisePropertyChanged(nameof(SelectedItem));
                }
            }
        }

        public string FilterString
        {
            get => _filterString;
            set
            {
                if (_filterString != value)
                {
                    _filterString = value;
                    RaisePropertyChanged(nameof(FilterString));
                    RaisePropertyChanged(nameof(IsSearchButtonEnabled));
                    RaisePropertyChanged(nameof(SearchButtonImageSource));
                    // _clearFilterCommand stays null until ClearFilterCommand is first read, hence
                    // the conditional call.
                    _clearFilterCommand?.RaiseCanExecuteChanged();
                    CollectionView.Refresh();
                }
            }
        }

        public bool IsSearchButtonEnabled => !string.IsNullOrEmpty(FilterString);

        public string SearchButtonImageSource => IsSearchButtonEnabled
                    ? "/VelveNix;component/Resources/CancelSearch.png"
                    : "/VelveNix;component/Resources/Search.png";

        /// <summary>
        /// The command is created once on demand and is disabled while the filter text is null or
        /// empty.
        /// </summary>
        public ICommand ClearFilterCommand => _clearFilterCommand ?? (_clearFilterCommand = new RelayCommand(ClearFilter, () => !string.IsNullOrEmpty(FilterString)));

        private RelayCommand _clearFilterCommand;

        private void ClearFilter()
        {
            FilterString = string.Empty;
        }

        /// <summary>
        /// Any item that is not a ToolBaseViewModel fails the filter.
        /// </summary>
        private bool ItemMatch(object item) => item is ToolBaseViewModel tool && ItemMatch(tool);

        private bool ItemMatch(ToolBaseViewModel tool)
        {
            if (tool is null)
            {
                return false;
            }
            
            bool categoryMatch = MatchByCategory(tool);
            bool nameMatch = MatchByName(tool);
            
            return categoryMatch && nameMatch;
        }

        private bool MatchByName(ToolBaseViewModel tool)
        {
            // With no filter text, the name test always passes.
            if (string.IsNullOrEmpty(FilterString))
            {
                return true;
            }

            if (FilterString.Contains("*"))
            {
                // An asterisk switches to pattern matching through RegexHelper against either the
                // filterable internal name or the local name.
                return RegexHelper.MatchByName(FilterString, tool.FilterableIntername) || RegexHelper.MatchByName(FilterString, tool.LocalName);
            }
            else
            {
                // Otherwise either name must start with the text, ignoring case; for example, "bu"
                // matches "Button".
                return tool.FilterableIntername.ToLower().StartsWith(FilterString.ToLower()) || tool.LocalName.ToLower().StartsWith(FilterString.ToLower());
            }            
        }

        /// <summary>
        /// Index 0 disables the category test; other indices compare the tool's Category exactly
        /// against SelectedCategory.
        /// </summary>
        private bool MatchByCategory(ToolBaseViewModel tool) => SelectedCategoryIndex == 0 || tool.Category == SelectedCategory;

        private void MoveFocusToFirstItem()
        {
            // When no item passes the filter, MoveCurrentToFirst returns false and the previous
            // SelectedItem is left in place.
            if(CollectionView.MoveCurrentToFirst())
            {
                SelectedItem = CollectionView.CurrentItem as ToolBaseViewModel;
            }
        }
    }
}
