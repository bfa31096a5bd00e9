/*
 * Public opaque 120-byte native Gantt base block, exposed only as a private long.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Pelvira.GanttChart
{
    [StructLayout(LayoutKind.Sequential, Size = 120)]
    [NativeCppClass]
    [CLSCompliant(false)]
    public struct McGanttBase
    {
        private long nativeData;
    }
}
