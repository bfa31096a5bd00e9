/*
 * Declares CMc3dSmOverSegCommon as an opaque 120-byte block matching a native C++ class.
 */
using System.Runtime.InteropServices;
using Pelvira.Geometry;

namespace Pelvira.Mc3D
{
    [StructLayout(LayoutKind.Sequential, Size = 120)]
    [global::System.Runtime.CompilerServices.UnsafeValueType]
    [global::System.Runtime.CompilerServices.NativeCppClass]
    internal struct CMc3dSmOverSegCommon
    {
        #pragma warning disable 169
        /// <summary>
        /// The long gives 8-byte alignment.
        /// </summary>
        private long alignment;
    }
}
