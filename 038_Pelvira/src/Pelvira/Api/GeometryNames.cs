// Geometry kinds and overlap statuses under the class names that 012, 030 and 031 compare them by:
// each is an EntityGeomType or EntityGeometry.GeomOverlappingStatus value.
namespace Pelvira.Geometry
{
    public partial class EntityGeometry
    {
        /// <summary>The geometry kinds as the weld code compares them.</summary>
        public static class Type
        {
            public const EntityGeomType CylinderSurf = EntityGeomType.kCylinderSegment;
        }
    }

    /// <summary>The geometry kinds as the sheet-metal keys and the 3D tests compare them.</summary>
    public static class EntityGeometryType
    {
        /// <summary>A bend's spline face: a B-spline surface, not a spline curve.</summary>
        public const EntityGeomType BendSpline = EntityGeomType.kBSplineSegment;
        public const EntityGeomType Region = EntityGeomType.Region;
    }

    public static class GeometryType
    {
        public const EntityGeomType LineSeg = EntityGeomType.kLine;
    }

    /// <summary>Overlap statuses as the corner keys compare them.</summary>
    public static class Topology
    {
        public const EntityGeometry.GeomOverlappingStatus OVERLAP_COINCIDENT = EntityGeometry.GeomOverlappingStatus.Equal;
    }

    public static class OverlapCurveInfo
    {
        public static class Status
        {
            public const EntityGeometry.GeomOverlappingStatus NoOverlap = EntityGeometry.GeomOverlappingStatus.NotOverlapped;
        }
    }
}
