/*
 * Declares CMc3dSmFlatten, an opaque 120-byte value type shaped like a native C++ class.
 */
using System.Runtime.InteropServices;

namespace Pelvira.Mc3D
{
    [StructLayout(LayoutKind.Sequential, Size = 120)]
    [global::System.Runtime.CompilerServices.UnsafeValueType]
    [global::System.Runtime.CompilerServices.NativeCppClass]
    internal struct CMc3dSmFlatten
    {
        #pragma warning disable 169
        private long alignment;
    }
}
