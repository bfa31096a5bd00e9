// Geometry members called by 018_NetGeomExt (the trimmed polyline offset extension). Lines, segments and
// arcs keep their values in managed memory, so their intersections, parameters, splits and offsets are
// computed here; the polyline's vertices are the kernel stand-in's (stubs/Native/038/Polyline.cs).
using System;
using System.Collections.Generic;

namespace Pelvira.Geometry
{
    public partial class GeomExtension
    {
        /// <summary>
        /// Shared by every polyline for the life of the process; entries are never removed, and
        /// registering the same extension twice makes GetTrimmedOffset ask it twice.
        /// </summary>
        static readonly List<GeomExtension> s_extensions = new List<GeomExtension>();

        /// <summary>The extensions registered so far, in order.</summary>
        public static IReadOnlyList<GeomExtension> Extensions => s_extensions;

        /// <summary>Registers ext; Polyline3d.GetTrimmedOffset asks the registered extensions in turn.</summary>
        public static void AddExtension(GeomExtension ext)
        {
            s_extensions.Add(ext);
        }
    }

    public partial class Interval
    {
        double m_lower, m_upper, m_tol;

        /// <summary>
        /// m_tol widens both ends in Contains; for example Interval(0, 1, 0.01) contains 1.005 and
        /// -0.01 but not 1.02.
        /// </summary>
        public Interval(double lower, double upper, double tol) { Set(lower, upper); m_tol = tol; }
        public double Lower => m_lower;
        public double Upper => m_upper;
        public void Set(double lower, double upper) { m_lower = lower; m_upper = upper; }
        /// <summary>
        /// Both bounds are inclusive once widened by m_tol.
        /// </summary>
        public bool Contains(double val) => val >= m_lower - m_tol && val <= m_upper + m_tol;
        /// <summary>
        /// The cast to object makes the null test a reference comparison; a null interval is never
        /// contained.
        /// </summary>
        public bool Contains(Interval other) => (object)other != null && Contains(other.Lower) && Contains(other.Upper);
    }

    public partial class Point3dOnCurve
    {
        /// <summary>
        /// Lets CurveCurveInt3d record the curve, the parameter and the point of one intersection
        /// together.
        /// </summary>
        internal Point3dOnCurve(Curve3d crv, double param, Point3d pnt) : this(crv) { Parameter = param; Pnt3d = pnt; }
        public double Parameter { get; set; }
        public Point3d Pnt3d { get; set; }
        public Point3d Point() => Pnt3d;
    }

    public partial class CurveCurveInt3d
    {
        /// <summary>
        /// Parallel lists: index i of each holds the same meeting point, seen from c1 and from c2.
        /// </summary>
        readonly List<Point3dOnCurve> m_on1 = new List<Point3dOnCurve>(), m_on2 = new List<Point3dOnCurve>();

        /// <summary>The points where c1 and c2 (segments, lines and arcs in the plane of planeNormal) meet.</summary>
        public CurveCurveInt3d(Curve3d c1, Curve3d c2, Vector3d planeNormal, Tolerance tol) : base(GeEntityDelFlag.kOwnIt)
        {
            // Intersect works on the carriers (infinite line, full circle), so each point is kept
            // only when it also lies within EqualPoint of both bounded curves.
            foreach (Point3d p in Curve3d.Intersect(c1, c2, tol))
                if (c1.IsOnCurve(p, tol) && c2.IsOnCurve(p, tol))
                {
                    m_on1.Add(new Point3dOnCurve(c1, c1.ParamAt(p, tol), p));
                    m_on2.Add(new Point3dOnCurve(c2, c2.ParamAt(p, tol), p));
                }
        }

        /// <summary>
        /// Both lists grow together, so either count gives the number of meeting points.
        /// </summary>
        public int NumIntPoints => m_on1.Count;
        public Point3dOnCurve GetPointOnCurve1(int i) => m_on1[i];
        public Point3dOnCurve GetPointOnCurve2(int i) => m_on2[i];
    }

