// Stand-in for the native geometry kernel behind 003_BelneNor: the values the wrappers read back from
// the kernel. The global axes MbAxis3D::xAxis, yAxis, zAxis are kept in unmanaged memory for the
// life of the process (an origin and a unit direction each); a traverse's offset and normal vectors
// are the two halves of its 48-byte block; the merging flags of swept values and a converter's
// property strings are kept here by object (and string kind).
#pragma warning disable
using System;
using System.Collections.Generic;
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

    // MbTraverse: nnp its offset, TraverseNormal its normal.
    internal static unsafe IntPtr nnp(global::MbTraverse* a0) => (IntPtr)a0;
    internal static unsafe IntPtr TraverseNormal(global::MbTraverse* a0) => (IntPtr)((byte*)a0 + 24);

    // SweptValues: lzs and lzt set and read the face-merging flag, lzr and SweptValuesMergeEdges the edge-merging one.
    private static readonly HashSet<IntPtr> s_mergeFaces = new HashSet<IntPtr>(), s_mergeEdges = new HashSet<IntPtr>();

    private static bool SetFlag(HashSet<IntPtr> flags, IntPtr p, bool on) { lock (flags) return on ? flags.Add(p) : flags.Remove(p); }
    private static bool GetFlag(HashSet<IntPtr> flags, IntPtr p) { lock (flags) return flags.Contains(p); }

    internal static unsafe void lzs(global::SweptValues* a0, bool a1) => SetFlag(s_mergeFaces, (IntPtr)a0, a1);
    internal static unsafe bool lzt(global::SweptValues* a0) => GetFlag(s_mergeFaces, (IntPtr)a0);
    internal static unsafe void lzr(global::SweptValues* a0, bool a1) => SetFlag(s_mergeEdges, (IntPtr)a0, a1);
    internal static unsafe bool SweptValuesMergeEdges(global::SweptValues* a0) => GetFlag(s_mergeEdges, (IntPtr)a0);

    private static readonly Dictionary<(IntPtr, global::BelneNor.MbeConverterStrings), string> s_propertyStrings =
        new Dictionary<(IntPtr, global::BelneNor.MbeConverterStrings), string>();

    internal static unsafe bool ConvertorPropertyGetPropertyString(global::ConvConvertorProperty3D* a0, global::BelneNor.MbeConverterStrings a1, ref string a2)
    {
        string value;
        lock (s_propertyStrings) if (!s_propertyStrings.TryGetValue(((IntPtr)a0, a1), out value)) return false;
        a2 = value;
        return true;
    }

    internal static unsafe void ConvertorPropertySetPropertyString(global::ConvConvertorProperty3D* a0, global::BelneNor.MbeConverterStrings a1, string a2)
    {
        lock (s_propertyStrings) s_propertyStrings[((IntPtr)a0, a1)] = a2;
    }
}
