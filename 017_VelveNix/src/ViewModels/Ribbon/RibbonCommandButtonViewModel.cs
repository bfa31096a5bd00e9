using GalaSoft.MvvmLight;
using VelveNix.Helpers;
using VelveNix.Models;
using VelveNix.Models.Ribbon;
using VelveNix.Models.Tools;
using VelveNix.Properties;
using VelveNix.ViewModels.General;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media.Imaging;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace VelveNix.ViewModels.Ribbon
{
    /// <summary>
    /// Represents a command button of a ribbon.
    /// </summary>
    internal class RibbonCommandButtonViewModel : RibbonItemViewModel, IDataErrorInfoExtended
    {
        #region Private fields

        private readonly RibbonCommandButton _commandButton;
        private readonly CustomizationFile _file;
        private readonly RibbonCommand _ribbonCommand;
        private readonly Command _command;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new instance of <see cref="RibbonCommandButtonViewModel"/> with the specified <see cref="RibbonCommandButton"/>
        /// and a reference to the parent.
        /// </summary>
        /// <param name="commandButton"></param>
        /// <param name="parent"></param>
        public RibbonCommandButtonViewModel(RibbonCommandButton commandButton, _TreeItemViewModel parent, CustomizationFile file, RibbonCommandsFile commandsFile) : base(commandButton, parent)
        {
            _commandButton = commandButton;
            _file = file;

            // Without a customization file no command lookup runs, so _command stays null and the
            // button shows its MenuMacroId with no icon.
            if (_file != null)
            {
                // With Resolved equal to 1 the MenuMacroId is taken as the command's internal name
                // directly; any other value goes through the ribbon commands file first.
                if (_commandButton.Resolved == 1)
                {
                    // use the MenuMacroId to locate the matching command
                    _command = _file.ToolCollection.Tools.OfType<Command>().FirstOrDefault(x =>
                        string.Equals(x.Intername, MenuMacroId, StringComparison.OrdinalIgnoreCase));
                }
                else
                {
                    // try to find command in RibbonCommandCollection via Uid
                    _ribbonCommand =
                        commandsFile.CommandCollection.FirstOrDefault(x =>
                                string.Equals(x.Uid, _commandButton.MenuMacroId, StringComparison.OrdinalIgnoreCase));

                    // if RibbonCommand found use its Command-String to locate the matching command
                    if (_ribbonCommand != null && _ribbonCommand.Resolved != 0)
                    {
                        // A ribbon command whose Resolved is 0 is never matched to a tool command,
                        // even when its Command string would match one.
                        _command = _file.ToolCollection.Tools.OfType<Command>().FirstOrDefault(x =>
                            string.Equals(x.Intername, _ribbonCommand.Command, StringComparison.OrdinalIgnoreCase));
                    }
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the name of the item.
        /// </summary>
        public override string ItemName => string.IsNullOrEmpty(Text) ? _command == null ? MenuMacroId : _command.DisplayName : Text;

        /// <summary>
        /// Gets the image of the item.
        /// </summary>
        public override BitmapImage ItemImage => _command == null ? null : IconHelper.Instance.GetIconForCommand(_command.Intername, _command.BitmapDll, _command.Icon);

        /// <summary>
        /// Gets the hint of the item.
        /// </summary>
        public override string Hint => Resources.Hint_RibbonCommandButton;

        /// <summary>
        /// Gets the Id of this ribbon command button.
        /// </summary>
        [PropertyOrder(0)]
        [ReadOnly(true)]
        public string Id => _commandButton.Id;

        /// <summary>
        /// Gets the MenuMacroId of this ribbon command button.
        /// </summary>
        [PropertyOrder(1)]
        [ReadOnly(true)]
        public string MenuMacroId
        {
            // This is the key used to look up _command in the constructor; changing it later does
            // not repeat that lookup.
            get => _commandButton.MenuMacroId;

            set
            {
                if (_commandButton.MenuMacroId != value)
                {
                    // ItemImage is raised because it depends on _command, but _command is readonly
                    // and is not looked up again here.
                    _commandButton.MenuMacroId = value;
                    RaisePropertyChanged(nameof(MenuMacroId));
                    RaisePropertyChanged(nameof(ItemImage));
                    RaisePropertyChanged(nameof(IsValid));
                }
            }
        }

        /// <summary>
        /// Gets or sets the text displayed on this command button.
        /// </summary>
        [PropertyOrder(2)]
        public string Text
        {
            get => _commandButton.Text;

            set
            {
                if (_commandButton.Text != value)
                {
                    // ItemName is raised as well because a non-empty Text takes priority over the
                    // command's display name.
                    _commandButton.Text = value;
                    RaisePropertyChanged(nameof(Text));
                    RaisePropertyChanged(nameof(ItemName));
                    RaisePropertyChanged(nameof(IsValid));
                }
            }
        }

        /// <summary>
        /// Gets or sets the tooltip title of this command button.
        /// </summary>
        [PropertyOrder(3)]
        public string TooltipTitle
        {
            get => _commandButton.TooltipTitle;

            set
            {
                if (_commandButton.TooltipTitle != value)
                {
                    _commandButton.TooltipTitle = value;
                    RaisePropertyChanged(nameof(TooltipTitle));
                }
            }
        }

        /// <summary>
        /// Gets or sets the button style of this command button.
        /// </summary>
        [PropertyOrder(4)]
        public RibbonButtonStyle ButtonStyle
        {
            get => _commandButton.ButtonStyle;

            set
            {
                if (_commandButton.ButtonStyle != value)
                {
                    // Changing the style changes the button's height, so the nearest panel source
                    // has to re-place its panel break.
                    _commandButton.ButtonStyle = value;
                    RaisePropertyChanged(nameof(ButtonStyle));

                    // Adjust position of PanelBreak because of different heights of command button
                    _TreeItemViewModel vm = this;
                    // The walk starts at this item and climbs through parents; only the first
                    // RibbonPanelSourceViewModel is adjusted, and if there is none nothing
                    // happens.
                    do
                    {
                        if (vm is RibbonPanelSourceViewModel panelSource)
                        {
                            panelSource.AdjustPanelBreakPosition();
                            break;
                        }
                        vm = vm.Parent;
                    }
                    while (vm != null);
                }
            }
        }

        /// <summary>
        /// Gets or sets the index of the button style defined in <see cref="RibbonButtonStyle"/>.
        /// </summary>
        public int SelectedButtonStyleIndex
        {
            // The index is the enum's underlying value, so the order of the style list in the view
            // must follow the declared order of RibbonButtonStyle.
            get => (int)ButtonStyle;

            set => ButtonStyle = (RibbonButtonStyle)value;
        }

        /// <summary>
        /// Gets the KeyTip of the item.
        /// </summary>
        [PropertyOrder(5)]
        public string KeyTip => _commandButton.KeyTip;

        /// <summary>
        /// Gets or sets the <see cref="Resolved"/> of the item.
        /// </summary>
        public int Resolved
        {
            get => _commandButton.Resolved;

            set
            {
                if (_commandButton.Resolved != value)
                {
                    // No change notification is raised here, so bindings to Resolved will not
                    // refresh.
                    _commandButton.Resolved = value;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this command button belongs to a quick-access toolbar panel.
        /// </summary>
        public bool IsQuickAccessPanel => Parent is RibbonQuickAccessToolbarViewModel;

        #endregion

        #region IDataErrorInfo

        /// <summary>
        /// Gets the error for property.
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public string this[string columnName]
        {
            get
            {
                // An empty string means no error; IsValid depends on that.
                string error = string.Empty;
                switch (columnName)
                {
                    case nameof(Text):
                        // Null and empty count the same, so a button must have its own Text even
                        // when a command display name could be shown.
                        if (string.IsNullOrEmpty(Text))
                            error = string.Format(Resources.DataErrorInfo_Empty, Resources.Property_Text);
                        break;
                    case nameof(MenuMacroId):
                        if (string.IsNullOrEmpty(MenuMacroId))
                            error = string.Format(Resources.DataErrorInfo_Empty, Resources.Property_MenuMacroId);
                        break;
                }

                return error;
            }
        }

        /// <summary>
        /// Gets empty string as no overall error is used.
        /// </summary>
        public string Error => string.Empty;

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        public bool IsValid => new HashSet<string> { nameof(Text), nameof(MenuMacroId) }.All(prop => string.IsNullOrEmpty(this[prop]));

        #endregion
    }
}
