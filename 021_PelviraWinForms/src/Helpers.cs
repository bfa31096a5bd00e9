/*
 * Shows and hides a dialog's owning form together with main-window locking. GetForm resolves any
 * control to its form. ShowForm then calls McNativeGate.LockMainWindow with true, and HideForm
 * calls it with false. After hiding, the mouse capture is moved to the main window and released.
 * ShowForm can also re-enable the main window after locking it.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Pelvira.WinForms
{
    public static class Helpers
    {
        [DllImport("user32.dll")]
        public static extern bool EnableWindow(IntPtr hwnd, bool bEnable);

        #region Native Interaction

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern IntPtr SetCapture(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern IntPtr ReleaseCapture();

        #endregion

        #region Private Methods

        /// <summary>
        /// A Form is checked first because a Form is also a ContainerControl, and its ParentForm
        /// would be the form hosting it rather than itself. Other controls use FindForm, and a null
        /// control yields null.
        /// </summary>
        private static Form GetForm(Control control)
        {
            if (control is Form)
            {
                return (Form)control;
            }

            if (control is ContainerControl)
            {
                return ((ContainerControl)control).ParentForm;
            }

            return control?.FindForm();
        }

        #endregion

        public static void HideForm(Control control)
        {
            Form form = GetForm(control);
            if (form is null)
            {
                return;
            }

            Pelvira.ApplicationServices.McNativeGate.LockMainWindow(form.Handle, false);
            // сброс mouse capture при скрытие диалога
            var parent = Pelvira.AplicationServices.McContext.MainWindow();
            if (parent is not null)
            {
                // Capturing the mouse on the main window and releasing it at once takes the
                // capture away from whichever window held it.
                SetCapture(parent.Handle);
                ReleaseCapture();
            }
        }

        public static void ShowForm(Control control)
        {
            ShowForm(control, false);
        }

        public static void ShowForm(Control control, bool keepMainWindowEnabled)
        {
            Form form = GetForm(control);
            if (form is null)
            {
                return;
            }

            Pelvira.ApplicationServices.McNativeGate.LockMainWindow(form.Handle, true);
            if (keepMainWindowEnabled)
            {
                var parent = Pelvira.AplicationServices.McContext.MainWindow();
                if (parent is not null)
                {
                    EnableWindow(parent.Handle, true);
                }
            }
        }
    }
}