    public partial class Curve3d
    {
        /// <summary>
        /// Line3d and other unlisted kinds get default(Point3d), the origin; a Line3d's base point
        /// is PointOnLine instead.
        /// </summary>
        public Point3d StartPoint => this is LineSeg3d l ? l.StartPoint : this is CircArc3d a ? a.StartPoint : this is Polyline3d p ? p.Points.FirstPoint : default(Point3d);
        public Point3d EndPoint => this is LineSeg3d l ? l.EndPoint : this is CircArc3d a ? a.EndPoint : this is Polyline3d p ? p.Points.LastPoint : default(Point3d);
        /// <summary>
        /// For other curve kinds, pnt is left unchanged and false is returned.
        /// </summary>
        public bool HasStartPoint(ref Point3d pnt) { if (!(this is LineSeg3d || this is CircArc3d)) return false; pnt = StartPoint; return true; }
        public bool HasEndPoint(ref Point3d pnt) { if (!(this is LineSeg3d || this is CircArc3d)) return false; pnt = EndPoint; return true; }
        /// <summary>
        /// An arc's midpoint is at the average of its angles and a segment's is halfway along;
        /// other kinds give Point3d.Unknown.
        /// </summary>
        public Point3d MidPoint => this is CircArc3d a ? a.PointAt((a.StartAng + a.EndAng) / 2) : this is LineSeg3d ? StartPoint + (EndPoint - StartPoint) * 0.5 : Point3d.Unknown;

        /// <summary>A segment runs over [0, 1], an arc over its angles, a line over all numbers.</summary>
        public Interval GetInterval() =>
            this is CircArc3d a ? new Interval(a.StartAng, a.EndAng, 0) : this is Line3d ? new Interval(double.MinValue, double.MaxValue, 0) : new Interval(0, 1, 0);

        /// <summary>
        /// The curve's range is widened by tol.EqualVector on each side; a segment accepts param
        /// 1.0000005 when EqualVector is 1e-6.
        /// </summary>
        public bool IsOn(double param, Tolerance tol) => new Interval(GetInterval().Lower - tol.EqualVector, GetInterval().Upper + tol.EqualVector, 0).Contains(param);

        /// <summary>
        /// For a Line3d the projection is divided by the squared length of Direction, so
        /// PointOnLine gives 0 and PointOnLine + Direction gives 1; unlisted kinds give 0.
        /// </summary>
        internal double ParamAt(Point3d p, Tolerance tol) =>
            this is CircArc3d a ? a.ParamOf(p, tol) : this is LineSeg3d l ? l.ParamOf(p, tol) : this is Line3d ln ? (p - ln.PointOnLine).DotProduct(ln.Direction) / ln.Direction.DotProduct(ln.Direction) : 0;

        /// <summary>
        /// On the curve means within tol.EqualPoint of the nearest point that ClosestTo finds.
        /// </summary>
        internal bool IsOnCurve(Point3d p, Tolerance tol) => ClosestTo(p).DistanceTo(p) <= tol.EqualPoint;

        /// <summary>The point of this segment, line or arc nearest to p.</summary>
        internal Point3d ClosestTo(Point3d p)
        {
            if (this is CircArc3d a)
            {
                // Removing the component along the normal projects p into the arc's plane.
                Vector3d d = p - a.Center;
                d -= a.Normal * d.DotProduct(a.Normal);
                // The nearer endpoint is the fallback when the circle point is off the arc or p
                // lies on the axis.
                Point3d best = a.StartPoint.DistanceTo(p) < a.EndPoint.DistanceTo(p) ? a.StartPoint : a.EndPoint;
                if (d.Length > 0)
                {
                    // Scaling the in-plane offset to the radius gives the nearest point of the
                    // full circle.
                    Point3d q = a.Center + d * (a.Radius / d.Length);
                    double t = a.ParamOf(q, new Tolerance(1e-12, 1e-12));
                    // The circle point replaces the endpoint only when its angle, found with a
                    // tight 1e-12 tolerance, is at most EndAng and it is nearer to p.
                    if (t <= a.EndAng + 1e-12 && q.DistanceTo(p) < best.DistanceTo(p))
                        best = q;
                }
                return best;
            }
            Point3d s = StartPoint;
            Vector3d dir = this is Line3d ln ? ln.Direction : EndPoint - s;
            if (this is Line3d l3)
                s = l3.PointOnLine;
            // A zero-length segment has no direction, so its start point is the answer.
            double dd = dir.DotProduct(dir);
            if (dd == 0)
                return s;
            double u = (p - s).DotProduct(dir) / dd;
            // Only segments clamp the projection to [0, 1]; for a segment (0,0,0)-(2,0,0) and p
            // (3,1,0), u = 1.5 clamps to 1, giving (2,0,0), while a line would give (3,0,0).
            if (!(this is Line3d))
                u = Math.Max(0, Math.Min(1, u));
            return s + dir * u;
        }

