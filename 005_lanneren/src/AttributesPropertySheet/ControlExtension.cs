/*
 * Runs an action on the control's UI thread, either synchronously through Invoke from another
 * thread or directly otherwise.
 */
namespace lanneren.AttributesPropertySheet
{
    using System;
    using System.Windows.Forms;

    public static class ControlExtension
    {
        public static void InvokeIfRequired(this Control control, Action action)
        {
            if (control.InvokeRequired)
            {
                control.Invoke(action);
            }
            else
            {
                action();
            }
        }

    }
}
