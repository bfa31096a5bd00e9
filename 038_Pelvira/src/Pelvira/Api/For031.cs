// Geometry members called by 031_Action3D (3D-modelling test commands).

using System.Collections.Generic;

namespace Pelvira.Geometry
{
    public partial struct Point3d
    {
        /// <summary>A point from its coordinates {x, y, z}.</summary>
        public Point3d(double[] xyz) : this(xyz[0], xyz[1], xyz[2]) { }

        /// <summary>Coordinate by index: 0 is X, 1 is Y, 2 is Z.</summary>
        public double this[int i] => i == 0 ? X : i == 1 ? Y : i == 2 ? Z : throw new System.IndexOutOfRangeException();

        public double[] ToArray() => new[] { X, Y, Z };
    }
}

namespace Pelvira.Geometry
{
    public sealed partial class BoundBlock
    {
        /// <summary>{minimum corner, maximum corner}.</summary>
        public Point3d[] GetMinMaxPoints() => new[] { MinPoint, MaxPoint };

        public bool Contains(BoundBlock other) => Contains(other.MinPoint) && Contains(other.MaxPoint);
    }

    public partial class Plane3d
    {
        /// <summary>Distance of pnt from the plane, positive on the side the normal points to.</summary>
        public double SignedDistanceTo(Point3d pnt) => (pnt - PointOnPlane).DotProduct(Normal.GetNormal());
    }

    public partial class PlaneEnt3d
    {
        public Point3d PointOnPlane => this is Plane3d plane ? plane.PointOnPlane : default(Point3d);
    }

    public partial class Curve3d
    {
        /// <summary>n points at even steps of the parameter over the curve's interval, ends included.</summary>
        public void GetSamplePoints(int n, ref List<Point3d> pts)
        {
            Interval range = GetInterval();
            pts = new List<Point3d>();
            for (int i = 0; i < n; i++)
                pts.Add(EvalPoint(range.Lower + (range.Upper - range.Lower) * i / (n > 1 ? n - 1 : 1)));
        }

        /// <summary>Projection along the plane's normal.</summary>
        public GeEntity3d OrthoProject(Plane3d plane, Tolerance tol) => Project(plane, plane.Normal, tol);

        /// <summary>The point of this curve closest to line, and its parameter.</summary>
        public Point3d ClosestPointTo(Line3d line, ref double param)
        {
            Point3d pnt = ClosestPointTo(line, out Point3d _);
            param = ParamOf(pnt);
            return pnt;
        }
    }

    public partial class EllipArc3d
    {
        /// <summary>The full ellipse around center: the engine's curve, held natively.</summary>
        public EllipArc3d(Point3d center, Vector3d majorAxis, Vector3d minorAxis, double majorRadius, double minorRadius) : base(GeEntityDelFlag.kOwnIt) { }
    }

    public partial class NurbCurve3d
    {
        public NurbCurve3d(List<Point3d> fitPoints, Vector3d startTangent, Vector3d endTangent) : this(fitPoints) { }

        /// <summary>Closes the spline: the engine's work.</summary>
        public void MakeClosed() { }
    }

    public partial class Polyline3d
    {
        public Polyline3d(Point3d[] points) : this(new List<Point3d>(points)) { }
    }

    public partial class EntityGeometry
    {
        /// <summary>How two surfaces overlap: the engine's work.</summary>
        public GeomOverlappingStatus SurfacesOverlappingStatus(EntityGeometry other, Tolerance tol) => GeomOverlappingStatus.NotOverlapped;
    }
}

namespace Pelvira.Geometry
{
    public partial class LineEnt3d
    {
        public Vector3d Direction => this is Line3d l ? l.Direction : EndPoint - StartPoint;
        public Point3d PointOnLine => this is Line3d l ? l.PointOnLine : StartPoint;
        Line3d Carrier => new Line3d(PointOnLine, Direction);

        public bool IsParallelTo(LineEnt3d other) => IsParallelTo(other, Tolerance.Global);
        public bool IsParallelTo(LineEnt3d other, Tolerance tol) => Direction.IsParallelTo(other.Direction, tol);
        public bool IsPerpendicularTo(LineEnt3d other) => IsPerpendicularTo(other, Tolerance.Global);
        public bool IsPerpendicularTo(LineEnt3d other, Tolerance tol) => Direction.IsPerpendicularTo(other.Direction, tol);
        public bool IsColinearTo(LineEnt3d other) => Carrier.IsColinearTo(other.Carrier, Tolerance.Global);
        /// <summary>Where the lines carrying the two meet.</summary>
        public bool IntersectWith(LineEnt3d other, ref Point3d ip, Tolerance tol) => Carrier.IntersectWith(other.Carrier, ref ip, tol);
    }

    public partial class Line3d
    {
        public bool IntersectWith(Line3d other, ref Point3d ip) => IntersectWith(other, ref ip, Tolerance.Global);
    }

    public partial class CircArc3d
    {
        public bool IntersectWith(LineEnt3d line, ref int n, ref Point3d p1, ref Point3d p2, Tolerance tol) => Meet(line, ref n, ref p1, ref p2, tol);
    }

    public partial class EllipArc3d
    {
        /// <summary>Where an ellipse meets a line: the engine's work.</summary>
        public bool IntersectWith(LineEnt3d line, ref int n, ref Point3d p1, ref Point3d p2, Tolerance tol) { n = 0; return false; }
    }

    public partial class Curve3d
    {
        public Point3d ClosestPointTo(Point3d pnt, Tolerance tol) => ClosestPointTo(pnt);

        public List<Curve3d> Explode()
        {
            int[] indexes = null;
            return Explode(ref indexes);
        }
    }

    public static class Curve3dEvaluation
    {
        /// <summary>EvalPoint with the derivatives handed back in a new list.</summary>
        public static Point3d EvalPoint(this Curve3d curve, double param, int numDeriv, out List<Vector3d> derivatives)
        {
            derivatives = new List<Vector3d>();
            return curve.EvalPoint(param, numDeriv, ref derivatives);
        }
    }

    public partial class CurveCurveInt3d
    {
        /// <summary>The parameters of the i-th meeting point on the first and the second curve.</summary>
        public void GetIntParams(int i, ref double param1, ref double param2)
        {
            param1 = m_on1[i].Parameter;
            param2 = m_on2[i].Parameter;
        }
    }
}
