// Stand-in for the native geometry kernel behind 003_BelneNor: the topology and geometry queries that
// 012 (VelleVel, sheet-metal features) calls on the kernel wrappers. Plain: the stand-in kernel holds
// no geometry, so each query answers empty (null, false, 0) and each change does nothing.
#pragma warning disable
using System.Collections.Generic;

namespace BelneNor
{
    public partial class MbTopologyItem
    {
        public MbeTopologyType IsA() => default;
        public bool IsAFace() => false;
        public bool IsAnEdge() => false;
        public bool IsAVertex() => false;
        /// <summary>The first part of the item's name (the kernel's).</summary>
        public uint firstName => 0;
        public bool IsEmptyWrapper => true;
    }

    public partial class MbFace
    {
        public MbName name => null;
        public bool sameSense => false;
        public int loopsCount => 0;
        public bool IsPlanar() => false;
        public bool GetPlacement(MbPlacement3D placement) => false;
        public bool GetPlanePlacement(MbPlacement3D placement) => false;
        public MbLoop GetLoop(int index) => null;
        public MbLoop GetLoop(SizeT index) => null;
        public void GetVertices(ICollection<MbVertex> vertices) { }
        public MbCurveEdge GetEdgeByIndex(int loop, int index) => null;
        public void GetNeighborFaces(ICollection<MbFace> faces) { }
        public void GetEdges(ICollection<MbCurveEdge> edges) { }
        public double DistanceToPoint(MbCartPoint3D point) => 0;
        public bool AngleWithFace(MbFace face, ref double angle) => false;
    }

    public partial class MbEdge
    {
        public MbFace facePlus => null;
        public MbFace faceMinus => null;
        public MbVertex begVertexPointer => null;
        public MbCurve3D spaceCurve => null;
        public double metricLength => 0;
        public MbVertex GetVertex(int index) => null;
        public double DistanceToPoint(MbCartPoint3D point) => 0;
        public void Point(double t, MbCartPoint3D point) { }
        public void Tangent(double t, MbVector3D tangent) { }
        public bool AngleWithEdge(MbCurveEdge edge, ref double angle) => false;
        public MbCurve GetProjection(MbPlacement3D placement, uint version = 0) => null;
    }

    public partial class MbVertex
    {
        public double DistanceToPoint(MbCartPoint3D point) => 0;
    }

    public partial class MbSolid
    {
        public void GetItems(ICollection<MbTopologyItem> items) { }
        public void GetEdges(ICollection<MbCurveEdge> edges) { }
        public void GetVertices(ICollection<MbVertex> vertices) { }
        public void GetFaces(ICollection<MbFace> faces) { }
        public MbFace GetFace(uint index) => null;
        public MbFace FindFaceByName(MbName name) => null;
        public void FindEdgesForVertex(MbVertex vertex, ICollection<MbCurveEdge> edges) { }
        public void Transform(MbMatrix3D matrix, MbRegTransform reg) { }
    }

    public partial class MbCurve
    {
        public void GetStartPoint(MbCartPoint point) { }
        public void GetEndPoint(MbCartPoint point) { }
        public void GetMiddlePoint(MbCartPoint point) { }
        public double GetMetricLength() => 0;
        public double GetRadius() => 0;
        public MbCurve Offset(double distance) => null;
        public MbePlaneType IsA() => default;
    }

    public partial class MbContour
    {
        public int sense { get; set; }
        public bool GetSegments(ICollection<MbCurve> segments) => false;
        public void InitClosed(bool closed) { }
        public bool GetCentre(MbCartPoint centre) => false;
    }

    public partial class MbCurve3D
    {
        public double tMid => 0;
        public MbCurve GetProjection(MbPlacement3D placement, uint version) => null;
        public bool IsStraight() => false;
        public void Move(MbVector3D to) { }
        public void Move(MbVector3D to, MbRegTransform reg) { }
        public void GetLimitPoint(int number, MbCartPoint3D point) { }
        public MbCartPoint3D PointOn(ref double t) => new MbCartPoint3D();
    }

