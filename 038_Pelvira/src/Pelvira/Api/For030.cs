// Members of 038's ids, geometry and stream that 030_McNet3dCmnObjects (Weld, KmWeldInst, WeldUtil,
// WeldSpecTableExt) calls and no file held:
// parameters and lengths run on the curves' own values; the sub-entity id and its kind are engine
// data (plain stand-ins).
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Pelvira
{
    public partial struct McObjectId
    {
        /// <summary>
        /// Each call wraps a freshly generated random Guid, so two calls practically never give
        /// equal ids.
        /// </summary>
        public static McObjectId NewID() => new McObjectId(Guid.NewGuid());

        /// <summary>Whether the sub-entity is a face: the engine knows it, none is known here.</summary>
        public bool IsFace => false;
    }

    public partial class McStream
    {
        /// <summary>
        /// The geometry is written into its own stream, and that stream is then put as one nested
        /// item. GetGeomEnt reads it back with GetStream, so the two must be used as a pair. A null
        /// entity returns false before anything is written.
        /// </summary>
        public bool PutGeomEnt(Geometry.EntityGeometry ent)
        {
            // Native() must run before write, because the geometry's native writer reaches the
            // stream through m_pS.
            var s = new McStream().Native();
            return ent != null && ent.write(s) >= 0 && PutStream(s);
        }

        /// <summary>
        /// A null curve returns false and writes nothing; otherwise the curve is wrapped and
        /// written by the overload above.
        /// </summary>
        public bool PutGeomEnt(Geometry.Curve3d curve) => curve != null && PutGeomEnt(new Geometry.EntityGeometry(curve));

        /// <summary>An id array: its count, then each id.</summary>
        public bool PutIdArr(McObjectId[] ids) => PutArr(ids, id => PutId(id));

        /// <summary>
        /// Reads what PutIdArr writes: the count first, then each id, through GetArr.
        /// </summary>
        public bool GetIdArr(out McObjectId[] ids) => GetArr(out ids, (ref McObjectId id) => GetId(ref id));

        /// <summary>
        /// ent stays null when no nested stream can be read. When the native read returns a
        /// negative code, ent still holds the new object but the result is false.
        /// </summary>
        public bool GetGeomEnt(out Geometry.EntityGeometry ent)
        {
            ent = null;
            if (!GetStream(out McStream s))
                return false;
            ent = new Geometry.EntityGeometry();
            return ent.read(s.Native()) >= 0;
        }

        /// <summary>This stream with a native pointer that names it, so the geometry's natives write and read it.</summary>
        unsafe McStream Native()
        {
            // m_pS is filled only on the first call and reused after that. It holds the IntPtr of
            // a weak GCHandle to this managed stream, and a weak handle does not by itself keep
            // the stream alive.
            if (m_pS == null)
                m_pS = (IMcsStream*)System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(this, System.Runtime.InteropServices.GCHandleType.Weak));
            return this;
        }
    }
}

namespace Pelvira.Geometry
{
    public partial class EntityGeometry
    {
        /// <summary>
        /// Allocates an empty native geometry; GetGeomEnt creates one this way and then fills it
        /// with read.
        /// </summary>
        public unsafe EntityGeometry() : this(NativeHeap.New<McsEntityGeometry>(), true) { }

        /// <summary>A curve taken as a geometry entity.</summary>
        public static implicit operator EntityGeometry(Curve3d curve) => curve == null ? null : new EntityGeometry(curve);

        public int GSMarker { get; set; }

        /// <summary>
        /// AsCurve runs on every access; the methods below treat a null result as "no curve" and
        /// return false or a fallback.
        /// </summary>
        public Curve3d Curve => AsCurve();

        /// <summary>
        /// pnt is left untouched on failure, which happens when there is no curve or when IsOn
        /// rejects param under the global tolerance.
        /// </summary>
        public bool GetPointAtParam(double param, ref Point3d pnt)
        {
            Curve3d c = Curve;
            if (c == null || !c.IsOn(param, Tolerance.Global))
                return false;
            pnt = c.EvalPoint(param);
            return true;
        }

