/*
 * Edits a Toolbar model in place. Each toolbar property reads from and writes straight to the
 * Toolbar passed in, so the caller's object already holds the edits when the dialog ends. Position
 * values go through the toolbar's ToolbarPosition: they read as false or 0 when it is null, and
 * their setters then do nothing. The only value validated is DisplayName, through the indexer, and
 * IsValid reports that one check. A FileSelectorViewModel is built once from the supplied file
 * list and exposed for binding.
 */
using GalaSoft.MvvmLight;
using VelveNix.Models;
using VelveNix.Models.Toolbars;
using VelveNix.ViewModels.General;
using System.Collections.Generic;
using System.Linq;

namespace VelveNix.ViewModels.Toolbars
{
    internal class CreateToolbarViewModel : ViewModelBase, IDataErrorInfoExtended
    {
        #region Private Fields

        /// <summary>
        /// This is the edited model, and the properties below dereference it directly. It must
        /// therefore be non-null, or every getter throws.
        /// </summary>
        private readonly Toolbar _toolbar;
        private readonly CustomizationFile _file;
        private readonly FileSelectorViewModel _fileSelector;

        #endregion Private Fields

        #region Constructor

        public CreateToolbarViewModel(Toolbar toolbar, CustomizationFile file, List<string> files)
        {
            _toolbar = toolbar;
            _file = file;

            // The selector is created once here and returned by FileSelector, so the view always
            // binds to the same instance.
            _fileSelector = new FileSelectorViewModel(files);
        }

        #endregion Constructor

        #region Public Properties

        public FileSelectorViewModel FileSelector => _fileSelector;

        public string Intername
        {
            get => _toolbar.Intername;
            set
            {
                if (_toolbar.Intername != value)
                {
                    _toolbar.Intername = value;

                    RaisePropertyChanged(nameof(Intername));
                    RaisePropertyChanged(nameof(IsValid));
                }
            }
        }

        public string DisplayName
        {
            get => _toolbar.DisplayName;
            set
            {
                if (_toolbar.DisplayName != value)
                {
                    _toolbar.DisplayName = value;

                    RaisePropertyChanged(nameof(DisplayName));
                    RaisePropertyChanged(nameof(IsValid));
                }
            }
        }

        public bool IsVisible
        {
            // A missing ToolbarPosition reads as hidden instead of throwing.
            get => _toolbar.ToolbarPosition != null && _toolbar.ToolbarPosition.IsVisible;
            set
            {
                // With no ToolbarPosition the assignment is dropped and nothing is raised, so the
                // view keeps showing false.
                if (_toolbar.ToolbarPosition != null && _toolbar.ToolbarPosition.IsVisible != value)
                {
                    _toolbar.ToolbarPosition.IsVisible = value;

                    RaisePropertyChanged(nameof(IsVisible));
                }
            }
        }

        public int Row
        {
            // For example, without a ToolbarPosition, setting Row to 2 changes nothing and this
            // getter still returns 0. Pos behaves the same way.
            get => _toolbar.ToolbarPosition != null ? _toolbar.ToolbarPosition.Row : 0;
            set
            {
                if (_toolbar.ToolbarPosition != null && _toolbar.ToolbarPosition.Row != value)
                {
                    _toolbar.ToolbarPosition.Row = value;

                    RaisePropertyChanged(nameof(Row));
                }
            }
        }

        public int Pos
        {
            get => _toolbar.ToolbarPosition != null ? _toolbar.ToolbarPosition.Pos : 0;
            set
            {
                if (_toolbar.ToolbarPosition != null && _toolbar.ToolbarPosition.Pos != value)
                {
                    _toolbar.ToolbarPosition.Pos = value;

                    RaisePropertyChanged(nameof(Pos));
                }
            }
        }

        public bool ShowTextLabels
        {
            get => _toolbar.ShowTextLabels;
            set
            {
                if (_toolbar.ShowTextLabels != value)
                {
                    _toolbar.ShowTextLabels = value;

                    RaisePropertyChanged(nameof(ShowTextLabels));
                }
            }
        }

        #endregion Public Properties

        #region Error Handling

        public string this[string columnName]
        {
            get
            {
                var result = string.Empty;

                // Only DisplayName is checked. Any other name, Intername included, yields the
                // empty string.
                if (columnName == nameof(DisplayName))
                {
                    // The rules run in order and only the first failure is reported. "" gets the
                    // empty message. "Main " differs from its Trim() result, so it gets the input
                    // message without reaching the regex, because || short-circuits. Only a
                    // trimmed value goes on to RegexHelper.ValidateDisplayName.
                    if (string.IsNullOrEmpty(DisplayName))
                        result = string.Format(Properties.Resources.DataErrorInfo_Empty, Properties.Resources.Property_DisplayName);
                    else if (DisplayName != DisplayName.Trim() || !Helpers.RegexHelper.ValidateDisplayName(DisplayName))
                        result = string.Format(Properties.Resources.DataErrorInfo_Input, Properties.Resources.Property_DisplayName);
                }

                return result;
            }
        }

        public string Error => string.Empty;

        /// <summary>
        /// The list has a single entry, so IsValid is true exactly when this["DisplayName"] is
        /// empty.
        /// </summary>
        public bool IsValid => new List<string>() { nameof(DisplayName) }.All(prop => this[prop] == string.Empty);

        #endregion Error Handling
    }
}
