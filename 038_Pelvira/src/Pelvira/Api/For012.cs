// Core API members that 012 (VelleVel, sheet-metal features) calls: the reference keys of faces,
// edges and vertices (the engine's McFEVRefKeyData: plain, as the rest of RefKeyFEV), the ids of
// such topology items, and the hresult values its features return.
using System;
using System.Collections.Generic;
using Pelvira.Geometry;

namespace Pelvira
{
    public partial class RefKeyFEV
    {
        /// <summary>A copy of other (the engine's copy of its data: plain).</summary>
        public RefKeyFEV(RefKeyFEV other) : this() { }
        /// <summary>Ids of the features this key was built by (the engine's: none here).</summary>
        public List<int> AllFeatureIDs => new List<int>();
        public bool AppendData(uint data) => false;
        public bool AppendData(int data) => AppendData(unchecked((uint)data));
        public bool AppendModify() => false;
        public bool AppendReuse(RefKeyFEV key, int featureId) => false;
        public bool AppendComposite(int kind, IEnumerable<RefKeyFEV> keys, int featureId) => false;
        public bool InitByElemID(Topology topology, int elemId) => InitByFeatureID(topology);
        public bool SetToNativeFEV(IntPtr item) => false;
        public static RefKeyFEV FromNativeFEV(IntPtr item) => new RefKeyFEV();
        /// <summary>A key that matches this one without its last modification.</summary>
        public RefKeyFEV SoftKey() => this;
        /// <summary>Keys of the pieces an item of this key is split into.</summary>
        public List<RefKeyFEV> GenerateSplitKeys(int count)
        {
            var keys = new List<RefKeyFEV>();
            for (int i = 0; i < count; i++) keys.Add(new RefKeyFEV());
            return keys;
        }
    }

    public static partial class HResultExtensions
    {
        public const hresult Failure = hresult.e_Fail;
        public const hresult Succeeded = hresult.s_Ok;
    }

    public partial struct McObjectId
    {
        /// <summary>Face, edge or vertex ids of a solid (the engine's: an id here names an object).</summary>
        public bool IsFEV => false;
        public bool IsEdge => false;
        public bool IsVertex => false;
        public bool IsEmpty => this == Null;
        public RefKeyFEV RefKey => null;
        public static McObjectId FromRefKey(McObjectId parentId, RefKeyFEV key) => Null;
        public List<McObjectId> ActualizeMultiple() => new List<McObjectId> { this };
        public void GetRootFeaturesForFEV(ref McObjectId[] ids, RootFeatureSearchMode mode) { }
        public void AddReactor(McObjectId reactor, bool persistent = false) { }
        public void RemoveReactor(McObjectId reactor, bool persistent = false) { }
    }
}

namespace Pelvira
{
    public partial class McStream
    {
        /// <summary>An array in the stream: its count, then each item as put writes it.</summary>
        internal bool PutArr<T>(T[] items, Func<T, bool> put) => items != null && PutInt(items.Length) && System.Linq.Enumerable.All(items, put);

        internal delegate bool GetItem<T>(ref T item);

        /// <summary>Reads what PutArr wrote, each item as get reads it.</summary>
        internal bool GetArr<T>(out T[] items, GetItem<T> get)
        {
            items = null;
            if (!GetInt(out int n) || n < 0)
                return false;
            items = new T[n];
            for (int i = 0; i < n; i++)
                if (!get(ref items[i]))
                    return false;
            return true;
        }

        /// <summary>A geometry array: its count, then each geometry.</summary>
        public bool PutGeomEntArr(EntityGeometry[] ents) => PutArr(ents, PutGeomEnt);

        public bool GetGeomEntArr(out EntityGeometry[] ents) => GetArr(out ents, (ref EntityGeometry ent) => GetGeomEnt(out ent));

        /// <summary>Skips one stored value (its tag and data).</summary>
        public bool SeekSkipTag()
        {
            if (m_readPos + 5 > m_data.Length)
                return false;
            m_data.Position = m_readPos + 1;
            m_readPos += 5 + new System.IO.BinaryReader(m_data).ReadInt32();
            return true;
        }

