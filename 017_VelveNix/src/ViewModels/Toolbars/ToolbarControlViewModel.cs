/*
 * Exposes one toolbar control model to a property grid and to WPF validation. Each editable
 * property reads and writes the wrapped ToolbarControl and raises change notification only when
 * the value differs. The string indexer supplies per-property error messages for Uid, DisplayName
 * and Intername, and IsValid is true only when all three return an empty message. The setters of
 * DisplayName and Intername also notify IsValid, so bound views re-evaluate it. The tree shows the
 * display name, falling back to the uid.
 */
using GalaSoft.MvvmLight;
using VelveNix.Cfg;
using VelveNix.Helpers;
using VelveNix.Models.Tools;
using VelveNix.Models.Toolbars;
using VelveNix.ViewModels.General;
using VelveNix.Properties;
using VelveNix.Views;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media.Imaging;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace VelveNix.ViewModels.Toolbars
{
    class ToolbarControlViewModel : ToolbarItemBaseViewModel, IDataErrorInfoExtended
    {
        private readonly ToolbarControl _tbControl;

        private Control _control;

        public ToolbarControlViewModel(ToolbarControl tbControl, ObservableCollection<ToolBase> tools, TreeItemViewModel parent)
            : base(tbControl, parent)
        {
            // The model is passed to the base and kept here for the property wrappers.
            _tbControl = tbControl;
        }

        public override string ItemName
        {
            get
            {
                // An empty or null DisplayName makes the tree show the Uid instead.
                if (!string.IsNullOrEmpty(this.DisplayName))
                {
                    return this.DisplayName;
                }
                return this.Uid;
            }
        }

        public override BitmapImage ItemImage
        {
            get { return IconHelper.Instance.GetImageFromResources("Control"); }
        }

        public override string Hint
        {
            get { return Resources.Hint_ToolbarControl; }
        }

        /// <summary>
        /// PropertyOrder sets the position in the property grid; Uid has no setter, so it can only
        /// be read there.
        /// </summary>
        [PropertyOrder(0)]
        public string Uid
        {
            get { return _tbControl.Uid; }
        }

        [PropertyOrder(1)]
        [Editor(typeof(CustomTextBox), typeof(Xceed.Wpf.Toolkit.PropertyGrid.Editors.TextBoxEditor))]
        public string DisplayName
        {
            get { return _tbControl.DisplayName; }
            set
            {
                // Equal values are ignored, so bindings get no extra notifications. IsValid is
                // raised too, because DisplayName is validated.
                if (_tbControl.DisplayName != value)
                {
                    _tbControl.DisplayName = value;
                    RaisePropertyChanged(nameof(DisplayName));
                    RaisePropertyChanged(nameof(IsValid));
                }
            }
        }

        /// <summary>
        /// ReadOnly keeps the grid from editing it, yet the setter remains for code and still
        /// notifies IsValid.
        /// </summary>
        [ReadOnly(true)]
        public string Intername
        {
            get { return _tbControl.Intername; }
            set
            {
                if (_tbControl.Intername != value)
                {
                    _tbControl.Intername = value;
                    RaisePropertyChanged(nameof(Intername));
                    RaisePropertyChanged(nameof(IsValid));
                }
            }
        }

        [PropertyOrder(2)]
        public string ClassName
        {
            get { return _tbControl.ClassName; }
            set
            {
                if (_tbControl.ClassName != value)
                {
                    _tbControl.ClassName = value;
                    RaisePropertyChanged(nameof(ClassName));
                }
            }
        }

        [PropertyOrder(3)]
        public string WindowName
        {
            get { return _tbControl.WindowName; }
            set
            {
                if (_tbControl.WindowName != value)
                {
                    _tbControl.WindowName = value;
                    RaisePropertyChanged(nameof(WindowName));
                }
            }
        }

        [PropertyOrder(4)]
        public int Width
        {
            get { return _tbControl.Width; }
            set
            {
                if (_tbControl.Width != value)
                {
                    _tbControl.Width = value;
                    RaisePropertyChanged(nameof(Width));
                }
            }
        }

        [PropertyOrder(5)]
        public bool FixedWidth
        {
            get { return _tbControl.FixedWidth; }
            set
            {
                if (_tbControl.FixedWidth != value)
                {
                    _tbControl.FixedWidth = value;
                    RaisePropertyChanged(nameof(FixedWidth));
                }
            }
        }

        public string this[string columnName]
        {
            get
            {
                // Returns an empty string when a property is valid and for any column name not
                // listed. The Uid checks run in order and stop at the first failure: empty, then
                // the RegexHelper pattern, then CheckUidUniqueness.
                string error = string.Empty;
                switch (columnName)
                {
                    case nameof(Uid):
                        if (string.IsNullOrEmpty(Uid))
                        {
                            error = string.Format(Resources.DataErrorInfo_Empty, Resources.Property_Uid);
                        }
                        else if (!RegexHelper.ValidateUid(Uid))
                        {
                            error = string.Format(Resources.DataErrorInfo_Input, Resources.Property_Uid);
                        }
                        else if (!CheckUidUniqueness())
                        {
                            error = string.Format(Resources.DataErrorInfo_NotUnique, Resources.Property_Uid);
                        }
                        break;
                    case nameof(DisplayName):
                        if (string.IsNullOrEmpty(this.DisplayName))
                        {
                            error = string.Format(Resources.DataErrorInfo_Empty, Resources.Property_DisplayName);
                        }
                        break;
                    case nameof(Intername):
                        if (string.IsNullOrEmpty(Intername))
                        {
                            error = string.Format(Resources.DataErrorInfo_Empty, Resources.Property_Intername);
                        }
                        break;
                }

                return error;
            }
        }

        private bool CheckUidUniqueness()
        {
            return true;
        }

        // ---------------------------------------------------------------------
        // IDataErrorInfo Members
        // ---------------------------------------------------------------------
        public string Error => string.Empty;

        /// <summary>
        /// Reuses the indexer for the three validated properties, building a new list on each read.
        /// </summary>
        public bool IsValid => new List<string> { nameof(Uid), nameof(DisplayName), nameof(Intername) }
            .All(prop => this[prop] == string.Empty);
    }
}
