/*
 * View model for one menu entry that WPF menus can bind to. Header, images and gesture text come
 * from explicitly set values. When those are null, each getter falls back to the assigned command:
 * `RoutedUICommand`, `UICommand`, `RoutedCommand` or `DelegateCommand`. A `UICommand`'s own change
 * notifications are forwarded as the matching property changes. `Seal` sets a flag that makes most
 * setters throw through `VerifyWriteAccess`. `IsChecked` and its `Checked`/`Unchecked` events
 * still work after sealing. Sub-items live in a lazily created `MenuItemCollection`.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;
using Pelvira.Wpf.Media;

namespace Pelvira.Wpf.Menus {
    /// <summary>
    /// Notifications go through `NotifyPropertyChanged` from `ViewModelBase`.
    /// </summary>
    public class MenuItemViewModel : ViewModelBase {

        #region Cotor

        public MenuItemViewModel() { }

        public MenuItemViewModel(ICommand command) {
            // Assigns the field directly and subscribes to a UICommand's PropertyChanged, as the
            // Command setter does.
            _command = command;
            if (_command is UICommand)
                ((UICommand)_command).PropertyChanged += OnUICommandPropertyChanged;
        }

        /// <summary>
        /// The parameter is stored directly, so no `CanExecute` requery is triggered at
        /// construction.
        /// </summary>
        public MenuItemViewModel(ICommand command, object parameter)
            : this(command) {
            _commandParameter = parameter;
        }

        /// <summary>
        /// A header-only item has no command, so the command-based image and gesture-text fallbacks
        /// stay null.
        /// </summary>
        public MenuItemViewModel(object header) {
            _header = header;
        }

        public MenuItemViewModel(object header, MenuItemCollection items)
            : this(header) {
            _items = items;
        }

        /// <summary>
        /// The gray image is kept apart from the normal one, so a view can choose between them by
        /// enabled state.
        /// </summary>
        public MenuItemViewModel(object header, ImageSource image, ImageSource grayedImage) : this(header) {
            _normalImage = image;
            _grayedImage = grayedImage;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The old `UICommand` is unsubscribed before the swap and the new one subscribed after, so
        /// only the current command's changes are forwarded.
        /// </summary>
        public virtual ICommand Command {
            get { return _command; }
            set {
                VerifyWriteAccess();
                if (_command != value) {
                    if (_command is UICommand)
                        ((UICommand)_command).PropertyChanged -= OnUICommandPropertyChanged;
                    _command = value;
                    NotifyPropertyChanged("Command");
                    if (_command is UICommand)
                        ((UICommand)_command).PropertyChanged += OnUICommandPropertyChanged;


                }
            }
        }

        /// <summary>
        /// A new parameter can change `CanExecute`: `RoutedCommand`s are requeried through
        /// `CommandManager`, `DelegateCommand`s raise their own event, and other command types get
        /// nothing.
        /// </summary>
        public virtual object CommandParameter {
            get { return _commandParameter; }
            set {
                VerifyWriteAccess();
                if (_commandParameter != value) {
                    _commandParameter = value;
                    NotifyPropertyChanged("CommandParameter");

                    ICommand cmd = this.Command;
                    if (cmd is RoutedCommand)
                        CommandManager.InvalidateRequerySuggested();
                    else if (cmd is DelegateCommand)
                        ((DelegateCommand)cmd).RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Setting null makes the getter fall back to the command's `Text` or `DisplayName` again.
        /// </summary>
        public virtual object Header {
            get { return _header ?? GetHeaderFromCommand(); }
            set {
                VerifyWriteAccess();
                if (_header != value) {
                    _header = value;
                    NotifyPropertyChanged("Header");
                }
            }
        }

        /// <summary>
        /// There is no equality check, so every set notifies and reloads. A negative value clears
        /// the explicit images, so their getters fall back to the command. A valid index sets both
        /// images from `McImageService`. An index past the lists' end sets them to null, with the
        /// same fallback.
        /// </summary>
        public virtual int CommonImageIdentifier {
            get { return _commonImageIdentifier; }
            set {
                VerifyWriteAccess();
                _commonImageIdentifier = value;
                NotifyPropertyChanged("CommonImageIdentifier");
                if (_commonImageIdentifier >= 0) {
                    this.NormalImage = McImageService.GetCommonImage(_commonImageIdentifier);
                    this.GrayedImage = McImageService.GetCommonGrayedOutImage(_commonImageIdentifier);
                }
                else {
                    this.NormalImage = null;
                    this.GrayedImage = null;
                }
            }
        }

        /// <summary>
        /// A null explicit image falls back to the `UICommand`'s `EnabledImage`.
        /// </summary>
        public virtual ImageSource NormalImage {
            get { return _normalImage ?? GetImageFromCommand(); }
            set {
                VerifyWriteAccess();
                if (_normalImage != value) {
                    _normalImage = value;
                    NotifyPropertyChanged("NormalImage");
                }
            }
        }

        /// <summary>
        /// A null explicit image falls back to the `UICommand`'s `DisabledImage`.
        /// </summary>
        public virtual ImageSource GrayedImage {
            get { return _grayedImage ?? GetGrayedImageFromCommand(); }
            set {
                VerifyWriteAccess();
                if (_grayedImage != value) {
                    _grayedImage = value;
                    NotifyPropertyChanged("GrayedImage");
                }
            }
        }

        /// <summary>
        /// An explicit string, even an empty one, hides the command's key gesture; only null falls
        /// back.
        /// </summary>
        public virtual string InputGestureText {
            get { return _inputGestureText ?? GetInputGestureTextFromCommand(); }
            set {
                VerifyWriteAccess();
                if (_inputGestureText != value) {
                    _inputGestureText = value;
                    NotifyPropertyChanged("InputGestureText");
                }
            }
        }

        public virtual bool IsCheckable {
            get { return _checkable; }
            set {
                VerifyWriteAccess();
                if (_checkable != value) {
                    _checkable = value;
                    NotifyPropertyChanged("IsCheckable");
                }
            }
        }

        /// <summary>
        /// No `VerifyWriteAccess` here, and `IsCheckable` is not consulted. Sealed items can still
        /// be toggled, and `Checked` or `Unchecked` fires after the notification, only on a real
        /// change.
        /// </summary>
        public virtual bool IsChecked {
            get { return _checked; }
            set {
                if (_checked != value) {
                    _checked = value;
                    NotifyPropertyChanged("IsChecked");
                    if (_checked)
                        OnChecked();
                    else
                        OnUnchecked();
                }
            }
        }

        /// <summary>
        /// Reading an empty item creates the collection and raises an `Items` change from inside
        /// the getter.
        /// </summary>
        public virtual MenuItemCollection Items {
            get {
                if (_items == null) {
                    _items = new MenuItemCollection();
                    NotifyPropertyChanged("Items");
                }
                return _items;
            }
            set {
                VerifyWriteAccess();
                if (_items != value) {
                    _items = value;
                    NotifyPropertyChanged("Items");
                }
            }
        }

        public virtual object Tag {
            get { return _tag; }
            set {
                VerifyWriteAccess();
                if (_tag != value) {
                    _tag = value;
                    NotifyPropertyChanged("Tag");
                }
            }
        }

        /// <summary>
        /// Read-only from outside; only `Seal` sets the flag.
        /// </summary>
        public virtual bool IsSealed { get { return _sealed; } }

        #endregion

        #region Events

        /// <summary>
        /// An explicit backing delegate lets `OnChecked` invoke the handlers.
        /// </summary>
        private EventHandler _checkedHandler;

        public event EventHandler Checked {
            add { _checkedHandler += value; }
            remove { _checkedHandler -= value; }
        }

        protected virtual void OnChecked() {
            // Copied to a local so a handler removed concurrently cannot leave a null delegate
            // between the check and the call.
            EventHandler handler = _checkedHandler;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        private EventHandler _uncheckedHandler;

        public event EventHandler Unchecked {
            add { _uncheckedHandler += value; }
            remove { _uncheckedHandler -= value; }
        }

        protected virtual void OnUnchecked() {
            EventHandler handler = _uncheckedHandler;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        #endregion

        #region public methods

        /// <summary>
        /// Sets only this item's flag; the `Items` collection is not sealed.
        /// </summary>
        public virtual void Seal() {
            _sealed = true;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// `RoutedUICommand` is tested first and gives `Text`; a `UICommand` gives `DisplayName`;
        /// any other command gives null.
        /// </summary>
        protected virtual object GetHeaderFromCommand() {
            ICommand cmd = Command;
            if (cmd is RoutedUICommand)
                return ((RoutedUICommand)cmd).Text;
            if (cmd is UICommand)
                return ((UICommand)cmd).DisplayName;
            return null;
        }

        protected virtual ImageSource GetImageFromCommand() {
            ICommand cmd = Command;
            if (cmd is UICommand)
                return ((UICommand)cmd).EnabledImage;
            return null;
        }

        protected virtual System.Windows.Media.ImageSource GetGrayedImageFromCommand() {
            ICommand cmd = this.Command;
            if (cmd is UICommand) {
                return ((UICommand)cmd).DisabledImage;
            }
            return null;
        }

        /// <summary>
        /// Returns the display string of the first `KeyGesture` of a `RoutedCommand` or
        /// `DelegateCommand`. Other gesture kinds are skipped, and no key gesture gives null.
        /// </summary>
        protected virtual string GetInputGestureTextFromCommand() {
            System.Windows.Input.InputGestureCollection inputGestures = null;
            System.Windows.Input.ICommand cmd = this.Command;
            if (cmd is RoutedCommand) {
                inputGestures = ((RoutedCommand)cmd).InputGestures;
            }
            else if (cmd is DelegateCommand) {
                inputGestures = ((DelegateCommand)cmd).InputGestures;
            }
            if (inputGestures != null) {
                foreach (var item in inputGestures) {
                    if (item is KeyGesture) {
                        return ((KeyGesture)item).GetDisplayStringForCulture(null);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Guards each setter that must not change after `Seal`.
        /// </summary>
        protected virtual void VerifyWriteAccess() {
            if (this.IsSealed)
                throw new InvalidOperationException("Cannot modify sealed menu item.");
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Maps the `UICommand`'s property names to this item's, so bindings on `Header` and both
        /// images refresh when the command changes.
        /// </summary>
        private void OnUICommandPropertyChanged(object sender, PropertyChangedEventArgs e) {
            switch (e.PropertyName) {
                case "DisplayName":
                    NotifyPropertyChanged("Header");
                    break;
                case "DisabledImage":
                    NotifyPropertyChanged("GrayedImage");
                    break;
                case "EnabledImage":
                    NotifyPropertyChanged("NormalImage");
                    break;
            }
        }

        #endregion

        #region Private fields

        private ICommand _command;
        private object _commandParameter;
        private object _header;
        /// <summary>
        /// -1 means no common image is chosen.
        /// </summary>
        private int _commonImageIdentifier = -1;
        private ImageSource _normalImage;
        private ImageSource _grayedImage;
        private string _inputGestureText;
        private bool _checkable;
        private bool _checked;
        private MenuItemCollection _items;
        private object _tag;
        private bool _sealed;

        #endregion
    }
}