        public bool PutUInt32(uint val) => PutInt(unchecked((int)val));
        public bool GetUInt32(ref uint val)
        {
            if (!GetInt(out int v)) return false;
            val = unchecked((uint)v);
            return true;
        }
    }
}

namespace Pelvira.Geometry
{
    public partial class Point3dOnCurve
    {
        /// <summary>A point on no curve yet (GetClosestPointTo fills it).</summary>
        public Point3dOnCurve() : this(null) { }
    }

    public partial class EntityGeometry
    {
        public bool IsNull() => GeometryType == EntityGeomType.kNull;
    }

    public partial class Plane3d
    {
        public bool IsParallelTo(Plane3d other) => Normal.IsParallelTo(other.Normal);
        public bool IsParallelTo(Plane3d other, Tolerance tol) => Normal.IsParallelTo(other.Normal, tol);
        public double DistanceTo(Point3d pnt, Tolerance tol) => DistanceTo(pnt);
        public static implicit operator EntityGeometry(Plane3d plane) => plane == null ? null : new EntityGeometry();
    }

    public partial class PlaneEnt3d
    {
        public bool IsParallelTo(PlaneEnt3d other) => this is Plane3d p && other is Plane3d q && p.IsParallelTo(q);
        public bool IsCoplanarTo(PlaneEnt3d other) =>
            IsParallelTo(other) && System.Math.Abs(((Plane3d)this).SignedDistanceTo(other.PointOnPlane)) <= Tolerance.Global.EqualPoint;
    }

    public partial class Curve3d
    {
        public Interval IntervalOfCurve => GetInterval();
        public GeEntity3d Project(Plane3d plane, Vector3d dir) => Project(plane, dir, Tolerance.Global);
        /// <summary>The curve as the 3D modeller's (the kernel's: none here).</summary>
        public IntPtr To3dModelerCurve() => IntPtr.Zero;
        public static Curve3d From3dModelerCurve(IntPtr curve) => null;
    }

    public partial class LineEnt3d
    {
        public bool IntersectWith(LineEnt3d other, ref Point3d ip) => IntersectWith(other, ref ip, Tolerance.Global);

        /// <summary>Whether the two lie on one line and share a stretch; common is that stretch.</summary>
        public bool Overlap(LineEnt3d other, out LineEnt3d common, Tolerance tol)
        {
            common = null;
            Vector3d d = Direction.GetNormal(), off = other.StartPoint - StartPoint;
            if (!IsParallelTo(other, tol) || (off - d * off.DotProduct(d)).Length > tol.EqualPoint)
                return false;
            double a0 = 0, a1 = (EndPoint - StartPoint).DotProduct(d);
            double b0 = (other.StartPoint - StartPoint).DotProduct(d), b1 = (other.EndPoint - StartPoint).DotProduct(d);
            double lo = Math.Max(Math.Min(a0, a1), Math.Min(b0, b1)), hi = Math.Min(Math.Max(a0, a1), Math.Max(b0, b1));
            if (hi - lo < tol.EqualPoint)
                return false;
            common = new LineSeg3d(StartPoint + d * lo, StartPoint + d * hi);
            return true;
        }
    }
}

namespace Pelvira
{
    public partial class McStream
    {
        /// <summary>An id with its kind of reference (the stream keeps the id; the kind is the engine's).</summary>
        public bool PutId(McObjectId id, McObjectId.TypeModifier modifier) => PutId(id);
    }
}

namespace Pelvira.Geometry
{
    public partial struct Matrix3d
    {
        /// <summary>The element at a row and column.</summary>
        public double ElementAt(int row, int col) => this[row, col];
    }

