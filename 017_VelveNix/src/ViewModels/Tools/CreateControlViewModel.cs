/*
 * Backs a dialog that fills in a new Control, writing each edit straight into the given Control
 * object and exposing a FileSelectorViewModel built from the supplied file list. Each setter
 * raises a notification only when the value actually changes. Validation uses the
 * IDataErrorInfo-style indexer, and only Intername is checked: it must be non-empty and pass
 * RegexHelper.ValidateIntername. IsValid reports whether that single check produces an empty
 * message.
 */
using GalaSoft.MvvmLight;
using VelveNix.Helpers;
using VelveNix.Models.Tools;
using VelveNix.Properties;
using VelveNix.ViewModels.General;
using System.Collections.Generic;
using System.Linq;

namespace VelveNix.ViewModels.Tools
{
    class CreateControlViewModel : ViewModelBase, IDataErrorInfoExtended
    {
        /// <summary>
        /// The model being created; every setter below writes to it directly.
        /// </summary>
        private readonly Control _control;
        private readonly FileSelectorViewModel _fileSelector;

        public CreateControlViewModel(Control control, List<string> files)
        {
            _control = control;
            // Built once from the given list and exposed unchanged through FileSelector.
            _fileSelector = new FileSelectorViewModel(files);
        }

        public FileSelectorViewModel FileSelector => _fileSelector;

        /// <summary>
        /// Raises IsValid as well, because Intername is the one property the indexer validates.
        /// </summary>
        public string Intername
        {
            get => _control.Intername;
            set
            {
                if (_control.Intername != value)
                {
                    _control.Intername = value;
                    RaisePropertyChanged(nameof(Intername));
                    RaisePropertyChanged(nameof(IsValid));
                }
            }
        }

        public string LocalName
        {
            get => _control.LocalName;
            set
            {
                if (_control.LocalName != value)
                {
                    _control.LocalName = value;
                    RaisePropertyChanged(nameof(LocalName));
                    RaisePropertyChanged(nameof(IsValid));
                }
            }
        }

        public string ClassName
        {
            get => _control.ClassName;
            set
            {
                if (_control.ClassName != value)
                {
                    _control.ClassName = value;
                    RaisePropertyChanged(nameof(ClassName));
                }
            }
        }

        public string WindowName
        {
            get => _control.WindowName;
            set
            {
                if (_control.WindowName != value)
                {
                    _control.WindowName = value;
                    RaisePropertyChanged(nameof(WindowName));
                }
            }
        }

        /// <summary>
        /// Width is stored as given; no range check is made here.
        /// </summary>
        public int Width
        {
            get => _control.Width;
            set
            {
                if (_control.Width != value)
                {
                    _control.Width = value;
                    RaisePropertyChanged(nameof(Width));
                }
            }
        }

        public bool FixedWidth
        {
            get => _control.FixedWidth;
            set
            {
                if (_control.FixedWidth != value)
                {
                    _control.FixedWidth = value;
                    RaisePropertyChanged(nameof(FixedWidth));
                }
            }
        }



        #region Validation

        /// <summary>
        /// Only "Intername" can yield a message, so every other column name, including LocalName,
        /// returns an empty string.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = string.Empty;

                if (columnName == nameof(Intername))
                {
                    // An empty Intername reports the "empty" message, and only a non-empty one
                    // reaches the regex check.
                    if (string.IsNullOrEmpty(Intername))
                    {
                        result = string.Format(Resources.DataErrorInfo_Empty, Resources.Property_Intername);
                    }
                    else if (!RegexHelper.ValidateIntername(Intername))
                    {
                        result = string.Format(Resources.DataErrorInfo_Input, Resources.Property_Intername);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// No object-level error is ever reported.
        /// </summary>
        public string Error => string.Empty;

        /// <summary>
        /// True exactly when the Intername check passes, because that is the only name in the list.
        /// </summary>
        public bool IsValid =>
            new List<string>
            {
                nameof(Intername)
            }.All(prop => this[prop] == string.Empty);
        #endregion
    }
}
