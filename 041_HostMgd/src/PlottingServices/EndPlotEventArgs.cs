using System;
using HostMgd.Internal.API;

namespace HostMgd.PlottingServices
{
    public class EndPlotEventArgs : EventArgs
    {
        private PlotCancelStatus m_status;

        public EndPlotEventArgs(PlotCancelStatus status)
        {
            m_status = status;
        }

        public PlotCancelStatus PlotCancelStatus
        {
            get
            {
                return m_status;
            }
        }
        /// <summary>
        /// Always Continue after logging; the real value is in PlotCancelStatus.
        /// </summary>
        public PlotCancelStatus Status
        {
            get
            {
                Logger.Report(DataType.TYPE, System.Reflection.MethodInfo.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                {
                    return PlotCancelStatus.Continue;
                }
            }
        }
    }
}
