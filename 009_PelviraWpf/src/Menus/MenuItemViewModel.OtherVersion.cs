using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.ComponentModel;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;
using Pelvira.Wpf.Media;

namespace Pelvira.Wpf.Menus
{
    /// <summary>
    /// Represent presentation data model for single entry in menu.
    /// </summary>
    public class MenuItemViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// A UICommand set through the constructor or the Command setter is subscribed for
        /// property changes through OnUICommandPropertyChanged.
        /// </summary>
        ICommand _command;
        object _commandParameter;
        object _header;                     // header can be template - any object
        ImageSource _normalImage;
        ImageSource _grayedImage;
        string _inputGestureText;
        bool _checkable;
        bool _checked;
        MenuItemCollection _items;
        object _tag;                        // custom user-defined data
        bool _sealed;
        /// <summary>
        /// -1 means no common image. Any negative value clears both images.
        /// </summary>
        int _commonImageIdentifier = -1;

        #endregion

        #region Constructors

        /// <summary>
        /// Construct an empty menu item view model.
        /// </summary>
        public MenuItemViewModel()
        {
        }

        /// <summary>
        /// Construct an command menu item view model.
        /// </summary>
        /// <param name="command">Underlying command.</param>
        public MenuItemViewModel(ICommand command)
        {
            _command = command;
            if (_command is UICommand)
            {
                (_command as UICommand)!.PropertyChanged += OnUICommandPropertyChanged;
            }
        }

        /// <summary>
        /// Construct an command menu item view model with custom command parameter.
        /// </summary>
        /// <param name="command">Underlying command.</param>
        /// <param name="parameter">Custom command parameter.</param>
        public MenuItemViewModel(ICommand command, object parameter)
            : this(command)
        {
            _commandParameter = parameter;
        }

        /// <summary>
        /// Construct a plain (non-command) menu item view model with header.
        /// </summary>
        public MenuItemViewModel(object header)
        {
            _header = header;
        }

        /// <summary>
        /// Construct a plain (non-command) menu item view model with header and sub items.
        /// </summary>
        public MenuItemViewModel(object header, MenuItemCollection items)
            : this(header)
        {
            _items = items;
        }

        /// <summary>
        /// Cnstruct an plain (non-command) menu item view model with header and can specify normal and grayed out images.
        /// </summary>
        public MenuItemViewModel(object header, ImageSource image, ImageSource grayedImage)
            : this(header)
        {
            _normalImage = image;
            _grayedImage = grayedImage;
        }

        #endregion

        #region Public

        #region Command

        /// <summary>
        /// Handlers move from the old UICommand to the new one, so Header and images follow the
        /// current command only.
        /// </summary>
        public virtual ICommand Command
        {
            get { return _command; }
            set
            {
                VerifyWriteAccess();
                if (_command != value)
                {
                    // The old handler is unhooked before the field is replaced. Otherwise the
                    // previous command would keep this item alive and keep sending change notices.
                    if (_command is UICommand)
                    {
                        (_command as UICommand)!.PropertyChanged -= OnUICommandPropertyChanged;
                    }

                    _command = value;

                    NotifyPropertyChanged("Command");
                    // Hooked after the notification, so the handler sees only changes from the new
                    // command.
                    if (_command is UICommand)
                    {
                        (_command as UICommand)!.PropertyChanged += OnUICommandPropertyChanged;
                    }
                }
            }
        }

        #endregion

        #region CommandParameter

        /// <summary>
        /// Changing the parameter asks for CanExecute to be checked again, since the result can
        /// depend on it.
        /// </summary>
        public virtual object CommandParameter
        {
            get { return _commandParameter; }
            set
            {
                VerifyWriteAccess();
                if (_commandParameter != value)
                {
                    _commandParameter = value;
                    NotifyPropertyChanged("CommandParameter");

                    // RoutedCommand needs a global requery, while DelegateCommand raises its own
                    // event. Other command types are not notified.
                    ICommand command = Command;
                    if (command is RoutedCommand)
                    {
                        System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                    }
                    else if (command is DelegateCommand)
                    {
                        ((DelegateCommand)command).RaiseCanExecuteChanged();
                    }
                }
            }
        }

        #endregion

        #region Header

