/*
 * Declares CMc3dSmFeature, an opaque 96-byte value type matching a native C++ class.
 */
using System.Runtime.InteropServices;
using Pelvira.Geometry;

namespace Pelvira.Mc3D
{
    [StructLayout(LayoutKind.Sequential, Size = 96)]
    [global::System.Runtime.CompilerServices.NativeCppClass]
    [global::System.Runtime.CompilerServices.UnsafeValueType]
    internal struct CMc3dSmFeature
    {
        #pragma warning disable 169
        /// <summary>
        /// Covers the first 8 of the 96 bytes.
        /// </summary>
        private long alignment;
    }
}
