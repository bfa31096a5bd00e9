/*
 * Holds the accelerator wrappers gathered by one import; the list starts empty and is filled by
 * the caller through Accelerators.
 */
using System.Collections.Generic;

namespace VelveNix.ViewModels.Import
{
    internal class ImportScheme
    {
        private readonly List<AcceleratorWrapper> _accelerators;


        public ImportScheme()
        {
            _accelerators = new List<AcceleratorWrapper>();
        }


        public List<AcceleratorWrapper> Accelerators => _accelerators;
    }
}
