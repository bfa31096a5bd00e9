/*
 * Presents an existing StatusbarProperty as a tree node and property-grid object, adding Id,
 * WindowName, Width and FixedWidth after the base class's fields. The caption falls back from
 * DisplayName to Uid, the icon uses the "Control" resource key, and the hint comes from resources.
 * DisplayName is redeclared over the base one so that edits also re-announce IsValid. Validation
 * requires a non-empty Uid accepted by RegexHelper.ValidateUid and a non-empty DisplayName;
 * Intername is not checked here.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media.Imaging;
using GalaSoft.MvvmLight;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using Xceed.Wpf.Toolkit.PropertyGrid.Implementation.Attributes;
using VelveNix.ViewModels.General;
using VelveNix.Models.Statusbar;
using VelveNix.Helpers;

namespace VelveNix.ViewModels.Statusbar;

internal class StatusbarPropertyViewModel : StatusbarItemBaseViewModel, IDataErrorInfoExtended
{
    /// <summary>
    /// This is the same model given to the base constructor, kept with its concrete type for Id,
    /// Width and the other property-only fields.
    /// </summary>
    private readonly StatusbarProperty _property;

    public StatusbarPropertyViewModel(StatusbarProperty property, TreeItemViewModel parent) : base(property, parent)
    {
        _property = property;
    }

    /// <summary>
    /// For example, a null DisplayName with Uid "p2" gives "p2".
    /// </summary>
    public override string ItemName => !string.IsNullOrEmpty(DisplayName) ? DisplayName : Uid;

    public override BitmapImage ItemImage => IconHelper.Instance.GetImageFromResources("Control");

    public override string Hint => Properties.Resources.Hint_StatusbarProperty;

    /// <summary>
    /// Read-only here and placed first in the grid.
    /// </summary>
    [PropertyOrder(0)]
    public string Uid => _property.Uid;

    [PropertyOrder(1)]
    [ReadOnly(true)]
    public string DisplayName
    {
        get => _property.DisplayName;
        set
        {
            if (_property.DisplayName != value)
            {
                _property.DisplayName = value;
                RaisePropertyChanged();
                // IsValid depends on DisplayName, so it is announced after each change.
                RaisePropertyChanged(@"IsValid");
            }
        }
    }

    /// <summary>
    /// The 0 to 256 bound is only declared by the attribute; the setter stores any int.
    /// </summary>
    [PropertyOrder(6)]
    [Range(0, 256)]
    public int Id
    {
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

    [PropertyOrder(7)]
    public string WindowName
    {
        get => _property.WindowName;
        set
        {
            if (_property.WindowName != value)
            {
                _property.WindowName = value;
                RaisePropertyChanged();
            }
        }
    }

    /// <summary>
    /// The attribute declares values from 0 upward, but the setter also stores negative values.
    /// </summary>
    [PropertyOrder(8)]
    [Range(0, int.MaxValue)]
    public int Width
    {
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

    [PropertyOrder(9)]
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
        get
        {
            string result = string.Empty;
            switch (columnName)
            {
                // An empty or null Uid gets the empty-field message; only a non-empty Uid is
                // tested against RegexHelper.ValidateUid.
                case nameof(Uid):
                    if (string.IsNullOrEmpty(Uid))
                    {
                        result = string.Format(Properties.Resources.DataErrorInfo_Empty, Properties.Resources.Property_Uid);
                    }
                    else if (!RegexHelper.ValidateUid(Uid))
                    {
                        result = string.Format(Properties.Resources.DataErrorInfo_Input, Properties.Resources.Property_Uid);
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
    /// This object-level text is always empty; errors come from the indexer per field.
    /// </summary>
    public string Error => string.Empty;

    public bool IsValid
    {
        // True only when both Uid and DisplayName pass the indexer's checks.
        get
        {
            List<string> validationProperties = new List<string>
            {
                nameof(Uid),
                nameof(DisplayName)
            };
            return validationProperties.All(prop => this[prop] == string.Empty);
        }
    }

    #endregion Валидация данных
}
