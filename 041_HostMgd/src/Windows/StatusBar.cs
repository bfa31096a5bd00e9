using System.Reflection;

using HostMgd.Internal.API;

namespace HostMgd.Windows
{
    /// <summary>
    /// Provides properties and methods for controlling the status bar area of AutoCAD's interface.
    /// </summary>
    public sealed class StatusBar
    {
        /// <summary>
        /// Internal, so code outside this assembly cannot create a status bar.
        /// </summary>
        internal StatusBar()
        {
        }
        /// <summary>
        /// Closes any open bubble windows created by <see cref="TrayItem.ToolTipText" />.
        /// </summary>
        public void CloseBubbleWindows()
        {
            Logger.ReportNIE(MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Gets the requested default pane from the statusbar.
        /// </summary>
        /// <param name="pane">The pane to retrieve.</param>
        /// <returns>The requested pane.</returns>
        /// <remarks>This method only works for the <see cref="DefaultPane.ModelModeDefaultPane" /> and <see cref="DefaultPane.PaperModeDefaultPane" />.</remarks>
        public Pane? GetDefaultPane(DefaultPane pane)
        {
            // Null for every DefaultPane value, including the two the remarks name; the nullable
            // return means callers must check it.
            Logger.ReportNIE(MethodBase.GetCurrentMethod().Name);
            return null;
        }

        /// <summary>
        /// Gets the panes contained in the status bar.
        /// </summary>
        /// <value>The panes contained in the status bar.</value>
        public PaneCollection Panes
        {
            get
            {
                Logger.ReportNIE(MethodBase.GetCurrentMethod().Name);
#pragma warning disable CS8603 // Possible null reference return.
                // Null despite the non-nullable type, so a chained access such as Panes.Count
                // throws NullReferenceException.
                return null;
#pragma warning restore CS8603 // Possible null reference return.
            }
        }

        /// <summary>
        /// Removes the requested default pane from the statusbar.
        /// </summary>
        /// <param name="pane">The default pane to remove.</param>
        /// <remarks>This method only works for the <see cref="DefaultPane.ModelModeDefaultPane" /> and <see cref="DefaultPane.PaperModeDefaultPane" />.</remarks>
        public void RemoveDefaultPane(DefaultPane pane)
        {
            Logger.ReportNIE(MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Gets the tray items contained in the status bar.
        /// </summary>
        /// <value>The tray items contained in the status bar.</value>
        public TrayItemCollection TrayItems
        {
            get
            {
                Logger.ReportNIE(MethodBase.GetCurrentMethod().Name);
#pragma warning disable CS8603 // Possible null reference return.
                // Null as well, so TrayItems.Add(...) throws NullReferenceException before the
                // collection's own logging runs.
                return null;
#pragma warning restore CS8603 // Possible null reference return.
            }
        }

        /// <summary>
        /// Redraws all statusbar items if StatusBarItem.Update() has been called on any item.
        /// </summary>
        public void Update()
        {
            // Nothing is redrawn, whether or not any item's Update was called.
            Logger.ReportNIE(MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Gets the window associated with this StatusBar.
        /// </summary>
        /// <value>The window associated with this StatusBar.</value>
        public Window Window
        {
            get
            {
                Logger.ReportNIE(MethodBase.GetCurrentMethod().Name);
#pragma warning disable CS8603 // Possible null reference return.
                // Null despite the non-nullable type; any member access on the result throws
                // NullReferenceException.
                return null;
#pragma warning restore CS8603 // Possible null reference return.
            }
        }
    }
}
