/*
 * Declares CMc3dSmPlate as an opaque 120-byte native C++ class layout.
 */
using System.Runtime.InteropServices;

namespace Pelvira.Mc3D
{
    [StructLayout(LayoutKind.Sequential, Size = 120)]
    [global::System.Runtime.CompilerServices.UnsafeValueType]
    [global::System.Runtime.CompilerServices.NativeCppClass]
    internal struct CMc3dSmPlate
    {
        #pragma warning disable 169
        /// <summary>
        /// The long aligns the block to 8 bytes.
        /// </summary>
        private long alignment;
    }
}
