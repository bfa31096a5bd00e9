/*
 * Declares CMc3dSmCurling, an opaque 120-byte value type laid out like a native C++ class;
 * JointType aliases SheetSolidJointConstructionType within this namespace block.
 */
namespace Pelvira.Mc3D
{
    using System.Runtime.InteropServices;

    using Pelvira.Geometry;

    using JointType = SheetSolidJointConstructionType;

    [StructLayout(LayoutKind.Sequential, Size = 120)]
    [global::System.Runtime.CompilerServices.NativeCppClass]
    [global::System.Runtime.CompilerServices.UnsafeValueType]
    internal struct CMc3dSmCurling
    {
        #pragma warning disable 169
        private long alignment;
    }
}
