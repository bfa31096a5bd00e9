/*
 * Wraps one Command model for display in a tool tree and for editing in a property grid, writing
 * each edit straight back to the model and raising change notifications. Display values are
 * derived from the model: the item name, an icon that is loaded lazily, the type text, and the
 * joined lists of aliases and accelerators that refer to the command's Intername. Four relay
 * commands, created in the constructor, let the user jump to the command's existing aliases or
 * accelerators by sending a QuickLaunchMessage, or create new ones through modal dialogs. After a
 * dialog is confirmed, the view model adds the result to the alias file or accelerator collection
 * and re-notifies the dependent list and button-visibility properties.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using VelveNix.Cfg;
using VelveNix.Helpers;
using VelveNix.Models;
using VelveNix.Models.Accelerators;
using VelveNix.Models.Aliases;
using VelveNix.Properties;
using VelveNix.PropertyGridEditors;
using VelveNix.ViewModels.Accelerators;
using VelveNix.ViewModels.Aliases;
using VelveNix.ViewModels.General;
using VelveNix.Views;
using VelveNix.Views.Accelerators;
using VelveNix.Views.Aliases;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
using Xceed.Wpf.Toolkit.PropertyGrid.Implementation.Attributes;
using Command = VelveNix.Models.Tools.Command;

namespace VelveNix.ViewModels.Tools
{
    internal class CommandViewModel : ToolBaseViewModel
    {
        /// <summary>
        /// This is the model that all of the editable properties read from and write to.
        /// </summary>
        private readonly Command _command;
        private readonly CustomizationFile _file;
        /// <summary>
        /// The Aliases list and AddAlias use this file; the constructor stores whatever is passed,
        /// including null.
        /// </summary>
        private readonly AliasFile _aliasFile;
        /// <summary>
        /// This cache is filled by ItemImage and reset to null whenever BitmapDll or Icon changes,
        /// so the next read reloads the image.
        /// </summary>
        private BitmapImage _itemImage;
        private readonly RelayCommand _showAcceleratorCommand;
        private readonly RelayCommand _addAcceleratorCommand;
        private readonly RelayCommand _showAliasCommand;
        private readonly RelayCommand _addAliasCommand;

        public CommandViewModel(Command command, CustomizationFile file, AliasFile aliasFile, TreeItemViewModel parent)
            : base(command, parent)
        {
            _command = command;
            _file = file;
            _aliasFile = aliasFile;
            // The two Show commands have CanExecute checks; the two Add commands are always
            // enabled.
            _showAcceleratorCommand = new RelayCommand(ShowAccelerator, CanShowAccelerator);
            _addAcceleratorCommand = new RelayCommand(AddAccelerator);
            _showAliasCommand = new RelayCommand(ShowAlias, CanShowAlias);
            _addAliasCommand = new RelayCommand(AddAlias);
        }

        public CommandViewModel(Command command, CustomizationFile file, AliasFile aliasFile)
            : this(command, file, aliasFile, null)
        {
        }

        public override string ItemName
        {
            get
            {
                // The name falls back in stages: an empty Intername gives Uid, an empty LocalName
                // gives Intername, and otherwise both are shown, so LocalName "Copy" with
                // Intername "cmd_copy" gives "Copy - cmd_copy".
                return string.IsNullOrEmpty(Intername)
                     ? Uid
                     : string.IsNullOrEmpty(LocalName) ? Intername : $"{LocalName} - {Intername}";
            }
        }

        public override BitmapImage ItemImage
        {
            get
            {
                if (_itemImage is null)
                {
                    _itemImage = IconHelper.Instance.GetIconForCommand(Intername, BitmapDll, Icon);
                    // Icon is notified because its getter can return Intername only once
                    // _itemImage is non-null, so loading the image can change the value Icon
                    // reports.
                    RaisePropertyChanged(nameof(Icon));
                }

                return _itemImage;
            }
        }

        public override string Hint => Resources.Hint_Command;

        public string Intername
        {
            get => _command.Intername;
            set
            {
                if (_command.Intername != value)
                {
                    _command.Intername = value;
                    RaisePropertyChanged(nameof(Intername));
                }
            }
        }

        public Command.CommandType Type
        {
            get => _command.Type;
            set
            {
                // Unlike the other setters, this one has no equality check and always raises both
                // notifications, since DisplayType is derived from Type.
                _command.Type = value;                
                RaisePropertyChanged(nameof(Type));
                RaisePropertyChanged(nameof(DisplayType));
            }
        }
        
        [PropertyOrder(3)]
        public string DisplayType => Type == Command.CommandType.Application
                  ? Resources.ComboBox_Application
                 : Resources.ComboBox_Document;

        // for combobox binding
        public int SelectedTypeIndex 
        { 
            // The combobox index is the enum's integer value, so the combobox entries must be
            // listed in the same order as the CommandType values.
            get => (int)Type;
            set
            {
                Type = (Command.CommandType)value;
                RaisePropertyChanged(nameof(SelectedTypeIndex));
            }
        } 
        
        [PropertyOrder(4)]
        public string Caps
        {
            get => _command.Caps;
            set
            {
                if (_command.Caps != value)
                {
                    _command.Caps = value;
                    RaisePropertyChanged(nameof(Caps));
                }
            }
        }

        /// <summary>
        /// The allowed range is declared by the attribute for the property grid; the setter itself
        /// stores any value that arrives.
        /// </summary>
        [PropertyOrder(5)]
        [Range(1, 249)]
        public int StartWeight
        {
            get => _command.StartWeight;
            set
            {
                if (_command.StartWeight != value)
                {
                    _command.StartWeight = value;
                    RaisePropertyChanged(nameof(StartWeight));
                }
            }
        }

        [PropertyOrder(6)]
        [Range(1, 249)]
        public int Weight
        {
            get => _command.Weight;
            set
            {
                if (_command.Weight != value)
                {
                    _command.Weight = value;
                    RaisePropertyChanged(nameof(Weight));
                }
            }
        }

        [PropertyOrder(7)]
        [Editor(typeof(CustomTextBox), typeof(TextBoxEditor))]
        public string DisplayName
        {
            get => _command.DisplayName;
            set
            {
                if (_command.DisplayName != value)
                {
                    _command.DisplayName = value;
                    RaisePropertyChanged(nameof(DisplayName));
                    // IsValid is notified so that bindings to it re-read after this value changes;
                    // RealCommandName and Keyword do the same.
                    RaisePropertyChanged(nameof(IsValid));
                }
            }
        }

        [PropertyOrder(8)]
        public string TooltipText
        {
            get => _command.TooltipText;
            set
            {
                if (_command.TooltipText != value)
                {
                    _command.TooltipText = value;
                    RaisePropertyChanged(nameof(TooltipText));
                }
            }
        }

        [PropertyOrder(9)]
        public string StatusText
        {
            get => _command.StatusText;
            set
            {
                if (_command.StatusText != value)
                {
                    _command.StatusText = value;
                    RaisePropertyChanged(nameof(StatusText));
                }
            }
        }

        [PropertyOrder(10)]
        [Editor(typeof(BitmapDllEditor), typeof(BitmapDllEditor))]
        public string BitmapDll
        {
            get => _command.BitmapDll;
            set
            {
                if (_command.BitmapDll != value)
                {
                    _command.BitmapDll = value;

                    RaisePropertyChanged(nameof(BitmapDll));
                    // The cached image is dropped so that the next ItemImage read loads it from
                    // the new source.
                    _itemImage = null;
                    RaisePropertyChanged(nameof(ItemImage));

                    // An empty source, or a source ending in .ico or .bmp (case-insensitive),
                    // clears Icon, so no icon name is carried over to such a source.
                    if (string.IsNullOrEmpty(value) || value.EndsWith(".ico", StringComparison.OrdinalIgnoreCase) || value.EndsWith(".bmp", StringComparison.OrdinalIgnoreCase))
                    {
                        Icon = string.Empty;
                    }
                }

            }
        }

        [PropertyOrder(11)]
        [Editor(typeof(IconEditor), typeof(IconEditor))]
        public string Icon
        {
            // If icon empty and iconName is valid, then icon name is real icon.
            get
            {
                // Lookup order: an explicit Icon value first, then IconName, then Intername, but
                // Intername is used only if an image has already loaded from a BitmapDll that does
                // not end in ".ico" or ".bmp"; otherwise the result is empty.
                if (string.IsNullOrEmpty(_command.Icon))
                {
                    if (string.IsNullOrEmpty(_command.IconName))
                    {
                        if (_itemImage != null && !string.IsNullOrEmpty(_command.BitmapDll) && !_command.BitmapDll.EndsWith(".ico") && !_command.BitmapDll.EndsWith(".bmp"))
                        {
                            return _command.Intername;
                        }
                        else
                        {
                            return string.Empty;
                        }
                    }
                    else
                    {
                        return _command.IconName;
                    }                    
                }
                else
                {
                    return _command.Icon;
                }
            }
            set
            {
                // A non-empty IconName that differs from the new value takes the edit. In every
                // other case the value is written to Icon, but only if it differs from the current
                // Icon.
                if (!string.IsNullOrEmpty(_command.IconName) && _command.IconName != value)
                {
                    // real icon
                    _command.IconName = value;
                    RaisePropertyChanged("IconName");
                    _itemImage = null;
                    RaisePropertyChanged(nameof(ItemImage));

                }
                else
                {
                    if (_command.Icon != value)
                    {
                        _command.Icon = value;
                        RaisePropertyChanged(nameof(Icon));
                        _itemImage = null;
                        RaisePropertyChanged(nameof(ItemImage));
                    }
                }
            }
        }

        [PropertyOrder(12)]
        [ReadOnly(true)]
        public string RealCommandName
        {
            get => _command.RealCommandName;
            set
            {
                if (_command.RealCommandName != value)
                {
                    _command.RealCommandName = value;
                    RaisePropertyChanged(nameof(RealCommandName));
                    RaisePropertyChanged(nameof(IsValid));
                }
            }
        }

        [PropertyOrder(13)]
        [Editor(typeof(CustomTextBox), typeof(TextBoxEditor))]
        public string Keyword
        {
            get => _command.Keyword;
            set
            {
                if (_command.Keyword != value)
                {
                    _command.Keyword = value;
                    RaisePropertyChanged(nameof(Keyword));
                    RaisePropertyChanged(nameof(IsValid));
                }
            }
        }
                
        [PropertyOrder(14)]
        public string Aliases
        {
            get
            {
                // Names of every alias whose Intername matches this command's Intername (ignoring
                // case), joined with semicolons, such as "cp;copy". An empty result hides the show
                // button and disables ShowAliasCommand.
                return string.Join(";", _aliasFile.Aliases.Where(x => string.Equals(x.Intername, Intername, StringComparison.OrdinalIgnoreCase)).Select(x => x.Name));
            }
        }

        [PropertyOrder(15)]
        public string Accelerators
        {
            get
            {
                // The same pattern applies to accelerators: two matching entries with shortcuts
                // "Ctrl+C" and "F5" give "Ctrl+C;F5", and no matches give an empty string.
                return string.Join(";", _file.AcceleratorCollection.Accelerators.Where(x => string.Equals(x.Intername, Intername, StringComparison.OrdinalIgnoreCase)).Select(x => x.Shortcut));
            }
        }        

        /// <summary>
        /// A command counts as virtual when either RealCommandName or Keyword has a value.
        /// </summary>
        public bool IsVirtual => !string.IsNullOrEmpty(RealCommandName) || !string.IsNullOrEmpty(Keyword);

        public bool IsUserCommand => _command.IsUserCommand;

        #region Acceleratos

        public ICommand ShowAcceleratorCommand => _showAcceleratorCommand;

        /// <summary>
        /// Showing requires both an Intername to look up and at least one accelerator already
        /// referring to it.
        /// </summary>
        public bool CanShowAccelerator() => !string.IsNullOrEmpty(Intername) && !string.IsNullOrEmpty(Accelerators);

        public Visibility ShowAcceleratorButtonVisibility => !string.IsNullOrEmpty(Accelerators) ? Visibility.Visible : Visibility.Collapsed;

        public ICommand AddAcceleratorCommand => _addAcceleratorCommand;

        private void ShowAccelerator()
        {
            // The module and the Intername are broadcast on the default messenger, so the command
            // holds no reference to whatever receives the message.
            Messenger.Default.Send(new QuickLaunchMessage(QuickLaunchMessage.Module.Accelerator, Intername));
        }        

        /// <summary>
        /// This is the inverse of ShowAcceleratorButtonVisibility, so exactly one of the two
        /// buttons is visible.
        /// </summary>
        public Visibility AddAcceleratorButtonVisibility => !string.IsNullOrEmpty(Accelerators) ? Visibility.Collapsed : Visibility.Visible;

        private void AddAccelerator()
        {                        
            // A new accelerator is built around one empty property, tied to this command's
            // Intername, and edited in a modal dialog.
            CfgProperty prop = new CfgProperty(string.Empty, string.Empty, "s");
                    
           var accl = new Accelerator(new List<CfgProperty> { prop }) { Intername = Intername };

            AcceleratorViewModel vm = new AcceleratorViewModel(accl, string.Empty, _file, null);
            var dlg = new CreateAcceleratorForCommandDialog() { DataContext = vm };

            bool? result = dlg.ShowDialog();
            // A null result (dialog closed without a result) counts the same as false: nothing is
            // added.
            if (result.HasValue && result.Value)
            {
                // check if shortcut for command already exists                
                Accelerator item = _file.AcceleratorCollection.Accelerators.FirstOrDefault(x => x.Intername.Equals(vm.Intername, StringComparison.OrdinalIgnoreCase));

                // if the accelerator for the command exists move shortcut
                if (item != null)
                {                    
                    // The new shortcut is appended to the existing entry with a comma, so "Ctrl+C"
                    // plus "F5" becomes "Ctrl+C,F5", and a message tagged "AddShortcut" carries
                    // the new accelerator and shortcut.
                    item.Shortcut += "," + vm.Shortcut;
                    Messenger.Default.Send(new Tuple<Accelerator, string>(accl, vm.Shortcut), "AddShortcut");
                }
                else
                {
                    // With no existing entry, the new accelerator and its property are added to
                    // the file's collection.
                    _file.AcceleratorCollection.AddAccelerator(accl, prop);
                }

                // Accelerators is recomputed on each read, so notifying it and both visibilities
                // refreshes the list and swaps the Add and Show buttons.
                RaisePropertyChanged(nameof(Accelerators));
                RaisePropertyChanged(nameof(AddAcceleratorButtonVisibility));
                RaisePropertyChanged(nameof(ShowAcceleratorButtonVisibility));
            }            
        }
        
        
        #endregion

        #region Aliases
        public ICommand ShowAliasCommand => _showAliasCommand;

        public bool CanShowAlias() => !string.IsNullOrEmpty(Intername) && !string.IsNullOrEmpty(Aliases);        

        public Visibility ShowAliasButtonVisibility => !string.IsNullOrEmpty(Aliases) ? Visibility.Visible : Visibility.Collapsed;
        
        public ICommand AddAliasCommand => _addAliasCommand;

        private void ShowAlias()
        {
            Messenger.Default.Send(new QuickLaunchMessage(QuickLaunchMessage.Module.Alias, Intername));
        }

        public Visibility AddAliasButtonVisibility => !string.IsNullOrEmpty(Aliases) ? Visibility.Collapsed : Visibility.Visible;

        private void AddAlias()
        {            
            // The alias is created with one empty property and this command's Intername, then
            // edited in a modal dialog.
            Alias alias = new Alias(new CfgProperty(string.Empty, string.Empty, "s")) { Intername = Intername };

            AliasViewModel vm = new AliasViewModel(alias, _aliasFile, _file);
            var dlg = new CreateAliasDialog(_file) { DataContext = vm };

            bool? result = dlg.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // The alias is added only after the dialog returns true; the dialog edits the same
                // alias object through its view model.
                _aliasFile.AddAlias(alias);

                // These notifications refresh the joined alias list and swap the Add and Show
                // buttons once the first alias exists.
                RaisePropertyChanged(nameof(Aliases));
                RaisePropertyChanged(nameof(AddAliasButtonVisibility));
                RaisePropertyChanged(nameof(ShowAliasButtonVisibility));
            }
        }
        #endregion
    }
}
