/*
 * Wraps one menu item model for a tree and property grid, pairing it with the command tool whose
 * Intername matches the item's, ignoring case. The display name, icon and full name come from that
 * command when the item has none of its own. Edits go to either the item model or the command.
 * Each setter raises change notices for the properties derived from it, so the tree label and
 * validity refresh. Validation runs through the string indexer, which IsValid calls once per
 * column, and FindToolCommand broadcasts the Intername on the default messenger.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using VelveNix.Helpers;
using VelveNix.Models.Menus;
using VelveNix.Models.Tools;
using VelveNix.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace VelveNix.ViewModels.Menus
{
    class MenuItemViewModel : MenuItemBaseViewModel, IDataErrorInfoExtended, IDataErrorInfo
    {
        private readonly MenuItem _item;
        /// <summary>
        /// Matched once at construction and null when no tool matches; every command-backed
        /// property checks it and falls back to an empty string or no icon.
        /// </summary>
        private readonly Command _command;
        private readonly RelayCommand _findToolCommand;
        public MenuItemViewModel(MenuItem item, ObservableCollection<ToolBase> tools, ViewModels.General.TreeItemViewModel parent) : base(item, parent)
        {
            _item = item;
            // Runs after _item is set because Intername reads _item; the first Command whose
            // Intername equals the item's, ignoring case, wins, so "open" matches a tool named
            // "OPEN".
            _command = tools.OfType<Command>().FirstOrDefault(x => string.Equals(x.Intername, this.Intername, StringComparison.OrdinalIgnoreCase));
            _findToolCommand = new(FindTool);
        }
        public override string ItemName
        {
            get
            {
                return DisplayName;
            }
        }
        public override System.Windows.Media.Imaging.BitmapImage ItemImage
        {
            get
            {
                // The icon is looked up from the command's Intername, BitmapDll and Icon, so items
                // without a matched command show no image.
                if (_command != null)
                {
                    return IconHelper.Instance.GetIconForCommand(_command.Intername, _command.BitmapDll, _command.Icon);
                }
                return null;
            }
        }
        public override string Hint
        {
            get
            {
                return Properties.Resources.Hint_MenuItem;
            }
        }
        [PropertyOrder(1)]
        [Editor(typeof(Views.CustomTextBox), typeof(TextBoxEditor))]
        public string DisplayName
        {
            get
            {
                // Falls back to the command's name when the item has none: with an empty item
                // DisplayName and a command named "Open", DisplayName and ItemName both read
                // "Open"; with no command as well, the result is empty and validation reports it.
                if (string.IsNullOrEmpty(_item.DisplayName))
                {
                    return FullName;
                }
                return _item.DisplayName;
            }
            set
            {
                if (_item.DisplayName != value)
                {
                    _item.DisplayName = value;
                    RaisePropertyChanged(nameof(DisplayName));
                    // IsValid and ItemName are computed from DisplayName, so they are raised too.
                    RaisePropertyChanged(nameof(IsValid));
                    RaisePropertyChanged(nameof(ItemName));
                }
            }
        }
        [PropertyOrder(2)]
        [Editor(typeof(Views.CustomTextBox), typeof(TextBoxEditor))]
        public string LocalName
        {
            get
            {
                if (_command != null)
                {
                    return _command.LocalName;
                }
                return string.Empty;
            }
            set
            {
                // Without a matched command the setter does nothing, and the value is written to
                // the command, not to the menu item model.
                if (_command != null && _command.LocalName != value)
                {
                    _command.LocalName = value;
                    RaisePropertyChanged(nameof(LocalName));
                    RaisePropertyChanged(nameof(IsValid));
                }
            }
        }
        [PropertyOrder(3)]
        [ReadOnly(true)]
        public string Intername
        {
            get
            {
                return _item.Intername;
            }
            set
            {
                // _command is not looked up again here, so a new Intername keeps the command
                // matched in the constructor.
                if (_item.Intername != value)
                {
                    _item.Intername = value;
                    RaisePropertyChanged(nameof(Intername));
                    RaisePropertyChanged(nameof(IsValid));
                }
            }
        }
        [PropertyOrder(4)]
        public string FullName
        {
            get
            {
                if (_command != null)
                {
                    return _command.DisplayName;
                }
                return string.Empty;
            }
            set
            {
                if (_command != null && _command.DisplayName != value)
                {
                    _command.DisplayName = value;
                    RaisePropertyChanged(nameof(FullName));
                    // DisplayName and ItemName can fall back to this value, so they are raised
                    // too.
                    RaisePropertyChanged(nameof(DisplayName));
                    RaisePropertyChanged(nameof(ItemName));
                }
            }
        }
        public ICommand FindToolCommand
        {
            get
            {
                return _findToolCommand;
            }
        }
        void FindTool()
        {
            // Only publishes the Intername with the "FindCommand" notification on the default
            // messenger; any searching is left to recipients registered for that message.
            Messenger.Default.Send(new NotificationMessage<string>(Intername, "FindCommand"));
        }
        public string this[string columnName]
        {
            get
            {
                string result = string.Empty;
                // Returns an empty string for a valid column and a formatted resource message
                // otherwise; unlisted columns, including LocalName, always pass.
                switch (columnName)
                {
                    case "Uid":
                        if (string.IsNullOrEmpty(this.Uid))
                        {
                            result = string.Format(Properties.Resources.DataErrorInfo_Empty, Properties.Resources.Property_Uid);
                        }
                        else if (!RegexHelper.ValidateUid(this.Uid))
                        {
                            result = string.Format(Properties.Resources.DataErrorInfo_Input, Properties.Resources.Property_Uid);
                        }
                        break;
                    case "DisplayName":
                        if (string.IsNullOrEmpty(this.DisplayName))
                        {
                            result = string.Format(Properties.Resources.DataErrorInfo_Empty, Properties.Resources.Property_DisplayName);
                        }
                        else if (this.DisplayName != this.DisplayName.Trim() || !RegexHelper.ValidateDisplayName(this.DisplayName))
                        {
                            result = string.Format(Properties.Resources.DataErrorInfo_Input, Properties.Resources.Property_DisplayName);
                        }
                        break;
                    case "Intername":
                        if (string.IsNullOrEmpty(this.Intername))
                        {
                            result = string.Format(Properties.Resources.DataErrorInfo_Empty, Properties.Resources.Property_Intername);
                        }
                        break;
                    default:
                        break;
                }
                return result;
            }
        }
        public string Error
        {
            get
            {
                return string.Empty;
            }
        }
        public bool IsValid
        {
            get
            {
                List<string> cols = new List<string> { "Uid", "LocalName", "DisplayName", "Intername" };
                // Valid only when every listed column yields an empty message; the list is rebuilt
                // on each read.
                return cols.All(prop => this[prop] == string.Empty);
            }
        }
        public MenuItem GetModel()
        {
            return _item;
        }
    }
}
