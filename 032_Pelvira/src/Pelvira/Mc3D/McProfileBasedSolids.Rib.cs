/*
 * Declares NativeRuledBase, an opaque 120-byte native C++ class layout.
 */
namespace Pelvira.Mc3D
{
    using System.Runtime.InteropServices;

    using Pelvira.Geometry;
    
    /// <summary>
    /// The explicit Size pads the struct past its one field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 120)]
    [global::System.Runtime.CompilerServices.UnsafeValueType]
    [global::System.Runtime.CompilerServices.NativeCppClass]
    internal struct NativeRuledBase
    {
        #pragma warning disable 169
        private long alignment;
    }
}
