/*
 * Declares CMc3dSmUnbend, an opaque 128-byte value type laid out like a native C++ class.
 */
using System.Runtime.InteropServices;

namespace Pelvira.Mc3D
{
    [StructLayout(LayoutKind.Sequential, Size = 128)]
    [global::System.Runtime.CompilerServices.NativeCppClass]
    [global::System.Runtime.CompilerServices.UnsafeValueType]
    internal struct CMc3dSmUnbend
    {
        #pragma warning disable 169
        private long alignment;
    }
}