        /// <summary>The points where the carriers (infinite line, full circle) of two planar curves meet.</summary>
        internal static List<Point3d> Intersect(Curve3d c1, Curve3d c2, Tolerance tol)
        {
            var res = new List<Point3d>();
            // Swapping puts any arc second, so a line or segment meeting an arc needs only one
            // branch.
            if (c1 is CircArc3d && !(c2 is CircArc3d))
                return Intersect(c2, c1, tol);
            if (c1 is CircArc3d a1 && c2 is CircArc3d a2)
            {
                Vector3d d = a2.Center - a1.Center;
                double l = d.Length;
                // Concentric circles, circles too far apart and one circle inside the other give
                // no points.
                if (l < tol.EqualPoint || l > a1.Radius + a2.Radius + tol.EqualPoint || l < Math.Abs(a1.Radius - a2.Radius) - tol.EqualPoint)
                    return res;
                // x is the distance from a1's centre along d to the common chord and h is half the
                // chord; radii 5 and 5 with centres 8 apart give x = 4 and h = 3.
                double x = (l * l + a1.Radius * a1.Radius - a2.Radius * a2.Radius) / (2 * l);
                double h = Math.Sqrt(Math.Max(0, a1.Radius * a1.Radius - x * x));
                Point3d m = a1.Center + d * (x / l);
                // The chord direction is taken across d in a1's plane, which takes both circles as
                // coplanar.
                Vector3d perp = a1.Normal.CrossProduct(d).GetNormal();
                res.Add(m + perp * h);
                // When h is within EqualPoint the circles touch, and the single point is not
                // repeated.
                if (h > tol.EqualPoint)
                    res.Add(m - perp * h);
                return res;
            }
            Point3d s = c1 is Line3d ln1 ? ln1.PointOnLine : c1.StartPoint;
            Vector3d dir = c1 is Line3d ln2 ? ln2.Direction : c1.EndPoint - c1.StartPoint;
            // A zero-length segment gives no points.
            if (dir.Length == 0)
                return res;
            if (c2 is CircArc3d arc)
            {
                Vector3d f = s - arc.Center;
                // Solves |s + dir·t − centre|² = radius² for t; a line from (−10,0,0) along
                // (1,0,0) meeting radius 5 at the origin gives B = −20, C = 75, disc = 100 and t =
                // 5 and 15, the points (−5,0,0) and (5,0,0).
                double A = dir.DotProduct(dir), B = 2 * f.DotProduct(dir), C = f.DotProduct(f) - arc.Radius * arc.Radius;
                double disc = B * B - 4 * A * C;
                // A slightly negative discriminant within tolerance counts as touching, with one
                // point.
                if (disc < -tol.EqualPoint * A)
                    return res;
                double r = Math.Sqrt(Math.Max(0, disc));
                res.Add(s + dir * ((-B - r) / (2 * A)));
                // The second root is added only when the two roots lie more than EqualPoint apart
                // in space.
                if (r * Math.Sqrt(A) / (2 * A) > tol.EqualPoint / 2)
                    res.Add(s + dir * ((-B + r) / (2 * A)));
                return res;
            }
            Point3d s2 = c2 is Line3d ln3 ? ln3.PointOnLine : c2.StartPoint;
            Vector3d dir2 = c2 is Line3d ln4 ? ln4.Direction : c2.EndPoint - c2.StartPoint;
            Vector3d n = dir.CrossProduct(dir2);
            double nn = n.DotProduct(n);
            // Near-parallel carriers, whose squared sine of the angle is at most 1e-24, give no
            // point.
            if (nn <= 1e-24 * dir.DotProduct(dir) * dir2.DotProduct(dir2))
                return res;
            // t gives the point of the first carrier nearest the second; for skew lines this point
            // lies off c2, and callers reject it through IsOnCurve.
            double t = (s2 - s).CrossProduct(dir2).DotProduct(n) / nn;
            res.Add(s + dir * t);
            return res;
        }

        public void GetSplitCurves(double param, ref Curve3d piece1, ref Curve3d piece2)
        {
            // An arc splits at an angle; a segment at a fraction, so param 0.25 on (0,0,0)-(4,0,0)
            // splits at (1,0,0); other kinds leave both pieces as they were.
            if (this is CircArc3d a)
            {
                piece1 = new CircArc3d(a.Center, a.Normal, a.RefVector, a.Radius, a.StartAng, param);
                piece2 = new CircArc3d(a.Center, a.Normal, a.RefVector, a.Radius, param, a.EndAng);
            }
            else if (this is LineSeg3d l)
            {
                Point3d m = l.StartPoint + (l.EndPoint - l.StartPoint) * param;
                piece1 = new LineSeg3d(l.StartPoint, m);
                piece2 = new LineSeg3d(m, l.EndPoint);
            }
        }

