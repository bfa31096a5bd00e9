/*
 * A tab view model that carries the status bar and tool collection view models as settable
 * properties.
 */
using VelveNix.ViewModels.General;
using VelveNix.ViewModels.Tools;

namespace VelveNix.ViewModels.Statusbar
{
    class StatusbarTabViewModel : TabViewModel
    {
        public StatusbarViewModel StatusbarVm { get; set; }
        public ToolCollectionViewModel ToolCollectionVm { get; set; }
    }
}
