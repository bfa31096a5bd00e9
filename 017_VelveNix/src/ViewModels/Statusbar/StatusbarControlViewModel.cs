/*
 * Presents an existing StatusbarControl as a tree node and property-grid object, adding
 * control-specific fields to those of the status bar base view model. It overrides the node's
 * caption, icon and hint. It declares its own DisplayName, hiding the base one, so that edits also
 * re-announce IsValid. PropertyOrder values 6 to 9 follow the base class's 1 to 5 and fix the
 * order in the grid. Validation covers Uid (non-empty and accepted by RegexHelper.ValidateUid),
 * Intername and DisplayName, and IsValid is true only when the indexer reports no error for all
 * three.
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

internal class StatusbarControlViewModel : StatusbarItemBaseViewModel, IDataErrorInfoExtended
{
    /// <summary>
    /// This is the same object given to the base constructor, kept with its concrete type so the
    /// control-only fields can be reached.
    /// </summary>
    private readonly StatusbarControl _sbControl;
    private Models.Tools.Control _control;

    public StatusbarControlViewModel(StatusbarControl sbControl, TreeItemViewModel parent) : base(sbControl, parent)
    {
        _sbControl = sbControl;
    }

    /// <summary>
    /// Falls back to Uid when DisplayName is null or empty; for example, an empty name with Uid
    /// "sb1" shows "sb1".
    /// </summary>
    public override string ItemName => !string.IsNullOrEmpty(DisplayName) ? DisplayName : Uid;

    /// <summary>
    /// The image is looked up through IconHelper by the fixed resource key "Control" on every read.
    /// </summary>
    public override BitmapImage ItemImage => IconHelper.Instance.GetImageFromResources("Control");

    public override string Hint => Properties.Resources.Hint_StatusbarControl;

    /// <summary>
    /// This DisplayName hides the base one so that changes also raise IsValid; ReadOnly keeps it
    /// from being edited in the grid.
    /// </summary>
    [PropertyOrder(1)]
    [ReadOnly(true)]
    public string DisplayName
    {
        get => _sbControl.DisplayName;
        set
        {
            if (_sbControl.DisplayName != value)
            {
                _sbControl.DisplayName = value;
                RaisePropertyChanged();
                RaisePropertyChanged(@"IsValid");
            }
        }
    }

    /// <summary>
    /// The setter accepts any int; the 0 to 256 bound exists only in the Range attribute.
    /// </summary>
    [PropertyOrder(6)]
    [Range(0, 256)]
    public int Id
    {
        get => _sbControl.Id;
        set
        {
            if (_sbControl.Id != value)
            {
                _sbControl.Id = value;
                RaisePropertyChanged();
            }
        }
    }

    [PropertyOrder(7)]
    [ReadOnly(true)]
    public string Intername
    {
        get => _sbControl.Intername;
        set
        {
            if (_sbControl.Intername != value)
            {
                _sbControl.Intername = value;
                RaisePropertyChanged();
                // IsValid checks Intername, so it is re-announced after each change here.
                RaisePropertyChanged(@"IsValid");
            }
        }
    }

    /// <summary>
    /// ClassName and WindowName are stored without validation and play no part in IsValid.
    /// </summary>
    [PropertyOrder(8)]
    public string ClassName
    {
        get => _sbControl.ClassName;
        set
        {
            if (_sbControl.ClassName != value)
            {
                _sbControl.ClassName = value;
                RaisePropertyChanged();
            }
        }
    }

    [PropertyOrder(9)]
    public string WindowName
    {
        get => _sbControl.WindowName;
        set
        {
            if (_sbControl.WindowName != value)
            {
                _sbControl.WindowName = value;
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
                // An empty Uid gets the empty-field message and skips the pattern check, so each
                // field yields at most one message.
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
    /// Errors are reported per field only; this object-level text is always empty.
    /// </summary>
    public string Error => string.Empty;

    public bool IsValid
    {
        // True only when Uid, DisplayName and Intername all come back from the indexer with an
        // empty string.
        get
        {
            List<string> validationProperties = new List<string>
            {
                nameof(Uid),
                nameof(DisplayName),
                nameof(Intername)
            };
            return validationProperties.All(prop => this[prop] == string.Empty);
        }
    }

    #endregion Валидация данных
}
