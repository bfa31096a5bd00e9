/*
 * Tree and property-grid view model for one shortcut of an Accelerator in a CustomizationFile. An
 * Accelerator can hold several comma-separated shortcuts, and each instance stands for one of them
 * while editing the combined string in place. It finds the matching Command by Intername,
 * case-insensitively, in the file's tools to supply the display name and icon, and finds it again
 * when Intername changes. The indexer validates Intername and Shortcut, and IsValid combines both
 * checks. SetShortcutIfPossible moves a shortcut away from another accelerator after the user
 * confirms.
 */
using VelveNix.Helpers;
using VelveNix.Models;
using VelveNix.Models.Accelerators;
using VelveNix.Models.Tools;
using VelveNix.ViewModels.General;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace VelveNix.ViewModels.Accelerators;

internal class AcceleratorViewModel : TreeItemViewModel, IDataErrorInfoExtended
{
    /// <summary>
    /// The model object shared with the file; the setters write into it directly.
    /// </summary>
    private readonly Accelerator _accelerator;
    private readonly CustomizationFile _file;
    private Command? _command;
    /// <summary>
    /// The single key this item shows, out of the possibly several in _accelerator.Shortcut.
    /// </summary>
    private string _shortcut;
    private string _localName;
    /// <summary>
    /// Lazy cache for FilterableIntername, reset to null whenever Intername changes.
    /// </summary>
    private string _filterableIntername;

    private readonly RelayCommand _findToolCommand;

    public AcceleratorViewModel(Accelerator accelerator, string shortcut, CustomizationFile file, TreeItemViewModel parent) : base(parent)
    {
        _accelerator = accelerator;
        // Example: with model "Ctrl+A,Ctrl+B" and argument "Ctrl+B", the item shows "Ctrl+B"; with
        // a single key the argument is ignored and the model string is used.
        _shortcut = accelerator.Shortcut.Contains(',') ? shortcut : accelerator.Shortcut;
        _file = file;
        // Null when no Command has this Intername; ItemName, LocalName and ItemImage then fall
        // back to empty or null.
        _command = _file.ToolCollection.Tools.OfType<Command>().FirstOrDefault(x => string.Equals(x.Intername, Intername, StringComparison.OrdinalIgnoreCase));
        _localName = _command == null ? string.Empty : _command.LocalName;
        _findToolCommand = new RelayCommand(FindTool);
    }

    public override string ItemName => _command != null ? LocalName : string.Empty;

    public override BitmapImage? ItemImage => _command != null ? IconHelper.Instance.GetIconForCommand(_command.Intername, _command.BitmapDll, _command.Icon) : null;

    public override string Hint => Properties.Resources.Hint_Accelerator;


    /// <summary>
    /// Shown read-only in the grid, but the setter still writes through to the command and
    /// refreshes ItemName.
    /// </summary>
    [PropertyOrder(0), ReadOnly(true)]
    public string LocalName
    {
        get => _localName;
        set
        {
            if (_localName == value)
            {
                return;
            }

            _localName = value;
            if (_command != null)
            {
                _command.LocalName = value;
            }
            RaisePropertyChanged();
            RaisePropertyChanged(nameof(ItemName));
        }
    }

    [PropertyOrder(1), ReadOnly(true)]
    public string Intername
    {
        get => _accelerator.Intername;
        set
        {
            if (_accelerator.Intername == value)
            {
                return;
            }

            _accelerator.Intername = value;
            RaisePropertyChanged();
            RaisePropertyChanged(nameof(ItemName));
            RaisePropertyChanged(nameof(ItemImage));
            RaisePropertyChanged(nameof(IsValid));
            // The cache is cleared before the notification so the binding recomputes it from the
            // new Intername.
            _filterableIntername = null;
            RaisePropertyChanged(nameof(FilterableIntername));

            // Looked up again only after the model has changed, because the lambda reads
            // Intername. The LocalName setter then updates the display name, or empties it when no
            // command matches.
            _command = _file.ToolCollection.Tools.OfType<Command>().FirstOrDefault(x => string.Equals(x.Intername, Intername, StringComparison.OrdinalIgnoreCase));
            LocalName = _command == null ? string.Empty : _command.LocalName;
        }
    }

