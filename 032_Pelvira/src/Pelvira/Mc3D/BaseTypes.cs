/*
 * Four opaque native blocks sized 144, 120, 128 and 120 bytes. In each, the layout fixes the size,
 * while managed code declares only one private long.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Pelvira.Mc3D
{
    [UnsafeValueType]
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 144)]
    internal struct CMc3dDrawingViewBreak
    {
        private long nativeData;
    }

    [UnsafeValueType]
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 120)]
    internal struct CMc3dSmBead
    {
        private long nativeData;
    }

    /// <summary>
    /// CMc3dSmBend is 128 bytes, eight more than CMc3dSmBead and CMc3dSmBendCommon.
    /// </summary>
    [UnsafeValueType]
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 128)]
    internal struct CMc3dSmBend
    {
        private long nativeData;
    }

    [UnsafeValueType]
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 120)]
    internal struct CMc3dSmBendCommon
    {
        private long nativeData;
    }
}
