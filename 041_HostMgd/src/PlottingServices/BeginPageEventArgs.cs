/*
 * Event data for the start of a plot page. It carries the page info, the plot info and the
 * last-page flag exactly as passed in.
 */
using System;
using System.Runtime.InteropServices;

namespace HostMgd.PlottingServices
{
    public class BeginPageEventArgs : EventArgs
    {
        private PlotPageInfo m_plotPageInfo;
        private PlotInfo m_plotInfo;
        private bool m_lastPage;

        /// <summary>
        /// The arguments are stored with no checks, so a null page or plot info reads back as null.
        /// </summary>
        public BeginPageEventArgs(PlotPageInfo plotPageInfo, PlotInfo plotInfo, [MarshalAs(UnmanagedType.U1)] bool lastPage)
        {
            m_plotPageInfo = plotPageInfo;
            m_plotInfo = plotInfo;
            m_lastPage = lastPage;
        }

        /// <summary>
        /// SetStart is empty, so this constructor leaves both references null and LastPage false.
        /// </summary>
        private BeginPageEventArgs()
        {
            SetStart();
        }

        private void SetStart()
        {

        }

        public bool LastPage
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_lastPage;
            }
        }

        public PlotInfo PlotInfo
        {
            get
            {
                return m_plotInfo;
            }
        }

        public PlotPageInfo PlotPageInfo
        {
            get
            {
                return m_plotPageInfo;
            }
        }
    }
}
