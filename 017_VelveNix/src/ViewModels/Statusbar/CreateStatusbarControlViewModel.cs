/*
 * Wraps a StatusbarControl model for a form that creates a new status bar control, so bindings can
 * edit its fields and see whether the required ones are filled. Each setter writes straight to the
 * model and raises a change notification only when the value actually differs. Three flag
 * properties read and write single bits of Style through the Style setter, so every bit change
 * passes through one check and one notification. The string indexer gives per-field error text,
 * and IsValid calls it for the checked names. The DisplayName and Intername setters also announce
 * IsValid, so anything bound to it is re-read.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GalaSoft.MvvmLight;
using VelveNix.ViewModels.General;
using VelveNix.Models.Statusbar;

namespace VelveNix.ViewModels.Statusbar;

internal class CreateStatusbarControlViewModel : ViewModelBase, IDataErrorInfoExtended
{
    /// <summary>
    /// Every bound property reads and writes this model directly; the view model keeps no copies of
    /// its values.
    /// </summary>
    private readonly StatusbarControl _control;
    private readonly FileSelectorViewModel _fileSelector;

    public CreateStatusbarControlViewModel(StatusbarControl control, List<string> files)
    {
        _control = control;
        // The file list is handed on as given; the selector is built once here and then exposed
        // through FileSelector.
        _fileSelector = new FileSelectorViewModel(files);
    }

    public FileSelectorViewModel FileSelector => _fileSelector;

    public string DisplayName
    {
        get => _control.DisplayName;
        set
        {
            // The equality check skips both the write and the notification when a binding pushes
            // back the same text.
            if (_control.DisplayName != value)
            {
                _control.DisplayName = value;
                RaisePropertyChanged();
                // IsValid depends on DisplayName through the indexer, so it is announced again
                // here; without this, bound validity would stay stale.
                RaisePropertyChanged(@"IsValid");
            }
        }
    }

    public string Description
    {
        get => _control.Description;
        set
        {
            if (_control.Description != value)
            {
                _control.Description = value;
                RaisePropertyChanged();
            }
        }
    }

    public int Style
    {
        get => _control.Style;
        set
        {
            if (_control.Style != value)
            {
                _control.Style = value;
                RaisePropertyChanged();
            }
        }
    }

    public bool StyleBorderless
    {
        // Bit 0x01 of Style. The setter goes through Style, so the notification goes out under the
        // name Style; for example, clearing it from Style 3 gives 3 & ~1 = 2.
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
        // Bit 0x02; for example, setting it on Style 1 gives 1 | 2 = 3.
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
        // Bit 0x08. Bit 0x04 has no property here and is left as it was, so setting this flag on
        // Style 5 gives 13.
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
        get => _control.RSide;
        set
        {
            if (_control.RSide != value)
            {
                _control.RSide = value;
                RaisePropertyChanged();
            }
        }
    }

    public bool Icon
    {
        get => _control.Icon;
        set
        {
            if (_control.Icon != value)
            {
                _control.Icon = value;
                RaisePropertyChanged();
            }
        }
    }

    public int Id
    {
        get => _control.Id;
        set
        {
            if (_control.Id != value)
            {
                _control.Id = value;
                RaisePropertyChanged();
            }
        }
    }

    public string Intername
    {
        get => _control.Intername;
        set
        {
            if (_control.Intername != value)
            {
                _control.Intername = value;
                RaisePropertyChanged();
                // IsValid also reads Intername, so it must be refreshed after this change as well.
                RaisePropertyChanged(@"IsValid");
            }
        }
    }

    #region Валидация данных

    public string this[string columnName]
    {
        // Returns an empty string when the field is valid or when the name is not one of the two
        // checked ones. Null and empty text both count as missing, and the message is the resource
        // format filled with the field's resource name.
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
    /// Errors are reported only per field, so the object-level text is always empty.
    /// </summary>
    public string Error => string.Empty;

    public bool IsValid
    {
        // The list is rebuilt on each read, and the result is true only when the indexer returns
        // empty for both Intername and DisplayName.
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
