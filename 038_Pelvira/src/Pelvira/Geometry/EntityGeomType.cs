using System;

namespace Pelvira.Geometry
{
	/// <summary>
	/// Типы геометрии объектов.
	/// </summary>
	[Flags]
	public enum EntityGeomType
	{
		kNull = 0,
		kPoint = 1,
		kVertex = 2,
		kLine = 256,
		kXLine = 8192,
		kRay = 16384,
		kCircArc = 512,
		kEllipticArc = 1024,
		kSpline = 2048,
		kPolyline = 4096,
		kPlaneSegment = 65536,
		kCylinderSegment = 131072,
		kConeSegment = 262144,
		kTorusSegment = 524288,
		kSphereSegment = 1048576,
		kTriangleSegment = 2097152,
		kBSplineSegment = 4194304,
		kComponent = 16777216,
		kText = 33554432,
		kHatch = 67108864,
		kArrow = 134217728,
		kDimArrow = 16,
		kRepeatedShape = 32,
		kMcsObjGeomRef = 64,
		kMesh = 128,
		Image3dRef = 268435456,
		/// <summary>
		/// 0xFF00: kLine through kRay; bit 32768 has no member.
		/// </summary>
		kCurveEntities = 65280,
		kSurfaceEntities = 8323072,
		/// <summary>
		/// 0x7FFF03 = kPoint | kVertex | curves | surfaces; text, hatch, arrows excluded.
		/// </summary>
		kAllEntities = 8388355,
		/// <summary>Masks of solid subentities: faces are the surface kinds, edges the curve kinds.</summary>
		Face = kSurfaceEntities,
		Edge = kCurveEntities,
		Vertex = kVertex,
		/// <summary>Faces, edges and vertices of a solid.</summary>
		solidEntities = Face | Edge | Vertex,
		/// <summary>What a sketch holds: points and curves.</summary>
		sketchEntities = kPoint | kCurveEntities,
		visibleEntities = kAllEntities,
		/// <summary>Names of the kinds as the test tool compares them.</summary>
		LOCAL = kVertex, CIRCARC = kCircArc, LINE = kLine, ELLIPARC = kEllipticArc, POLYLINE = kPolyline,
		TEXT = kText, POINT = kPoint, NURBSPLINE = kSpline, HATCH = kHatch,
		Region = 0x20000000,
None = kNull,
Geometry_Null = kNull,
Point = kPoint,
Line = kLine,
Arc = kCircArc,
ARC = kCircArc
    , CONTOUR3D = 0x40000000, Geom_Round = 4, ULUV = 8 // names 012 uses: a 3-D contour, a round face and a UV surface are kinds of their own, on free bits
		,
		/// <summary>A bounded 3-D curve: line segment, arc, elliptic arc, spline or polyline (not the infinite xline and ray).</summary>
		kCurve3d = kLine | kCircArc | kEllipticArc | kSpline | kPolyline,
		/// <summary>The curves of a profile taken from outside a sketch (model edges, 3-D curves): no sketch points.</summary>
		GT_ProfileExternal = kCurveEntities,
		/// <summary>A revolved solid's special face: a kind of its own, not any cylinder segment.</summary>
		geEntitySpecialFEV_RevSolid = 0x800000
}
}
