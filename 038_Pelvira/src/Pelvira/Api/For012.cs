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
        /// <summary>A geometry array: its count, then each geometry.</summary>
        public bool PutGeomEntArr(EntityGeometry[] ents)
        {
            if (ents == null || !PutInt(ents.Length))
                return false;
            foreach (EntityGeometry ent in ents)
                if (!PutGeomEnt(ent))
                    return false;
            return true;
        }

        public bool GetGeomEntArr(out EntityGeometry[] ents)
        {
            ents = null;
            if (!GetInt(out int n) || n < 0)
                return false;
            ents = new EntityGeometry[n];
            for (int i = 0; i < n; i++)
                if (!GetGeomEnt(out ents[i]))
                    return false;
            return true;
        }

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
        public Point3dOnCurve() : this((Curve3d)null) { }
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
