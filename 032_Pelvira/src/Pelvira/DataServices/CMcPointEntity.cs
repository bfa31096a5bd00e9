/*
 * Opaque 144-byte native point-entity block; the layout fixes its size, while managed code
 * declares only one private long.
 */
using Pelvira.DatabaseServices;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Pelvira.DataServices
{
    [StructLayout(LayoutKind.Sequential, Size = 144)]
    [UnsafeValueType]
    [NativeCppClass]
    internal struct CMcPointEntity
    {
        private long nativeData;
    }
}
