/*
 * Wraps a Control model as a tree item whose control-specific settings are edited in a property
 * grid. ClassName, WindowName, Width and FixedWidth read and write the model directly and raise a
 * change notification only when the value differs. Uid, LocalName, Intername, the displayed name
 * and validation come from ToolBaseViewModel.
 */
using GalaSoft.MvvmLight;
using VelveNix.Helpers;
using VelveNix.Models.Tools;
using VelveNix.Properties;
using VelveNix.PropertyGridEditors;
using VelveNix.ViewModels.General;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace VelveNix.ViewModels.Tools
{
    class ControlViewModel : ToolBaseViewModel
    {
        /// <summary>
        /// The same object the base class holds as a ToolBase, kept here with its Control type so
        /// the control-only members can be reached without a cast.
        /// </summary>
        private readonly Control _control;

        public ControlViewModel(Control control, TreeItemViewModel parent) : base(control, parent)
        {
            _control = control;
        }

        /// <summary>
        /// Builds an item with no parent in the tree.
        /// </summary>
        public ControlViewModel(Control control) : base(control, null)
        {
            _control = control;
        }

        /// <summary>
        /// Falls back to Uid when Intername is empty. Otherwise LocalName "Save" with Intername
        /// "save_btn" gives "Save - save_btn", and an empty LocalName gives just "save_btn".
        /// </summary>
        public override string ItemName {
            get {
                string name;

                if (string.IsNullOrEmpty(Intername))
                {
                    name = Uid;
                }
                else
                {
                    name = string.IsNullOrEmpty(LocalName) ? Intername : $"{LocalName} - {Intername}";
                }

                return name;
            }
        }

        public override BitmapImage ItemImage => IconHelper.Instance.GetImageFromResources("Control");
        public override string Hint => Resources.Hint_Control;

        /// <summary>
        /// Order numbers continue after the base class's 0 to 2, so these rows follow Uid,
        /// LocalName and Intername in the grid.
        /// </summary>
        [PropertyOrder(3)]
        public string ClassName
        {
            get => _control.ClassName;
            set
            {
                // The equality check means setting the current value again raises no notification.
                if (_control.ClassName != value)
                {
                    _control.ClassName = value;
                    RaisePropertyChanged(nameof(ClassName));
                }
            }
        }

        /// <summary>
        /// In the property grid this value is edited through WindowNameEditor rather than a plain
        /// text box.
        /// </summary>
        [PropertyOrder(4), Editor(typeof(WindowNameEditor), typeof(WindowNameEditor))]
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

        [PropertyOrder(5)]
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

        [PropertyOrder(6)]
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
    }
}