        /// <summary>
        /// The offset by dist to the left of the curve's direction in the plane of planeNormal (an arc turning
        /// around planeNormal shrinks); empty when an arc would shrink to nothing.
        /// </summary>
        public List<Curve3d> GetTrimmedOffset(double dist, Vector3d planeNormal, GeOffsetCrvExtType extType, Tolerance tol)
        {
            var res = new List<Curve3d>();
            if (this is CircArc3d a)
            {
                // An arc whose normal agrees with planeNormal shrinks: radius 5 and dist 2 give 3,
                // or 7 when the normal is reversed; a normal across planeNormal has sign 0 and
                // keeps the radius.
                double r = a.Radius - dist * Math.Sign(a.Normal.DotProduct(planeNormal));
                if (r > tol.EqualPoint)
                    res.Add(new CircArc3d(a.Center, a.Normal, a.RefVector, r, a.StartAng, a.EndAng));
            }
            else if (this is LineSeg3d l)
            {
                // planeNormal × direction points left of the segment, so with planeNormal +Z a
                // segment along +X moves by dist toward +Y.
                Vector3d shift = planeNormal.CrossProduct(l.EndPoint - l.StartPoint).GetNormal() * dist;
                res.Add(new LineSeg3d(l.StartPoint + shift, l.EndPoint + shift));
            }
            return res;
        }

        public bool IsDegenerate(ref GeEntityId type, Tolerance tol)
        {
            // A segment is degenerate when it is no longer than EqualPoint, an arc when its radius
            // or its length is; only other kinds never are.
            bool deg = this is LineSeg3d l ? l.Length <= tol.EqualPoint : this is CircArc3d a && (a.Radius <= tol.EqualPoint || a.Length <= tol.EqualPoint);
            // type is written only for a degenerate curve, as a point.
            if (deg)
                type = GeEntityId.gePosition3d;
            return deg;
        }

        /// <summary>0 where the curves meet, else the least distance between points of one and the other.</summary>
        public double DistanceTo(Curve3d other)
        {
            // Meeting curves are at distance 0; otherwise the minimum is approximated by
            // projecting 65 samples of each curve onto the other.
            if (new CurveCurveInt3d(this, other, new Vector3d(0, 0, 1), Tolerance.Global).NumIntPoints > 0)
                return 0;
            double min = double.MaxValue;
            foreach (Point3d p in Samples())
                min = Math.Min(min, other.ClosestTo(p).DistanceTo(p));
            foreach (Point3d p in other.Samples())
                min = Math.Min(min, ClosestTo(p).DistanceTo(p));
            return min;
        }

        internal IEnumerable<Point3d> Samples()
        {
            // 65 evenly spaced points including both ends: along the arc's angles, or from start
            // to end for other kinds.
            for (int i = 0; i <= 64; i++)
                yield return this is CircArc3d a ? a.PointAt(a.StartAng + (a.EndAng - a.StartAng) * i / 64) : StartPoint + (EndPoint - StartPoint) * (i / 64.0);
        }

        public BoundBlock OrthoBoundBlock() => OrthoBoundBlock(GetInterval());
    }

    public partial class Line3d
    {
        /// <summary>
        /// Parallel directions are not enough: the other line must also pass within EqualPoint of
        /// this line's base point.
        /// </summary>
        public bool IsColinearTo(Line3d other, Tolerance tol) =>
            Direction.IsParallelTo(other.Direction, tol) && other.ClosestTo(PointOnLine).DistanceTo(PointOnLine) <= tol.EqualPoint;

        public bool IntersectWith(Line3d other, ref Point3d ip, Tolerance tol)
        {
            List<Point3d> pts = Intersect(this, other, tol);
            // Only the first carrier point is used; for skew lines it misses other by more than
            // EqualPoint and the result is false, leaving ip unchanged.
            if (pts.Count == 0 || !other.IsOnCurve(pts[0], tol))
                return false;
            ip = pts[0];
            return true;
        }
    }