        /// <summary>
        /// An explicit header wins. Setting it back to null falls back to the command's text.
        /// </summary>
        public virtual object Header
        {
            get { return _header ?? GetHeaderFromCommand(); }
            set
            {
                VerifyWriteAccess();
                if (_header != value)
                {
                    _header = value;
                    NotifyPropertyChanged("Header");
                }
            }
        }

        #endregion

        #region CommonImageIdentifier

        /// <summary>
        /// The value is stored and notified even when unchanged. Setting it also overwrites any
        /// images set directly.
        /// </summary>
        public virtual int CommonImageIdentifier
        {

            get
            {
                return _commonImageIdentifier;
            }

            set
            {
                // On a sealed item this throws before anything changes, while the image setters
                // below would throw partway through.
                VerifyWriteAccess();
                _commonImageIdentifier = value;
                NotifyPropertyChanged("CommonImageIdentifier");
                if (_commonImageIdentifier >= 0)
                {
                    // An identifier past the end of the list yields null images, which fall back
                    // to the command's images.
                    NormalImage = McImageService.GetCommonImage(_commonImageIdentifier);
                    GrayedImage = McImageService.GetCommonGrayedOutImage(_commonImageIdentifier);
                }
                else
                {
                    NormalImage = null;
                    GrayedImage = null;
                }
            }
        }

        #endregion

        #region Image

        /// <summary>
        /// Null falls back to the command's EnabledImage, so clearing this restores the command
        /// image.
        /// </summary>
        public virtual ImageSource NormalImage
        {
            get { return _normalImage ?? GetImageFromCommand(); }
            set
            {
                VerifyWriteAccess();
                if (_normalImage != value)
                {
                    _normalImage = value;
                    NotifyPropertyChanged("NormalImage");
                }
            }
        }

        #endregion

        #region GrayedImage

        public virtual ImageSource GrayedImage
        {
            get { return _grayedImage ?? GetGrayedImageFromCommand(); }
            set
            {
                VerifyWriteAccess();
                if (_grayedImage != value)
                {
                    _grayedImage = value;
                    NotifyPropertyChanged("GrayedImage");
                }
            }
        }

        #endregion

        #region InputGestureText

        /// <summary>
        /// Null falls back to the command's first KeyGesture, and an empty string hides it.
        /// </summary>
        public virtual string InputGestureText
        {
            get { return _inputGestureText ?? GetInputGestureTextFromCommand(); }
            set
            {
                VerifyWriteAccess();
                if (_inputGestureText != value)
                {
                    _inputGestureText = value;
                    NotifyPropertyChanged("InputGestureText");
                }
            }
        }

        #endregion

        #region IsCheckable

        public virtual bool IsCheckable
        {
            get { return _checkable; }
            set
            {
                VerifyWriteAccess();
                if (_checkable != value)
                {
                    _checkable = value;
                    NotifyPropertyChanged("IsCheckable");
                }
            }
        }

        #endregion

        #region IsChecked

        /// <summary>
        /// Checked state of checkable menu items.
        /// </summary>
        public virtual bool IsChecked
        {
            // IsChecked has no seal check, so checked state can still change on a sealed item.
            get { return _checked; }
            set
            {
                // Checked and Unchecked fire only on a real change, after the property
                // notification.
                if (_checked != value)
                {
                    _checked = value;
                    NotifyPropertyChanged("IsChecked");

                    if (_checked)
                    {
                        OnChecked();
                    }
                    else
                    {
                        OnUnchecked();
                    }
                }
            }
        }

        #endregion

        #region Items

        /// <summary>
        /// Reading creates an empty submenu on first access and raises Items. This also happens on
        /// a sealed item.
        /// </summary>
        public virtual MenuItemCollection Items
        {
            get
            {
                if (null == _items)
                {
                    _items = new MenuItemCollection();
                    NotifyPropertyChanged("Items");
                }
                return _items;
            }
            set
            {
                VerifyWriteAccess();
                if (_items != value)
                {
                    _items = value;
                    NotifyPropertyChanged("Items");
                }
            }
        }
        #endregion

        #region Tag

