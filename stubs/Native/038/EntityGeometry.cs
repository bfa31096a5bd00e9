// Stand-in for the engine's entity geometry (McsEntityGeometry) as far as it holds a curve: the curve it was
// made from (kept as a handle to the managed Curve3d, so copies of the geometry share it), handed out to
// AsCurve (kom) and written to / read from a stream (iav/iau) as its kind and values. The stream pointer is
// a handle to the managed McStream (McStream.Native, 038 Api/For030.cs).
using System;
using System.Runtime.InteropServices;
using Pelvira;
using Pelvira.Geometry;

public partial struct McsEntityGeometry { public IntPtr curve; }

internal partial class Module1
{
    static unsafe Curve3d HeldCurve(McsEntityGeometry* g) => g == null || g->curve == IntPtr.Zero ? null : GCHandle.FromIntPtr(g->curve).Target as Curve3d;

    internal static unsafe void SetCurve(McsEntityGeometry* g, Curve3d c) => g->curve = c == null ? IntPtr.Zero : GCHandle.ToIntPtr(GCHandle.Alloc(c));

    static unsafe McStream StreamOf(IMcsStream* s) => s == null ? null : GCHandle.FromIntPtr((IntPtr)s).Target as McStream;

    internal static unsafe McGeCurve3d* kom(McsEntityGeometry* g)
    {
        Curve3d c = HeldCurve(g);
        if (c == null || c.m_pUmObj == null)
            return null;
        PlineData.SetKind(c.m_pUmObj, c is LineSeg3d ? GeEntityId.geLineSeg3d : c is CircArc3d ? GeEntityId.geCircArc3d : c is Polyline3d ? GeEntityId.geMcPolyline : default(GeEntityId));
        return (McGeCurve3d*)c.m_pUmObj;
    }

    /// <summary>The curve's kind (0 none, 1 segment, 2 arc, 3 polyline) and its values.</summary>
    internal static unsafe hresult iav(McsEntityGeometry* g, IMcsStream* stream)
    {
        McStream s = StreamOf(stream);
        Curve3d c = HeldCurve(g);
        bool ok = s != null && (c is LineSeg3d l ? s.PutInt(1) && s.PutPoint(l.StartPoint) && s.PutPoint(l.EndPoint)
            : c is CircArc3d a ? s.PutInt(2) && s.PutPoint(a.Center) && s.PutVector(a.Normal) && s.PutVector(new Vector3d(&((McGeCircArc3d*)a.m_pUmObj)->refVec))
                && s.PutDouble(a.Radius) && s.PutDouble(a.StartAng) && s.PutDouble(a.EndAng)
            : c is Polyline3d p ? s.PutInt(3) && s.PutString(p.SerializeToString()) : s.PutInt(0));
        return ok ? hresult.s_Ok : hresult.e_Fail;
    }

    internal static unsafe hresult iau(McsEntityGeometry* g, IMcsStream* stream)
    {
        McStream s = StreamOf(stream);
        if (s == null || !s.GetInt(out int kind))
            return hresult.e_Fail;
        Curve3d c = null;
        if (kind == 1 && s.GetPoint(out Point3d p0) && s.GetPoint(out Point3d p1))
            c = new LineSeg3d(p0, p1);
        else if (kind == 2 && s.GetPoint(out Point3d ctr) && s.GetVector(out Vector3d n) && s.GetVector(out Vector3d r)
            && s.GetDouble(out double rad) && s.GetDouble(out double a0) && s.GetDouble(out double a1))
            c = new CircArc3d(ctr, n, r, rad, a0, a1);
        else if (kind == 3)
        {
            string text = null;
            c = s.GetString(ref text) ? Polyline3d.FromString(text) : null;
        }
        if (c == null && kind != 0)
            return hresult.e_Fail;
        SetCurve(g, c);
        return hresult.s_Ok;
    }
}
