// Members of 038's geometry, id and object classes that 032 calls and no file held: the math runs
// on the wrappers' managed values; what only the engine knows goes to Module1 (stubs/Native/038).
using System;
using System.Collections.Generic;
using Pelvira.Runtime;

namespace Pelvira
{
    public partial struct McObjectId
    {
        public bool IsNull => m_id == Guid.Empty;
    }

    public partial class McObject
    {
        /// <summary>True when this object's class, a base class or an interface has the given class or interface id.</summary>
        public bool IsKindOf(Guid id)
        {
            for (Type t = GetType(); t != null; t = t.BaseType)
            {
                if (t.GUID == id)
                    return true;
                foreach (McImplementationAttribute a in t.GetCustomAttributes(typeof(McImplementationAttribute), false))
                    if (a.ClassID == id)
                        return true;
            }
            return Array.Exists(GetType().GetInterfaces(), i => i.GUID == id);
        }
    }
}

namespace Pelvira.Geometry
{
    public partial class Curve3d
    {
        public BoundBlock boundBlock() => boundBlock(null);
    }

    public sealed partial class BoundBlock
    {
        /// <summary>Grows this block to hold other too; returns this block.</summary>
        public unsafe BoundBlock MergeWith(BoundBlock other)
        {
            if ((object)other != null)
                Module1.BoundBlock_mergeWith(m_pboundBlock, other.m_pboundBlock);
            GC.KeepAlive(this);
            return this;
        }
    }

    public partial class EntityGeometry
    {
        public bool IsEqualTo(EntityGeometry other) => IsEqualTo(other, Tolerance.Global);

        /// <summary>Curves compare by their geometry within tol, other kinds through the engine's comparison.</summary>
        public bool IsEqualTo(EntityGeometry other, Tolerance tol)
        {
            if ((object)other == null)
                return false;
            Curve3d c1 = AsCurve(), c2 = other.AsCurve();
            if ((object)c1 != null && (object)c2 != null)
                return c1.IsEqualTo(c2, tol);
            return this == other;
        }
    }

    public partial class CircArc3d
    {
        /// <summary>The angle of pnt around the centre, in [StartAng, StartAng + 2pi); the end point gives EndAng.</summary>
        public double ParamOf(Point3d pnt, Tolerance tol)
        {
            if (pnt.IsEqualTo(StartPoint, tol))
                return StartAng;
            if (pnt.IsEqualTo(EndPoint, tol))
                return EndAng;
            Vector3d d = pnt - Center;
            double a = Math.Atan2(d.DotProduct(Normal.CrossProduct(RefVector)), d.DotProduct(RefVector)) - StartAng;
            double twoPi = 2 * Math.PI;
            return StartAng + (a % twoPi + twoPi) % twoPi;
        }

        /// <summary>The point at param and its first numDeriv derivatives by the angle.</summary>
        public Point3d EvalPoint(double param, int numDeriv, ref List<Vector3d> derivatives)
        {
            derivatives = new List<Vector3d>(Math.Max(numDeriv, 0));
            Vector3d y = Normal.CrossProduct(RefVector);
            for (int k = 1; k <= numDeriv; k++)
            {
                double a = param + k * Math.PI / 2;
                derivatives.Add((RefVector * Math.Cos(a) + y * Math.Sin(a)) * Radius);
            }
            return PointAt(param);
        }
    }

    public partial class Polyline3d
    {
        public static Tolerance DefaultTolerance => Tolerance.Global;

        /// <summary>The enclosed area; an open polyline is closed by the chord from its last point to its first.</summary>
        public double GetArea() => VectorArea().Length;