    public partial class LineEnt3d
    {
        /// <summary>The nearest points of this line and another curve (lines: exact; other curves: the point of the other nearest to this start).</summary>
        public void GetClosestPointTo(Curve3d other, ref Point3dOnCurve pntOnThis, ref Point3dOnCurve pntOnOther, Tolerance tol)
        {
            Point3d p = StartPoint, q;
            if (other is LineEnt3d line)
            {
                Vector3d d1 = Direction, d2 = line.Direction, r = StartPoint - line.StartPoint;
                double a = d1.DotProduct(d1), b = d1.DotProduct(d2), c = d2.DotProduct(d2), d = d1.DotProduct(r), e = d2.DotProduct(r);
                double den = a * c - b * b;
                double s = System.Math.Abs(den) <= tol.EqualVector ? 0 : (b * e - c * d) / den;
                double t = System.Math.Abs(den) <= tol.EqualVector ? (c == 0 ? 0 : e / c) : (a * e - b * d) / den;
                p = StartPoint + d1 * s;
                q = line.StartPoint + d2 * t;
            }
            else
                q = other.ClosestTo(p);
            pntOnThis.Pnt3d = p;
            pntOnOther.Pnt3d = q;
        }

        /// <summary>Where the line meets the plane (false when parallel to it).</summary>
        public bool IntersectWith(Plane3d plane, ref Point3d point)
        {
            Vector3d n = plane.Normal, d = Direction;
            double dn = d.DotProduct(n);
            if (System.Math.Abs(dn) <= Tolerance.Global.EqualVector)
                return false;
            point = StartPoint + d * ((plane.PointOnPlane - StartPoint).DotProduct(n) / dn);
            return true;
        }
    }

    public partial class Curve3d
    {
        /// <summary>The nearest points of two curves, one of them a line (otherwise both stay unset).</summary>
        public void GetClosestPointTo(Curve3d other, out Point3dOnCurve pntOnThis, out Point3dOnCurve pntOnOther)
        {
            pntOnThis = new Point3dOnCurve(this);
            pntOnOther = new Point3dOnCurve(other);
            if (this is LineEnt3d line)
                line.GetClosestPointTo(other, ref pntOnThis, ref pntOnOther, Tolerance.Global);
            else if (other is LineEnt3d otherLine)
                otherLine.GetClosestPointTo(this, ref pntOnOther, ref pntOnThis, Tolerance.Global);
        }
    }

    public partial class Polyline3d
    {
        public bool IntersectWith(Polyline3d other, ref System.Collections.Generic.List<Point3d> points) => IntersectWith(other, ref points, Tolerance.Global);
    }

    public partial class CircArc3d
    {
        public bool IntersectWith(CircArc3d arc, ref int n, ref Point3d p1, ref Point3d p2) => IntersectWith(arc, ref n, ref p1, ref p2, Tolerance.Global);
        public bool IntersectWith(LineEnt3d line, ref int n, ref Point3d p1, ref Point3d p2) => IntersectWith(line, ref n, ref p1, ref p2, Tolerance.Global);
    }

    public partial class Plane3d
    {
        /// <summary>Whether the line runs parallel to the plane (its direction across the normal).</summary>
        public bool IsParallelTo(LineEnt3d line) => System.Math.Abs(Normal.GetNormal().DotProduct(line.Direction.GetNormal())) <= Tolerance.Global.EqualVector;

        /// <summary>The points where a curve meets the plane (the engine's for general curves: lines here).</summary>
        public bool Mcs_intersectWithCurve(Curve3d curve, ref System.Collections.Generic.List<Point3d> points, Tolerance tol)
        {
            var point = new Point3d();
            if (curve is LineEnt3d line && line.IntersectWith(this, ref point))
                points.Add(point);
            return points.Count > 0;
        }
    }

    public partial class OffsetCurve3d
    {
        /// <summary>The curve offset in its plane (the engine's curve: none here).</summary>
        public OffsetCurve3d(Curve3d baseCurve, Vector3d planeNormal, double offsetDistance) : base(GeEntityDelFlag.kOwnIt) { }
        public NurbCurve3d GetAsNURBs(double tolerance) => null;
    }

    public partial class Polyline3d
    {
        /// <summary>Joins the segments that the engine would merge (the engine's: nothing here).</summary>
        public void Optimize() { }
    }
}
