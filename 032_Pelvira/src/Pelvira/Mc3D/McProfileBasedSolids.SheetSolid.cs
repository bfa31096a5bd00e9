/*
 * Declares CMc3dSmFlanging, an opaque 192-byte native C++ class layout.
 */
using System.Runtime.InteropServices;
using Pelvira.Geometry;

namespace Pelvira.Mc3D
{
    [StructLayout(LayoutKind.Sequential, Size = 192)]
    [global::System.Runtime.CompilerServices.NativeCppClass]
    [global::System.Runtime.CompilerServices.UnsafeValueType]
    internal struct CMc3dSmFlanging
    {
        #pragma warning disable 169
        /// <summary>
        /// One long fills 8 of the 192 bytes.
        /// </summary>
        private long alignment;
    }
}
