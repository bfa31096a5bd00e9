/*
 * Groups the two view models the accelerator tab uses: the accelerator list and a tool list, both
 * assigned from outside after construction.
 */
using VelveNix.ViewModels.General;
using VelveNix.ViewModels.Tools;

namespace VelveNix.ViewModels.Accelerators;

internal class AcceleratorTabViewModel : TabViewModel
{
    #region Constructor and destructor

    public AcceleratorTabViewModel()
    { }

    #endregion

    #region Properties

    public AcceleratorCollectionViewModel AcceleratorCollectionVm { get; set; }

    public ToolCollectionViewModel ToolCollectionVm { get; set; }

    #endregion
}
