/*
 * Public opaque 64-byte native calendar block, exposed only as a private long.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Pelvira.GanttChart
{
    [StructLayout(LayoutKind.Sequential, Size = 64)]
    [CLSCompliant(false)]
    [NativeCppClass]
    public struct McGanttCalendar
    {
        private long nativeData;
    }
}