        /// <summary>
        /// Custom user-defined data associated with menu item's view model.
        /// </summary>
        public virtual object Tag
        {
            get { return _tag; }
            set
            {
                VerifyWriteAccess();
                if (_tag != value)
                {
                    _tag = value;
                    NotifyPropertyChanged("Tag");
                }
            }
        }
        #endregion

        #region IsSealed

        /// <summary>
        /// This attributes indicates if underlying model is sealed as read-only.
        /// </summary>
        public virtual bool IsSealed
        {
            get { return _sealed; }
        }

        #endregion

        #region Checked

        /// <summary>
        /// Explicit backing delegates. The add and remove accessors do no locking.
        /// </summary>
        event EventHandler _checkedHandler;

        public event EventHandler Checked
        {
            add { _checkedHandler += value; }
            remove { _checkedHandler -= value; }
        }

        /// <summary>
        /// This method raises the <see cref="Checked"/> event.
        /// </summary>
        protected virtual void OnChecked()
        {
            EventHandler temp = _checkedHandler;
            if (temp != null)
            {
                temp(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Unchecked

        event EventHandler _uncheckedHandler;

        public event EventHandler Unchecked
        {
            add { _uncheckedHandler += value; }
            remove { _uncheckedHandler -= value; }
        }
        /// <summary>
        /// This method raises the <see cref="Unchecked"/> event.
        /// </summary>
        protected virtual void OnUnchecked()
        {
            EventHandler temp = _uncheckedHandler;
            if (temp != null)
            {
                temp(this, EventArgs.Empty);
            }
        }

        #endregion

        /// <summary>
        /// Mark menu item view model as read-only.
        /// </summary>
        public virtual void Seal()
        {
            // Sealing is one-way and does not seal the Items collection itself.
            _sealed = true;
        }

        #endregion

        #region Protected

        /// <summary>
        /// Default implementation attempts to get header from command.
        /// </summary>
        protected virtual object? GetHeaderFromCommand()
        {
            // RoutedUICommand is checked first, so its Text wins over a UICommand DisplayName.
            ICommand command = Command;

            // RoutedUICommand.Text: use it first
            if (command is RoutedUICommand)
            {
                return ((RoutedUICommand)command).Text;
            }

            // null is very good return value type
            // because it would lead to further attempts to get
            // header from container and further to default template
            // if nothing was found.
            if (command is UICommand)
            {
                return ((UICommand)command).DisplayName;
            }
            // Null lets the menu fall back to its container or template.
            return null;
        }

        /// <summary>
        /// Default implementation attempts to get image from command.
        /// </summary>
        protected virtual ImageSource GetImageFromCommand()
        {
            ICommand command = Command;
            if (command is UICommand)
            {
                return ((UICommand)command).EnabledImage!;
            }
            return null;
        }

        /// <summary>
        /// Default implementation attempts to get grayed out image from command.
        /// </summary>
        protected virtual ImageSource GetGrayedImageFromCommand()
        {
            ICommand command = Command;
            if (command is UICommand)
            {
                return ((UICommand)command).DisabledImage!;
            }
            return null;
        }

        /// <summary>
        /// Default implementation attempts to get input gestures text from command.
        /// </summary>
        protected virtual string GetInputGestureTextFromCommand()
        {
            // Only RoutedCommand and DelegateCommand gestures count. Mouse gestures are skipped,
            // and the first KeyGesture wins.
            InputGestureCollection gestures = null;
            ICommand command = Command;
            if (command is RoutedCommand)
            {
                gestures = ((RoutedCommand)command).InputGestures;
            }
            else if (command is DelegateCommand)
            {
                gestures = ((DelegateCommand)command).InputGestures;
            }

            if (null != gestures)
            {
                foreach (InputGesture gesture in gestures)
                {
                    if (gesture is KeyGesture)
                    {
                        // A null culture gives the formatting used for the current culture.
                        return ((KeyGesture)gesture).GetDisplayStringForCulture(null);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// This method checks if properties can be changed, and throws exception indicating it it is not possible.
        /// </summary>
        protected virtual void VerifyWriteAccess()
        {
            if (IsSealed)
            {
                throw new InvalidOperationException("Cannot modify sealed menu item.");
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// Maps UICommand property names to the item properties that read from them, so bindings
        /// refresh when the command changes.
        /// </summary>
        void OnUICommandPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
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

    }
}
