/*
 * Groups what the alias tab uses: the alias list and a tool list, both assigned from outside after
 * construction.
 */
using VelveNix.ViewModels.General;
using VelveNix.ViewModels.Tools;

namespace VelveNix.ViewModels.Aliases;

internal class AliasTabViewModel : TabViewModel
{
    #region Constructor and destructor

    public AliasTabViewModel()
    { }

    #endregion

    #region Properties

    public AliasCollectionViewModel AliasCollectionVm { get; set; }

    public ToolCollectionViewModel ToolCollectionVm { get; set; }

    #endregion
}
