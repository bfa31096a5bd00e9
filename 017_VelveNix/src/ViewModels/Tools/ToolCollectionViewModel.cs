/*
 * Keeps a filtered, sorted list of view models for the tools of one CustomizationFile and runs the
 * dialogs that add or delete tools. Refresh must run before any add or delete command. It stores
 * the file and AliasFile, rebuilds _items from the file's Tools, resets the three fixed Categories
 * entries and subscribes OnCollectionChanged. After that, _items changes only through that
 * handler, when the model collection reports an Add or a Remove. The default view over _items is
 * filtered by ItemMatch, which intersects MatchByCategory and MatchByName. Messages on
 * Messenger.Default can also set the filter, category or selection from outside, including an
 * exact-name lookup that swaps in MatchExactCommand.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using VelveNix.Cfg;
using VelveNix.Helpers;
using VelveNix.Models;
using VelveNix.Models.Aliases;
using VelveNix.Models.Tools;
using VelveNix.Properties;
using VelveNix.Views.Tools;

namespace VelveNix.ViewModels.Tools;

internal class ToolCollectionViewModel : ViewModelBase
{
    #region Constants

    /// <summary>
    /// Each of these texts selects one branch in FindCommandNotificationReceived; other texts are
    /// ignored there.
    /// </summary>
    public const string FindCommandMessage = "FindCommand";
    public const string SearchCommandMessage = "SearchCommand";
    public const string SelectedCategoryChangedMessage = "SelectedCategoryChanged";
    public const string FilterStringChangedMessage = "FilterStringChanged";

    #endregion

    #region Fields

    /// <summary>
    /// These stay null until Refresh runs. The add, create and delete handlers dereference _file
    /// without checking it; only Cleanup checks for null.
    /// </summary>
    private CustomizationFile _file;
    private AliasFile _aliasFile;

    /// <summary>
    /// This list backs CollectionView. Apart from Refresh, only OnCollectionChanged changes it.
    /// </summary>
    private readonly ObservableCollection<ToolBaseViewModel> _items;
    private readonly ObservableCollection<string> _categories;
    private readonly ICollectionView _collectionView;

    private ToolBaseViewModel _selectedItem;
    private int _selectedIndex;
    private string _selectedCategory;
    private int _selectedCategoryIndex;
    /// <summary>
    /// It starts as null. The ClearFilter call in Refresh changes it to an empty string, which runs
    /// the setter once.
    /// </summary>
    private string _filterString;

    private readonly RelayCommand _clearFilterCommand;
    private readonly RelayCommand _addCommandCommand;
    private readonly RelayCommand _createVirtualCommandCommand;
    private readonly RelayCommand _addControlCommand;
    private readonly RelayCommand _deleteToolCommand;
    private readonly RelayCommand _createAcceleratorCommand;
    private readonly RelayCommand _createAliasCommand;

    #endregion

    #region Constructors

    public ToolCollectionViewModel()
    {
        _items = new();
        _categories = new();
        _collectionView = CollectionViewSource.GetDefaultView(_items);

        // For an ObservableCollection the default view is a ListCollectionView, so the custom
        // comparer is used. The ItemName sort description is the fallback for any other view type.
        if (CollectionView is ListCollectionView collectionView)
            collectionView.CustomSort = new TreeItemViewModelComparer();
        else
            _collectionView.SortDescriptions.Add(new SortDescription(nameof(ToolBaseViewModel.ItemName), ListSortDirection.Ascending));

        CollectionView.Filter = ItemMatch;

        // The command is enabled only while there is filter text; the FilterString setter calls
        // RaiseCanExecuteChanged so bound controls update.
        _clearFilterCommand = new(ClearFilter, () => !string.IsNullOrEmpty(FilterString));

        _addCommandCommand = new(AddCommand);
        _createVirtualCommandCommand = new(CreateVirtualCommand);
        _addControlCommand = new(AddControl);
        _deleteToolCommand = new(DeleteTool, CanDeleteTool);
        _createAcceleratorCommand = new(CreateAccelerator, CanCreateAccelerator);
        _createAliasCommand = new(CreateAlias, CanCreateAlias);

        // Every NotificationMessage<string> on Messenger.Default reaches the handler, which acts
        // only on the four texts declared above.
        Messenger.Default.Register<NotificationMessage<string>>(this, FindCommandNotificationReceived);
    }

    #endregion

    #region Properties

    public ICollectionView CollectionView => _collectionView;
    public ObservableCollection<string> Categories => _categories;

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

    public int SelectedIndex
    {
        get => _selectedIndex;

        set
        {
            if (_selectedIndex != value)
            {
                _selectedIndex = value;
                RaisePropertyChanged(nameof(SelectedIndex));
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
                // Reassigning Filter makes the view filter again. It also puts ItemMatch back
                // after a FindCommand message swapped in MatchExactCommand. The first visible row
                // then becomes SelectedItem.
                CollectionView.Filter = ItemMatch;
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
                // SelectedItem is raised as well, so bindings re-read the current selection when
                // the category index moves.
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
                _clearFilterCommand.RaiseCanExecuteChanged();

                // The cast holds because the constructor installs a TreeItemViewModelComparer
                // whenever the view is a ListCollectionView. The comparer receives the new text
                // before the filter is reassigned below.
                if (CollectionView is ListCollectionView collectionView)
                    ((TreeItemViewModelComparer)collectionView.CustomSort).SetFilter(value);

                CollectionView.Filter = ItemMatch;
                MoveFocusToFirstItem();
            }
        }
    }

    public bool IsSearchButtonEnabled => !string.IsNullOrEmpty(FilterString);

    public string SearchButtonImageSource =>
        IsSearchButtonEnabled ? "/VelveNix;component/Resources/CancelSearch.png" : "/VelveNix;component/Resources/Search.png";

    #endregion

    #region Public Methods

    public override void Cleanup()
    {
        // Detaches the handler attached in Refresh, so later changes to the model collection no
        // longer reach this instance.
        if (_file != null)
            _file.ToolCollection.Tools.CollectionChanged -= OnCollectionChanged;
    }

    #endregion

    #region Commands

    public ICommand ClearFilterCommand => _clearFilterCommand;

    private void ClearFilter()
    {
        // The selection is cleared before the filter changes and restored afterwards. Without
        // this, the item picked by MoveFocusToFirstItem inside the FilterString setter would
        // replace the user's selection.
        var selectedBeforeClear = SelectedItem;

        SelectedItem = null;
        FilterString = string.Empty;

        SelectedItem = selectedBeforeClear;
        // If nothing was selected before, as on the Refresh path, the first row is selected by
        // index.
        if (SelectedItem == null)
            SelectedIndex = 0;
    }

    public ICommand AddCommandCommand => _addCommandCommand;

    private void AddCommand()
    {
        // Create new command section
        var uid = UidGenerator.GenerateUid2<ToolBase>(_file.ToolCollection.Tools, "Command_");
        var section = new CfgSection(uid);

        var sections = new List<CfgSection> { section };

        var newCommand = new Command(sections)
        {
            Type = Command.CommandType.Application,
            Weight = 0
        };

        // The dialog's view model receives this same newCommand instance, and that instance is
        // what gets added on OK.
        var vm = new CreateCommandViewModel(newCommand, _file, _file.FileNames);
        var dlg = new CreateCommandDialog { DataContext = vm };

        // On cancel do nothing
        if (dlg.ShowDialog() == true)
            _file.ToolCollection.AddCommand(newCommand, section, vm.FileSelector.SelectedFileIndex);
    }

    public ICommand CreateVirtualCommandCommand => _createVirtualCommandCommand;

    /// <summary>
    /// The selected command's Intername, if any, seeds RealCommandName; the dialog can pick another.
    /// </summary>
    private void CreateVirtualCommand()
    {
        // Create new command section
        var uid = UidGenerator.GenerateUid2<ToolBase>(_file.ToolCollection.Tools, "Command_");
        var section = new CfgSection(uid);

        var sections = new List<CfgSection> { section };

        var newCommand = new Command(sections)
        {
            Type = Command.CommandType.Application,
            Weight = 0,
            // Default value of the Real Command property is the Intername property of the selected command.
            RealCommandName = SelectedItem?.Intername
        };

        var vm = new CreateCommandViewModel(newCommand, _file, _file.FileNames);
        var dlg = new CreateVirtualCommandDialog(_file) { DataContext = vm };

        // On cancel do nothing
        if (dlg.ShowDialog() == true)
            _file.ToolCollection.AddCommand(newCommand, section, vm.FileSelector.SelectedFileIndex);
    }

    public ICommand AddControlCommand => _addControlCommand;

    private void AddControl()
    {
        // Create new control section
        var uid = UidGenerator.GenerateUid2<ToolBase>(_file.ToolCollection.Tools, "Control_");
        var section = new CfgSection(uid);

        var control = new Control(new List<CfgSection> { section });

        var vm = new CreateControlViewModel(control, _file.FileNames);
        var dlg = new CreateControlDialog { DataContext = vm };

        // On cancel do nothing
        if (dlg.ShowDialog() == true)
            _file.ToolCollection.AddControl(control, section, vm.FileSelector.SelectedFileIndex);
    }

    public ICommand DeleteToolCommand => _deleteToolCommand;
    
    private void DeleteTool()
    {
        // Remove it from the collection
        if (SelectedItem != null)
        {
            // The model tool is found by Uid ignoring case. If none matches, nothing is removed;
            // _items is updated only when the collection reports the removal.
            var tool = _file.ToolCollection.Tools.FirstOrDefault(x => 
                string.Equals(x.Uid, SelectedItem.Uid, StringComparison.OrdinalIgnoreCase));
            if (tool != null)
                _file.ToolCollection.RemoveTool(tool);
        }
    }
    
    private bool CanDeleteTool()
    {
        // Deletion is allowed only for commands whose IsUserCommand is true; controls and other
        // commands keep the button disabled.
        return SelectedItem is CommandViewModel && ((CommandViewModel)SelectedItem).IsUserCommand;
    }
    
    public ICommand CreateAcceleratorCommand => _createAcceleratorCommand;

    private void CreateAccelerator()
    {
    }

    private bool CanCreateAccelerator()
    {
        // This is false only when a control is selected; with no selection it returns true.
        return !(SelectedItem is ControlViewModel);
    }
    
    public ICommand CreateAliasCommand => _createAliasCommand;

    private void CreateAlias()
    {
    }

    private bool CanCreateAlias()
    {
        // Uses the same rule as CanCreateAccelerator: false only when a control is selected.
        return !(SelectedItem is ControlViewModel);
    }
    #endregion

    #region Implementation

    private bool ItemMatch(object item)
    {
        // Rows that are not a ToolBaseViewModel are hidden.
        return item is ToolBaseViewModel tool && ItemMatch(tool);
    }

    private bool ItemMatch(ToolBaseViewModel tool)
    {
        if (tool == null)
            return false;

        var matchesCategory = MatchByCategory(tool);
        var matchesName = MatchByName(tool);

        return matchesCategory && matchesName; // intersection
    }

    private bool MatchByName(ToolBaseViewModel tool)
    {
        // An empty filter, or one made only of asterisks such as "**", matches every tool without
        // calling RegexHelper.
        if (string.IsNullOrEmpty(FilterString) || FilterString.All(x => x == '*'))
            return true;

        // wildcard search
        if (FilterString.Contains("*"))
        {
            // Text that already contains '*' is used unchanged as the pattern, tried against
            // FilterableIntername and then LocalName.
            return RegexHelper.MatchByName(FilterString, tool.FilterableIntername) ||
                   RegexHelper.MatchByName(FilterString, tool.LocalName);
        }
        else
        {
            // search for the characters in order anywhere in the name
            var filterPattern = "*";
            foreach (var filterChar in FilterString)
            {
                filterPattern += filterChar + "*";
            }
            if (RegexHelper.MatchByName(filterPattern, tool.FilterableIntername) ||
                RegexHelper.MatchByName(filterPattern, tool.LocalName))
            {
                return true;
            }
            
            // if nothing found search from beginning of string
            return tool.FilterableIntername.ToLower().StartsWith(FilterString.ToLower()) ||
                   tool.LocalName.ToLower().StartsWith(FilterString.ToLower());
        }
    }

    private bool MatchByCategory(ToolBaseViewModel tool)
    {
        // the second category index is commands only, no controls
        if (SelectedCategoryIndex == 1 && tool is CommandViewModel)
            return true;

        // the third category index is controls only, no commands
        if (SelectedCategoryIndex == 2 && tool is ControlViewModel)
            return true;

        // Other indexes, and a control under index 1 or a command under index 2, pass only if
        // Category equals SelectedCategory ordinally.
        return SelectedCategoryIndex == 0 || tool.Category == SelectedCategory;
    }

    /// <summary>
    /// This filter is installed only by a FindCommand message. A row passes when it is a
    /// CommandViewModel whose Intername equals FilterString ignoring case, so "LINE" finds "line"
    /// but "lin" finds nothing.
    /// </summary>
    private bool MatchExactCommand(object item)
    {
        return item is CommandViewModel command && MatchExactCommand(command);
    }

    private bool MatchExactCommand(CommandViewModel command)
    {
        return command.Intername
            .Equals(FilterString, StringComparison.OrdinalIgnoreCase);
    }

    public void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
        // Only Add and Remove are handled; Replace, Move and Reset leave _items unchanged.
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
            {
                // Only NewItems[0] is examined, so each Add notification maps a single tool. Tool
                // kinds other than Command and Control add no row, but the last row is still
                // selected.
                if (args.NewItems[0] is ToolBase newTool)
                {
                    if (newTool is Command command)
                    {
                        _items.Add(new CommandViewModel(command, _file, _aliasFile));
                        // New command categories are appended after the three fixed entries;
                        // controls never add a category.
                        if (!Categories.Contains(command.Category))
                            Categories.Add(command.Category);
                    }
                    else if (newTool is Control control)
                        _items.Add(new ControlViewModel(control));
                }

                // preselect the newly added item at the end
                SelectedItem = _items.LastOrDefault();
                break;
            }
            case NotifyCollectionChangedAction.Remove:
            {
                // remove it from _items collection
                if (args.OldItems[0] is ToolBase oldTool)
                {
                    // The row to drop is found by Uid ignoring case. A tool with no matching row
                    // is ignored.
                    var viewModel = _items.FirstOrDefault(x => x.Uid.Equals(oldTool.Uid, StringComparison.OrdinalIgnoreCase));
                    if (viewModel != null)
                        _items.Remove(viewModel);
                }

                break;
            }
        }
    }

    private void MoveFocusToFirstItem()
    {
        // MoveCurrentToFirst returns false when the filtered view is empty, and SelectedItem then
        // keeps its previous value.
        if (CollectionView.MoveCurrentToFirst())
            SelectedItem = CollectionView.CurrentItem as ToolBaseViewModel;
    }

    private void FindCommandNotificationReceived(NotificationMessage<string> message)
    {
        if (message.Notification == FindCommandMessage)
        {
            // The backing field is written directly, and the notifications are raised by hand. The
            // setter would reset the comparer and reinstall ItemMatch, which would replace the
            // exact-match filter set next.
            _filterString = message.Content;
            RaisePropertyChanged(nameof(FilterString));
            RaisePropertyChanged(nameof(IsSearchButtonEnabled));
            RaisePropertyChanged(nameof(SearchButtonImageSource));
            _collectionView.Filter = MatchExactCommand;

            if (_collectionView.MoveCurrentToFirst())
            {
                SelectedItem = _collectionView.CurrentItem as ToolBaseViewModel;
                if (SelectedItem != null)
                {
                    // The category field is also set directly, because the SelectedCategory setter
                    // would restore ItemMatch and undo the exact filter.
                    _selectedCategory = SelectedItem.Category;
                    RaisePropertyChanged(nameof(SelectedCategory));
                }
            }
        }
        else if (message.Notification == SearchCommandMessage)
        {
            // get first of the ordered command view models 
            var selectedItem = _items
                .OfType<CommandViewModel>()
                .OrderBy(x => x.FilterableIntername)
                .FirstOrDefault(x => x.FilterableIntername
                    .StartsWith(message.Content, StringComparison.OrdinalIgnoreCase));

            // If no command matches, the current selection stays.
            if (selectedItem != null)
                SelectedItem = selectedItem;
        }
        else if (message.Notification == SelectedCategoryChangedMessage && !ReferenceEquals(message.Sender, this))
        {
            // The condition above skips messages sent by this instance. Others go through the
            // normal setter, so the filter is rebuilt and the first visible row is selected.
            SelectedCategory = message.Content;
        }
        else if (message.Notification == FilterStringChangedMessage && !ReferenceEquals(message.Sender, this))
        {
            FilterString = message.Content;
        }
    }

    #endregion

    public void Refresh(CustomizationFile file, AliasFile aliasFile)
    {
        // Unsubscribing from the previous file first keeps its later changes from reaching this
        // instance.
        if (_file != null)
            _file.ToolCollection.Tools.CollectionChanged -= OnCollectionChanged;

        _file = file;
        _aliasFile = aliasFile;

        _items.Clear();
        SelectedItem = null;
        // The item view does not refresh until the using block ends.
        using (CollectionView.DeferRefresh())
        {
            Categories.Clear();
            // The order is fixed: index 0 is all tools, 1 commands, 2 controls, as MatchByCategory
            // expects.
            Categories.Add(Resources.ComboBox_AllTools);
            Categories.Add(Resources.ComboBox_Commands);
            Categories.Add(Resources.ComboBox_Controls);
        }

        // With SelectedItem already null, this empties the filter and ends by setting
        // SelectedIndex to 0.
        ClearFilter();

        // Rows are built directly here, so the command categories are not added to Categories on
        // this path.
        foreach (var tool in _file.ToolCollection.Tools)
        {
            if (tool is Command command)
                _items.Add(new CommandViewModel(command, _file, aliasFile));
            else if (tool is Control control)
                _items.Add(new ControlViewModel(control));
        }

        SelectedCategoryIndex = 0;
        // The subscription comes last, so the initial load is not mirrored a second time through
        // OnCollectionChanged.
        _file.ToolCollection.Tools.CollectionChanged += OnCollectionChanged;
    }
}