        /// <summary>
        /// As GetPointAtParam, but the point is checked with IsOnCurve before its parameter is
        /// taken.
        /// </summary>
        public bool GetParamAtPoint(Point3d pnt, ref double param)
        {
            Curve3d c = Curve;
            if (c == null || !c.IsOnCurve(pnt, Tolerance.Global))
                return false;
            param = c.ParamOf(pnt);
            return true;
        }

        /// <summary>
        /// With no curve, the input point itself comes back.
        /// </summary>
        public Point3d GetClosestPointTo(Point3d pnt) => Curve?.ClosestTo(pnt) ?? pnt;
        public Point3d GetClosestPointTo(Point3d pnt, bool extend) => GetClosestPointTo(pnt);
        /// <summary>
        /// A null cone gives null; any other cone gives a newly allocated geometry, as the
        /// parameterless constructor makes.
        /// </summary>
        public static implicit operator EntityGeometry(Cone cone) => cone == null ? null : new EntityGeometry();
        public static implicit operator EntityGeometry(Cylinder cyl) => cyl == null ? null : new EntityGeometry();

        /// <summary>How this curve and other overlap (the kernel's answer: not at all).</summary>
        public GeomOverlappingStatus CurvesOverlappingStatus(EntityGeometry other, Tolerance tol, ref EntityGeometry common) => GeomOverlappingStatus.NotOverlapped;
        public GeomOverlappingStatus CurvesOverlappingStatus(EntityGeometry other, Tolerance tol) => GeomOverlappingStatus.NotOverlapped;
        public bool IntersectBy(LineSeg3d line, ref List<Point3d> pnts) => false;

        /// <summary>The surface of a face: the engine's, none is known here.</summary>
        public SurfaceEnt3d AsSurface() => null;
        public Cylinder GetCylinderSurf() => null;
        public unsafe EntityGeometry(Image3d image) : this(NativeHeap.New<McsEntityGeometry>(), true) { }
        public static implicit operator EntityGeometry(TextGeom text) => text == null ? null : new EntityGeometry();
        /// <summary>
        /// With no curve, a newly constructed BoundBlock is returned instead of null.
        /// </summary>
        public BoundBlock OrthoBndBlock => Curve?.OrthoBoundBlock() ?? new BoundBlock();

        /// <summary>Id of the face, edge or vertex this geometry was taken from (engine data).</summary>
        public McObjectId SubentId { get; set; }
    }

    public partial class Interval
    {
        /// <summary>
        /// The copy keeps the source's tolerance; the two-value constructor below sets it to 0.
        /// </summary>
        public Interval(Interval other) : this(other.Lower, other.Upper, other.m_tol) { }
        public Interval(double lower, double upper) : this(lower, upper, 0) { }
        /// <summary>
        /// For example, [2, 5] gives 3; an interval with an infinite end gives an infinite length.
        /// </summary>
        public double Length => m_upper - m_lower;
    }

    public partial class Curve3d
    {
        /// <summary>
        /// Only segments, arcs and polylines are measured; any other curve gives 0, which makes
        /// Degenerated true and Length(from, to) 0 for it.
        /// </summary>
        public double LengthOfCurve => this is LineSeg3d l ? l.Length : this is CircArc3d a ? a.Length : this is Polyline3d p ? p.Length : 0;

        /// <summary>The point at param, over the same ranges as GetInterval.</summary>
        public Point3d EvalPoint(double param) =>
            this is CircArc3d a ? a.PointAt(param) : this is LineSeg3d l ? l.StartPoint + (l.EndPoint - l.StartPoint) * param : this is Line3d ln ? ln.PointOnLine + ln.Direction * param : Point3d.Unknown;

