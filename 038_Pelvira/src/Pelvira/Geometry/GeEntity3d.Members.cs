/*
 * Gives the geometry wrapper classes their managed members: identity-based equality, kind queries,
 * cloning, serialization hooks and stream read/write, none of which reach into the native
 * geometry. Equality on GeEntity3d and Interval compares only the m_pUmObj pointer, so two
 * wrappers are equal exactly when they share a native object. The serialization hooks check only
 * that an info object was given, and the solids' stream read/write report e_NotImplemented. Line3d
 * and Plane3d instead build their own native structs with AllocHGlobal, hand them to the base
 * constructor with kOwnIt, and read or overwrite their fields through m_pUmObj.
 */
using System;
using System.Runtime.Serialization;

namespace Pelvira.Geometry
{
    // The managed halves of the geometry wrappers that the first commit lacks: the members their
    // subclasses override and the interface members they declare. The geometry itself lives in the
    // native kernel, so these members keep to what the wrapper knows.

    public partial class GeEntity3d
    {
        /// <summary>Two wrappers are equal when they wrap the same native object.</summary>
        public static unsafe bool operator ==(GeEntity3d left, GeEntity3d right)
        {
            // The same reference, including both null, is equal; the null test that follows means
            // only two non-null wrappers reach the pointer comparison.
            if (ReferenceEquals(left, right)) return true;
            if (left is null || right is null) return false;
            // Only the native pointer is compared, so two separate native objects with identical
            // geometry still compare unequal.
            return left.m_pUmObj == right.m_pUmObj;
        }

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Subclasses override this to report their own id; IsKindOf and callers rely on it.
        /// </summary>
        public virtual GeEntityId Type => GeEntityId.geEntity3d;

        /// <summary>
        /// True only for the entity's own Type and for the root geEntity3d; for a subclass
        /// reporting id X, X and geEntity3d answer true and every other id answers false unless an
        /// override widens it.
        /// </summary>
        public virtual bool IsKindOf(GeEntityId entType) => entType == Type || entType == GeEntityId.geEntity3d;

        /// <summary>
        /// MemberwiseClone is shallow, so the copy holds the same m_pUmObj and compares equal to
        /// the original under ==.
        /// </summary>
        public virtual object Clone() => MemberwiseClone();

        /// <summary>Transforms the entity in place and returns it.</summary>
        public virtual object TransformBy(Matrix3d tfm) => this;

        /// <summary>
        /// Defaults the tolerance to Tolerance.Global and dispatches to the virtual overload, so
        /// overriding the two-argument form covers both.
        /// </summary>
        public virtual bool IsOn(Point3d pnt) => IsOn(pnt, Tolerance.Global);

        /// <summary>
        /// No point counts as on a bare entity; subclasses that know their shape override this.
        /// </summary>
        public virtual bool IsOn(Point3d pnt, Tolerance tol) => false;

        /// <summary>
        /// tol is not used: a GeEntity3d argument matches only when it wraps the same native
        /// object, and any other object or null gives false.
        /// </summary>
        public virtual bool IsEqualTo(object obj, Tolerance tol) => obj is GeEntity3d e && this == e;

        /// <summary>
        /// Adds no values to info.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }

        /// <summary>
        /// Writes nothing; the result is e_InvalidArg for a null info and s_Ok otherwise, which is
        /// what McSerializationInfo.Add turns into its true or false.
        /// </summary>
        public virtual hresult OnMcSerialization(McSerializationInfo info) => info == null ? hresult.e_InvalidArg : hresult.s_Ok;

        public virtual hresult OnMcDeserialization(McSerializationInfo info) => info == null ? hresult.e_InvalidArg : hresult.s_Ok;
    }

    public partial class Curve3d
    {
        /// <summary>
        /// Returns null for every interval, so callers must handle a missing box.
        /// </summary>
        public virtual BoundBlock boundBlock(Interval intrv) => null;

        public virtual BoundBlock OrthoBoundBlock(Interval intrv) => null;
    }

