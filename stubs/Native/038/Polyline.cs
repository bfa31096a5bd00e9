// Stand-in for the native polyline kernel (mcsPline3d) behind 038's Polyline3d: the engine's entry points that
// make, copy, close and measure a polyline, hand out its segments and vertices and remove a vertex. There is no kernel here, so each polyline's
// vertices live in managed memory (PlineData) keyed by its native pointer; the segments are handed out as the
// kernel's McGeLineSeg3d/McGeCircArc3d values, whose kind McGeEntity3d_type answers. Also the bound block's
// value (mcsBoundBlock: base point, three directions, sizes along them) and the entry points that read it.
using System;
using System.Collections.Generic;
using Pelvira.Geometry;

/// <summary>A polyline's vertices: the point and, for an arc segment leaving it, the arc (starting at angle 0).</summary>
internal sealed unsafe class PlineData
{
    /// <summary>Ends closer than this are joined.</summary>
    internal const double JoinTol = 1e-6;

    static readonly Dictionary<IntPtr, PlineData> s_plines = new Dictionary<IntPtr, PlineData>();
    static readonly Dictionary<IntPtr, GeEntityId> s_kinds = new Dictionary<IntPtr, GeEntityId>();

    internal readonly List<Point3d> Pts = new List<Point3d>();
    internal readonly List<McGeCircArc3d?> Arcs = new List<McGeCircArc3d?>();
    internal bool Closed;
    List<IntPtr> m_segs;

    internal static PlineData Of(mcsPline3d* p)
    {
        lock (s_plines)
        {
            if (!s_plines.TryGetValue((IntPtr)p, out PlineData d))
                s_plines[(IntPtr)p] = d = new PlineData();
            return d;
        }
    }

    internal static mcsPline3d* Make(mcsPline3d* p)
    {
        lock (s_plines)
            s_plines[(IntPtr)p] = new PlineData();
        return p;
    }

    internal static GeEntityId KindOf(void* e)
    {
        lock (s_kinds)
            return s_kinds.TryGetValue((IntPtr)e, out GeEntityId k) ? k : default(GeEntityId);
    }

    internal static void SetKind(void* e, GeEntityId k)
    {
        lock (s_kinds)
            s_kinds[(IntPtr)e] = k;
    }

    internal int SegCount => Pts.Count < 2 ? 0 : Closed ? Pts.Count : Pts.Count - 1;

    /// <summary>Call after each change: the segments handed out so far stay as they were.</summary>
    internal void Changed() => m_segs = null;

    internal void Add(Point3d pt, McGeCircArc3d? arc) { Pts.Add(pt); Arcs.Add(arc); Changed(); }

    internal bool RemoveAt(int i)
    {
        if (i < 0 || i >= Pts.Count)
            return false;
        Pts.RemoveAt(i); Arcs.RemoveAt(i); Changed();
        return true;
    }

    /// <summary>A copy of vertex i (its point), as the kernel hands it out; null past the ends.</summary>
    internal mcsPline3dVertex* Vertex(int i)
    {
        if (i < 0 || i >= Pts.Count)
            return null;
        mcsPline3dVertex* v = NativeHeap.New<mcsPline3dVertex>();
        v->pt.Set(Pts[i].X, Pts[i].Y, Pts[i].Z);
        return v;
    }

    internal void CopyFrom(PlineData src)
    {
        Pts.Clear(); Pts.AddRange(src.Pts);
        Arcs.Clear(); Arcs.AddRange(src.Arcs);
        Closed = src.Closed;
        Changed();
    }

    /// <summary>The arc run from start to end (reversed: from end to start), as the kernel keeps it: angle 0 at the start.</summary>
    internal static McGeCircArc3d ArcData(CircArc3d a, bool reversed)
    {
        Point3d s = reversed ? a.EndPoint : a.StartPoint;
        Vector3d n = reversed ? -a.Normal : a.Normal, r = (s - a.Center).GetNormal();
        var d = new McGeCircArc3d { radius = a.Radius, startAng = 0, endAng = Math.Abs(a.EndAng - a.StartAng) };
        d.center.Set(a.Center.X, a.Center.Y, a.Center.Z);
        d.normal.Set(n.X, n.Y, n.Z);
        d.refVec.Set(r.X, r.Y, r.Z);
        return d;
    }

