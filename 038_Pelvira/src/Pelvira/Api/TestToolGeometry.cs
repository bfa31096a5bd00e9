// Members of 038's geometry that 020 (the test tool) calls and no file held: curves of an entity
// geometry through AsCurve, end points from the curves' own values; what only the engine holds
// (a point or hatch geometry's data) goes to Module1 (stubs/Native/038).
using System.Collections.Generic;
using System.Linq;

namespace Pelvira.Geometry
{
    public partial class EntityGeometry
    {
        /// <summary>The geometry kinds under the names the test tool compares.</summary>
        public static class McGeometryType
        {
            public const EntityGeomType kPointGeom = EntityGeomType.kPoint;
            public const EntityGeomType kCircularArcGeom = EntityGeomType.kCircArc;
            public const EntityGeomType kLineSegGeom = EntityGeomType.kLine;
            public const EntityGeomType kEllipticalArcGeom = EntityGeomType.kEllipticArc;
            public const EntityGeomType kPolylineGeom = EntityGeomType.kPolyline;
            public const EntityGeomType kTextGeom = EntityGeomType.kText;
        }

        public CircArc3d CircArc => AsCurve() as CircArc3d;
        public LineSeg3d LineSeg => AsCurve() as LineSeg3d;
        public EllipArc3d EllipArc => AsCurve() as EllipArc3d;
        public Polyline3d Polyline => AsCurve() as Polyline3d;
        public NurbCurve3d Nurb => AsCurve() as NurbCurve3d;
        public unsafe Point3d Point => Module1.EntityGeometry_point(m_pUmObj);
        public BoundBlock BndBlock => AsCurve()?.boundBlock() ?? new BoundBlock();
    }

    public partial class EllipArc3d
    {
        public Point3d StartPoint => PointAt(StartAng);
        public Point3d EndPoint => PointAt(EndAng);

        private Point3d PointAt(double a) => Center + MajorAxis.GetNormal() * (MajorRadius * System.Math.Cos(a)) + MinorAxis.GetNormal() * (MinorRadius * System.Math.Sin(a));
    }

    public partial class NurbCurve3d
    {
        /// <summary>The first and last control points, where a clamped spline starts and ends.</summary>
        public Point3d StartPoint => this.First();
        public Point3d EndPoint => this.Last();
    }

    public partial class Hatch
    {
        public unsafe Point3d Origin => Module1.Hatch_origin((mcsHatch*)m_pUmObj);

        /// <summary>The hatch's boundary loops: the engine's, so the stand-in holds none.</summary>
        public List<Polyline3d> Contours => new List<Polyline3d>();
    }
}
