/*
 * Declares NativeRib, an opaque 120-byte native C++ class layout.
 */
namespace Pelvira.Mc3D
{
    using System.Runtime.InteropServices;
    using Pelvira.Geometry;
    
    [StructLayout(LayoutKind.Sequential, Size = 120)]
    [global::System.Runtime.CompilerServices.UnsafeValueType]
    [global::System.Runtime.CompilerServices.NativeCppClass]
    internal struct NativeRib
    {
        #pragma warning disable 169
        /// <summary>
        /// The field takes 8 bytes, and the other 112 bytes carry none.
        /// </summary>
        private long alignment;
    }
}