    /// <summary>Segment i: the arc leaving vertex i, else the line to the next vertex.</summary>
    internal McGeCurve3d* Seg(int i)
    {
        if (m_segs == null)
        {
            m_segs = new List<IntPtr>();
            for (int k = 0; k < SegCount; k++)
            {
                IntPtr p;
                GeEntityId kind;
                if (Arcs[k] is McGeCircArc3d arc)
                {
                    p = (IntPtr)NativeHeap.Copy(&arc);
                    kind = GeEntityId.geCircArc3d;
                }
                else
                {
                    McGeLineSeg3d* l = NativeHeap.New<McGeLineSeg3d>();
                    Point3d s = Pts[k], e = Pts[(k + 1) % Pts.Count];
                    l->start.Set(s.X, s.Y, s.Z);
                    l->end.Set(e.X, e.Y, e.Z);
                    p = (IntPtr)l;
                    kind = GeEntityId.geLineSeg3d;
                }
                lock (s_kinds)
                    s_kinds[p] = kind;
                m_segs.Add(p);
            }
        }
        return i >= 0 && i < m_segs.Count ? (McGeCurve3d*)m_segs[i] : null;
    }

    internal double Length()
    {
        double len = 0;
        for (int i = 0; i < SegCount; i++)
            len += Arcs[i] is McGeCircArc3d a ? a.radius * a.endAng : Pts[i].DistanceTo(Pts[(i + 1) % Pts.Count]);
        return len;
    }
}

/// <summary>A polyline's vertex as the kernel hands it out.</summary>
public partial struct mcsPline3dVertex { public McGePoint3d pt; }

/// <summary>The kernel's bound block: the box from basePt spanned by dir[i] * size[i].</summary>
public unsafe struct mcsBoundBlock
{
    public McGePoint3d basePt;
    public McGeVector3d dir0, dir1, dir2;
    public fixed double size[3];
}

internal partial class Module1
{
    internal static unsafe McGePoint3d* iim(mcsBoundBlock* b) => &b->basePt;
    internal static unsafe McGeVector3d* ihr(mcsBoundBlock* b, int i) => i == 0 ? &b->dir0 : i == 1 ? &b->dir1 : &b->dir2;
    internal static unsafe double ihp(mcsBoundBlock* b) => b->size[0];
    internal static unsafe double iho(mcsBoundBlock* b) => b->size[1];
    internal static unsafe double ihn(mcsBoundBlock* b) => b->size[2];

    internal static unsafe mcsPline3d* ijq(ulong size) => (mcsPline3d*)System.Runtime.InteropServices.Marshal.AllocHGlobal((IntPtr)(long)size);
    internal static unsafe mcsPline3d* iao(mcsPline3d* p, uint numVerts) => PlineData.Make(p);
    internal static unsafe mcsPline3d* iao(mcsPline3d* p) => PlineData.Make(p);
    internal static unsafe void ijn(mcsPline3d* dst, mcsPline3d* src) => PlineData.Of(dst).CopyFrom(PlineData.Of(src));
    internal static unsafe void iei(mcsPline3d* p, bool closed, bool byNurb) { PlineData d = PlineData.Of(p); d.Closed = closed; d.Changed(); }
    internal static unsafe int ifv(mcsPline3d* p) => PlineData.Of(p).Pts.Count;
    internal static unsafe int ifd(mcsPline3d* p) => PlineData.Of(p).SegCount;
    internal static unsafe McGeCurve3d* ifm(mcsPline3d* p, uint index, bool acceptNurbAutoTangents) => PlineData.Of(p).Seg((int)index);
    internal static unsafe double ido(mcsPline3d* p) => PlineData.Of(p).Length();
    internal static unsafe bool igg(mcsPline3d* p, uint index) => PlineData.Of(p).RemoveAt((int)index);
}

internal static partial class NativeMethods
{
    internal static unsafe GeEntityId McGeEntity3d_type(McGeEntity3d* e) => PlineData.KindOf(e);
    internal static unsafe mcsPline3dVertex* mcsPline3d_vertexAt(mcsPline3d* p, uint index) => PlineData.Of(p).Vertex((int)index);
}
