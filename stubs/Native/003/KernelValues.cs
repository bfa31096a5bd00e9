// Stand-in for the native geometry kernel behind 003_BelneNor: the values the wrappers read back from
// the kernel. The global axes MbAxis3D::xAxis, yAxis, zAxis are kept in unmanaged memory for the
// life of the process (an origin and a unit direction each).
#pragma warning disable
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
    private static IntPtr NewAxis(int direction)
    {
        var axis = new double[6];
        axis[3 + direction] = 1;
        IntPtr p = Marshal.AllocHGlobal(sizeof(double) * 6);
        Marshal.Copy(axis, 0, p, 6);
        return p;
    }

    private static readonly IntPtr s_xAxis = NewAxis(0), s_yAxis = NewAxis(1), s_zAxis = NewAxis(2);

    internal static IntPtr Axis3D_xAxis() => s_xAxis;
    internal static IntPtr Axis3D_yAxis() => s_yAxis;
    internal static IntPtr Axis3D_zAxis() => s_zAxis;
}
