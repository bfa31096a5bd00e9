/*
 * Presents an existing StatusbarItem as a tree node and property-grid object, linked to the tool
 * Command whose Intername matches its own. The constructor finds that match once, ignoring case,
 * in the supplied tool collection. The match supplies the node icon and the LocalName shown in the
 * grid, and both fall back when no command matches. DisplayName, LbMenu and Intername are
 * read-only in the grid. Validation requires a non-empty Uid accepted by RegexHelper.ValidateUid,
 * plus a non-empty Intername and DisplayName, and IsValid combines those three checks.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media.Imaging;
using GalaSoft.MvvmLight;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using VelveNix.ViewModels.General;
using VelveNix.Models.Statusbar;
using VelveNix.Models.Tools;
using VelveNix.Helpers;

namespace VelveNix.ViewModels.Statusbar;

internal class StatusbarItemViewModel : StatusbarItemBaseViewModel, IDataErrorInfoExtended
{
    private readonly StatusbarItem _item;
    /// <summary>
    /// Null when no tool matches. The match is not looked up again if Intername changes later.
    /// </summary>
    private readonly Command _command;

    public StatusbarItemViewModel(StatusbarItem item, ObservableCollection<ToolBase> tools, TreeItemViewModel parent) : base(item, parent)
    {
        // This must be set before the lookup below, because Intername reads from this field.
        _item = item;
        // Takes the first Command whose Intername equals this item's, ignoring case, so "Save"
        // matches "SAVE"; OfType skips tools of other types.
        _command = tools.OfType<Command>().FirstOrDefault(x => string.Equals(x.Intername, Intername, System.StringComparison.OrdinalIgnoreCase));
    }

    public override string ItemName => DisplayName;

    /// <summary>
    /// No image is shown when no command was matched.
    /// </summary>
    public override BitmapImage ItemImage => _command == null ? null : IconHelper.Instance.GetIconForCommand(_command.Intername, _command.BitmapDll, _command.Icon);

    public override string Hint => Properties.Resources.Hint_StatusbarItem;

    /// <summary>
    /// A read-only view of the model's Uid, shown first in the grid.
    /// </summary>
    [PropertyOrder(0)]
    public string Uid => _item.Uid;

    [PropertyOrder(1)]
    [ReadOnly(true)]
    public string DisplayName
    {
        get => _item.DisplayName;
        set
        {
            if (_item.DisplayName != value)
            {
                _item.DisplayName = value;
                RaisePropertyChanged();
                // IsValid checks DisplayName, so bindings to it are told to re-read.
                RaisePropertyChanged(@"IsValid");
            }
        }
    }

    [PropertyOrder(6)]
    [ReadOnly(true)]
    public string LbMenu
    {
        get => _item.LbMenu;
        set
        {
            if (_item.LbMenu != value)
            {
                _item.LbMenu = value;
                RaisePropertyChanged();
            }
        }
    }

    [PropertyOrder(7)]
    [ReadOnly(true)]
    public string Intername
    {
        get => _item.Intername;
        set
        {
            if (_item.Intername != value)
            {
                _item.Intername = value;
                RaisePropertyChanged();
                RaisePropertyChanged(@"IsValid");
            }
        }
    }

    [PropertyOrder(8)]
    public string LocalName
    {
        // Reads give an empty string when no command was matched.
        get => _command == null ? string.Empty : _command.LocalName;
        set
        {
            // Writes go to the matched command object, not to the status bar item, and are dropped
            // when there is no command.
            if (_command != null && _command.LocalName != value)
            {
                _command.LocalName = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(ItemName));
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
                // The empty check runs before the pattern check, so an empty Uid reports only the
                // empty-field message.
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
    /// There is no object-level error; all messages come from the indexer.
    /// </summary>
    public string Error => string.Empty;

    public bool IsValid
    {
        // Computed on each read: Uid, Intername and DisplayName must all produce an empty message.
        get
        {
            List<string> validationProperties = new List<string>
            {
                nameof(Uid),
                nameof(Intername),
                nameof(DisplayName)
            };
            return validationProperties.All(prop => this[prop] == string.Empty);
        }
    }

    #endregion Валидация данных
}