    public partial class LineSeg3d
    {
        /// <summary>
        /// Not normalised, so parameters 0 and 1 fall on the two endpoints.
        /// </summary>
        public Vector3d Direction => EndPoint - StartPoint;
        /// <summary>
        /// The block spans the points at the interval's bounds, as parameters along the
        /// unnormalised direction.
        /// </summary>
        public override BoundBlock OrthoBoundBlock(Interval intrv) =>
            BoundBlock.Around(new[] { StartPoint + Direction * intrv.Lower, StartPoint + Direction * intrv.Upper });
        /// <summary>
        /// Compares the infinite carriers, so two segments on one line but far apart still count as
        /// colinear.
        /// </summary>
        public bool IsColinearTo(LineSeg3d other) =>
            new Line3d(StartPoint, EndPoint).IsColinearTo(new Line3d(other.StartPoint, other.EndPoint), Tolerance.Global);
        /// <summary>0 at the start, 1 at the end, of the projection of pnt on the segment's line.</summary>
        public double ParamOf(Point3d pnt, Tolerance tol) => (pnt - StartPoint).DotProduct(Direction) / Direction.DotProduct(Direction);
    }

    public partial class CircArc3d
    {
        /// <summary>The block around the arc between the angles: its ends and the points where it turns along an axis.</summary>
        public override BoundBlock OrthoBoundBlock(Interval intrv)
        {
            // Each coordinate of PointAt(t) has extremes where tan t equals the ratio of the q and
            // r components, at atan2 + kπ.
            var pts = new List<Point3d> { PointAt(intrv.Lower), PointAt(intrv.Upper) };
            Vector3d r = RefVector, q = Normal.CrossProduct(RefVector);
            // Starting at t0 − 4π and stepping by π reaches every extreme in the interval for
            // intervals starting no lower than about −3π.
            foreach (double t0 in new[] { Math.Atan2(q.X, r.X), Math.Atan2(q.Y, r.Y), Math.Atan2(q.Z, r.Z) })
                for (double t = t0 - 4 * Math.PI; t <= intrv.Upper; t += Math.PI)
                    if (t >= intrv.Lower)
                        pts.Add(PointAt(t));
            return BoundBlock.Around(pts);
        }

        /// <summary>The full circle around center in the plane of normal.</summary>
        public CircArc3d(Point3d center, Vector3d normal, double radius)
            : this(center, normal, normal.CrossProduct(Math.Abs(normal.GetNormal().X) < 0.9 ? new Vector3d(1, 0, 0) : new Vector3d(0, 1, 0)), radius, 0, 2 * Math.PI)
        {
        }

        public bool IntersectWith(Line3d line, ref int n, ref Point3d p1, ref Point3d p2, Tolerance tol) => Meet(line, ref n, ref p1, ref p2, tol);
        public bool IntersectWith(CircArc3d arc, ref int n, ref Point3d p1, ref Point3d p2, Tolerance tol) => Meet(arc, ref n, ref p1, ref p2, tol);

        bool Meet(Curve3d other, ref int n, ref Point3d p1, ref Point3d p2, Tolerance tol)
        {
            // Carrier points kept only where they lie on both bounded curves, so n ranges from 0
            // to 2.
            List<Point3d> pts = Intersect(this, other, tol).FindAll(p => IsOnCurve(p, tol) && other.IsOnCurve(p, tol));
            n = pts.Count;
            // p1 and p2 are written only when that many points exist, and otherwise keep the
            // caller's values.
            if (n > 0) p1 = pts[0];
            if (n > 1) p2 = pts[1];
            return n > 0;
        }

        /// <summary>The arc from start to end turning around normal by 4 atan(bulge) (a negative bulge turns the other way).</summary>
        public static CircArc3d MakeArcWithBulge(Point3d start, Point3d end, Vector3d normal, double bulge, Tolerance tol)
        {
            Vector3d n = normal.GetNormal();
            // A negative bulge flips the normal so the sweep stays positive.
            if (bulge < 0) { n = -n; bulge = -bulge; }
            double sweep = 4 * Math.Atan(bulge);
            Vector3d chord = end - start;
            // A zero-length chord or a zero bulge gives null.
            if (chord.Length <= tol.EqualPoint || sweep == 0)
                return null;
            // The centre sits off the chord's midpoint by half the chord over tan(sweep/2), along
            // normal × chord; start (0,0,0), end (2,0,0), normal +Z and bulge tan(π/8) give sweep
            // π/2 and centre (1,1,0).
            Point3d c = start + chord * 0.5 + n.CrossProduct(chord).GetNormal() * (chord.Length / 2 / Math.Tan(sweep / 2));
            Vector3d r = start - c;
            // The reference vector points from the centre to start, so start is at angle 0 and end
            // at sweep.
            return new CircArc3d(c, n, r.GetNormal(), r.Length, 0, sweep);
        }
    }

