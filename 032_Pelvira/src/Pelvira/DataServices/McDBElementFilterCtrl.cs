/*
 * Opaque 224-byte block for a native element filter control; managed code declares only a private
 * long.
 */
using Pelvira.Geometry;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Pelvira.DataServices
{
    [StructLayout(LayoutKind.Sequential, Size = 224)]
    [NativeCppClass]
    internal struct McDBElementFilterCtrl
    {
        private long nativeData;
    }
}
