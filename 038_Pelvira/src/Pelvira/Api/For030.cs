// Members of 038's ids, geometry and stream that 030_McNet3dCmnObjects (Weld) calls and no file held:
// parameters and lengths run on the curves' own values; the sub-entity id and its kind are engine
// data (plain stand-ins).
using System;

namespace Pelvira
{
    public partial struct McObjectId
    {
        public static McObjectId NewID() => new McObjectId(Guid.NewGuid());

        /// <summary>Whether the sub-entity is a face: the engine knows it, none is known here.</summary>
        public bool IsFace => false;
    }

    public partial class McStream
    {
        public bool PutGeomEnt(Geometry.EntityGeometry ent)
        {
            var s = new McStream();
            return ent != null && ent.write(s) >= 0 && PutStream(s);
        }

        public bool PutGeomEnt(Geometry.Curve3d curve) => curve != null && PutGeomEnt(new Geometry.EntityGeometry(curve));

        public bool GetGeomEnt(out Geometry.EntityGeometry ent)
        {
            ent = null;
            if (!GetStream(out McStream s))
                return false;
            ent = new Geometry.EntityGeometry();
            return ent.read(s) >= 0;
        }
    }
}

namespace Pelvira.Geometry
{
    public partial class EntityGeometry
    {
        public unsafe EntityGeometry() : this(NativeHeap.New<McsEntityGeometry>(), true) { }

        /// <summary>Id of the face, edge or vertex this geometry was taken from (engine data).</summary>
        public McObjectId SubentId { get; set; }
    }

    public partial class Interval
    {
        public Interval(Interval other) : this(other.Lower, other.Upper, other.m_tol) { }
        public Interval(double lower, double upper) : this(lower, upper, 0) { }
        public double Length => m_upper - m_lower;
    }

    public partial class Curve3d
    {
        public double LengthOfCurve => this is LineSeg3d l ? l.Length : this is CircArc3d a ? a.Length : this is Polyline3d p ? p.Length : 0;

        /// <summary>The point at param, over the same ranges as GetInterval.</summary>
        public Point3d EvalPoint(double param) =>
            this is CircArc3d a ? a.PointAt(param) : this is LineSeg3d l ? l.StartPoint + (l.EndPoint - l.StartPoint) * param : this is Line3d ln ? ln.PointOnLine + ln.Direction * param : Point3d.Unknown;

        public double ParamOf(Point3d pnt) => ParamAt(pnt, Tolerance.Global);

        /// <summary>The parameter at the given length along the curve from param, forward or backward.</summary>
        public double ParamAtLength(double param, double length, bool forward = true)
        {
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
                Point3d onLine = line.PointOnLine + d * ((pnt - line.PointOnLine).DotProduct(d) / d.DotProduct(d));
                pnt = ClosestTo(onLine);
            }
            return pnt;
        }
    }

    public partial class CircArc3d
    {
        /// <summary>The arc from start through mid to end.</summary>
        public CircArc3d(Point3d start, Point3d mid, Point3d end) : this(Circle(start, mid, end, out Vector3d n, out Vector3d r, out double rad, out double endAng), n, r, rad, 0, endAng) { }

        static Point3d Circle(Point3d p1, Point3d p2, Point3d p3, out Vector3d n, out Vector3d r, out double radius, out double endAng)
        {
            Vector3d b = p2 - p1, c = p3 - p1, w = b.CrossProduct(c);
            Point3d center = p1 + (c * b.DotProduct(b) - b * c.DotProduct(c)).CrossProduct(w) / (2 * w.DotProduct(w));
            n = w.GetNormal();
            r = (p1 - center).GetNormal();
            radius = (p1 - center).Length;
            Vector3d e = p3 - center;
            double a = Math.Atan2(e.DotProduct(n.CrossProduct(r)), e.DotProduct(r));
            endAng = a > 0 ? a : a + 2 * Math.PI;
            return center;
        }
    }
}
