/*
 * Wraps a ToolbarButton for display in a tree and in a property grid. The constructor finds the
 * Command among the supplied tools whose Intername matches the button's, ignoring case. ItemName,
 * ItemImage and LocalName come from that command and fall back to "empty", null or an empty string
 * when no match exists. DisplayName prefers the button's own value and otherwise shows the
 * command's LocalName. FindToolCommand broadcasts the Intername through the default Messenger. The
 * indexer validates Uid, DisplayName and Intername, and IsValid needs all three to pass.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using VelveNix.Helpers;
using VelveNix.Models.Toolbars;
using VelveNix.Models.Tools;
using VelveNix.ViewModels.General;
using VelveNix.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace VelveNix.ViewModels.Toolbars
{
    internal class ToolbarButtonViewModel : ToolbarItemBaseViewModel, IDataErrorInfoExtended
    {
        #region Private Fields

        private readonly ToolbarButton _button;
        /// <summary>
        /// This is resolved once in the constructor. Later changes to Intername or to the tools
        /// collection do not resolve it again, so it can remain null.
        /// </summary>
        private readonly Command _command;
        private readonly RelayCommand _findToolCommand;

        #endregion Private Fields

        #region Constructor

        public ToolbarButtonViewModel(ToolbarButton button, ObservableCollection<ToolBase> tools, TreeItemViewModel parent)
            : base(button, parent)
        {
            _button = button;
            // The Intername property reads _button, so _button must be assigned before this line.
            // The match ignores case: "save" finds a command named "Save". FirstOrDefault gives
            // null when no Command matches.
            _command = tools.OfType<Command>().FirstOrDefault(x => string.Equals(x.Intername, Intername, StringComparison.OrdinalIgnoreCase));
            // In MvvmLight, false is keepTargetAlive, so the command holds only a weak reference
            // to the FindTool target.
            _findToolCommand = new RelayCommand(FindTool, false);
        }

        #endregion Constructor

        #region Public Properties

        public override string ItemName => _command != null && !string.IsNullOrEmpty(_command.DisplayName) ? _command.DisplayName : "empty";

        public override BitmapImage ItemImage
        {
            get
            {
                // The icon is resolved from the command's Intername, BitmapDll and Icon through
                // the shared IconHelper instance.
                if (_command != null)
                    return IconHelper.Instance.GetIconForCommand(_command.Intername, _command.BitmapDll, _command.Icon);
                else
                    return null;
            }
        }

        public override string Hint => Properties.Resources.Hint_ToolbarButton;

        /// <summary>
        /// PropertyOrder sets the row order in the Xceed property grid, from 0 to 3.
        /// </summary>
        [PropertyOrder(0)]
        public string Uid => _button.Uid;

        [PropertyOrder(1)]
        public string LocalName
        {
            get => _command != null ? _command.LocalName : string.Empty;
            set
            {
                // This writes to the shared Command object, so every holder of that command sees
                // the new LocalName. With no command the value is discarded and the getter keeps
                // returning an empty string.
                if (_command != null && _command.LocalName != value)
                {
                    _command.LocalName = value;

                    RaisePropertyChanged(nameof(LocalName));
                }
            }
        }

        [PropertyOrder(2)]
        [ReadOnly(true)]
        public string Intername
        {
            get => _button.Intername;
            set
            {
                if (_button.Intername != value)
                {
                    _button.Intername = value;

                    RaisePropertyChanged(nameof(Intername));
                    RaisePropertyChanged(nameof(IsValid));
                }
            }
        }

        [PropertyOrder(3)]
        [Editor(typeof(CustomTextBox), typeof(TextBoxEditor))]
        public string DisplayName
        {
            // A null or empty button value falls back to LocalName. Assigning "" therefore shows
            // the command's LocalName again, and validation then checks that fallback text.
            get => !string.IsNullOrEmpty(_button.DisplayName) ? _button.DisplayName : LocalName;
            set
            {
                if (_button.DisplayName != value)
                {
                    _button.DisplayName = value;

                    RaisePropertyChanged(nameof(DisplayName));
                    RaisePropertyChanged(nameof(IsValid));
                    RaisePropertyChanged(nameof(ItemName));
                }
            }
        }

        public ICommand FindToolCommand => _findToolCommand;

        #endregion Public Properties

        #region Command Implementation

        private void FindTool()
        {
            // The Intername is sent as the content with the notification text "FindCommand" to any
            // recipient registered on the default Messenger.
            Messenger.Default.Send(new NotificationMessage<string>(Intername, "FindCommand"));
        }

        #endregion Command Implementation

        #region Error Handling

        public string this[string columnName]
        {
            get
            {
                var result = string.Empty;

                switch (columnName)
                {
                    case nameof(Uid):
                        // The Uid checks run in order: empty, then the RegexHelper format rule,
                        // then uniqueness. Only the first failing rule's message is returned.
                        if (string.IsNullOrEmpty(Uid))
                            result = string.Format(Properties.Resources.DataErrorInfo_Empty, Properties.Resources.Property_Uid);
                        else if (!RegexHelper.ValidateUid(Uid))
                            result = string.Format(Properties.Resources.DataErrorInfo_Input, Properties.Resources.Property_Uid);
                        else if (!CheckUidUniqueness())
                            result = string.Format(Properties.Resources.DataErrorInfo_NotUnique, Properties.Resources.Property_Uid);
                        break;

                    case nameof(DisplayName):
                        // This validates the value as shown, so a button with no DisplayName of
                        // its own is judged by the command's LocalName.
                        if (string.IsNullOrEmpty(DisplayName))
                            result = string.Format(Properties.Resources.DataErrorInfo_Empty, Properties.Resources.Property_DisplayName);
                        else if (DisplayName != DisplayName.Trim() || !RegexHelper.ValidateDisplayName(DisplayName))
                            result = string.Format(Properties.Resources.DataErrorInfo_Input, Properties.Resources.Property_DisplayName);
                        break;

                    case nameof(Intername):
                        if (string.IsNullOrEmpty(Intername))
                            result = string.Format(Properties.Resources.DataErrorInfo_Empty, Properties.Resources.Property_Intername);
                        break;
                }

                return result;
            }
        }

        private bool CheckUidUniqueness()
        {
            return true;
        }

        public string Error => string.Empty;

        /// <summary>
        /// The three lookups must all return the empty string. For example, an empty Uid alone
        /// makes IsValid false.
        /// </summary>
        public bool IsValid => new List<string>() { nameof(Uid), nameof(DisplayName), nameof(Intername) }.All(prop => this[prop] == string.Empty);

        #endregion Error Handling
    }
}