    public partial class Polyline3d
    {
        /// <summary>The offset the first registered extension that answers gives; null when none does.</summary>
        public List<Polyline3d> GetTrimmedOffset(PolylineOffsetData offsetData)
        {
            // Extensions are asked in registration order; the first to return s_Ok supplies
            // offsetData.Result, and no registered extension or no answer gives null.
            foreach (GeomExtension ext in GeomExtension.Extensions)
                if (ext.GetPolylineTrimmedOffset(this, offsetData) == hresult.s_Ok)
                    return offsetData.Result;
            return null;
        }

        /// <summary>
        /// A view of the native polyline data behind m_pUmObj; Pts and Arcs are parallel, Arcs[i]
        /// being the arc that leaves vertex i, or null for a straight segment.
        /// </summary>
        unsafe PlineData Data => PlineData.Of((mcsPline3d*)m_pUmObj);

        static bool Near(Point3d a, Point3d b) => a.DistanceTo(b) <= PlineData.JoinTol;

        /// <summary>
        /// Adds a segment or an arc at the end it meets (turned round when it meets by its own end) or before the
        /// start; false for another kind of curve, a closed polyline or a curve that meets neither end. The
        /// polyline closes when its last point comes back onto its first.
        /// </summary>
        public bool AddGeometry(Curve3d curve)
        {
            PlineData d = Data;
            var arc = curve as CircArc3d;
            if (d.Closed || !(arc != null || curve is LineSeg3d))
                return false;
            Point3d s = curve.StartPoint, e = curve.EndPoint;
            // ArcData's second argument gives the arc run backwards, used when the curve joins by
            // its own end.
            McGeCircArc3d? fwd = arc == null ? null : (McGeCircArc3d?)PlineData.ArcData(arc, false);
            McGeCircArc3d? back = arc == null ? null : (McGeCircArc3d?)PlineData.ArcData(arc, true);
            int n = d.Pts.Count;
            // Ends are tried in this order: last vertex to the curve's start, last vertex to its
            // end, first vertex to its end, first vertex to its start. Adding (0,0,0)-(0,1,0) to
            // (0,0,0)-(1,0,0) falls to the last case and gives (0,1,0)-(0,0,0)-(1,0,0).
            if (n == 0) { d.Add(s, fwd); d.Add(e, null); }
            else if (Near(d.Pts[n - 1], s)) { d.Arcs[n - 1] = fwd; d.Add(e, null); }
            else if (Near(d.Pts[n - 1], e)) { d.Arcs[n - 1] = back; d.Add(s, null); }
            else if (Near(d.Pts[0], e)) { d.Pts.Insert(0, s); d.Arcs.Insert(0, fwd); }
            else if (Near(d.Pts[0], s)) { d.Pts.Insert(0, e); d.Arcs.Insert(0, back); }
            else return false;
            n = d.Pts.Count;
            // At least three vertices are needed, and on closing the repeated last vertex and its
            // arc entry are dropped.
            if (n > 2 && Near(d.Pts[0], d.Pts[n - 1]))
            {
                d.Pts.RemoveAt(n - 1);
                d.Arcs.RemoveAt(n - 1);
                d.Closed = true;
            }
            // Changed follows each edit, as the point indexer's setter also does.
            d.Changed();
            return true;
        }

        /// <summary>
        /// Whether the vertices and arcs lie in one plane within tol: the plane through the first point, normal to
        /// the first arc or to the outline (a straight polyline takes the Z axis, or a normal across it).
        /// </summary>
        public bool IsPlanar(out Plane3d plane, Tolerance tol)
        {
            plane = null;
            PlineData d = Data;
            // An empty polyline is not planar, and plane stays null.
            if (d.Pts.Count == 0)
                return false;
            Point3d o = d.Pts[0];
            var n = new Vector3d(0, 0, 0);
            // The sum of crosses from the first vertex is a normal of the outline; the first arc's
            // normal then overrides it.
            for (int i = 1; i < d.Pts.Count; i++)
                n += (d.Pts[i - 1] - o).CrossProduct(d.Pts[i] - o);
            foreach (McGeCircArc3d? a in d.Arcs)
                if (a.HasValue) { n = new Vector3d(a.Value.normal.x, a.Value.normal.y, a.Value.normal.z); break; }
            // A straight outline: a horizontal or zero-length one takes the Z axis, any other a
            // vector perpendicular to it.
            if (n.Length <= tol.EqualVector)
            {
                Vector3d dir = d.Pts[d.Pts.Count - 1] - o;
                n = dir.Length <= tol.EqualPoint || Math.Abs(dir.GetNormal().Z) <= tol.EqualVector ? Vector3d.ZAxis : dir.GetPerpendicularVector();
            }
            n = n.GetNormal();
            // Every vertex must lie within EqualPoint of the plane and every arc normal must be
            // parallel to its normal.
            foreach (Point3d p in d.Pts)
                if (Math.Abs((p - o).DotProduct(n)) > tol.EqualPoint)
                    return false;
            foreach (McGeCircArc3d? a in d.Arcs)
                if (a.HasValue && n.CrossProduct(new Vector3d(a.Value.normal.x, a.Value.normal.y, a.Value.normal.z)).Length > tol.EqualVector)
                    return false;
            plane = new Plane3d(o, n);
            return true;
        }

