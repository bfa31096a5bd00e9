using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VelveNix.Helpers;
using VelveNix.Models;
using VelveNix.Models.Ribbon;
using VelveNix.ViewModels.General;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace VelveNix.ViewModels.Ribbon
{
    /// <summary>
    /// Represents the ViewModel for selecting a ribbon panel source.
    /// </summary>
    internal class RibbonPanelSelectorViewModel : ViewModelBase
    {
        #region Private fields

        private readonly ICollectionView _collectionView;
        private RibbonPanelSourceViewModel _selectedItem;
        private string _filterString;
        private readonly RelayCommand _clearFilterCommand;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates an instance of <see cref="RibbonPanelSelectorViewModel"/> with the model of this ribbon configuration.
        /// </summary>
        /// <param name="file"></param>
        /// <param name="ribbon"></param>
        public RibbonPanelSelectorViewModel(CustomizationFile file, RibbonConfiguration ribbon)
        {
            // Sort by item name.
            var childs = new System.Collections.ObjectModel.ObservableCollection<RibbonPanelSourceViewModel>
                (ribbon.ContentFile.PanelSourceCollection
                .Select(x => new RibbonPanelSourceViewModel(x, null, file, ribbon.CommandsFile)));

            // The view models get a null parent, so the parent walk in
            // RibbonCommandButtonViewModel.ButtonStyle stops at the panel source itself.
            _collectionView = CollectionViewSource.GetDefaultView(childs );
            // Sorting by ItemName means the first item after filtering is the first one in
            // alphabetical order, not in file order.
            _collectionView.SortDescriptions.Add(new SortDescription(nameof(_TreeItemViewModel.ItemName), ListSortDirection.Ascending));

            // The filter is set before the first selection so that the selected item already
            // honours the filter.
            CollectionView.Filter = ItemMatch;
            MoveFocusToFirstItem();

            // The command's CanExecute reads FilterString; the FilterString setter raises
            // CanExecuteChanged.
            _clearFilterCommand = new RelayCommand(ClearFilter, () => !string.IsNullOrEmpty(FilterString));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the collectionView of this selector.
        /// </summary>
        public ICollectionView CollectionView => _collectionView;

        /// <summary>
        /// Gets or sets the selected item.
        /// </summary>
        public RibbonPanelSourceViewModel SelectedItem
        {
            get => _selectedItem;

            set
            {
                // The check is by reference, because two different panel view models could compare
                // equal.
                if (!ReferenceEquals(_selectedItem, value))
                {
                    _selectedItem = value;
                    RaisePropertyChanged(nameof(SelectedItem));
                }
            }
        }

        /// <summary>
        /// Gets or sets the filter string.
        /// </summary>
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
                    _clearFilterCommand.RaiseCanExecuteChanged();

                    // Setting Filter again makes the view re-filter with the new FilterString.
                    CollectionView.Filter = ItemMatch;
                    // If nothing matches, MoveCurrentToFirst fails and the previous SelectedItem
                    // stays as it was, so CanClose can still be true.
                    MoveFocusToFirstItem();
                    // CanClose is raised here because MoveFocusToFirstItem may have changed
                    // SelectedItem.
                    RaisePropertyChanged(nameof(CanClose));
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the search button is enabled.
        /// </summary>
        public bool IsSearchButtonEnabled => !string.IsNullOrEmpty(FilterString);

        /// <summary>
        /// Gets the searchbutton image source.
        /// </summary>
        public string SearchButtonImageSource => !IsSearchButtonEnabled ? "/VelveNix;component/Resources/Search.png" : "/VelveNix;component/Resources/CancelSearch.png";

        /// <summary>
        /// Gets a value indicating whether the dialog can be closed.
        /// </summary>
        public bool CanClose => SelectedItem != null;

        /// <summary>
        /// Gets the clear filter command.
        /// </summary>
        public ICommand ClearFilterCommand => _clearFilterCommand;

        #endregion

        #region Private methods

        /// <summary>
        /// Clears the filter.
        /// </summary>
        private void ClearFilter()
        {
            FilterString = string.Empty;
        }

        /// <summary>
        /// Provides whether a specified object conforms to a given filter.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool ItemMatch(object item)
        {
            if (!(item is RibbonPanelSourceViewModel panel))
                return false;
            else
                return ItemMatch(panel);
        }

        /// <summary>
        /// Provides whether a specified object conforms to a given filter.
        /// </summary>
        /// <param name="panel"></param>
        /// <returns></returns>
        private bool ItemMatch(RibbonPanelSourceViewModel panel)
        {
            if (panel is null)
                return false;

            // An empty filter, or one made only of '*', such as "**", matches every panel without
            // using a regex.
            if (string.IsNullOrEmpty(FilterString) || FilterString.All(x => x == '*'))
                return true;

            // Any '*' switches to pattern matching against the whole name; with no '*' the filter
            // is a case-insensitive prefix test, so "nav" matches "Navigation".
            if (FilterString.Contains('*'))
            {
                // Filter-parameter contains wildcard '*' --> check with regex

                return RegexHelper.MatchByName(FilterString, panel.Name) || RegexHelper.MatchByName(FilterString, panel.Text);
            }
            else
            {
                // Compares name and text case-insensitively. 

                return panel.Name.ToLower().StartsWith(FilterString.ToLower()) || panel.Text.ToLower().StartsWith(FilterString.ToLower());
            }
        }

        /// <summary>
        /// Move the focus to first item. This scrolls to the item.
        /// </summary>
        private void MoveFocusToFirstItem()
        {
            // select top item 
            if (CollectionView.MoveCurrentToFirst())
            {
                // The setter raises SelectedItem only when the reference changes.
                SelectedItem = CollectionView.CurrentItem as RibbonPanelSourceViewModel;
            }
        }

        #endregion
    }
}
