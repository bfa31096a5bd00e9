/*
 * ICommand whose Execute and CanExecute forward to replaceable callbacks, each given the command
 * itself and the parameter. It also has an optional read-only name, a Tag and a lazily created set
 * of input gestures. Replacing CanExecuteCallback raises both a property change and
 * CanExecuteChanged so bound controls re-query; any other change needs an explicit
 * RaiseCanExecuteChanged. Gestures passed to constructors are only stored; BindGestures must be
 * called on a UIElement to turn them into key or mouse bindings.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace Pelvira.Wpf.ViewModels.Commands
{
    public class DelegateCommand: ICommand, INotifyPropertyChanged
    {
        #region fields

        private CanExecuteCallback _canExecuteCallback;
        private ExecuteCallback _executeCallback;
        private EventHandler _canExecuteChangedHandler;
        readonly private string _name;
        private InputGestureCollection _inputGestures;
        private object _tag;

        #endregion

        #region .ctor

        /// <summary>
        /// Leaves both callbacks null, so CanExecute returns true and Execute does nothing until
        /// callbacks are assigned.
        /// </summary>
        public DelegateCommand()
        {
        }

        public DelegateCommand(ExecuteCallback executeCallback) : this(executeCallback, null) { }

        public DelegateCommand(ExecuteCallback executeCallback, CanExecuteCallback canExecuteCallback)
        {
            this._executeCallback = executeCallback;
            this._canExecuteCallback = canExecuteCallback;
        }

        public DelegateCommand(ExecuteCallback executeCallback, CanExecuteCallback canExecuteCallback, InputGesture gesture) :
            this(executeCallback, canExecuteCallback)
        {
            // A new collection is created here and the gesture is stored in it.
            if (gesture != null)
            {
                this.InputGestures.Add(gesture);
            }

        }

        /// <summary>
        /// The name can be set only here, because _name is readonly and Name has no setter.
        /// </summary>
        public DelegateCommand(string name)
        {
            _name = name;
        }

        public DelegateCommand(string name, ExecuteCallback executeCallback, CanExecuteCallback canExecuteCallback) : 
            this(name)
        {
            this._executeCallback = executeCallback;
            this._canExecuteCallback = canExecuteCallback;
        }

        public DelegateCommand(string name, ExecuteCallback executeCallback, CanExecuteCallback canExecuteCallback, InputGesture gesture) :
            this(name, executeCallback, canExecuteCallback)
        {
            if (gesture != null)
            {
                this.InputGestures.Add(gesture);
            }
        }

        #endregion

        #region public members

        public CanExecuteCallback CanExecuteCallback
        {
            get { return _canExecuteCallback; }
            set
            {
                // Reassigning the same delegate raises nothing. A different one raises
                // CanExecuteChanged, so the new rule applies at once.
                if (this._canExecuteCallback != value)
                {
                    this._canExecuteCallback = value;
                    this.NotifyPropertyChanged("CanExecuteCallback");
                    this.RaiseCanExecuteChanged();
                }
            }
        }

        public ExecuteCallback ExecuteCallback
        {
            get { return _executeCallback; }
            set
            {
                // No CanExecuteChanged is raised here, because availability does not depend on the
                // execute callback.
                if (this._executeCallback != value)
                {
                    this._executeCallback = value;
                    this.NotifyPropertyChanged("ExecuteCallback");
                }
            }
        }

        public InputGestureCollection InputGestures
        {
            // Created on first read, so a command without gestures allocates no collection;
            // constructors reach it only when a gesture is given.
            get { return this._inputGestures ?? (this._inputGestures = new InputGestureCollection()); }
        }

        public string Name
        {
            get { return _name; }
        }

        public object Tag
        {
            get { return _tag; }
            set
            {
                if (_tag != value)
                {
                    _tag = value;
                    this.NotifyPropertyChanged("Tag");
                }
            }
        }

        #endregion

        #region ICommand implementation

        public event EventHandler CanExecuteChanged
        {
            add { this._canExecuteChangedHandler += value; }
            remove { this._canExecuteChangedHandler -= value; }
        }

        /// <summary>
        /// Call this whenever the state that CanExecuteCallback reads changes. Apart from this
        /// method, only assigning a new CanExecuteCallback raises the event.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            if (_canExecuteChangedHandler != null)
            {
                _canExecuteChangedHandler(this, new EventArgs());
            }
        }

        #endregion

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region public methods

        public virtual bool CanExecute(object parameter)
        {
            // The callback is read into a local once, so the null check and the call use the same
            // delegate. A missing callback means the command is always executable.
            var d = this._canExecuteCallback;

            return d == null ? true : d(this, parameter);
        }

        public virtual void Execute(object parameter)
        {
            var d = this._executeCallback;
            if (d != null)
            {
                d(this, parameter);
            }
        }

        /// <summary>
        /// Each call adds new bindings without checking existing ones, so binding the same element
        /// twice duplicates them. Gestures other than KeyGesture or MouseGesture are skipped.
        /// </summary>
        public void BindGestures(UIElement element)
        {
            if (element == null)
                return;

            foreach (InputGesture gesture in this.InputGestures)
            {
                InputBinding inputBinding = null;

                if (gesture is KeyGesture)
                {
                    inputBinding = new KeyBinding(this, (KeyGesture)gesture);
                }
                else if (gesture is MouseGesture)
                {
                    inputBinding = new MouseBinding(this, (MouseGesture)gesture);
                }

                if (inputBinding != null)
                {
                    element.InputBindings.Add(inputBinding);
                }


            }
        }

        public override string ToString()
        {
            // A command built without a name shows as an empty string.
            return this.Name ?? string.Empty;
        }

        #endregion
    }
}