        public override bool IsClosed() => Data.Closed;
        /// <summary>
        /// With a tolerance, an open polyline also counts as closed when it has more than two
        /// points and its last one returns onto its first.
        /// </summary>
        public bool IsClosed(Tolerance tol) => Data.Closed || Points.Count > 2 && Points.FirstPoint.IsEqualTo(Points.LastPoint, tol);

        public override bool IsOn(Point3d pnt, Tolerance tol)
        {
            // On when within tol of any segment.
            foreach (Curve3d seg in Segments)
                if (seg.IsOnCurve(pnt, tol))
                    return true;
            return false;
        }

        /// <summary>The point of other nearest to this polyline; onThis gets the polyline's point.</summary>
        public Point3d ClosestPointTo(Curve3d other, ref Point3d onThis, Tolerance tol)
        {
            Point3d res = default(Point3d);
            double best = double.MaxValue;
            // Each of 65 samples of other is projected onto each segment and back onto other;
            // onThis and the result keep their initial values when there are no segments.
            foreach (Curve3d seg in Segments)
                foreach (Point3d q in other.Samples())
                {
                    Point3d p = seg.ClosestTo(q), r = other.ClosestTo(p);
                    if (p.DistanceTo(r) < best) { best = p.DistanceTo(r); onThis = p; res = r; }
                }
            return res;
        }

        /// <summary>The least distance between a segment of this polyline and one of other.</summary>
        public double DistanceTo(Polyline3d other)
        {
            // Pairwise segment distances; a polyline without segments gives double.MaxValue.
            double min = double.MaxValue;
            foreach (Curve3d seg in Segments)
                foreach (Curve3d seg2 in other.Segments)
                    min = Math.Min(min, seg.DistanceTo(seg2));
            return min;
        }

        public bool IsIn(Point3d pnt) => IsIn(pnt, Tolerance.Global);

        /// <summary>Same closed state, the same vertices in the same order and the same segments, within tol.</summary>
        public override bool IsEqualTo(object obj, Tolerance tol)
        {
            // Differing closed state, vertex count or segment count rule out equality at once.
            if (!(obj is Polyline3d o) || o.IsClosed() != IsClosed() || o.Points.Count != Points.Count || o.Segments.Count != Segments.Count)
                return false;
            // Segments are compared by midpoint, which tells an arc from a straight segment
            // between the same vertices.
            for (int i = 0; i < Points.Count; i++)
                if (!Points[i].IsEqualTo(o.Points[i], tol) || i < Segments.Count && !Segments[i].MidPoint.IsEqualTo(o.Segments[i].MidPoint, tol))
                    return false;
            return true;
        }

        /// <summary>
        /// The polyline as text: "closed" or "open", then for each vertex ";x y z", followed, where an arc leaves the
        /// vertex, by its centre, normal and sweep. FromString reads it back.
        /// </summary>
        public string SerializeToString()
        {
            PlineData d = Data;
            var sb = new System.Text.StringBuilder(d.Closed ? "closed" : "open");
            for (int i = 0; i < d.Pts.Count; i++)
            {
                // Three numbers per vertex; a vertex with an arc adds seven: centre, normal and
                // endAng, ten in all.
                sb.Append(';').Append(Num(d.Pts[i].X, d.Pts[i].Y, d.Pts[i].Z));
                if (d.Arcs[i] is McGeCircArc3d a)
                    sb.Append(' ').Append(Num(a.center.x, a.center.y, a.center.z, a.normal.x, a.normal.y, a.normal.z, a.endAng));
            }
            return sb.ToString();
        }

        /// <summary>
        /// The "R" format with the invariant culture writes '.' decimals and digits that parse back
        /// to the same double.
        /// </summary>
        static string Num(params double[] v) => string.Join(" ", Array.ConvertAll(v, x => x.ToString("R", System.Globalization.CultureInfo.InvariantCulture)));

