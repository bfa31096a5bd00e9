/*
 * UpdatePlotJobStatus ignores both arguments. PlotLogger builds a new instance on each read, so
 * two reads never return the same object.
 */
using Teigha.Runtime;

namespace HostMgd.PlottingServices
{
    [Wrapper("AcPlHostAppServices")]
    public sealed class HostAppServices
    {
        public static void UpdatePlotJobStatus(AppPlotStatus status, string message)
        {
        }

        public static PlotLogger PlotLogger
        {
            get
            {
                return new PlotLogger();
            }
        }
    }
}
