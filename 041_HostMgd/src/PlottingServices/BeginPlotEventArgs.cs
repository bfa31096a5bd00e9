/*
 * Event data for the start of a plot. It holds the progress object and plot type given to the
 * constructor, unchanged and unchecked. The private parameterless constructor leaves both at their
 * defaults.
 */
using System;

namespace HostMgd.PlottingServices
{
    public class BeginPlotEventArgs : EventArgs
    {
        private PlotProgress m_progress;
        private PlotType m_plotType;

        public BeginPlotEventArgs(PlotProgress progress, PlotType plotType)

        {
            m_progress = progress;
            m_plotType = plotType;
        }

        private BeginPlotEventArgs()
        {
        }

        public PlotProgress PlotProgress
        {
            get
            {
                return m_progress;
            }
        }
        public PlotType PlotType
        {
            get
            {
                return m_plotType;
            }
        }
    }
}
