using System.Reflection;

using HostMgd.Internal.API;

namespace HostMgd.Windows
{
    /// <summary>
    /// Represents a pane in a statusbar.
    /// Do not create objects of this type directly. Use the static methods in the <see cref="StatusBar" /> class instead.
    /// </summary>
    public sealed class Pane : StatusBarItem
    {
        /// <summary>
        /// Returns the style of the pane.
        /// </summary>
        public PaneStyles Style { get { Logger.ReportNIE(MethodBase.GetCurrentMethod().Name); return PaneStyles.Normal; } set { Logger.ReportNIE(MethodBase.GetCurrentMethod().Name); } }
        /// <summary>
        /// Returns the width of the pane.
        /// </summary>
        public int MaximumWidth { get { Logger.ReportNIE(MethodBase.GetCurrentMethod().Name); return default; } set { Logger.ReportNIE(MethodBase.GetCurrentMethod().Name); } }
        /// <summary>
        /// Returns the width of the pane.
        /// </summary>
        public int MinimumWidth { get { Logger.ReportNIE(MethodBase.GetCurrentMethod().Name); return default; } set { Logger.ReportNIE(MethodBase.GetCurrentMethod().Name); } }
        /// <summary>
        /// Returns the text associated with the pane.
        /// </summary>
        public string Text { get { Logger.ReportNIE(MethodBase.GetCurrentMethod().Name); return default; } set { Logger.ReportNIE(MethodBase.GetCurrentMethod().Name); } }
    }
}
