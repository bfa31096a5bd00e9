/*
 * Lists why a tray bubble window closed and declares the handler that receives the reason through
 * its event arguments.
 */
using HostMgd.ApplicationServices;
using System.Windows;
using System.Windows.Interop;
using Teigha.Core;
namespace HostMgd.Windows
{
    public enum TrayItemBubbleWindowCloseReason
    {
        /// <summary>
        /// Members take implicit values 0 to 6 in order, so reordering them changes their numbers.
        /// </summary>
        FailedToCreate,
        NoIcons,
        NoNotifications,
        ClosedByUser,
        TimedOut,
        HyperlinkClicked,
        DocumentDeactivated,
    }
    public delegate void TrayItemBubbleWindowClosedEventHandler(object sender, TrayItemBubbleWindowClosedEventArgs e);
}
