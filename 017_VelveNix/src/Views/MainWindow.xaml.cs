/*
 * Code-behind for the main editor window. Each constructor creates a MainViewModel, optionally
 * opened on a tab and item, and closes the window when the view model raises RequestClose. Closing
 * goes through OnClosing, which can veto the close through the view model's save prompt and
 * otherwise clears messenger registrations. After loading, the window announces itself on the
 * default messenger.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Messaging;
using HostMgd.Native;
using VelveNix.ViewModels;
using VelveNix.ViewModels.General;

namespace VelveNix.Views
{
    public partial class MainWindow : WindowBase
    {
        /// <summary>
        /// Notification text sent with this window as sender once loading finishes; recipients
        /// compare against it to detect that the main window is ready.
        /// </summary>
        public const string MainWindowLoadedMessage = "MainWindowLoaded";
        private bool _cancellingTabSelectionChange;

        public MainWindow()
        {
            InitializeComponent();

            var vm = new MainViewModel();
            // Close() raises OnClosing, so a close requested by the view model still goes through
            // the save check.
            vm.RequestClose += (sender, args) => Close();
            DataContext = vm;
        }
        public MainWindow(int tabIndex, string itemName)
        {
            InitializeComponent();

            // INTERFACE_QUICK_LAUNCH passes the tab number and the trimmed uid here, or an empty
            // uid for tabs 5 to 8.
            var vm = new MainViewModel(tabIndex, itemName);
            vm.RequestClose += (sender, args) => Close();
            DataContext = vm;
        }

        /// <summary>
        /// Asks the view model to save unless it has already agreed to close; a false answer
        /// cancels the close. The view model is unsubscribed and messenger registrations are
        /// cleared only when the close is not cancelled.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            var vm = DataContext as MainViewModel;
            if (vm != null)
            {
                if (!vm.ShouldClose)
                {
                    var r = vm.AskForSave();
                    if (!r)
                    {
                        e.Cancel = true;
                        base.OnClosing(e);
                        return;
                    }
                }
                vm.Unsubscribe();
            }

            // Only the concrete Messenger type offers RequestCleanup and ResetAll; if Default is
            // another IMessenger, it is left untouched.
            if (Messenger.Default is Messenger m)
            {
                m.Unregister(this);
                m.RequestCleanup();
                m.ResetAll();
            }

            base.OnClosing(e);
        }

        private void HelpButton_OnClick(object sender, RoutedEventArgs e)
        {
            Utils.Ev_TopicHelp("IDH_INTERFACE");
        }

        private void MainWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            // ContextIdle priority delays the notification until the dispatcher has handled
            // higher-priority work, such as layout and rendering queued during loading.
            Dispatcher.BeginInvoke(
                new Action(() => Messenger.Default.Send(new NotificationMessage(this, MainWindowLoadedMessage))),
                DispatcherPriority.ContextIdle);
        }

        private void TabControl_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private bool? IsValid(TabItem tab)
        {
            if (tab == null) return null;
            var tb = tab.DataContext;
            if (!(tb is TabViewModel tvm)) return null;
            var svm = tvm.SelectedObject;
            if (!(svm is IDataErrorInfoExtended idei)) return null;
            return idei.IsValid;
        }
    }
}
