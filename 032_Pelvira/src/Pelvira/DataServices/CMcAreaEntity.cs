/*
 * Opaque 144-byte native area-entity block; its only managed field is a private long.
 */
using Pelvira.DatabaseServices;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Pelvira.DataServices
{
    [StructLayout(LayoutKind.Sequential, Size = 144)]
    [UnsafeValueType]
    [NativeCppClass]
    internal struct CMcAreaEntity
    {
        private long nativeData;
    }
}