        public double ParamOf(Point3d pnt) => ParamAt(pnt, Tolerance.Global);
        public double ParamOf(Point3d pnt, Tolerance tol) => ParamAt(pnt, tol);
        public bool IsOn(double param) => IsOn(param, Tolerance.Global);
        /// <summary>
        /// For example, a segment whose two ends are the same point has length 0 and counts as
        /// degenerated.
        /// </summary>
        public bool Degenerated => LengthOfCurve <= Tolerance.Global.EqualPoint;
        /// <summary>
        /// The nearest point is computed twice, once for the point and once for its parameter.
        /// </summary>
        public Point3dOnCurve GetClosestPointTo(Point3d pnt) => new Point3dOnCurve(this) { Pnt3d = ClosestTo(pnt), Parameter = ParamOf(ClosestTo(pnt)) };
        public Point3d ClosestPointTo(Point3d pnt) => ClosestTo(pnt);

        /// <summary>
        /// Reorders the arguments to match the overload that takes the plane normal before the
        /// extension type.
        /// </summary>
        public List<Curve3d> GetTrimmedOffset(double dist, GeOffsetCrvExtType extType, Vector3d planeNormal, Tolerance tol) => GetTrimmedOffset(dist, planeNormal, extType, tol);
        public double DistanceTo(Line3d line, Tolerance tol)
        {
            // This curve's point nearest the line is found first; the distance is then taken to
            // that point's foot on the line.
            Point3d onThis = ClosestPointTo(line, out Point3d _);
            return onThis.DistanceTo(line.ClosestTo(onThis));
        }

        public Point3d ClosestPointTo(Curve3d other, ref Point3d onOther, Tolerance tol)
        {
            // Alternating projections between the two curves settle on the nearest pair.
            Point3d p = StartPoint;
            // Each round can only keep or shrink the gap between p and onOther, provided ClosestTo
            // returns the true nearest point. The count is fixed at 32 and no convergence test is
            // made.
            for (int i = 0; i < 32; i++)
            {
                onOther = other.ClosestTo(p);
                p = ClosestTo(onOther);
            }
            return p;
        }

        /// <summary>The line of a linear curve.</summary>
        public bool IsLinear(out Line3d line)
        {
            // A segment becomes the unbounded line through its two ends; any curve that is neither
            // a segment nor a Line3d gives null and false.
            line = this is LineSeg3d l ? new Line3d(l.StartPoint, l.EndPoint) : this as Line3d;
            return line != null;
        }

        public Point3d EvalPoint(double param, int numDeriv, ref List<Vector3d> derivatives)
        {
            if (this is CircArc3d a)
                return a.EvalPoint(param, numDeriv, ref derivatives);
            // Non-arc curves get one derivative, end minus start. That is a segment's exact
            // derivative under EvalPoint's start + (end − start) · param, whatever numDeriv asks
            // for.
            derivatives = new List<Vector3d> { EndPoint - StartPoint };
            return EvalPoint(param);
        }

        /// <summary>Reverses the direction of the curve (start and end swap).</summary>
        public Curve3d ReverseParam()
        {
            // Only segments change, in place; any other curve is returned as it is, and the same
            // object comes back either way.
            if (this is LineSeg3d l)
                l.Set(l.EndPoint, l.StartPoint);
            return this;
        }

        /// <summary>
        /// Length is taken in proportion to the parameter span. Example: a segment of length 10 on
        /// [0, 1], from 0.2 to 0.7, gives 10 · 0.5 / 1 = 5. Arcs are exact too, since their
        /// parameter is the angle. The Max with double.Epsilon keeps an empty interval from
        /// dividing by zero.
        /// </summary>
        public double Length(double from, double to) => LengthOfCurve * (to - from) / Math.Max(GetInterval().Length, double.Epsilon);
        public double DistanceTo(Point3d pnt) => ClosestTo(pnt).DistanceTo(pnt);

        public bool GetNormalPoint(Point3d pnt, out Point3dOnCurve normal)
        {
            // The closest point is handed back as the normal point, and the result is true
            // whenever the call returns.
            normal = GetClosestPointTo(pnt);
            return true;
        }

