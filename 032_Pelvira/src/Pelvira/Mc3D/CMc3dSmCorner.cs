/*
 * Defines an opaque 120-byte value type shaped like a native C++ class, with no public members.
 */
using System.Runtime.InteropServices;

namespace Pelvira.Mc3D
{
    [StructLayout(LayoutKind.Sequential, Size = 120)]
    [global::System.Runtime.CompilerServices.UnsafeValueType]
    [global::System.Runtime.CompilerServices.NativeCppClass]
    internal struct CMc3dSmCorner
    {
        private long alignment;
    }
}