        /// <summary>The polyline SerializeToString wrote; null for other text. (CreateFromString, For042.cs, is to hand on to it.)</summary>
        internal static Polyline3d FromString(string text)
        {
            // Null text becomes empty, whose first part matches neither keyword, so the result is
            // null.
            string[] parts = (text ?? "").Split(';');
            if (parts[0] != "closed" && parts[0] != "open")
                return null;
            var pl = new Polyline3d();
            PlineData d = pl.Data;
            for (int i = 1; i < parts.Length; i++)
            {
                // double.Parse throws on text that is not a number.
                double[] v = Array.ConvertAll(parts[i].Split(' '), x => double.Parse(x, System.Globalization.CultureInfo.InvariantCulture));
                var p = new Point3d(v[0], v[1], v[2]);
                McGeCircArc3d? arc = null;
                // FromString rebuilds an arc with start angle 0 and its reference vector from the
                // centre to the vertex, so the stored endAng is read as the sweep.
                if (v.Length == 10)
                {
                    var c = new Point3d(v[3], v[4], v[5]);
                    arc = PlineData.ArcData(new CircArc3d(c, new Vector3d(v[6], v[7], v[8]), p - c, p.DistanceTo(c), 0, v[9]), false);
                }
                d.Add(p, arc);
            }
            // The closed state is set after all vertices, so Add sees an open polyline throughout.
            d.Closed = parts[0] == "closed";
            return pl;
        }

        public partial class PolylineOffsetData
        {
            /// <summary>
            /// Both result containers start empty for an extension to fill.
            /// </summary>
            public PolylineOffsetData()
            {
                m_Result = new List<Polyline3d>();
                m_ResultAssoc = new Dictionary<int, CurveIndex[]>();
            }
        }

        public partial class PointDataOfPolyline
        {
            public Point3d this[int index]
            {
                get => owner.Data.Pts[index];
                // Writes go straight to the polyline's data, followed by Changed.
                set { owner.Data.Pts[index] = value; owner.Data.Changed(); }
            }

            public Point3d FirstPoint => this[0];
            public Point3d LastPoint => this[Count - 1];

            /// <summary>Adds a vertex: a line segment runs to it from the last one.</summary>
            public void Add(Point3d pnt) => owner.Data.Add(pnt, null);
        }
    }

    public sealed partial class BoundBlock
    {
        /// <summary>The orthogonal block between two corners.</summary>
        public unsafe BoundBlock(Point3d min, Point3d max) : this()
        {
            mcsBoundBlock* b = m_pboundBlock;
            // The corners may come in any order: min (2,0,0) with max (0,3,1) give base (0,0,0)
            // and sizes 2, 3 and 1.
            b->basePt.Set(Math.Min(min.X, max.X), Math.Min(min.Y, max.Y), Math.Min(min.Z, max.Z));
            b->dir0.Set(1, 0, 0);
            b->dir1.Set(0, 1, 0);
            b->dir2.Set(0, 0, 1);
            b->size[0] = Math.Abs(max.X - min.X);
            b->size[1] = Math.Abs(max.Y - min.Y);
            b->size[2] = Math.Abs(max.Z - min.Z);
        }

        /// <summary>The orthogonal block around the points.</summary>
        internal static BoundBlock Around(IEnumerable<Point3d> pts)
        {
            // With no points the sentinels stay, and the constructor gives a block based at
            // double.MinValue with infinite size.
            double[] lo = { double.MaxValue, double.MaxValue, double.MaxValue }, hi = { double.MinValue, double.MinValue, double.MinValue };
            foreach (Point3d p in pts)
            {
                double[] v = { p.X, p.Y, p.Z };
                for (int k = 0; k < 3; k++) { lo[k] = Math.Min(lo[k], v[k]); hi[k] = Math.Max(hi[k], v[k]); }
            }
            return new BoundBlock(new Point3d(lo[0], lo[1], lo[2]), new Point3d(hi[0], hi[1], hi[2]));
        }
    }

    public partial struct Point3d
    {
        /// <summary>True for Point3d.Unknown.</summary>
        public bool IsUnknown => double.IsNaN(X) || double.IsNaN(Y) || double.IsNaN(Z);
    }

    public partial struct Vector3d
    {
        /// <summary>
        /// A vector within EqualVector of zero comes back unchanged instead of being normalised.
        /// </summary>
        public Vector3d GetNormal(Tolerance tol) => Length <= tol.EqualVector ? this : GetNormal();
    }
}
