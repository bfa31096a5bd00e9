/*
 * Tab view model that gives its view the object action tree and the tool collection as two
 * settable properties.
 */
using VelveNix.ViewModels.General;
using VelveNix.ViewModels.Menus;
using VelveNix.ViewModels.Tools;
using VelveNix.ViewModels.ObjectActions;

namespace VelveNix.ViewModels.ObjectActions
{
    internal class ObjectActionTabViewModel : TabViewModel
    {
        public ObjectActionCollectionViewModel ObjectActionCollectionVm { get; set; }
        public ToolCollectionViewModel ToolCollectionVm { get; set; }
    }
}
