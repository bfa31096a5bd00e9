/*
 * Declares CMc3dSmEdge, an opaque 208-byte block laid out like a native C++ class.
 */
using System.Runtime.InteropServices;

using Pelvira.Geometry;

namespace Pelvira.Mc3D
{
    [StructLayout(LayoutKind.Sequential, Size = 208)]
    [global::System.Runtime.CompilerServices.UnsafeValueType]
    [global::System.Runtime.CompilerServices.NativeCppClass]
    internal struct CMc3dSmEdge
    {
        #pragma warning disable 169
        /// <summary>
        /// Sets 8-byte alignment only.
        /// </summary>
        private long alignment;
    }
}
