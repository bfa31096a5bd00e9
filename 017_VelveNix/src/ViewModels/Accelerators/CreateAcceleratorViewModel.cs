/*
 * View model for creating a new accelerator: it edits the Intername and Shortcut of a fresh
 * Accelerator and holds a FileSelectorViewModel built from the given file list. A shortcut
 * conflict is handled in two steps. The Shortcut setter only asks the user and records the answer
 * in _replace, and SetShortcutIfPossible later takes the key from the other accelerator.
 * Validation treats a taken key as an error unless the user agreed to replace it.
 */
using System;
using System.Linq;
using System.Windows;
using VelveNix.ViewModels.General;
using VelveNix.Helpers;
using System.Collections.Generic;
using VelveNix.Models;
using VelveNix.Models.Accelerators;
using GalaSoft.MvvmLight.Messaging;

namespace VelveNix.ViewModels.Accelerators;

internal class CreateAcceleratorViewModel : TreeItemViewModel, IDataErrorInfoExtended
{
    private readonly Accelerator _accelerator;
    private readonly CustomizationFile _file;
    /// <summary>
    /// Set by the Shortcut setter when the user agrees to take a key another accelerator uses, and
    /// read by the validation and by SetShortcutIfPossible.
    /// </summary>
    private bool _replace;

    private readonly FileSelectorViewModel _fileSelector;

    public CreateAcceleratorViewModel(Accelerator accelerator, CustomizationFile file, TreeItemViewModel parent, List<string> files) : base(parent)
    {
        _accelerator = accelerator;
        _file = file;
        // Built from the list passed in, and exposed through FileSelector for binding.
        _fileSelector = new FileSelectorViewModel(files);
    }

    public FileSelectorViewModel FileSelector => _fileSelector;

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
            RaisePropertyChanged(nameof(IsValid));
        }
    }

    public string Shortcut
    {
        get => _accelerator.Shortcut;
        set
        {
            if (_accelerator.Shortcut == value)
            {
                return;
            }

            // Looks for any accelerator in the file that already lists the key,
            // case-insensitively. On Yes the key is stored and _replace is set. On No the shortcut
            // is cleared, which then fails validation as empty.
            var useShortcut = _file.AcceleratorCollection.Accelerators.FirstOrDefault(x => x.Shortcut.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries).Contains(value, StringComparer.OrdinalIgnoreCase));
            if (useShortcut == null)
            {
                _accelerator.Shortcut = value;
            }
            else if (MessageBox.Show(string.Format(Properties.Resources.Message_ShortcutInUse, value, useShortcut.Intername, Intername), Properties.Resources.MessageBox_Warning, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                _replace = true;
                _accelerator.Shortcut = value;
            }
            else
            {
                _replace = false;
                _accelerator.Shortcut = string.Empty;
            }
            RaisePropertyChanged();
            RaisePropertyChanged(nameof(IsValid));
        }
    }

    #region IDataErrorInfo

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
                // Same rule as for existing accelerators, except that any conflict is ignored once
                // _replace is true.
                case "Shortcut":
                    if (string.IsNullOrEmpty(Shortcut))
                    {
                        result = string.Format(Properties.Resources.DataErrorInfo_Empty,
                            Properties.Resources.Property_Shortcut);
                    }
                    else if (_file.AcceleratorCollection.Accelerators.Any(
                                 x => x.Shortcut.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries).Contains(Shortcut, StringComparer.OrdinalIgnoreCase) &&
                                      x != _accelerator && !_replace))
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

    public bool IsValid => new List<string>
    {
        "Intername", "Shortcut"
    }.All(prop => this[prop] == string.Empty);

    #endregion

    /// <summary>
    /// Does nothing unless some accelerator holds the key and _replace is set; the lookup does not
    /// skip _accelerator itself.
    /// </summary>
    public void SetShortcutIfPossible()
    {
        var useShortcut = _file.AcceleratorCollection.Accelerators.FirstOrDefault(x => x.Shortcut.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries).Contains(_accelerator.Shortcut, StringComparer.OrdinalIgnoreCase));
        if (useShortcut == null || !_replace)
        {
            return;
        }

        var shortcuts = useShortcut.Shortcut.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries).ToList();
        if (shortcuts.Count > 1)
        {
            // Example: holder "Ctrl+A,Ctrl+S" with new key "ctrl+s" keeps "Ctrl+A", because this
            // removal ignores case.
            shortcuts.RemoveAll(x => string.Equals(x, _accelerator.Shortcut, StringComparison.OrdinalIgnoreCase));
            useShortcut.Shortcut = string.Join(",", shortcuts);
            // The tree item of the freed key is removed through the parent collection when
            // possible, and otherwise through a "RemoveShortcut" message.
            if (Parent is AcceleratorCollectionViewModel acceleratorCollectionViewModel)
            {
                acceleratorCollectionViewModel.RemoveItem(_accelerator.Shortcut);
            }
            else
            {
                Messenger.Default.Send(_accelerator.Shortcut, "RemoveShortcut");
            }
        }
        else
        {
            // A holder whose only key is this one is deleted from the file entirely.
            _file.AcceleratorCollection.DeleteAccelerator(useShortcut);
        }
    }
}
