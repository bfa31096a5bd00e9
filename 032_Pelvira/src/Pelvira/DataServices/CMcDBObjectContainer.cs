/*
 * Opaque 144-byte block standing for a native object container; managed code declares only one
 * private long.
 */
using Pelvira.DatabaseServices;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Pelvira.DataServices
{
    [StructLayout(LayoutKind.Sequential, Size = 144)]
    [UnsafeValueType]
    [NativeCppClass]
    internal struct CMcDBObjectContainer
    {
        private long nativeData;
    }
}
