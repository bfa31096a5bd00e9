/*
 * Event data for the end of a plot. It holds the PlotCancelStatus passed to the constructor, and
 * both PlotCancelStatus and Status read that same single field.
 */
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
        /// Returns the status given to the constructor, as PlotCancelStatus does.
        /// </summary>
        public PlotCancelStatus Status
        {
            get
            {
                return m_status;
            }
        }
    }
}