        /// <summary>
        /// Half the integral of r x dr along the contour: a line adds s x e / 2, an arc
        /// (c x (E - S) + R^2 * sweep * normal) / 2, so bulges count exactly.
        /// </summary>
        Vector3d VectorArea()
        {
            Vector3d sum = new Vector3d(0, 0, 0);
            int n = Points.Count, cnt = Segments.Count;
            for (int i = 0; i < cnt && n > 0; i++)
            {
                Point3d s = Points[i], e = Points[(i + 1) % n];
                if (Segments[i] is CircArc3d arc)
                {
                    Vector3d a = (arc.Center.GetAsVector().CrossProduct(arc.EndPoint - arc.StartPoint)
                        + arc.Normal * (arc.Radius * arc.Radius * (arc.EndAng - arc.StartAng))) * 0.5;
                    sum += arc.StartPoint.DistanceTo(s) <= arc.StartPoint.DistanceTo(e) ? a : -a;
                }
                else
                    sum += s.GetAsVector().CrossProduct(e.GetAsVector()) * 0.5;
            }
            if (n > 1 && cnt < n)
                sum += Points[n - 1].GetAsVector().CrossProduct(Points[0].GetAsVector()) * 0.5;
            return sum;
        }

        /// <summary>The contour as points, arcs sampled every pi/32.</summary>
        List<Point3d> Outline()
        {
            var ring = new List<Point3d>();
            int n = Points.Count, cnt = Segments.Count;
            for (int i = 0; i < cnt && n > 0; i++)
            {
                Point3d s = Points[i], e = Points[(i + 1) % n];
                ring.Add(s);
                if (Segments[i] is CircArc3d arc)
                {
                    double sweep = arc.EndAng - arc.StartAng;
                    int k = Math.Max(2, (int)Math.Ceiling(Math.Abs(sweep) / (Math.PI / 32)));
                    bool fwd = arc.StartPoint.DistanceTo(s) <= arc.StartPoint.DistanceTo(e);
                    for (int j = 1; j < k; j++)
                        ring.Add(arc.PointAt(arc.StartAng + sweep * (fwd ? j : k - j) / k));
                }
            }
            if (n > 0 && cnt < n)
                ring.Add(Points[n - 1]);
            return ring;
        }

        /// <summary>
        /// Whether pt, projected on the contour's plane, lies inside the contour or on it within tol
        /// (the contour is closed as for GetArea).
        /// </summary>
        public bool IsIn(Point3d pt, Tolerance tol)
        {
            Vector3d nrm = VectorArea();
            List<Point3d> ring = Outline();
            if (ring.Count < 3 || nrm.Length == 0)
                return false;
            nrm = nrm.GetNormal();
            Vector3d u = nrm.GetPerpendicularVector(), v = nrm.CrossProduct(u);
            bool inside = false;
            for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++)
            {
                Vector3d a = ring[i] - pt, b = ring[j] - pt;
                a -= nrm * a.DotProduct(nrm);
                b -= nrm * b.DotProduct(nrm);
                Vector3d ab = b - a;
                double t = ab.LengthSqrd > 0 ? Math.Max(0, Math.Min(1, -a.DotProduct(ab) / ab.LengthSqrd)) : 0;
                if ((a + ab * t).Length <= tol.EqualPoint)
                    return true;
                double ay = a.DotProduct(v), by = b.DotProduct(v);
                if ((ay > 0) != (by > 0) && a.DotProduct(u) + (b.DotProduct(u) - a.DotProduct(u)) * ay / (ay - by) > 0)
                    inside = !inside;
            }
            return inside;
        }

        public partial class SegmentDataOfPolyline
        {
            /// <summary>The kind of segment idx, from the curve the polyline gives for it.</summary>
            public SegPlType SegType(uint idx)
            {
                Curve3d c = this[(int)idx];
                if ((object)c == null)
                    return SegPlType.sgEmpty;
                if (c is LineSeg3d)
                    return SegPlType.sgLine;
                if (c is CircArc3d)
                    return SegPlType.sgArc;
                return c is EllipArc3d ? SegPlType.sgEllipse : SegPlType.sgNurb;
            }
        }
    }
}
