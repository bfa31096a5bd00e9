/*
 * Shows modal WPF windows owned by a native window handle and wraps MessageBox. While a dialog is
 * open it is remembered, so PostMessage can forward messages to it when it implements
 * IManagedDialog.
 */
using System.Windows;
using System.Windows.Interop;

using Pelvira.AplicationServices;
using Pelvira.Wpf.ViewModels;

namespace Pelvira.Architecture.ViewModels
{
    public class DialogManager : IDialogManager
    {
        private DialogManager() { }

        private static DialogManager _Instance;
        /// <summary>
        /// Created on first access, with no locking.
        /// </summary>
        public static DialogManager Instance => _Instance ?? (_Instance = new DialogManager());

        private IManagedDialog _managedDialog = null;

        public bool ShowDialog<T>(System.IntPtr ownerHwnd, ViewModelBase dialogViewModel) where T : Window, new()
        {
            var dialog = new T { DataContext = dialogViewModel };
            var owner = ownerHwnd;
            new WindowInteropHelper(dialog).Owner = owner;
            // Only one dialog is tracked. The finally block clears it whether ShowDialog returns
            // or throws, so PostMessage afterwards does nothing.
            _managedDialog = dialog as IManagedDialog;
            var result = false;
            try
            {
                result = dialog.ShowDialog() == true;
            }
            catch (System.Exception ex)
            {
                McContext.DebugOutputMessage(ex);
                dialog.Close();
                return false;
            }
            finally
            {
                _managedDialog = null;
            }
            return result;
        }

        public MessageBoxResult ShowMessageBox(string message, string caption, MessageBoxButton buttons)
        {
            return MessageBox.Show(message, caption, buttons);
        }

        public void PostMessage(DialogManagerMessage message)
        {
            _managedDialog?.ReceiveEvent(message);
        }
    }

    public class DialogManagerMessage
    {
        public DialogManagerMessage() { }
    }
}
