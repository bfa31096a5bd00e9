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
    }

    public partial class MbFace
    {
        public MbName name => null;
        public bool sameSense => false;
        public int loopsCount => 0;
        public bool IsEmptyWrapper => true;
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
        public MbCartPoint3D PointOn(ref double t) => new MbCartPoint3D();
    }

    public partial class MbCartPoint3D
    {
        public double DistanceToPoint(MbCartPoint3D point) => 0;
        public bool IsSame(MbCartPoint3D point, double accuracy) => false;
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
        public static MbCartPoint GetCentre(this MbArc arc) => new MbCartPoint();
        public static double DistanceToPoint(this MbLine line, MbCartPoint point) => 0;
        public static bool IsEmpty(this MbCube cube) => true;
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