    [PropertyOrder(2)]
    public string Shortcut
    {
        get => _shortcut;
        set
        {
            if (_shortcut == value)
            {
                return;
            }

            // Replaces only this item's key in the combined string. Example: model
            // "Ctrl+A,Ctrl+B", item "Ctrl+B", new value "Ctrl+C" gives "Ctrl+A,Ctrl+C". Removal
            // here is case-sensitive, and the new key is appended at the end.
            var shortcuts = _accelerator.Shortcut.Split(new [] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (shortcuts.Count == 0)
            {
                // With an empty model string, the new key becomes the whole string.
                _accelerator.Shortcut = value;
            }
            else
            {
                shortcuts.Remove(_shortcut);
                shortcuts.Add(value);
                _accelerator.Shortcut = string.Join(",", shortcuts);
            }

            _shortcut = value;
            RaisePropertyChanged();
            RaisePropertyChanged(nameof(ItemName));
            RaisePropertyChanged(nameof(IsValid));
        }
    }

    public string FilterableIntername => _filterableIntername ??= StringHelper.StringByRemovingFirstUnderscodeOrHyphen(Intername);

    public ICommand FindToolCommand => _findToolCommand;

    private void FindTool()
    {
        // Sends the Intername with the token "FindCommand" through the MVVM Light messenger, so
        // receivers registered for that token can locate the tool.
        Messenger.Default.Send(new NotificationMessage<string>(Intername, "FindCommand"));
    }

    #region IDataErrorInfo

    /// <summary>
    /// IDataErrorInfo indexer: an empty string means valid, and column names other than these two
    /// always return empty.
    /// </summary>
    public string this[string columnName]
    {
        get
        {
            var result = string.Empty;

            switch (columnName)
            {
                case "Intername":
                    if (string.IsNullOrEmpty(Intername))
                    {
                        result = string.Format(Properties.Resources.DataErrorInfo_Empty,
                            Properties.Resources.Property_Intername);
                    }
                    break;
                // An error when empty, or when another accelerator lists the key among its
                // comma-separated keys, compared case-insensitively. This item's own accelerator
                // is excluded, so sibling keys of the same accelerator never count as duplicates.
                case "Shortcut":
                    if (string.IsNullOrEmpty(Shortcut))
                    {
                        result = string.Format(Properties.Resources.DataErrorInfo_Empty,
                            Properties.Resources.Property_Shortcut);
                    }
                    else if (_file.AcceleratorCollection.Accelerators.Any(
                                 x => x.Shortcut.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries).Contains(Shortcut, StringComparer.OrdinalIgnoreCase) &&
                                      x != _accelerator))
                    {
                        result = string.Format(Properties.Resources.DataErrorInfo_NotUnique,
                            Properties.Resources.Property_Shortcut);
                    }
                    break;
            }

            return result;
        }
    }

    public string Error => string.Empty;

    /// <summary>
    /// Recomputed on each read by running the indexer for both columns, and the setters raise
    /// IsValid so bound UI refreshes.
    /// </summary>
    public bool IsValid => new List<string>
    {
        "Intername", "Shortcut"
    }.All(prop => this[prop] == string.Empty);

    #endregion

    /// <summary>
    /// Assigns directly when no accelerator uses the key yet. Otherwise it asks the user, and on
    /// Yes frees the key from its holder before assigning; on No nothing changes. The lookup
    /// includes this item's own accelerator.
    /// </summary>
    public void SetShortcutIfPossible(string shortcut)
    {
        var useShortcut = _file.AcceleratorCollection.Accelerators.FirstOrDefault(x => x.Shortcut.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries).Contains(shortcut, StringComparer.OrdinalIgnoreCase));
        if (useShortcut == null)
        {
            Shortcut = shortcut;
            return;
        }
        
        if (MessageBox.Show(string.Format(Properties.Resources.Message_ShortcutInUse, shortcut, useShortcut.Intername, Intername), Properties.Resources.MessageBox_Warning, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
        {
            var shortcuts = useShortcut.Shortcut.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries).ToList();
            // When the holder has other keys, only this one is taken from it and its tree item is
            // removed; another holder with this key alone is deleted entirely.
            if (shortcuts.Count > 1)
            {
                shortcuts.RemoveAll(x => string.Equals(x, shortcut, StringComparison.OrdinalIgnoreCase));
                useShortcut.Shortcut = string.Join(",", shortcuts);
                // The tree item of the freed key is removed through the parent collection when
                // this item sits directly under it, and otherwise through a "RemoveShortcut"
                // message.
                if (Parent is AcceleratorCollectionViewModel acceleratorCollectionViewModel)
                {
                    acceleratorCollectionViewModel.RemoveItem(shortcut);
                }
                else
                {
                    Messenger.Default.Send(shortcut,
                        "RemoveShortcut");
                }
            }
            else if (useShortcut != _accelerator)
            {
                // Deletion is skipped when the single-key holder is this item's own accelerator,
                // so the model being edited stays in the file.
                _file.AcceleratorCollection.DeleteAccelerator(useShortcut);
            }
            // Assigned in every Yes case, and the Shortcut setter then rewrites this accelerator's
            // combined string.
            Shortcut = shortcut;
        }
    }
}