    public partial class MbCartPoint3D
    {
        public double DistanceToPoint(MbCartPoint3D point) => 0;
        /// <summary>
        /// In this stub IsSame answers false even when a point is compared with itself, while the
        /// kernel counts two points within the given accuracy as the same.
        /// </summary>
        public bool IsSame(MbCartPoint3D point, double accuracy) => false;
        /// <summary>
        /// The point comes back unmoved, as this same object, while the kernel's Move shifts the
        /// point by the vector.
        /// </summary>
        public MbCartPoint3D Move(MbVector3D to) => this;
        public void Move(double dx, double dy, double dz) { }
        public void MoveAlongLine(MbCartPoint3D to, double distance) { }
    }

    public partial class MbCartPoint
    {
        public MbCartPoint(MbCartPoint other) : this(other.x, other.y) { }
        public double DistanceToPoint(MbCartPoint point) => 0;
        public void MoveAlongLine(MbCartPoint to, double distance) { }
    }

    public partial class MbPlacement3D
    {
        public MbVector3D Normal() => new MbVector3D();
        public bool Colinear(MbPlacement3D other, object accuracy) => false;
        public void PointOn(MbCartPoint point, MbCartPoint3D result) { }
        /// <summary>
        /// The placement comes back unchanged, as this same object, while the kernel applies the
        /// matrix to it.
        /// </summary>
        public MbPlacement3D Transform(MbMatrix3D matrix) => this;
    }

    public partial class MbSurface
    {
        public double GetRadius() => 0;
        public MbSurface GetSurface() => this;
        public bool IsPointOn(MbCartPoint3D point, object accuracy) => false;
        public void Normal(MbCartPoint point, MbVector3D normal) { }
    }

    public partial class MbModel
    {
        public void AddItem(MbItem item) { }
    }

    public partial class MbBendByEdgeValues
    {
        public unsafe MbBendByEdgeValues() : this((global::MbBendValues*)null, false) { }
        public MbBendByEdgeValues(double k, double radius, double angle, double coneAngle, double length, double deepness, MbeReleaseType type) : this()
        {
            SheetMetalInit(k, radius, angle, coneAngle);
            BendInit(length, deepness, type);
        }
        public double deepness { get; set; }
        public MbeReleaseType type { get; set; }
        public MbSlotValues slot { get; set; }
        public MbMiterValues miterBegin { get; set; }
        public MbMiterValues miterEnd { get; set; }
        public MbMiterValues miterMiddle { get; set; }
    }
}

namespace BelneNor
{
    // Empty arrays (no native block: the stand-in kernel's count of such an array is 0).
    public sealed partial class MbFace_RPArray
    {
        public unsafe MbFace_RPArray() : this((global::Block40Record21*)null, false) { }
        public MbFace_RPArray(IEnumerable<MbFace> items) : this() { foreach (var i in items) Add(i); }
        public MbFace_RPArray(SizeT capacity) : this() { }
    }
    public sealed partial class MbSNameMaker_RPArray { public unsafe MbSNameMaker_RPArray() : this((global::Block40Record50*)null, false) { } }
    public sealed partial class MbContour_RPArray { public unsafe MbContour_RPArray() : this((global::Block40Record08*)null, false) { } }
    public sealed partial class MbContour3D_RPArray { public unsafe MbContour3D_RPArray() : this((global::Block40Record07*)null, false) { } }
    public sealed partial class SizeT_SArray { public unsafe SizeT_SArray() : this((global::Block40Record114*)null, false) { } }
    public sealed partial class Double_SArray { public unsafe Double_SArray() : this((global::Block40Record110*)null, false) { } }
    public sealed partial class MbCartPoint_SArray { public unsafe MbCartPoint_SArray() : this((global::Block40Record86*)null, false) { } }
    public sealed partial class MbContour_RPArray
    {
        public MbContour_RPArray(IEnumerable<MbContour> items) : this() { foreach (var i in items) Add(i); }
    }
    public sealed partial class MbCurveEdge_RPArray
    {
        public unsafe MbCurveEdge_RPArray(IEnumerable<MbCurveEdge> items) : this(Module1.MbCurveEdge_RPArrayCreate(), true) { foreach (var i in items) Add(i); }
    }
}

