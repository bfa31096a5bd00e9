/*
 * Holds the accelerator wrappers produced by one import, in the order the import adds them.
 */
using System.Collections.Generic;

namespace VelveNix.ViewModels.Import;

internal class ImportScheme
{
    private readonly List<AcceleratorWrapper> _accelerators;

    #region Constructor
    public ImportScheme()
    {
        _accelerators = new List<AcceleratorWrapper>();
    }
    #endregion

    public List<AcceleratorWrapper> Accelerators => _accelerators;
}
