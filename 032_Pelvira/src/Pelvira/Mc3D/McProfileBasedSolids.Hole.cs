/*
 * Declares CMc3dSmJalousie, an opaque 120-byte value type with the layout of a native C++ class.
 */
namespace Pelvira.Mc3D
{
    using System.Runtime.InteropServices;
    using global::System.Collections.Generic;
    
    [StructLayout(LayoutKind.Sequential, Size = 120)]
    [global::System.Runtime.CompilerServices.UnsafeValueType]
    [global::System.Runtime.CompilerServices.NativeCppClass]
    internal struct CMc3dSmJalousie
    {
        #pragma warning disable 169
        /// <summary>
        /// Aligns to 8 bytes.
        /// </summary>
        private long alignment;
    }
}
