/*
 * Tab view model that pairs the context menu tree with the tool list; the caller sets both.
 */
using VelveNix.ViewModels.General;
using VelveNix.ViewModels.Tools;

namespace VelveNix.ViewModels.Menus
{
    internal class PopupMenuTabViewModel : TabViewModel
    {
        public PopupMenuCollectionViewModel MenuCollectionVm { get; set; }

        public ToolCollectionViewModel ToolCollectionVm { get; set; }
    }
}
