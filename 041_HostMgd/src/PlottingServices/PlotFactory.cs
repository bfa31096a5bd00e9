/*
 * Both factory methods return a new PlotEngine on each call, and CreatePreviewEngine ignores
 * previewFlags. ProcessPlotState always reads NotPlotting.
 */
using Teigha.Runtime;
using HostMgd.Internal.API;

namespace HostMgd.PlottingServices
{
    [Wrapper("AcPlPlotFactory")]
    public sealed class PlotFactory
    {
		public static PlotEngine CreatePreviewEngine(int previewFlags)
        {
            return new PlotEngine();
        }

        public static PlotEngine CreatePublishEngine()
        {
            return new PlotEngine();
        }

        public static ProcessPlotState ProcessPlotState
        {
            get
            {
                return ProcessPlotState.NotPlotting;
            }
        }
    }
}
