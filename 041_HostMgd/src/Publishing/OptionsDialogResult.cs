/*
 * Bundles what an options dialog produced: the DSD data, the plot configuration and the
 * DialogResult status, all set once through the internal constructor. Each getter reports the
 * access through Logger.Report at error level, then returns the stored value unchanged. There are
 * no setters, so the values stay as constructed.
 */
namespace HostMgd.Publishing
{
    using HostMgd.Internal.API;
    using System.Reflection;
    using System.Windows.Forms;

    public class OptionsDialogResult
    {
        private HostMgd.PlottingServices.DsdData m_dsdData;
        private HostMgd.PlottingServices.PlotConfig m_plotConfig;
        private DialogResult m_status;

        /// <summary>
        /// Internal, so only this assembly creates results; null arguments are stored as given and
        /// read back as null.
        /// </summary>
        internal OptionsDialogResult(HostMgd.PlottingServices.DsdData dsdData, HostMgd.PlottingServices.PlotConfig plotConfig, DialogResult status)
        {
            this.m_dsdData = dsdData;
            this.m_plotConfig = plotConfig;
            this.m_status = status;
        }

        public HostMgd.PlottingServices.DsdData DsdData
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return this.m_dsdData;
            }
        }

        public HostMgd.PlottingServices.PlotConfig PlotConfig
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return this.m_plotConfig;
            }
        }

        public DialogResult Status
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return this.m_status;
            }
        }
    }
}
