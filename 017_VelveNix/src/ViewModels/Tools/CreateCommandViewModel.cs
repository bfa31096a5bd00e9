/*
 * Backs a dialog that fills in a new Command, writing every edit straight into the given Command
 * object and offering a FileSelectorViewModel built from the supplied file list. Validation
 * follows the IDataErrorInfo pattern: the indexer returns an error message for a property name, or
 * an empty string when that property is fine. IsValid is true only when Intername, LocalName,
 * DisplayName and Keyword all yield empty messages. Setters for values that the indexer reads also
 * raise IsValid, so bound controls re-evaluate it on each edit.
 */
using GalaSoft.MvvmLight;
using VelveNix.Helpers;
using VelveNix.Models;
using VelveNix.Models.Tools;
using VelveNix.Properties;
using VelveNix.ViewModels.General;
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;

namespace VelveNix.ViewModels.Tools
{
    class CreateCommandViewModel : ViewModelBase, IDataErrorInfoExtended
    {
        /// <summary>
        /// Setters write into this object directly, and no separate copy of the values is kept.
        /// </summary>
        private readonly Command _command;
        private readonly CustomizationFile _file;

        private readonly FileSelectorViewModel _fileSelector;


        public CreateCommandViewModel(Command command, CustomizationFile file, List<string> files)
        {
            _command = command;
            _file = file;
            // The file list is passed on to the selector, which is built once and exposed
            // unchanged.
            _fileSelector = new FileSelectorViewModel(files);
        }

        public FileSelectorViewModel FileSelector => _fileSelector;



        /// <summary>
        /// Besides its own notification, this setter raises IsValid because the indexer validates
        /// Intername.
        /// </summary>
        public string Intername
        {
            get => _command.Intername;
            set
            {
                if (_command.Intername != value)
                {
                    _command.Intername = value;
                    RaisePropertyChanged(nameof(Intername));
                    RaisePropertyChanged(nameof(IsValid));
                }
            }
        }

        public string LocalName
        {
            get => _command.LocalName;
            set
            {
                if (_command.LocalName != value)
                {
                    _command.LocalName = value;
                    RaisePropertyChanged(nameof(LocalName));
                    RaisePropertyChanged(nameof(IsValid));
                }
            }
        }

        /// <summary>
        /// Unlike the other setters, this one has no equality check, so it raises Type and
        /// "DisplayType" on every assignment, even an unchanged one.
        /// </summary>
        public Command.CommandType Type
        {
            get => _command.Type;
            set
            {
                _command.Type = value;
                RaisePropertyChanged(nameof(Type));
                RaisePropertyChanged("DisplayType");
            }
        }

        /// <summary>
        /// Maps the enum to its integer value for index-based bindings. For example, index 2
        /// becomes CommandType value 2. The cast does not check the range. Setting the index goes
        /// through Type, so listeners on Type and "DisplayType" are notified as well.
        /// </summary>
        public int SelectedTypeIndex
        {
            get => (int) Type;
            set
            {
                Type = (Command.CommandType) value;
                RaisePropertyChanged(nameof(SelectedTypeIndex));
            }
        }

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

        public string DisplayName
        {
            get => _command.DisplayName;
            set
            {
                if (_command.DisplayName != value)
                {
                    _command.DisplayName = value;
                    RaisePropertyChanged(nameof(DisplayName));
                    RaisePropertyChanged(nameof(IsValid));
                }
            }
        }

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

        /// <summary>
        /// Clears Icon when the new value is empty or ends in ".ico" or ".bmp", ignoring case. For
        /// example, "save.BMP" clears Icon, while "res.dll" keeps it.
        /// </summary>
        public string BitmapDll
        {
            get => _command.BitmapDll;
            set
            {
                if (_command.BitmapDll != value)
                {
                    _command.BitmapDll = value;
                    RaisePropertyChanged(nameof(BitmapDll));

                    if (string.IsNullOrEmpty(value) || value.EndsWith(".ico", StringComparison.OrdinalIgnoreCase) ||
                        value.EndsWith(".bmp", StringComparison.OrdinalIgnoreCase))
                    {
                        // The value is cleared through the Icon property rather than the field, so
                        // the Icon notification fires too.
                        Icon = string.Empty;
                    }  
                }
            }
        }

        public string Icon
        {
            get => _command.Icon;
            set
            {
                if (_command.Icon != value)
                {
                    _command.Icon = value;
                    RaisePropertyChanged(nameof(Icon));
                }
            }
        }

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

        /// <summary>
        /// True when either RealCommandName or Keyword is non-empty. For example, RealCommandName
        /// "X" with an empty Keyword is virtual, and both empty is not.
        /// </summary>
        public bool IsVirtual => !(string.IsNullOrEmpty(RealCommandName) && string.IsNullOrEmpty(Keyword));

        public bool IsUserCommand => _command.IsUserCommand;



        #region Validation

        /// <summary>
        /// Returns an empty string for any name not covered by a case below, so those properties
        /// never show an error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = string.Empty;

                switch (columnName)
                {
                    // The empty check runs first, so an empty Intername reports the "empty"
                    // message rather than the regex-based "input" message.
                    case nameof(Intername):
                        if (string.IsNullOrEmpty(Intername))
                        {
                            result = string.Format(Resources.DataErrorInfo_Empty, Resources.Property_Intername);
                        }
                        else if (!RegexHelper.ValidateIntername(Intername))
                        {
                            result = string.Format(Resources.DataErrorInfo_Input, Resources.Property_Intername);
                        }

                        break;

                    case nameof(LocalName):
                        if (string.IsNullOrEmpty(LocalName))
                        {
                            result = string.Format(Resources.DataErrorInfo_Empty, Resources.Property_LocalName);
                        }
                        else if (!RegexHelper.ValidateLocalName(LocalName))
                        {
                            result = string.Format(Resources.DataErrorInfo_Input, Resources.Property_LocalName);
                        }

                        break;

                    // An empty DisplayName is an error only for user commands. Otherwise the value
                    // must equal its trimmed form (no leading or trailing whitespace) and pass the
                    // regex, so for a non-user command an empty value is judged by the regex.
                    case nameof(DisplayName):
                        if (IsUserCommand && string.IsNullOrEmpty(DisplayName))
                        {
                            result = string.Format(Resources.DataErrorInfo_Empty, Resources.Property_DisplayName);
                        }
                        else if (DisplayName != DisplayName.Trim() || !RegexHelper.ValidateDisplayName(DisplayName))
                        {
                            result = string.Format(Resources.DataErrorInfo_Input, Resources.Property_DisplayName);
                        }

                        break;

                    // Keyword is required only for virtual commands. For example, RealCommandName
                    // "X" with an empty Keyword reports the empty error, while both empty reports
                    // nothing because IsVirtual is then false.
                    case nameof(Keyword):
                        if (IsVirtual && string.IsNullOrEmpty(Keyword))
                        {
                            result = string.Format(Resources.DataErrorInfo_Empty, Resources.Property_Keyword);
                        }

                        break;
                }

                return result;
            }
        }

        /// <summary>
        /// No object-level error is reported; all messages come from the per-property indexer.
        /// </summary>
        public string Error => string.Empty;

        /// <summary>
        /// The list is rebuilt and the indexer run on every read. Weight, TooltipText, StatusText,
        /// BitmapDll, Icon and RealCommandName are not checked here.
        /// </summary>
        public bool IsValid =>
            new List<string>
            {
                nameof(Intername),
                nameof(LocalName),
                nameof(DisplayName),
                nameof(Keyword)
            }.All(prop => this[prop] == string.Empty);

        #endregion
    }
}
