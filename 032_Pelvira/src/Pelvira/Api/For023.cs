// Pelvira API members that 023_SPDSTests (the SPDS test suite) calls and no file held.
using System;

namespace Pelvira.AplicationServices
{
    public static partial class McContext
    {
        /// <summary>Handle of the application's main window; the console host has none (zero).</summary>
        public static IntPtr MainWindowHandle => IntPtr.Zero;
    }
}
