/*
 * Backs a creation form for a StatusbarProperty model; each property forwards reads and writes to
 * that model and notifies only on a real change. Style is an int bit set, and three bool
 * properties expose bits 0x01, 0x02 and 0x08, rewriting Style through its setter. Id, Width and
 * FixedWidth pass through unchecked, so any int value reaches the model. DisplayName is the only
 * required field: the indexer reports it when it is empty, and the DisplayName setter re-announces
 * IsValid, which is true when that single check passes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GalaSoft.MvvmLight;
using VelveNix.ViewModels.General;
using VelveNix.Models.Statusbar;

namespace VelveNix.ViewModels.Statusbar;

internal class CreateStatusbarPropertyViewModel : ViewModelBase, IDataErrorInfoExtended
{
    /// <summary>
    /// Every property reads from and writes to this model; the view model holds no state of its own
    /// apart from the file selector.
    /// </summary>
    private readonly StatusbarProperty _property;
    private readonly FileSelectorViewModel _fileSelector;

    public CreateStatusbarPropertyViewModel(StatusbarProperty property, List<string> files)
    {
        _property = property;
        // The selector is built once from the supplied file list and shared through FileSelector.
        _fileSelector = new FileSelectorViewModel(files);
    }

    public FileSelectorViewModel FileSelector => _fileSelector;

    public string DisplayName
    {
        get => _property.DisplayName;
        set
        {
            if (_property.DisplayName != value)
            {
                _property.DisplayName = value;
                RaisePropertyChanged();
                // DisplayName is the only field IsValid depends on, so it alone re-announces
                // IsValid.
                RaisePropertyChanged(@"IsValid");
            }
        }
    }

    public string Description
    {
        get => _property.Description;
        set
        {
            if (_property.Description != value)
            {
                _property.Description = value;
                RaisePropertyChanged();
            }
        }
    }

    public int Style
    {
        get => _property.Style;
        set
        {
            if (_property.Style != value)
            {
                _property.Style = value;
                RaisePropertyChanged();
            }
        }
    }

    public bool StyleBorderless
    {
        // Bit 0x01 of Style; for example, setting it on Style 2 gives 3. The change reaches
        // bindings as a Style notification.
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
        // Bit 0x02; for example, clearing it from Style 10 gives 8.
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
        // Bit 0x08; for example, setting it on Style 0 gives 8, and all other bits are preserved.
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
        get => _property.RSide;
        set
        {
            if (_property.RSide != value)
            {
                _property.RSide = value;
                RaisePropertyChanged();
            }
        }
    }

    public bool Icon
    {
        get => _property.Icon;
        set
        {
            if (_property.Icon != value)
            {
                _property.Icon = value;
                RaisePropertyChanged();
            }
        }
    }

    public int Id
    {
        // The setter does no range check, so negative or very large values are stored as given.
        get => _property.Id;
        set
        {
            if (_property.Id != value)
            {
                _property.Id = value;
                RaisePropertyChanged();
            }
        }
    }

    public int Width
    {
        // Width is also stored unchecked, including zero and negative values.
        get => _property.Width;
        set
        {
            if (_property.Width != value)
            {
                _property.Width = value;
                RaisePropertyChanged();
            }
        }
    }

    public bool FixedWidth
    {
        get => _property.FixedWidth;
        set
        {
            if (_property.FixedWidth != value)
            {
                _property.FixedWidth = value;
                RaisePropertyChanged();
            }
        }
    }

    #region Валидация данных

    public string this[string columnName]
    {
        // Only DisplayName is checked. Every other name, Id and Width included, returns an empty
        // string, which means valid.
        get
        {
            string result = string.Empty;
            switch (columnName)
            {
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
    /// There is no object-level error; the indexer carries all messages.
    /// </summary>
    public string Error => string.Empty;

    public bool IsValid
    {
        // The list has a single name, so the result is true exactly when DisplayName is neither
        // null nor empty.
        get
        {
            List<string> validationProperties = new List<string>
            {
                nameof(DisplayName)
            };
            return validationProperties.All(prop => this[prop] == string.Empty);
        }
    }

    #endregion Валидация данных
}
