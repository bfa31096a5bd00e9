/*
 * Extends UICommand with what a menu needs to show a command: a header, a check state, shortcut
 * text and a tree of child commands. Each setter stores the value and raises a change notification
 * only when the value differs, so bound menu items refresh without extra events.
 */
using System.Collections.ObjectModel;

namespace Pelvira.Wpf.ViewModels.Commands {
    public class MenuCommand : UICommand {
        /// <summary>
        /// Created together with the object and exposed without a setter, so bindings always see
        /// one instance, and its change events let a bound submenu follow additions and removals.
        /// </summary>
        ObservableCollection<MenuCommand> _subcommands = new ObservableCollection<MenuCommand>();
        bool _checkable;
        bool _checked;
        string _header;
        string _keyGestureText;

        #region Constructor
        public MenuCommand() { }

        public MenuCommand(ExecuteCallback executeCallback, CanExecuteCallback canExecuteCallback) : base(executeCallback, canExecuteCallback) { }

        public MenuCommand(string name) : base(name) { }

        public MenuCommand(string name, ExecuteCallback executeCallback, CanExecuteCallback canExecuteCallback) : base(name, executeCallback, canExecuteCallback) { }
        #endregion

        #region Public properties
        public string Header {
            get { return _header; }
            set {
                if (_header != value) {
                    _header = value;
                    NotifyPropertyChanged("Header");
                    // DisplayName follows the header with every underscore removed, since WPF uses
                    // the underscore to mark an access key; for example, "_Save _As" becomes "Save
                    // As".
                    DisplayName = _header.Replace("_", "");
                }
            }
        }

        public bool IsCheckable {
            get { return _checkable; }
            set {
                if (_checkable != value) {
                    _checkable = value;
                    NotifyPropertyChanged("IsCheckable");
                }
            }
        }

        public bool IsChecked {
            get { return _checked; }
            set {
                if (_checked != value) {
                    _checked = value;
                    NotifyPropertyChanged("IsChecked");
                }
            }
        }

        public string KeyGestureText {
            get { return _keyGestureText; }
            set {
                if (_keyGestureText != value) {
                    _keyGestureText = value;
                    NotifyPropertyChanged("KeyGestureText");
                }
            }
        }
        public ObservableCollection<MenuCommand> Subcommands { get { return _subcommands; } }
        #endregion
    }
}
