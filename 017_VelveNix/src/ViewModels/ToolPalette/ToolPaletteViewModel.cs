/*
 * Builds the command list for a tool palette. The constructor reads the user customization file
 * through ConfigurationFileManager and wraps each Command from the MakeSlice(0) result in a
 * CommandViewModel, dropping any whose Intername is on a fixed block list. The items are shown
 * through their default ICollectionView, sorted by TreeItemViewModelComparer and filtered by
 * ItemMatch, which requires both a category match and a name match. Changing SelectedCategory or
 * FilterString re-runs that filter. A category change also clears every item's IsSelected and
 * broadcasts CategoryChangedMessage on Messenger.Default.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using VelveNix.Helpers;
using VelveNix.Models;
using VelveNix.Models.Tools;
using VelveNix.Properties;
using VelveNix.ViewModels.Tools;

namespace VelveNix.ViewModels.ToolPalette;

internal class ToolPaletteViewModel : ViewModelBase
{
    #region Constants

    /// <summary>
    /// The SelectedCategory setter sends this text as the NotificationMessage on Messenger.Default.
    /// </summary>
    public const string CategoryChangedMessage = "CategoryChanged";

    #endregion

    #region Fields

    private readonly ObservableCollection<CommandViewModel> _items;
    private readonly ObservableCollection<string> _categories;
    /// <summary>
    /// This is the default view of Items, so its sort and filter also apply to any control bound to
    /// Items without an explicit view.
    /// </summary>
    private readonly ICollectionView _collectionView;

    private string _selectedCategory;
    private int _selectedCategoryIndex;
    private string _filterString = string.Empty;

    private RelayCommand _clearCommand;

    /// <summary>
    /// These Internames are compared ignoring case in the constructor, so "CANCELCURCMD" is skipped
    /// just like "CancelCurCmd".
    /// </summary>
    private readonly List<string> _blockedCommands = new()
    {
        "ad", "addcopy", "beep", "choosers", "dedit", "eraseobj", "fex", "inedit", "redit", "reinsert", "sm",
        "StartupVPerfTest", "grip_mirror", "grip_move", "grip_popup", "grip_rotate", "grip_scale", "grip_stretch",
        "secmd_replace", "secmd_replaceall", "SendKeyword", "SetDocTitle", "setgost", "shell_exec", "CancelCurCmd",
        "gedit", "al", "dbg", "JustKeyword", "nxbind", "orthographic", "sea", "BuildContour",
        "DirMRU1", "DirMRU2", "DirMRU3", "DirMRU4", "DirMRU5", "DirMRU6", "DirMRU7",
        "FileMRU1", "FileMRU2", "FileMRU3", "FileMRU4", "FileMRU5", "FileMRU6", "FileMRU7"
    };

    #endregion

    #region Constructors

    public ToolPaletteViewModel()
    {
        _items = new();
        // Categories holds only this all-tools entry, at index 0, which ItemMatch treats as
        // matching every category.
        _categories = new() { Resources.ComboBox_AllTools };
        _collectionView = CollectionViewSource.GetDefaultView(Items);

        // The custom comparer is installed only when the default view is a ListCollectionView;
        // otherwise the view keeps its natural order.
        if (CollectionView is ListCollectionView collectionView)
            collectionView.CustomSort = new TreeItemViewModelComparer();

        CollectionView.Filter = ItemMatch;
        
        // load commands from the user customization file
        var file = HostMgd.Native.Utils.UserCfgName;
        var fileManager = new ConfigurationFileManager();
        fileManager.OpenFile(file);
        var fileInfo = fileManager.MakeSlice(0);

        // OfType keeps only Command tools; other tool kinds in the collection are never listed.
        foreach (var command in fileInfo.ToolCollection.Tools.OfType<Command>())
        {
            // skip blocked commands
            if (!string.IsNullOrEmpty(command.Intername) &&
                _blockedCommands.Contains(command.Intername, StringComparer.OrdinalIgnoreCase))
                continue;
            
            Items.Add(new CommandViewModel(command, fileInfo, null));
        }

        SelectedCategoryIndex = 0;
    }

    #endregion

    #region Properties

    public ObservableCollection<CommandViewModel> Items => _items; 
    public ObservableCollection<string> Categories => _categories;
    public ICollectionView CollectionView => _collectionView;

    public string SelectedCategory
    {
        get => _selectedCategory;

        set
        {
            // Assigning the current value does nothing: no refresh, no deselection and no message.
            if (_selectedCategory != value)
            {
                _selectedCategory = value;
                RaisePropertyChanged(nameof(SelectedCategory));
                
                // Re-runs ItemMatch against the new category before the selection is cleared.
                // Every item is deselected, including those still visible.
                CollectionView.Refresh();

                // deselect all items
                foreach (var tool in Items)
                    tool.IsSelected = false;
                
                // notify palette
                Messenger.Default.Send(new NotificationMessage(CategoryChangedMessage));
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
            }
        }
    }

    public string FilterString
    {
        get => _filterString;

        set
        {
            // Each change of the text raises notifications for the two derived search-button
            // properties, then re-filters the view.
            if (_filterString != value)
            {
                _filterString = value;
                RaisePropertyChanged(nameof(FilterString));
                RaisePropertyChanged(nameof(IsSearchButtonEnabled));
                RaisePropertyChanged(nameof(SearchButtonImageSource));

                CollectionView.Refresh();
            }
        }
    }
    
    /// <summary>
    /// The search button is enabled only while there is filter text; with text, its image switches
    /// to the cancel-search icon.
    /// </summary>
    public bool IsSearchButtonEnabled => !string.IsNullOrEmpty(FilterString);

    public string SearchButtonImageSource =>
        IsSearchButtonEnabled ? "/VelveNix;component/Resources/CancelSearch.png" : "/VelveNix;component/Resources/Search.png";

    #endregion

    #region Commands

    /// <summary>
    /// The RelayCommand is created on first access and reused afterwards. Clear empties
    /// FilterString, and that setter re-filters the view.
    /// </summary>
    public ICommand ClearCommand =>
        _clearCommand ?? (_clearCommand = new RelayCommand(Clear));
    private void Clear()
    {
        FilterString = string.Empty;
    }

    #endregion

    #region Implementation

    /// <summary>
    /// Rows that are not a ToolBaseViewModel are hidden.
    /// </summary>
    private bool ItemMatch(object item)
    {
        return item is ToolBaseViewModel tool && ItemMatch(tool);
    }

    private bool ItemMatch(ToolBaseViewModel tool)
    {
        if (tool == null)
            return false;
        
        // Index 0 ignores the SelectedCategory text. Any other index requires the tool's Category
        // to equal SelectedCategory exactly (ordinal, case-sensitive).
        var matchesCategory = SelectedCategoryIndex == 0 || tool.Category == SelectedCategory;
        var matchesName = MatchByName(tool);

        return matchesCategory && matchesName; // intersection
    }
    
    private bool MatchByName(ToolBaseViewModel tool)
    {
        // An empty or null filter lets every tool through.
        if (string.IsNullOrEmpty(FilterString))
            return true;

        // wildcard search
        if (FilterString.Contains("*"))
        {
            // A filter containing '*' is passed unchanged to RegexHelper.MatchByName against both
            // names; a match on either one is enough.
            return RegexHelper.MatchByName(FilterString, tool.FilterableIntername) ||
                   RegexHelper.MatchByName(FilterString, tool.LocalName);
        }
        else
        {
            // match from the beginning of the name
            return tool.FilterableIntername.ToLower().StartsWith(FilterString.ToLower()) ||
                   tool.LocalName.ToLower().StartsWith(FilterString.ToLower());
        }
    }

    #endregion
}
