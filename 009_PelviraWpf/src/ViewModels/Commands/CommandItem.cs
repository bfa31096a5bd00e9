/*
 * View-model command item that also serves as a WPF ICommand. It carries a name, an optional
 * description, normal and grayed-out images, and check and enable flags, and each of these raises
 * a property change only when its value actually changes. Execute calls ExecuteEvent if it is set.
 * CanExecute prefers CanExecuteEvent and falls back to IsEnabled. Changing IsEnabled or calling
 * RaiseCanExecuteChanged fires the privately stored CanExecuteChanged handlers, and
 * RaiseCanExecuteChanged also walks Children so nested items refresh. The base class has no
 * children; derived items override Children to form a tree.
 */
using Pelvira.Wpf.Media;
using Pelvira.Wpf.ViewModels.Commands;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media;

namespace Pelvira.Wpf.ViewModels.Commands
{
    public class CommandItem: ViewModelBase, ICommandItem, ICommand
    {
        #region Constructors
        public CommandItem(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Both images come from McImageService with the same index, so the enabled and disabled
        /// pictures belong to one icon.
        /// </summary>
        public  CommandItem(string name, int imgIndex)
        {
            Name = name;
            Image = McImageService.GetCommonImage(imgIndex);
            DisabledImage = McImageService.GetCommonGrayedOutImage(imgIndex);
        }

        public CommandItem(string name, ExecuteDelegate execute)
        {
            Name = name;
            ExecuteEvent = execute;
        }

        public CommandItem(string name, ExecuteDelegate execute, int imgIndex)
        {
            Name = name;
            Image = McImageService.GetCommonImage(imgIndex);
            DisabledImage = McImageService.GetCommonGrayedOutImage(imgIndex);
            ExecuteEvent = execute;
        }

        public CommandItem(string name, ExecuteDelegate execute, CanExecuteDelegate canExecute, int imgIndex)
        {
            Name = name;
            Image = McImageService.GetCommonImage(imgIndex);
            DisabledImage = McImageService.GetCommonGrayedOutImage(imgIndex);
            ExecuteEvent = execute;
            CanExecuteEvent = canExecute;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Имя команды
        /// </summary>
        public virtual string Name
        {
            get { return m_strName; }
            set
            {
                if (value != m_strName)
                {
                    m_strName = value;
                    this.NotifyPropertyChanged(() => Name);
                }
            }
        }

        public virtual string Description
        {
            // A null or empty description falls back to Name, so text bound here is never blank
            // while Name is set. Setting Description to empty restores that fallback.
            get 
            {
                if (string.IsNullOrEmpty(m_strDescription))
                {
                    return Name;
                }
                return m_strDescription; 
            }
            set
            {
                if (value != m_strDescription)
                {
                    m_strDescription = value;
                    this.NotifyPropertyChanged(() => Description);
                }

            }
        }

        public ImageSource Image
        {
            get { return m_Image; }
            set
            {
                if (value != m_Image)
                {
                    m_Image = value;
                    this.NotifyPropertyChanged(() => Image);
                }
            }
        }

        public ImageSource DisabledImage
        {
            get { return m_DisabledImage; }
            set
            {
                if (value != m_DisabledImage)
                {
                    m_DisabledImage = value;
                    this.NotifyPropertyChanged(() => DisabledImage);
                }
            }
        }

        public virtual bool IsCheckable
        {
            get { return m_IsCheckable; }
            set
            {
                if (value != m_IsCheckable)
                {
                    m_IsCheckable = value;
                    this.NotifyPropertyChanged(() => IsCheckable);  // базовая реализация не делает проверку на IsCheckable
                }
            }
        }

        public virtual bool IsChecked
        {
            get { return m_IsChecked; }
            set
            {
                if (value != m_IsChecked)
                {
                    m_IsChecked = value;
                    this.NotifyPropertyChanged(() => IsChecked);
                }
            }
        }

        public virtual bool IsEnabled
        {
            get { return m_IsEnabled; }
            set
            {
                if (value != m_IsEnabled)
                {
                    m_IsEnabled = value;
                    this.NotifyPropertyChanged(() => IsEnabled);
                    // Raising CanExecuteChanged makes bound controls re-query CanExecute. When
                    // CanExecuteEvent is set, that query ignores IsEnabled, so toggling this flag
                    // then only triggers the re-query.
                    if(_canExecuteChangedDelegate != null)
                    {
                        _canExecuteChangedDelegate(this, statcEventArgs);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new empty list on each read. Derived items override it to expose sub-items,
        /// which RaiseCanExecuteChanged walks.
        /// </summary>
        public virtual IEnumerable<ICommandItem> Children
        {
            get { return new List<ICommandItem>(); }
        }
        #endregion
        #region ICommand
        /// <summary>
        /// Handlers are kept in a private field rather than on CommandManager.RequerySuggested, so
        /// they fire only when IsEnabled changes or RaiseCanExecuteChanged is called.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { _canExecuteChangedDelegate += value; }
            remove { _canExecuteChangedDelegate -= value; }
        }

        #region Delegates
        public delegate bool CanExecuteDelegate(object parameter);
        public delegate void ExecuteDelegate(object parameter);
        #endregion

        /// <summary>
        /// These are public fields, not properties, so assigning them raises no notification. Call
        /// RaiseCanExecuteChanged after replacing CanExecuteEvent.
        /// </summary>
        public CanExecuteDelegate CanExecuteEvent;
        public ExecuteDelegate ExecuteEvent;
        #region Methods
        /// <summary>
        /// With CanExecuteEvent set, its answer wins even when IsEnabled is false. For example,
        /// IsEnabled false and a delegate returning true gives true.
        /// </summary>
        public virtual bool CanExecute(object parameter)
        {
            if (CanExecuteEvent != null)
            {
                return CanExecuteEvent(parameter);
            }
            return IsEnabled;
        }

        /// <summary>
        /// With no ExecuteEvent set, the call does nothing.
        /// </summary>
        public virtual void Execute(object parameter)
        {
            if (ExecuteEvent != null)
            {
                ExecuteEvent(parameter);
            }
        }
        #endregion

        #endregion
        #region private methods
        /// <summary>
        /// The handler is copied to a local before the null check, so an unsubscribe between the
        /// check and the call cannot null it. Children that are not CommandItem are skipped, and
        /// the recursion reaches CommandItem descendants at every depth.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            EventHandler canExecuteDelegate = this._canExecuteChangedDelegate;
            if (canExecuteDelegate != null)
            {
               canExecuteDelegate(this, EventArgs.Empty);
            }
            if (Children != null)
            {
                foreach (var child in Children)
                {
                    var childCommandItem = child as CommandItem;
                    if (childCommandItem != null)
                    {
                        childCommandItem.RaiseCanExecuteChanged();   
                    }
                }
            }
        }
        #endregion
        #region Fields
        private string m_strName = string.Empty;
        private string m_strDescription;
        private ImageSource m_Image;
        private ImageSource m_DisabledImage;
        private bool m_IsEnabled = true;
        private bool m_IsCheckable;
        private bool m_IsChecked;
        private EventHandler _canExecuteChangedDelegate;
        /// <summary>
        /// A single shared EventArgs instance, reused by the IsEnabled setter for every
        /// notification.
        /// </summary>
        private static EventArgs statcEventArgs = new EventArgs();
        #endregion
        #region Object Overrides
        /// <summary>
        /// Returns Name, so the item shows its name wherever it is converted to text.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
        #endregion
    }
}