namespace BelneNor
{
    // Items the kernel would create: no native item here.
    public partial class MbContour
    {
        public unsafe MbContour() : this((global::MbRefItem*)null) { }
        public unsafe MbContour(MbCurve segment, bool sameSense) : this((global::MbRefItem*)null) { }
        public unsafe MbContour(IEnumerable<MbCurve> segments, bool sameSense) : this((global::MbRefItem*)null) { }
    }
    public partial class MbModel
    {
        public unsafe MbModel() : this((global::MbRefItem*)null) { }
    }
}

namespace BelneNor
{
    /// <summary>Queries on the wrappers that are not partial (the kernel's: plain, as above).</summary>
    public static class For012Queries
    {
        public static void GetOrientedEdges(this MbLoop loop, ICollection<MbOrientedEdge> edges) { }
        public static MbOrientedEdge GetOrientedEdge(this MbLoop loop, uint index) => null;
        /// <summary>
        /// Every arc's centre reads as a new default point here, because the MbArc constructors
        /// below drop their centre and radius, while the kernel's arc reports the centre it was
        /// built with.
        /// </summary>
        public static MbCartPoint GetCentre(this MbArc arc) => new MbCartPoint();
        public static double DistanceToPoint(this MbLine line, MbCartPoint point) => 0;
        public static MbeSpaceType IsA(this MbSpaceItem item) => default;
    }
}

namespace BelneNor
{
    public partial class MbSNameMaker
    {
        public MbSNameMaker(uint mainName) : this(mainName, ESides.SideNone, 0) { }
    }
}

namespace BelneNor
{
    public sealed partial class MbRuledSolidValues
    {
        // The second section and the breaks under the names 012 uses: the wrapper's own fields.
        public MbContour contour1 { get => m_contour1; set => m_contour1 = value; }
        public MbContour contour2 { get => m_contour2; set => m_contour2 = value; }
        public MbPlacement3D placement2 { get => m_placement2; set => m_placement2 = value; }
        public Double_SArray breaks1 { get => m_breaks1; set => m_breaks1 = value; }
        public Double_SArray breaks2 { get => m_breaks2; set => m_breaks2 = value; }
    }
}

