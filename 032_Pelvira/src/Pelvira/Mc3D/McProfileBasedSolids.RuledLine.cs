/*
 * Declares NativeJog, an opaque 144-byte native C++ class layout.
 */
using System.Runtime.InteropServices;
using Pelvira.Geometry;

namespace Pelvira.Mc3D
{
    [StructLayout(LayoutKind.Sequential, Size = 144)]
    [global::System.Runtime.CompilerServices.UnsafeValueType]
    [global::System.Runtime.CompilerServices.NativeCppClass]
    internal struct NativeJog
    {
        #pragma warning disable 169
        /// <summary>
        /// Provides alignment, while the Size sets the 144 bytes.
        /// </summary>
        private long alignment;
    }
}
