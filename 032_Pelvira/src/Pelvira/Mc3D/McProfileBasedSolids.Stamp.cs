/*
 * Declares CMc3dSmStamp, an opaque 120-byte value type with a native C++ class layout.
 */
namespace Pelvira.Mc3D
{
    using System.Runtime.InteropServices;

    using Pelvira.Geometry;
    
    /// <summary>
    /// Size fixes the byte count.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 120)]
    [global::System.Runtime.CompilerServices.NativeCppClass]
    [global::System.Runtime.CompilerServices.UnsafeValueType]
    internal struct CMc3dSmStamp
    {
        #pragma warning disable 169
        private long alignment;
    }
}