namespace BelneNor
{
    // Kernel data and operations 012 builds on wrappers that were not partial: plain (no native item;
    // the values are kept where 012 reads them back, operations answer default).
    public partial class MbSweptSide { public unsafe MbSweptSide(double scalarValue) : this((global::MbSweptSide*)null, false) { } }
    public partial class MbSheetMetalValues
    {
        public MbSheetMetalValues() : this(System.IntPtr.Zero, false) { }
        public double thickness { get; set; }
        public double k { get; set; }
        public double radius { get; set; }
        public MbSweptSide side1 { get; set; }
        public MbSweptSide side2 { get; set; }
    }
    public partial class MbSlotValues
    {
        public MbSlotValues() : this(System.IntPtr.Zero, false) { }
        public MbSlotValues(double depth, double width, double radius) : this() { this.depth = depth; this.width = width; this.radius = radius; }
        public double depth { get; set; }
        public double width { get; set; }
        public double radius { get; set; }
    }
    public partial class MbVector
    {
        public double x, y;
        public MbVector(double x, double y) : this(System.IntPtr.Zero, false) { this.x = x; this.y = y; }
        public MbVector(MbCartPoint from, MbCartPoint to) : this(to.x - from.x, to.y - from.y) { }
        public static MbVector operator *(MbVector v, double d) => new MbVector(v.x * d, v.y * d);
        public static implicit operator MbVector(MbDirection d) => new MbVector(d.ax, d.ay);
    }
    public partial class MbDirection
    {
        public unsafe MbDirection() : this((global::MbDirection*)null, false) { }
        public MbDirection(double ax, double ay) : this() { this.ax = ax; this.ay = ay; }
        public double ax { get; set; }
        public double ay { get; set; }
        public static MbVector operator *(MbDirection d, double k) => new MbVector(d.ax * k, d.ay * k);
    }
    public partial class MbCurve
    {
        public MbDirection Normal(ref double t) => new MbDirection();
    }
    public partial class MbLineSegment
    {
        public unsafe MbLineSegment(MbCartPoint point1, MbCartPoint point2) : this((global::MbRefItem*)null) { this.point1 = point1; this.point2 = point2; }
        public MbCartPoint point1 { get; set; }
        public MbCartPoint point2 { get; set; }
        public MbVector Derive() => new MbVector(point1, point2);
        public MbDirection Direction()
        {
            var v = Derive();
            double l = System.Math.Sqrt(v.x * v.x + v.y * v.y);
            return l == 0 ? new MbDirection() : new MbDirection(v.x / l, v.y / l);
        }
    }
    public partial class MbArc
    {
        public unsafe MbArc(MbCartPoint centre, double radius) : this((global::MbRefItem*)null) { }
        public unsafe MbArc(MbCartPoint p1, MbCartPoint p2, int initSense) : this((global::MbRefItem*)null) { }
        public unsafe MbArc(MbCartPoint p1, MbCartPoint p2, double curvature) : this((global::MbRefItem*)null) { }
        public unsafe MbArc(MbCartPoint centre, MbCartPoint p1, MbCartPoint p2, int initSense) : this((global::MbRefItem*)null) { }
    }
    public partial class MbLine
    {
        public unsafe MbLine(MbCartPoint point, MbVector direction) : this((global::MbRefItem*)null) { }
        public unsafe MbLine(MbCartPoint point1, MbCartPoint point2) : this((global::MbRefItem*)null) { }
    }
    public partial class MbDisplacementCalculator
    {
        public unsafe MbDisplacementCalculator(double thickness, double radius, double angle, double k) : this((global::MbDisplacementCalculator*)null, false) { }
    }
    public partial class MbBendValues
    {
        public unsafe MbBendValues(double k, double radius, double angle, double coneAngle) : this((global::MbBendValues*)null, false) { }
    }
    public partial class MbBendOverSegValues
    {
        public unsafe MbBendOverSegValues(double k, double radius, double angle, double coneAngle, double displacement, bool innerOffset, MbeReleaseType type) : this((global::MbBendValues*)null, false) { }
    }
    public partial class MbJogValues
    {
        public unsafe MbJogValues(double k, double radius, double angle, double displacement, bool reverse, MbeReleaseType type, double height, bool addMaterial, bool byInnerSide) : this((global::MbBendValues*)null, false) { }
    }
    public partial class MbJointBendValues
    {
        public unsafe MbJointBendValues() : this((global::MbBendValues*)null, false) { }
        public MbSlotValues slot { get; set; }
        public MbMiterValues miterBegin { get; set; }
        public MbMiterValues miterMiddle { get; set; }
        public MbMiterValues miterEnd { get; set; }
        public bool prolongMiddle { get; set; }
    }
    public partial class MbSMBendNames
    {
        public unsafe MbSMBendNames(double k, double radius, double angle, uint innerFaceName, uint outerFaceName) : this((global::MbBendValues*)null, false) { }
        public double k { get; set; }
        public double radius { get; set; }
        public double angle { get; set; }
        public double coneAngle { get; set; }
        public uint groupNumber { get; set; } = uint.MaxValue;
        public uint segName2 { get; set; } = uint.MaxValue;
        public MbName innerFaceName { get; set; }
        public MbName outerFaceName { get; set; }
    }
    public partial class MbSheetMetalBend
    {
        public unsafe MbSheetMetalBend(MbFace face, MbFace pairFace, double k, double radius, double angle, double coneAngle) : this((global::MbBendValues*)null, false) { }
        public unsafe MbSheetMetalBend(MbFace_RPArray faces, MbFace_RPArray pairFaces, double k, double radius, double angle, double coneAngle) : this((global::MbBendValues*)null, false) { }
    }
    public partial class MbBeadValues
    {
        public MbBeadValues(double height, double width, double baseRadius, double bottomRadius, double angle, double gap, bool reverse, MbeBeadType type, MbeBeadEndType endType) : this(System.IntPtr.Zero, false) { }
    }
    public partial class MbJalousieValues
    {
        public MbJalousieValues(double width, double height, double radius, double k, bool reverse, bool opposite, bool stretching, bool normToThick) : this(System.IntPtr.Zero, false) { }
    }
    public partial class MbStampingValues
    {
        public MbStampingValues(double height, double angle, double sketchRadius, double baseRadius, double bottomRadius, bool wallInside, bool leftFixed, bool reverse, bool open) : this(System.IntPtr.Zero, false) { }
    }
    public partial class MbClosedCornerValues
    {
        public MbClosedCornerValues(MbeCloseCornerWay cornerWay, MbeCloseBendsWay bendsWay, MbeCloseBendsCirclePos circlePos, double gap, double a1, double a2, double k1, double k2, double angle, bool overlapSide, bool prolong) : this(System.IntPtr.Zero, false) { }
    }
    public partial class MbMiterValues
    {
        /// <summary>
        /// Only allow is kept here. The corner way, gaps, angles and the other flags are dropped,
        /// while the kernel's miter values hold every argument.
        /// </summary>
        public MbMiterValues(MbClosedCornerValues.MbeCloseCornerWay cornerWay, MbClosedCornerValues.MbeCloseBendsWay bendsWay, MbClosedCornerValues.MbeCloseBendsCirclePos circlePos, double gap, double a1, double a2, double k1, double k2, double angle, bool overlapSide, bool prolong, bool allow, bool stretch) : this(System.IntPtr.Zero, false) { this.allow = allow; }
        public bool allow { get; set; }
    }
    public partial class SheetRibValues
    {
        public unsafe SheetRibValues(double distance1, double distance2, double angle1, double angle2, int side, double param1, double param2) : this((global::SweptValues*)null, false) { }
    }
    public partial class MbSheetRibSolidParams
    {
        public unsafe MbSheetRibSolidParams(MbPlacement3D placement, MbContour contour, uint edgeId, SheetRibValues values, MbSNameMaker names) : this((global::MbPrecision*)null, false) { }
    }
    public partial class MbStampParams
    {
        public unsafe MbStampParams(MbFace face, MbPlacement3D placement, MbContour contour, MbStampingValues values, MbSNameMaker names) : this((global::MbPrecision*)null, false) { }
    }
    public sealed partial class MbRuledSolidValues
    {
        public unsafe MbRuledSolidValues(MbPlacement3D placement1, MbContour contour1, Double_SArray breaks1, MbPlacement3D placement2, MbContour contour2, Double_SArray breaks2,
            double thickness, double radius, double coneAngle, double height, double gap, double shiftGap, MbeGapShiftType shiftType,
            bool guideByNorm, bool generByNorm, bool cylindricBends, bool joinByVertices, double distance, MbSurface baseSurface) : this((global::MbRuledSolidValues*)null, false)
        {
            m_placement1 = placement1; m_contour1 = contour1; m_breaks1 = breaks1; m_placement2 = placement2; m_contour2 = contour2; m_breaks2 = breaks2;
        }
    }
    public partial class MbMatrix3D
    {
        public MbMatrix3D() : this(System.IntPtr.Zero, false) { }
        public void El(uint i, uint j, double value) { }
    }
    public partial class MbPlacement3D { public MbPlacement3D(MbMatrix3D matrix) : this() { } }
    public partial class MbCartPoint3D { public MbCartPoint3D(MbCartPoint point, MbPlacement3D placement) : this() { } }
    public partial class MbPlane { public unsafe MbPlane(MbPlacement3D placement) : this((global::MbRefItem*)null) { } }
    public partial class MbVertex { public unsafe MbVertex(MbCartPoint3D point) : this((global::MbRefItem*)null) { } }
    public partial class MbPlaneInstance { public unsafe MbPlaneInstance(MbContour contour, MbPlacement3D placement) : this((global::MbRefItem*)null) { } }
    public partial class MbConeSurface { public double angle => 0; }
    public partial class MbOrientedEdge
    {
        public MbCurveEdge curveEdge => null;
        public MbVertex begVertex => null;
        public MbVertex endVertex => null;
        public bool orientation => true;
        public MbSurfaceIntersectionCurve intersectionCurve => null;
    }
    public partial class MbCube { public bool IsEmpty() => true; }
    public partial class MbLineSegment3D { public MbLineSegment3D(MbLineSegment segment, MbPlacement3D placement) : this(default(MbRefItemPtr)) { } }
    public partial class MbCurveEdge
    {
        public unsafe MbCurveEdge(MbCurveEdge init, MbSurfaceIntersectionCurve curve) : this((global::MbRefItem*)null) { }
        public void Reverse() { }
    }
    public partial class MbLoop { public uint edgesCount => 0; }
    public partial class MbFace
    {
        public void NearPointProjection(MbCartPoint3D point, ref double u, ref double v, MbVector3D normal, TelvoVel.SizeTSizeT_StdPair item, ref TelvoVel.PtrDiffT index) { }
        public bool IsVertexOn(MbVertex vertex, ref SizeT loopIndex, ref SizeT edgeIndex) => false;
    }
    public partial class MbVector3D
    {
        public static MbVector3D operator |(MbVector3D a, MbVector3D b) => new MbVector3D(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static double operator *(MbVector3D a, MbVector3D b) => a.x * b.x + a.y * b.y + a.z * b.z;
    }
    public partial class MbVectorFunctions
    {
        public static double Angle2Vectors(MbVector v1, MbVector v2)
            => System.Math.Atan2(v1.x * v2.y - v1.y * v2.x, v1.x * v2.x + v1.y * v2.y);
    }
    public partial class ActionPoint
    {
        /// <summary>The count of intersections found (the stand-in kernel finds none).</summary>
        public static int CurveCurveIntersection(MbCurve3D curve1, MbCurve3D curve2, List<double> result1, List<double> result2, double accuracy, uint version) => 0;
    }
    public partial class WriterMELROZO
    {
        public static void WriteModel(MbModel model, System.IO.Stream stream) { }
    }
    public partial class CheckGeometryFunctions
    {
        public static void FindOverlappingSimilarFaces(MbFaceShell shell1, MbFaceShell shell2, bool sameNormals, TelvoVel.SizeTSizeT_StdPair_StdVector pairs) { }
    }
    public partial class ActionSolid
    {
        public static MbResultType DetachParts(MbSolid solid, object parts, bool sort, MbSNameMaker names) => default;
        public static MbResultType CreateParts(MbSolid solid, object parts, MbSNameMaker names) => default;
    }
    public partial class ActionSheet
    {
        public static MbResultType SheetSolidHole(MbSolid solid, MbeCopyMode mode, MbPlacement3D placement, object contours, MbSheetMetalValues values, bool add, MbSNameMaker_RPArray names, ref MbSolid result) => default;
        public static MbResultType SheetSolidPlate(MbSolid solid, MbeCopyMode mode, MbPlacement3D placement, object contours, MbSheetMetalValues values, MbSNameMaker_RPArray names, ref MbSolid result) => default;
        public static MbResultType CreateBead(MbSolid solid, MbeCopyMode mode, MbFace face, MbPlacement3D placement, object contours, MbCartPoint_SArray points, MbBeadValues values, MbSNameMaker names, ref MbSolid result) => default;
        public static MbResultType BendSheetSolid(MbSolid solid, MbeCopyMode mode, object bends, MbFace fixedFace, MbCartPoint point, MbSNameMaker names, ref MbSolid result) => default;
        public static MbResultType BendSheetSolidByEdges(MbSolid solid, MbeCopyMode mode, MbCurveEdge_RPArray edges, bool unbended, MbBendByEdgeValues values, MbSNameMaker names, ref MbSolid result) => default;
        public static MbResultType BendSheetSolidOverSegment(MbSolid solid, MbeCopyMode mode, MbFace_RPArray faces, MbCurve3D curve, bool unbended, MbBendOverSegValues values, MbSNameMaker names, ref MbSolid result) => default;
        public static MbResultType CloseCorner(MbSolid solid, MbeCopyMode mode, MbCurveEdge edge1, MbCurveEdge edge2, MbClosedCornerValues values, MbSNameMaker names, ref MbSolid result) => default;
        public static MbResultType CreateJalousie(MbSolid solid, MbeCopyMode mode, MbFace face, MbPlacement3D placement, MbLineSegment_RPArray lines, MbJalousieValues values, MbSNameMaker names, ref MbSolid result) => default;
        public static MbResultType SheetSolidJog(MbSolid solid, MbeCopyMode mode, MbFace_RPArray faces, MbCurve3D curve, bool unbended, MbJogValues values, MbBendValues secondValues, MbSNameMaker names, object firstBendFaces, object secondBendFaces, ref MbSolid result) => default;
        public static MbResultType SheetSolidJointBend(MbSolid solid, MbeCopyMode mode, MbPlacement3D placement, MbContour contour, MbCurveEdge_RPArray edges, bool unbended, MbJointBendValues values, MbSNameMaker names, object bendNames, ref MbSolid result) => default;
        public static MbResultType UnbendSheetSolid(MbSolid solid, MbeCopyMode mode, object bends, MbFace fixedFace, MbCartPoint point, MbSNameMaker names, ref MbSolid result, MbContour3D_RPArray contours) => default;
        public static MbResultType SheetRibSolid(MbSolid solid, MbeCopyMode mode, MbSheetRibSolidParams parameters, ref MbSolid result) => default;
        public static bool MakeSheetRiContourByTwoSides(object edge, double angle, double length1, double length2, double depth, double radius, bool reverse, object position, MbPlacement3D placement, MbContour contour, ref double deflectionHeight) => false;
        public static bool MakeSheetRiContourBySideAndAngle(object edge, double angle, double length, double profileAngle, double depth, double radius, bool reverse, object position, MbPlacement3D placement, MbContour contour, ref double deflectionHeight) => false;
        public static bool MakeSheetRiContourByDepthAndAngle(object edge, double angle, double profileDepth, double profileAngle, double depth, double radius, bool reverse, object position, MbPlacement3D placement, MbContour contour, ref double deflectionHeight) => false;
        public static MbResultType Stamp(MbSolid solid, MbeCopyMode mode, MbStampParams parameters, ref MbSolid result) => default;
        public static double CalculateSegmentationParameter(MbCurve segment, MbeSegmentationMethod from, double value, MbeSegmentationMethod to) => value;
        public static MbResultType CreateRuledSolid(MbRuledSolidValues values, MbSNameMaker names, MbSMBendNames_RPArray bends, ref MbContour normContour, ref MbSolid result) => default;
        public static bool FillBendNamesArray(MbContour contour1, MbPlacement3D placement1, Double_SArray breaks1, MbContour contour2, MbPlacement3D placement2, Double_SArray breaks2, MbSNameMaker names, MbSMBendNames_RPArray bends) => false;
        public static MbResultType SplitContoursIntoSegments(MbContour contour1, Double_SArray breaks1, MbContour contour2, Double_SArray breaks2, MbSNameMaker names, SizeT_SArray segments1, SizeT_SArray segments2, uint count, double gap) => default;
    }
    public sealed partial class MbSMBendNames_RPArray
    {
        public unsafe MbSMBendNames_RPArray() : this((global::NativeBlock40Part12*)null, false) { }
        public MbSMBendNames_RPArray(IEnumerable<MbSMBendNames> items) : this() { foreach (var i in items) Add(i); }
    }
    public sealed partial class MbSMBendNames_RPArraysRPArray { public MbSMBendNames_RPArraysRPArray(uint capacity) { } }
    public sealed partial class MbSheetMetalBend_RPArray { public unsafe MbSheetMetalBend_RPArray() : this((global::NativeBlock40Part14*)null, false) { } }
    public sealed partial class MbLineSegment_RPArray { public unsafe MbLineSegment_RPArray() : this((global::Block40Record29*)null, false) { } }
}

namespace TelvoVel
{
    public sealed partial class SizeTSizeT_StdPair
    {
        public unsafe SizeTSizeT_StdPair() : this((NativePairSizeT*)null, false) { }
        public ulong second => 0;
    }
    public sealed partial class SizeTSizeT_StdPair_StdVector { public unsafe SizeTSizeT_StdPair_StdVector() : this((global::Native.LayoutRecord129*)null) { } }
}
