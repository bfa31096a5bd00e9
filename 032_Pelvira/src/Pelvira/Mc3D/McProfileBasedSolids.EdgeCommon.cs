/*
 * Declares CMc3dSmCornerProcessing, a 128-byte opaque value type matching a native C++ class.
 */
using System.Runtime.InteropServices;

using Pelvira.Geometry;

namespace Pelvira.Mc3D
{
    /// <summary>
    /// Size, not the field, fixes the 128 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 128)]
    [global::System.Runtime.CompilerServices.UnsafeValueType]
    [global::System.Runtime.CompilerServices.NativeCppClass]
    internal struct CMc3dSmCornerProcessing
    {
        #pragma warning disable 169
        private long alignment;
    }
}