    public partial class Interval
    {
        /// <summary>
        /// Same identity rule as GeEntity3d: same reference or same native pointer, with a null on
        /// one side giving false.
        /// </summary>
        public static unsafe bool operator ==(Interval left, Interval right)
        {
            if (ReferenceEquals(left, right)) return true;
            if (left is null || right is null) return false;
            return left.m_pUmObj == right.m_pUmObj;
        }

        /// <summary>
        /// Equals goes through ==, so Interval equality is pointer identity as well.
        /// </summary>
        public override bool Equals(object obj) => obj is Interval i && this == i;
        public override int GetHashCode() => base.GetHashCode();

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }

        /// <summary>
        /// These Interval hooks, like those of GeomKnotVector and BoundBlock, are not virtual, so a
        /// subclass cannot replace them through the base type.
        /// </summary>
        public hresult OnMcSerialization(McSerializationInfo info) => info == null ? hresult.e_InvalidArg : hresult.s_Ok;

        public hresult OnMcDeserialization(McSerializationInfo info) => info == null ? hresult.e_InvalidArg : hresult.s_Ok;
    }

    public partial class GeomKnotVector
    {
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }

        public hresult OnMcSerialization(McSerializationInfo info) => info == null ? hresult.e_InvalidArg : hresult.s_Ok;

        public hresult OnMcDeserialization(McSerializationInfo info) => info == null ? hresult.e_InvalidArg : hresult.s_Ok;
    }

    public sealed partial class BoundBlock
    {
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }

        public hresult OnMcSerialization(McSerializationInfo info) => info == null ? hresult.e_InvalidArg : hresult.s_Ok;

        public hresult OnMcDeserialization(McSerializationInfo info) => info == null ? hresult.e_InvalidArg : hresult.s_Ok;
    }

    public partial class EntityGeometry
    {
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }

        public virtual hresult OnMcSerialization(McSerializationInfo info) => info == null ? hresult.e_InvalidArg : hresult.s_Ok;

        public virtual hresult OnMcDeserialization(McSerializationInfo info) => info == null ? hresult.e_InvalidArg : hresult.s_Ok;
    }

    public partial class Pline3dVertex
    {
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }

        public virtual hresult OnMcSerialization(McSerializationInfo info) => info == null ? hresult.e_InvalidArg : hresult.s_Ok;

        public virtual hresult OnMcDeserialization(McSerializationInfo info) => info == null ? hresult.e_InvalidArg : hresult.s_Ok;
    }

    public partial class GeCone
    {
        /// <summary>
        /// Neither write nor read touches the stream; both return e_NotImplemented for any stream,
        /// including null.
        /// </summary>
        public virtual hresult write(McStream stream) => hresult.e_NotImplemented;
        public virtual hresult read(McStream stream) => hresult.e_NotImplemented;
    }

    public partial class GeCylinder
    {
        public virtual hresult write(McStream stream) => hresult.e_NotImplemented;
        public virtual hresult read(McStream stream) => hresult.e_NotImplemented;
    }

    public partial class GeSphere
    {
        public virtual hresult write(McStream stream) => hresult.e_NotImplemented;
        public virtual hresult read(McStream stream) => hresult.e_NotImplemented;
    }

    public partial class GeTorus
    {
        public virtual hresult write(McStream stream) => hresult.e_NotImplemented;
        public virtual hresult read(McStream stream) => hresult.e_NotImplemented;
    }

    public partial class Image3d
    {
        /// <summary>
        /// A shallow copy, sharing whatever native object the original refers to.
        /// </summary>
        public object Clone() => MemberwiseClone();
        public hresult write(McStream stream) => hresult.e_NotImplemented;
        public hresult read(McStream stream) => hresult.e_NotImplemented;
    }
}

