/*
 * Builds a filterable, sorted list of command view models from a customization file so the user
 * can pick one command. The constructor turns every Command in the file's tool collection into a
 * CommandViewModel, collects its distinct categories and wraps the items in the default WPF
 * collection view. Changing FilterString or SelectedCategory refreshes that view through
 * ItemMatch, which passes an item only if both the category test and the name test pass. After
 * category changes and at construction, the first visible item becomes SelectedItem.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VelveNix.Helpers;
using VelveNix.Models;
using VelveNix.Models.Tools;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Command = VelveNix.Models.Tools.Command;

namespace VelveNix.ViewModels.Tools
{
    internal class CommandSelectorViewModel : ViewModelBase
    {
        private readonly ObservableCollection<ToolBaseViewModel> _items = [];
        /// <summary>
        /// Index 0 is always the all-tools entry, and MatchByCategory treats index 0 as "no
        /// category restriction", so this entry must stay first.
        /// </summary>
        private readonly ObservableCollection<string> _categories = [Properties.Resources.ComboBox_AllTools];
        private readonly ICollectionView _collectionView;
        private string _filterString;
        private string _selectedCategory;
        private int _selectedCategoryIndex;
        private ToolBaseViewModel _selectedItem;

        public CommandSelectorViewModel(CustomizationFile file)
        {
            // The default view is shared by every consumer of _items, so the sort and filter set
            // here apply to all of them.
            _collectionView = CollectionViewSource.GetDefaultView(_items);
            // A ListCollectionView takes the comparer directly; any other view falls back to an
            // ascending sort on the ItemName property.
            if (CollectionView is ListCollectionView view)
            {
                view.CustomSort = new TreeItemViewModelComparer();
            }
            else
            {
                _collectionView.SortDescriptions.Add(new SortDescription("ItemName", ListSortDirection.Ascending));
            }
            
            // The filter is attached before the items are added, so each item is tested as it
            // enters the view.
            _collectionView.Filter = ItemMatch;

            foreach (Command command in file.ToolCollection.Tools.OfType<Command>())
            {
                // Categories are appended in the order they are first met, each one only once,
                // after the all-tools entry.
                if (!Categories.Contains(command.Category))
                {
                    Categories.Add(command.Category);
                }

                // The alias file argument is passed as null here.
                _items.Add(new CommandViewModel(command, file, null));
            }

            // The field already starts at 0, so the setter sees no change and raises no
            // notifications here.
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
                    // The view re-runs ItemMatch for every item, and then the first item that
                    // still passes becomes the selection.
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
                    // Only notifications are raised here; the view is not refreshed, so
                    // MatchByCategory uses a new index only at the next refresh from
                    // SelectedCategory or FilterString.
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
                    // The command is created lazily by ClearFilterCommand, so it is only told to
                    // re-check CanExecute if it already exists.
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
        /// The command is built on first access, and it can execute only while there is filter text
        /// to clear.
        /// </summary>
        public ICommand ClearFilterCommand => _clearFilterCommand ?? (_clearFilterCommand = new RelayCommand(ClearFilter, () => !string.IsNullOrEmpty(FilterString)));

        private RelayCommand _clearFilterCommand;

        private void ClearFilter()
        {
            FilterString = string.Empty;
        }

        /// <summary>
        /// Objects that are not ToolBaseViewModel instances are hidden from the view.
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
            // An empty or null filter shows every item that passes the category test.
            if (string.IsNullOrEmpty(FilterString))
            {
                return true;
            }

            // Text containing an asterisk is handed to RegexHelper as a pattern and checked
            // against both the filterable internal name and the local name.
            if (FilterString.Contains("*"))
            {
                return RegexHelper.MatchByName(FilterString, tool.FilterableIntername) || RegexHelper.MatchByName(FilterString, tool.LocalName);
            }
            else
            {
                 // Without an asterisk, the test is a case-insensitive prefix match on either
                 // name; for example, "co" matches a LocalName of "Copy" but not "Recopy".
                 return tool.FilterableIntername.ToLower().StartsWith(FilterString.ToLower()) || tool.LocalName.ToLower().StartsWith(FilterString.ToLower());
            }
        }

        /// <summary>
        /// Index 0 lets every category through; any other index requires an exact, case-sensitive
        /// match with SelectedCategory.
        /// </summary>
        private bool MatchByCategory(ToolBaseViewModel tool) => SelectedCategoryIndex == 0 || tool.Category == SelectedCategory;

        private void MoveFocusToFirstItem()
        {
            // MoveCurrentToFirst returns false when the filtered view is empty, and in that case
            // SelectedItem keeps its previous value.
            if(CollectionView.MoveCurrentToFirst())
            {
                SelectedItem = CollectionView.CurrentItem as ToolBaseViewModel;
            }
        }
    }
}
