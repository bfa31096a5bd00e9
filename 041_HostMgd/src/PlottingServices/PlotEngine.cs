/*
 * Plotting engine that accepts the begin and end calls for a plot, a document, a page and graphics
 * generation. Only BeginPlot and EndPlot act: BeginPlot keeps the progress object, and EndPlot
 * hides it by setting IsVisible to false. All other calls ignore their arguments, and no call
 * order is enforced. IsBackgroundPackaging always reads false.
 */
using System.Runtime.InteropServices;
using Teigha.Runtime;
using HostMgd.Internal.API;

namespace HostMgd.PlottingServices
{
    [Wrapper("AcPlPlotEngine")]
    public sealed class PlotEngine : DisposableWrapper
    {
        private PlotProgress m_plotProgress;

        public void BeginDocument(PlotInfo plotInfo, string documentName, object parameters, int copies, [MarshalAs(UnmanagedType.U1)] bool plotToFile, string fileName)
        {
        }

        public void BeginGenerateGraphics(object parameters)
        {
        }

        public void BeginPage(PlotPageInfo pageInfo, PlotInfo plotInfo, [MarshalAs(UnmanagedType.U1)] bool lastPage, object parameters)
        {
        }

        public void BeginPlot(PlotProgress plotProgress, object parameters)
        {
            // The stored progress is what EndPlot later hides; a second BeginPlot replaces it, and
            // a null progress makes EndPlot do nothing.
            m_plotProgress = plotProgress;
        }

        public void Destroy()
        {
        }

        public void EndDocument(object parameters)
        {
        }

        public void EndGenerateGraphics(object parameters)
        {
        }

        public void EndPage(object parameters)
        {
        }

        public void EndPlot(object parameters)
        {
            // The check covers an EndPlot with no earlier BeginPlot, as well as a BeginPlot that
            // passed null.
            if (m_plotProgress != null)
                m_plotProgress.IsVisible = false;
        }

        public bool IsBackgroundPackaging
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return false;
            }
            // The value is discarded, so the getter keeps returning false.
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                // not supported
            }
        }

        /// <summary>
        /// The engine holds no unmanaged object of its own, so nothing is deleted here.
        /// </summary>
        protected sealed override void DeleteUnmanagedObject()
        {
        }
    }
}
