/*
 * Backs the dialog that creates a new main menu. It edits the given Menu's display name in place,
 * offers a file selector built from the supplied file names, and validates the name through the
 * string indexer. The name setter raises IsValid along with DisplayName so the dialog can re-check
 * whether it may be confirmed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GalaSoft.MvvmLight;
using VelveNix.Helpers;
using VelveNix.Models;
using VelveNix.Models.Menus;
using VelveNix.Properties;
using VelveNix.ViewModels.General;

namespace VelveNix.ViewModels.Menus
{
    internal class CreateMenuViewModel : ViewModelBase, IDataErrorInfoExtended
    {
        #region Fields

        private readonly Menu _menu;
        private readonly CustomizationFile _file;
        private readonly FileSelectorViewModel _fileSelector;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// The menu is edited directly, so whatever the dialog changes is already on the model; the
        /// caller decides whether to add it to a collection.
        /// </summary>
        public CreateMenuViewModel(Menu menu, CustomizationFile file, List<string> files)
        {
            _menu = menu;
            _file = file;
            _fileSelector = new FileSelectorViewModel(files);
        }

        #endregion // Constructors
        
        #region Public Properties

        public FileSelectorViewModel FileSelector => _fileSelector;

        public string DisplayName
        {
            get => _menu.DisplayName;
            set
            {
                if (_menu.DisplayName != value)
                {
                    _menu.DisplayName = value;
                    RaisePropertyChanged("DisplayName");
                    RaisePropertyChanged("IsValid");
                }
            }
        }

        #endregion // Public Properties

        #region IDataErrorInfoExtended

        public string this[string columnName]
        {
            get
            {
                string result = string.Empty;

                // Only DisplayName is checked; any other column yields an empty string, meaning no
                // error. A name with surrounding spaces, such as " Tools", differs from its
                // trimmed form and is reported as invalid input even if the regex would accept it.
                if (columnName == "DisplayName")
                {
                    if (string.IsNullOrEmpty(DisplayName))
                    {
                        result = string.Format(Resources.DataErrorInfo_Empty, Resources.Property_DisplayName);
                    }
                    else if (DisplayName != DisplayName.Trim() ||
                        !RegexHelper.ValidateDisplayName(DisplayName))
                    {
                        result = string.Format(Resources.DataErrorInfo_Input, Resources.Property_DisplayName);
                    }
                }

                return result;
            }
        }

        public string Error => string.Empty;

        public bool IsValid
        {
            get
            {
                // Valid only when every listed property reports an empty error string.
                return new List<string>() { "DisplayName" }
                    .All(prop => this[prop] == string.Empty);
            }
        }

        #endregion IDataErrorInfoExtended
    }
}
