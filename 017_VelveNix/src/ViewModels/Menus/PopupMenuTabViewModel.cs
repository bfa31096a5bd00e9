/*
 * Groups the context-menu tree and the tool collection view models for one tab; both are assigned
 * after construction.
 */
using VelveNix.ViewModels.General;
using VelveNix.ViewModels.Tools;

namespace VelveNix.ViewModels.Menus;

internal class PopupMenuTabViewModel : TabViewModel
{
    public PopupMenuCollectionViewModel MenuCollectionVm { get; set; } = null!;

    public ToolCollectionViewModel ToolCollectionVm { get; set; } = null!;
}
