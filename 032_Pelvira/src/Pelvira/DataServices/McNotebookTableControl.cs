/*
 * Public opaque 96-byte native block, marked not CLS-compliant, exposed only as a private long.
 */
using Pelvira.Geometry;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Pelvira.DataServices
{
    [StructLayout(LayoutKind.Sequential, Size = 96)]
    [NativeCppClass]
    [CLSCompliant(false)]
    public struct McNotebookTableControl
    {
        private long nativeData;
    }
}