namespace Pelvira.Geometry
{
    public partial class Line3d
    {
        /// <summary>The line through two points; its direction runs from the first to the second.</summary>
        public unsafe Line3d(Point3d pnt1, Point3d pnt2) : this(NewLine(pnt1, pnt2 - pnt1), GeEntityDelFlag.kOwnIt)
        {
        }

        /// <summary>
        /// Allocates unmanaged memory sized to the native line and fills both fields; the
        /// constructor passes kOwnIt with it, so the new wrapper owns the block. The direction is
        /// pnt2 - pnt1 and is not normalized: from (0,0,0) to (3,4,0) it stores (3,4,0), of length
        /// 5.
        /// </summary>
        private static unsafe McGeLine3d* NewLine(Point3d pnt, Vector3d dir)
        {
            // AllocHGlobal does not clear memory, so both fields must be set before the pointer is
            // returned.
            McGeLine3d* line = (McGeLine3d*)System.Runtime.InteropServices.Marshal.AllocHGlobal(sizeof(McGeLine3d));
            line->point.Set(pnt.X, pnt.Y, pnt.Z);
            line->direction.Set(dir.X, dir.Y, dir.Z);
            return line;
        }

        /// <summary>
        /// Reads the native struct on every access and returns a managed copy, so editing the
        /// result leaves the line unchanged.
        /// </summary>
        public unsafe Point3d PointOnLine => new Point3d(&((McGeLine3d*)m_pUmObj)->point);

        public unsafe Vector3d Direction => new Vector3d(&((McGeLine3d*)m_pUmObj)->direction);

        /// <summary>Moves the line's point and turns its direction by the matrix.</summary>
        public override unsafe object TransformBy(Matrix3d tfm)
        {
            McGeLine3d* line = (McGeLine3d*)m_pUmObj;
            // The point takes the full matrix including translation, while Vector3d.TransformBy
            // uses only the 3x3 part, so a pure translation moves the line and keeps its
            // direction.
            Point3d p = PointOnLine.TransformBy(tfm);
            Vector3d d = Direction.TransformBy(tfm);
            line->point.Set(p.X, p.Y, p.Z);
            line->direction.Set(d.X, d.Y, d.Z);
            // Returns the same wrapper, changed in place, as the base contract says.
            return this;
        }

        /// <summary>Length between two parameters: the point at t is PointOnLine + t * Direction.</summary>
        public double Length(double fromParam, double toParam) => Direction.Length * Math.Abs(toParam - fromParam);
    }

    public partial class Plane3d
    {
        /// <summary>
        /// The normal is normalized in NewPlane, so a normal of (0,0,2) is stored as (0,0,1).
        /// </summary>
        public unsafe Plane3d(Point3d origin, Vector3d normal) : this(NewPlane(origin, normal), GeEntityDelFlag.kOwnIt)
        {
        }

        /// <summary>The plane through origin spanned by two axes; its normal is uAxis x vAxis.</summary>
        public Plane3d(Point3d origin, Vector3d uAxis, Vector3d vAxis) : this(origin, uAxis.CrossProduct(vAxis))
        {
        }

        /// <summary>
        /// Allocates and fills the native plane, with ownership passed to the wrapper through
        /// kOwnIt.
        /// </summary>
        private static unsafe McGePlane* NewPlane(Point3d origin, Vector3d normal)
        {
            McGePlane* plane = (McGePlane*)System.Runtime.InteropServices.Marshal.AllocHGlobal(sizeof(McGePlane));
            // A zero normal stays zero, since GetNormal returns a zero vector unchanged.
            Vector3d n = normal.GetNormal();
            plane->origin.Set(origin.X, origin.Y, origin.Z);
            plane->normal.Set(n.X, n.Y, n.Z);
            return plane;
        }

        public unsafe Point3d PointOnPlane => new Point3d(&((McGePlane*)m_pUmObj)->origin);

        /// <summary>
        /// A fresh managed copy read from the native struct each time.
        /// </summary>
        public unsafe Vector3d Normal => new Vector3d(&((McGePlane*)m_pUmObj)->normal);
    }
}
