/*
 * Names window state events and declares the handler signature for mouse-down events on the status
 * bar.
 */
using HostMgd.ApplicationServices;
using System.Windows;
using System.Windows.Interop;
namespace HostMgd.Windows
{
    public enum StateEventIndex
    {
        Hide,
        Show,
        /// <summary>
        /// Hide and Show are 0 and 1; this value skips 2 and 3.
        /// </summary>
        ThemeChange = 4,
    }
    public delegate void StatusBarMouseDownEventHandler(object sender, StatusBarMouseDownEventArgs e);
}
