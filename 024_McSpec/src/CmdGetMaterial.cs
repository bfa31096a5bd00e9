/*
 * Command that opens the native material creation dialog, owned by the entry window's handle, and
 * writes the chosen material's name into the view model's Denomination.
 */
using McSpec.ViewModels;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Objects;
using Pelvira.Wpf.ViewModels.Commands;

namespace McSpec;

/// <summary>
/// Class for material data base commands
/// </summary>
public class CmdGetMaterial : CommandItem
{
    /// <summary>
    /// Default constructor
    /// </summary>
    public CmdGetMaterial() : base(Resources.Strings.MaterialDataBase, 220)
    {
    }

    /// <inheritdoc/>
    public override void Execute(object? parameter)
    {
        // Any parameter that is not the entry window view model is ignored.
        if (parameter is not CreateEntryWindow_ViewModel viewModel) return;

        McEntity? material = null;

        // A result other than S_OK returns without touching Denomination. On S_OK with no
        // material, or with one that is not parametric, Denomination is cleared to an empty
        // string.
        if (NativeMethods.McCreateMaterial(ref material, viewModel.WindowHandle) != hresult.S_OK) return;

        string newMaterial = string.Empty;

        if (material != null)
        {
            McParametricObject? materialPO = material.Cast<McParametricObject>();

            if (materialPO is not null)
            {
                newMaterial = materialPO.Name;
            }
        }
        viewModel.Denomination = newMaterial;
    }
}
