/*
 * Lets a creation form fill in a StatusbarItem model, pushing every edit straight into that model.
 * Setters ignore unchanged values and raise PropertyChanged otherwise. The three style flags are
 * bit views over Style and write back through its setter. Validation requires a non-empty
 * Intername and DisplayName: the indexer returns the formatted message for a failing field, and
 * IsValid is true only when both messages are empty. Both of those setters re-announce IsValid
 * after a change.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GalaSoft.MvvmLight;
using VelveNix.ViewModels.General;
using VelveNix.Models.Statusbar;

namespace VelveNix.ViewModels.Statusbar;

internal class CreateStatusbarItemViewModel : ViewModelBase, IDataErrorInfoExtended
{
    /// <summary>
    /// This model is the backing store for every property; nothing is cached in the view model.
    /// </summary>
    private readonly StatusbarItem _item;
    private readonly FileSelectorViewModel _fileSelector;

    public CreateStatusbarItemViewModel(StatusbarItem item, List<string> files)
    {
        _item = item;
        // The selector is created once from the given file list and returned unchanged by
        // FileSelector.
        _fileSelector = new FileSelectorViewModel(files);
    }

    public FileSelectorViewModel FileSelector => _fileSelector;

    public string DisplayName
    {
        get => _item.DisplayName;
        set
        {
            if (_item.DisplayName != value)
            {
                _item.DisplayName = value;
                RaisePropertyChanged();
                // IsValid reads DisplayName, so bindings to it need this extra notification.
                RaisePropertyChanged(@"IsValid");
            }
        }
    }

    public string Intername
    {
        get => _item.Intername;
        set
        {
            if (_item.Intername != value)
            {
                _item.Intername = value;
                RaisePropertyChanged();
                // This notification is needed for the same reason: Intername is one of the two
                // fields IsValid checks.
                RaisePropertyChanged(@"IsValid");
            }
        }
    }

    public string Description
    {
        get => _item.Description;
        set
        {
            if (_item.Description != value)
            {
                _item.Description = value;
                RaisePropertyChanged();
            }
        }
    }

    public int Style
    {
        get => _item.Style;
        set
        {
            if (_item.Style != value)
            {
                _item.Style = value;
                RaisePropertyChanged();
            }
        }
    }

    public bool StyleBorderless
    {
        // Bit 0x01 of Style; for example, setting it on Style 0 gives 1, and clearing it on Style
        // 9 gives 8.
        get => (Style & 1) != 0;
        set
        {
            if (value)
            {
                Style |= 1;
            }
            else
            {
                Style &= ~1;
            }
        }
    }

    public bool StyleStandardButton
    {
        // Bit 0x02; for example, clearing it from Style 3 leaves 1.
        get => (Style & 2) != 0;
        set
        {
            if (value)
            {
                Style |= 2;
            }
            else
            {
                Style &= ~2;
            }
        }
    }

    public bool StyleResizeable
    {
        // Bit 0x08. The masks touch only this bit, so bits 0x01, 0x02 and 0x04 keep their values.
        get => (Style & 8) != 0;
        set
        {
            if (value)
            {
                Style |= 8;
            }
            else
            {
                Style &= ~8;
            }
        }
    }

    public bool RSide
    {
        get => _item.RSide;
        set
        {
            if (_item.RSide != value)
            {
                _item.RSide = value;
                RaisePropertyChanged();
            }
        }
    }

    public bool Icon
    {
        get => _item.Icon;
        set
        {
            if (_item.Icon != value)
            {
                _item.Icon = value;
                RaisePropertyChanged();
            }
        }
    }

    #region Валидация данных

    public string this[string columnName]
    {
        // Unknown names, including Description and the style fields, give an empty string, which
        // means no error; null and empty text both fail the two checked fields.
        get
        {
            string result = string.Empty;
            switch (columnName)
            {
                case nameof(Intername):
                    if (string.IsNullOrEmpty(Intername))
                    {
                        result = string.Format(Properties.Resources.DataErrorInfo_Empty, Properties.Resources.Property_Intername);
                    }
                    break;
                case nameof(DisplayName):
                    if (string.IsNullOrEmpty(DisplayName))
                    {
                        result = string.Format(Properties.Resources.DataErrorInfo_Empty, Properties.Resources.Property_DisplayName);
                    }
                    break;
            }
            return result;
        }
    }

    /// <summary>
    /// Whole-object errors are never reported; all error text comes from the indexer.
    /// </summary>
    public string Error => string.Empty;

    public bool IsValid
    {
        // The value is computed on every read rather than stored, by running the indexer for each
        // required field and requiring an empty result from all of them.
        get
        {
            List<string> validationProperties = new List<string>
            {
                nameof(Intername),
                nameof(DisplayName)
            };
            return validationProperties.All(prop => this[prop] == string.Empty);
        }
    }

    #endregion Валидация данных
}
