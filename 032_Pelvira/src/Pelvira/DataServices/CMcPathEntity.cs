/*
 * Opaque 144-byte native path-entity block, exposed to managed code only as a private long.
 */
using Pelvira.DatabaseServices;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Pelvira.DataServices
{
    [StructLayout(LayoutKind.Sequential, Size = 144)]
    [UnsafeValueType]
    [NativeCppClass]
    internal struct CMcPathEntity
    {
        private long nativeData;
    }
}
