/*
 * Declares NativeJointBend as an opaque 184-byte native C++ class layout.
 */
using System.Runtime.InteropServices;

using Pelvira.Geometry;

namespace Pelvira.Mc3D
{
    [StructLayout(LayoutKind.Sequential, Size = 184)]
    [global::System.Runtime.CompilerServices.UnsafeValueType]
    [global::System.Runtime.CompilerServices.NativeCppClass]
    internal struct NativeJointBend
    {
        #pragma warning disable 169
        /// <summary>
        /// Only 8 of the 184 bytes have a field.
        /// </summary>
        private long alignment;
    }
}
