/*
 * Wraps a modal WPF window of type ViewT together with a view model of type ViewModelT, both built
 * by the constructor through overridable factory methods. ShowDialog gives the window an owner,
 * either a WPF Window or a native window handle. It then sets the view model as DataContext, shows
 * the window modally and keeps the result. On unload, the final result is copied and the window
 * reference dropped, so the next ShowDialog builds a fresh window while the same view model is
 * reused.
 */
using System;
using System.Windows;
using System.Windows.Interop;

namespace Pelvira.Wpf
{
    /// <summary>
    /// Представляет диалоговое окно.
    /// Помогает расположить диалоговое окно WPF перед главным окном AutoCAD или BricsCAD.
    /// </summary>
    public class McDialogHelper<ViewT, ViewModelT> where ViewT : Window, new()
                                                   where ViewModelT : new()
    {
        #region Свойства

        protected Window InternalOwner { set; get; }
        protected IntPtr InternalWin32Owner { set; get; }

        public virtual ViewT Dialog { protected set; get; }

        public virtual bool? DialogResult { protected set; get; }

        /// <summary>
        /// Dialog.Owner
        /// </summary>
        public virtual Window Owner
        {
            get => InternalOwner;
            // Owner and Win32Owner exclude each other: setting either one to a new value clears
            // the other, so ShowDialog applies only one kind of owner.
            set
            {
                if (InternalOwner != value)
                {
                    InternalOwner = value;
                    InternalWin32Owner = IntPtr.Zero;
                }
            }
        }

        public virtual ViewModelT ViewModel { set; get; }

        /// <summary>
        /// new WindowInteropHelper(Dialog).Owner = Win32Owner;
        /// </summary>
        public virtual IntPtr Win32Owner
        {
            get => InternalWin32Owner;
            set
            {
                if (InternalWin32Owner != value)
                {
                    InternalWin32Owner = value;
                    InternalOwner = null;
                }
            }
        }

        #endregion

        #region Конструкторы

        public McDialogHelper()
        {
            CreateDialog();
            CreateViewModel();
        }

        #endregion

        #region Методы

        protected virtual void CreateDialog()
        {
            Dialog = new ViewT();
        }

        protected virtual void CreateViewModel()
        {
            ViewModel = new ViewModelT();
        }

        public virtual void ShowDialog()
        {
            if (Dialog == null)
            {
                CreateDialog();
            }

            // A window that is already showing is not shown again. ShowDialog blocks until the
            // window closes, so DialogResult is stored only afterwards.
            if (Dialog != null && !Dialog.IsVisible)
            {
                Dialog.ShowActivated = true;
                if (Owner != null)
                {
                    Dialog.Owner = Owner;
                }
                else if (Win32Owner != IntPtr.Zero)
                {
                    // A native handle is attached through WindowInteropHelper, which lets a window
                    // owned by a non-WPF window stay above its owner.
                    var windowInteropHelper = new WindowInteropHelper(Dialog);
                    windowInteropHelper.Owner = Win32Owner;
                }
                Dialog.DataContext = ViewModel;

                Dialog.Loaded += OnDialog_Loaded;
                Dialog.Unloaded += OnDialog_Unloaded;

                DialogResult = Dialog.ShowDialog();
            }
        }

        /// <summary>
        /// Dialog.Close()
        /// </summary>
        public virtual void CloseDialog()
        {
            if (Dialog != null)
            {
                Dialog.Close();
            }
        }

        protected virtual void OnDialog_Loaded(object sender, RoutedEventArgs e)
        {
        }

        protected virtual void OnDialog_Unloaded(object sender, RoutedEventArgs e)
        {
            // Takes the window's result if it differs from the one stored. Clearing Dialog makes
            // the next ShowDialog create a new window instead of reusing a closed one.
            if (Dialog != null && DialogResult != Dialog.DialogResult)
            {
                DialogResult = Dialog.DialogResult;
            }
            Dialog = null;
        }

        #endregion
    }
}
