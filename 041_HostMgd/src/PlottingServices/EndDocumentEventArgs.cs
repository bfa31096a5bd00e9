using System;
using HostMgd.Internal.API;

namespace HostMgd.PlottingServices
{
    public class EndDocumentEventArgs : EventArgs
    {
        public EndDocumentEventArgs(PlotCancelStatus status)
        {
            m_status = status;
        }

        private PlotCancelStatus m_status;

        /// <summary>
        /// Returns the status given to the constructor.
        /// </summary>
        public PlotCancelStatus PlotCancelStatus
        {
            get
            {
                return m_status;
            }
        }
        /// <summary>
        /// Ignores the stored status and always returns Continue after logging; use
        /// PlotCancelStatus for the real value.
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
