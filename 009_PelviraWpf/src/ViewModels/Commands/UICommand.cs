using System.Windows.Input;
using System.Windows.Media;
using Pelvira.Wpf.Media;


// Класс обеспечивает взаимодействие между визуальными компонентами пользовательского интерфейса и
// обработчиркаим команды. Иными словами, этот класс отображает представление пользовательского интерфейса 
// (библиотечного элемента меню или панели инструментов) и обработчик команды. Этот класс может использоваться 
// для любого пользовательского элемкнат управления любого хоста пользовательского интерфейса для обращения 
// к любому обработчику команд.

namespace Pelvira.Wpf.ViewModels.Commands {
    //----------------------------------------------------------------------------------
    /// <summary>
    /// Класс обеспечивает отображение взаимодействия интерфейса пользователя и команд.
    /// </summary>
    //----------------------------------------------------------------------------------

    public partial class UICommand : DelegateCommand {
        #region Fields
        /// <summary>
        /// -1 means no common image; any negative identifier clears both images.
        /// </summary>
        private int _commonImageIdentifier = -1;
        private ImageSource _disabledImage;
        private ImageSource _enabledImage;
        private string _displayName;
        private string _description;
        #endregion

        #region Constructor

        /// <summary>
        /// Links a command's display data (name, description, enabled and disabled images) to its
        /// execute and can-execute callbacks for menus and toolbars.
        /// </summary>
        public UICommand() { }

        public UICommand(ExecuteCallback executeCallback) : base(executeCallback) { }

        public UICommand(ExecuteCallback executeCallback, CanExecuteCallback canExecuteCallback) : base(executeCallback, canExecuteCallback) { }

        public UICommand(ExecuteCallback executeCallback, CanExecuteCallback canExecuteCallback, InputGesture gesture) : base(executeCallback, canExecuteCallback, gesture) { }

        public UICommand(string name) : base(name) { }

        public UICommand(string name, ExecuteCallback executeCallback, CanExecuteCallback canExecuteCallback) : base(name, executeCallback, canExecuteCallback) { }

        public UICommand(string name, ExecuteCallback executeCallback, CanExecuteCallback canExecuteCallback, InputGesture gesture) : base(name, executeCallback, canExecuteCallback, gesture) { }
        #endregion

        #region Public  properties
        /// <summary>
        /// Display name of the command.
        /// </summary>
        public string DisplayName {
            get { return _displayName; }
            set {
                if (_displayName != value) {
                    _displayName = value;
                    NotifyPropertyChanged("DisplayName");
                }
            }
        }

        /// <summary>
        /// Description of the command.
        /// </summary>
        public string Description {
            get { return _description; }
            set {
                if (_description != value) {
                    _description = value;
                    NotifyPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// The image identifier indicates what image(s) should be used for the UI.
        /// </summary>
        public int CommonImageIdentifier {
            get {
                return _commonImageIdentifier;
            }
            // Unlike the other setters this raises the change notification and reloads the images
            // even when the value is the same.
            set {
                _commonImageIdentifier = value;
                NotifyPropertyChanged("CommonImageIdentifier");
                // The enabled and grayed-out images are always set as a pair from the same
                // identifier, so they cannot drift apart.
                if (_commonImageIdentifier >= 0) {
                    EnabledImage = McImageService.GetCommonImage(_commonImageIdentifier);
                    DisabledImage = McImageService.GetCommonGrayedOutImage(_commonImageIdentifier);
                }
                else {
                    EnabledImage = null;
                    DisabledImage = null;
                }
            }
        }

        /// <summary>
        /// ImageSource to use under disabled conditions. 
        /// For example, this might be used as the image when the command is disabled.
        /// </summary>
        public ImageSource DisabledImage {
            get { return _disabledImage; }
            set {
                if (_disabledImage != value) {
                    _disabledImage = value;
                    NotifyPropertyChanged("DisabledImage");
                }
            }
        }

        /// <summary>
        /// ImageSource to use under enabled conditions. 
        /// For example, this might be used as the image when the command is enabled.
        /// </summary>
        public ImageSource EnabledImage {
            get { return _enabledImage; }
            set {
                if (_enabledImage != value) {
                    _enabledImage = value;
                    NotifyPropertyChanged("EnabledImage");
                }
            }
        }

        /// <summary>
        /// ToString override. This provides general diagnostic information.
        /// </summary>
        public override string ToString() {
            // Returns null when no display name has been set.
            return DisplayName;
        }
        #endregion
    }
}
