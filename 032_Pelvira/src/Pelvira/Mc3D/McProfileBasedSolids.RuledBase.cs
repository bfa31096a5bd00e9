/*
 * Declares NativeRuledSolid, an opaque 144-byte value type shaped like a native C++ class.
 */
using System.Runtime.InteropServices;

namespace Pelvira.Mc3D
{
    [StructLayout(LayoutKind.Sequential, Size = 144)]
    [global::System.Runtime.CompilerServices.UnsafeValueType]
    [global::System.Runtime.CompilerServices.NativeCppClass]
    internal struct NativeRuledSolid
    {
        #pragma warning disable 169
        private long alignment;
    }
}