        /// <summary>Trims the curve to the given parameter range; false when it is not inside the curve's own.</summary>
        public bool SetInterval(Interval range)
        {
            // Only segments can be trimmed, and only to a range lying inside their own interval.
            if (!(this is LineSeg3d l) || range == null || !GetInterval().Contains(range))
                return false;
            // Both new ends are evaluated before Set, because EvalPoint reads the current ends.
            // Example: (0,0,0)–(10,0,0) with [0.2, 0.5] becomes (2,0,0)–(5,0,0).
            Point3d s = EvalPoint(range.Lower), e = EvalPoint(range.Upper);
            l.Set(s, e);
            return true;
        }

        /// <summary>The parameter at the given length along the curve from param, forward or backward.</summary>
        public double ParamAtLength(double param, double length, bool forward = true)
        {
            // An arc's parameter is its angle, so a length covers length / radius radians; a
            // segment's parameter is a fraction, so it covers length / Length. Example: an arc of
            // radius 2 and length 3 moves the parameter by 1.5. For any other curve perUnit is 0,
            // so param comes back unchanged.
            double perUnit = this is CircArc3d a ? 1 / a.Radius : this is LineSeg3d l ? 1 / l.Length : 0;
            return forward ? param + length * perUnit : param - length * perUnit;
        }

        public Point3d ClosestPointTo(Line3d line, out Point3d pnt)
        {
            // Alternating projections between the line and this curve settle on the nearest pair.
            pnt = ClosestTo(line.PointOnLine);
            for (int i = 0; i < 32; i++)
            {
                Vector3d d = line.Direction;
                // This is the orthogonal foot of pnt on the line. Dividing by d·d makes it right
                // for a direction of any length.
                Point3d onLine = line.PointOnLine + d * ((pnt - line.PointOnLine).DotProduct(d) / d.DotProduct(d));
                pnt = ClosestTo(onLine);
            }
            return pnt;
        }
    }

    public partial class LineSeg3d
    {
        /// <summary>
        /// The ends are written straight into the native segment, so every holder of this object
        /// sees the change.
        /// </summary>
        public unsafe void Set(Point3d start, Point3d end)
        {
            Seg->start.Set(start.X, start.Y, start.Z);
            Seg->end.Set(end.X, end.Y, end.Z);
        }
    }

    public partial class LineSeg3d
    {
        /// <summary>
        /// The end is start + dir, so the length of dir becomes the segment's length.
        /// </summary>
        public LineSeg3d(Point3d start, Vector3d dir) : this(start, start + dir) { }
    }

    public partial class Plane3d
    {
        /// <summary>
        /// The XY plane: through the origin with the Z axis as its normal.
        /// </summary>
        public Plane3d() : this(Point3d.Origin, Vector3d.ZAxis) { }

        /// <summary>The plane through three points.</summary>
        public unsafe void Set(Point3d p1, Point3d p2, Point3d p3)
        {
            // By the right-hand rule, the normal points to the side from which p1, p2 and p3 run
            // counterclockwise; it is normalized before being stored.
            Vector3d n = (p2 - p1).CrossProduct(p3 - p1).GetNormal();
            ((McGePlane*)m_pUmObj)->origin.Set(p1.X, p1.Y, p1.Z);
            ((McGePlane*)m_pUmObj)->normal.Set(n.X, n.Y, n.Z);
        }

        /// <summary>
        /// The dot product equals the distance when Normal has unit length, as Set stores it.
        /// </summary>
        public double DistanceTo(Point3d pnt) => Math.Abs((pnt - PointOnPlane).DotProduct(Normal));
        /// <summary>
        /// For example, on the XY plane (3, 4, 5) maps to (3, 4, 0).
        /// </summary>
        public Point3d ClosestPointTo(Point3d pnt) => pnt - Normal * (pnt - PointOnPlane).DotProduct(Normal);
    }

    public partial class NurbCurve3d
    {
        /// <summary>Spline data and edits are the geometry kernel's (plain stand-ins).</summary>
        public NurbCurve3d(List<Point3d> fitPoints) : base(GeEntityDelFlag.kOwnIt) { }
        public List<double> Knots => new List<double>();
        public bool GetFitPointAt(int index, ref Point3d pnt) => false;
        public Curve3d Simplify(Tolerance tol) => null;
        public bool HardTrimByParams(double from, double to) => false;
    }

