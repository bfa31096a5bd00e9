/*
 * Tab view model that holds the toolbar collection and the tool collection view models side by
 * side.
 */
using VelveNix.ViewModels.General;
using VelveNix.ViewModels.Tools;

namespace VelveNix.ViewModels.Toolbars
{
    internal class ToolbarTabViewModel : TabViewModel
    {
        public ToolbarCollectionViewModel ToolbarCollectionVm { get; set; }
        public ToolCollectionViewModel ToolCollectionVm { get; set; }
    }
}