    public partial class CurveCurveInt3d
    {
        public CurveCurveInt3d() : base(GeEntityDelFlag.kOwnIt) { }

        /// <summary>
        /// The intersection is computed on a temporary object and its two lists are copied in,
        /// replacing any earlier result. m_on1[i] and m_on2[i] describe the same meeting point on
        /// c1 and on c2.
        /// </summary>
        public void Set(Curve3d c1, Curve3d c2, Vector3d planeNormal, Tolerance tol)
        {
            var found = new CurveCurveInt3d(c1, c2, planeNormal, tol);
            m_on1.Clear();
            m_on2.Clear();
            m_on1.AddRange(found.m_on1);
            m_on2.AddRange(found.m_on2);
        }

        /// <summary>
        /// The point is read from the first curve's list; an index past the count throws from the
        /// List indexer.
        /// </summary>
        public Point3d IntPoint(int i) => m_on1[i].Pnt3d;
    }

    public partial class Interval
    {
        /// <summary>
        /// For example, [0, +∞) counts as unbounded.
        /// </summary>
        public bool IsUnBounded() => double.IsInfinity(m_lower) || double.IsInfinity(m_upper);
    }

    public partial class GeEntity3d
    {
        public bool IsEqualTo(object obj) => IsEqualTo(obj, Tolerance.Global);
    }

    public partial class Cone
    {
        public unsafe Cone(Point3d basePnt, Vector3d axis, double r1, double r2, double height) : this(NativeHeap.New<mcsCone>(), GeEntityDelFlag.kOwnIt) { }
    }

    public partial class Cylinder
    {
        public unsafe Cylinder(Point3d basePnt, Vector3d axis, double radius, double height) : this(NativeHeap.New<mcsCylinder>(), GeEntityDelFlag.kOwnIt) { }
    }

    public partial class Line3d
    {
        public Line3d(Point3d pnt, Vector3d dir) : this(pnt, pnt + dir) { }
    }

    public partial class Polyline3d
    {
        /// <summary>The first derivative (direction) of the polyline at a point on it.</summary>
        public bool GetFirstDeriv(Point3d pnt, ref Vector3d deriv)
        {
            // The derivative is the chord from the first to the last vertex, the same at every
            // point; it needs at least two vertices and a point on the polyline.
            if (Points.Count < 2 || !IsOnCurve(pnt, Tolerance.Global))
                return false;
            deriv = EndPoint - StartPoint;
            return true;
        }

        public bool GetFirstDeriv(Point3d pnt, ref Vector3d deriv, Tolerance tol) => GetFirstDeriv(pnt, ref deriv);

        public bool GetFirstDeriv(double param, ref Vector3d deriv)
        {
            // Unlike the point overload, only the vertex count is checked, so any param is
            // accepted.
            if (Points.Count < 2)
                return false;
            deriv = EndPoint - StartPoint;
            return true;
        }

        public partial class VertexDataOfPolyline
        {
            /// <summary>Adds a vertex: a line segment runs to it from the last one.</summary>
            public void AddVertex(Point3d pnt) => owner.Points.Add(pnt);
        }
    }

    public sealed partial class BoundBlock
    {
        public BoundBlock(bool empty) : this() { }

        public bool Contains(Point3d pnt)
        {
            Point3d min = MinPoint, max = MaxPoint;
            // Points on the faces count as inside; the test is axis-aligned, against MinPoint and
            // MaxPoint.
            return pnt.X >= min.X && pnt.Y >= min.Y && pnt.Z >= min.Z && pnt.X <= max.X && pnt.Y <= max.Y && pnt.Z <= max.Z;
        }

        public static BoundBlock Merge(BoundBlock[] blocks, bool ortho)
        {
            // Starts from a newly constructed block and merges each one in, so an empty array
            // returns that block as it was made.
            var res = new BoundBlock();
            foreach (BoundBlock b in blocks)
                res.MergeWith(b);
            return res;
        }

        public static BoundBlock Merge(Point3d[] pnts, bool ortho)
        {
            var res = new BoundBlock();
            foreach (Point3d p in pnts)
                res.MergeWith(new BoundBlock(p, p));
            return res;
        }

        public BoundBlock GetOrthogonal() => MakeOrthogonal();
        public bool IsDisjoint(BoundBlock other) => IsDisjoint(other, 0);

        public List<Point3d> GetCorners()
        {
            var res = new List<Point3d>();
            // The bits of i choose the sizes added: bit 0 adds X, bit 1 adds Y and bit 2 adds Z.
            // Example: i = 5 (binary 101) gives BasePoint + Direction1·SizeByX +
            // Direction3·SizeByZ; 0 is the base point and 7 is the opposite corner.
            for (int i = 0; i < 8; i++)
                res.Add(BasePoint + Direction1 * (SizeByX * (i & 1)) + Direction2 * (SizeByY * ((i >> 1) & 1)) + Direction3 * (SizeByZ * (i >> 2)));
            return res;
        }

        public BoundBlock TransformBy(Matrix3d m) => this;
        public void SetDirections(Vector3d d1, Vector3d d2, Vector3d d3) { }
    }

    public partial class Image3d
    {
        /// <summary>Faces of the image are the renderer's mesh (plain stand-ins: none).</summary>
        public int NumFaceIndices => 0;
        public int GetFacePointIndex(int i) => 0;
        public Point3d GetFacePoint(int i) => Point3d.Origin;
        public Color EdgesColor { get; set; }
        public Color FacesSimpleColor { get; set; }
    }

    public partial class TextGeom
    {
        /// <summary>The text is the engine's string (plain stand-in).</summary>
        public void SetText(string text) { }
    }

    public partial class SurfaceEnt3d
    {
        /// <summary>Surface parameters and evaluation: the engine's kernel (plain stand-ins).</summary>
        public Point2d ParamOf(Point3d pnt) => default(Point2d);
        public Point3d EvalPoint(Point2d param, int numDeriv, ref List<Vector3d> derivatives, ref Vector3d normal) => Point3d.Unknown;
    }

    public partial class GeCylinder
    {
        public GeCylinder(Cylinder cyl) : base(GeEntityDelFlag.kOwnIt) { }
    }

    public partial class CircArc3d
    {
        public CircArc3d(CircArc3d other) : this(other.Center, other.Normal, other.RefVector, other.Radius, other.StartAng, other.EndAng) { }

        /// <summary>The arc from start through mid to end.</summary>
        public CircArc3d(Point3d start, Point3d mid, Point3d end) : this(Circle(start, mid, end, out Vector3d n, out Vector3d r, out double rad, out double endAng), n, r, rad, 0, endAng) { }

        static Point3d Circle(Point3d p1, Point3d p2, Point3d p3, out Vector3d n, out Vector3d r, out double radius, out double endAng)
        {
            Vector3d b = p2 - p1, c = p3 - p1, w = b.CrossProduct(c);
            // This is the circumcenter of the three points. Example: (1,0,0), (0,1,0), (−1,0,0)
            // give b = (−1,1,0), c = (−2,0,0), w = (0,0,2) and a center at the origin.
            Point3d center = p1 + (c * b.DotProduct(b) - b * c.DotProduct(c)).CrossProduct(w) / (2 * w.DotProduct(w));
            n = w.GetNormal();
            // The reference vector points from the center to p1, so p1 sits at angle 0 and the arc
            // starts there.
            r = (p1 - center).GetNormal();
            radius = (p1 - center).Length;
            Vector3d e = p3 - center;
            // This is p3's angle about n, measured from r. In the example it is atan2(0, −1) = π.
            double a = Math.Atan2(e.DotProduct(n.CrossProduct(r)), e.DotProduct(r));
            // Atan2 returns values in (−π, π], so a negative angle is shifted by 2π and 0 becomes
            // a full turn. The end angle therefore lies in (0, 2π], with the mid point lying on
            // the way.
            endAng = a > 0 ? a : a + 2 * Math.PI;
            return center;
        }
    }
}
