// Kernel wrapper members called by 042_SeldaRia (the model-check engine). Stand-ins for the native
// geometry kernel: coordinates and boxes keep their values in managed fields; queries that need the
// native kernel answer plainly (empty results, no solid, unknown location).
using System;
using System.Collections.Generic;

namespace BelneNor
{
    public partial class MbCartPoint3D
    {
        /// <summary>
        /// The coordinates are plain managed fields. Every piece of arithmetic in this section
        /// reads and writes them directly, without calling into native code.
        /// </summary>
        public double x, y, z;
        /// <summary>
        /// Chains to the handle-and-owner constructor with a zero handle and false, so this point
        /// wraps no native object.
        /// </summary>
        public MbCartPoint3D() : this(IntPtr.Zero, false) { }
        /// <summary>
        /// The three fields are set only after the this() chain has finished.
        /// </summary>
        public MbCartPoint3D(double x, double y, double z) : this() { this.x = x; this.y = y; this.z = z; }
        /// <summary>
        /// Copies the three values, so later changes to p do not reach the new point.
        /// </summary>
        public MbCartPoint3D(MbCartPoint3D p) : this(p.x, p.y, p.z) { }
        /// <summary>
        /// Point plus vector gives a new point and changes neither operand. For example, (1,2,3) +
        /// (1,0,-1) = (2,2,2).
        /// </summary>
        public static MbCartPoint3D operator +(MbCartPoint3D p, MbVector3D v) { return new MbCartPoint3D(p.x + v.x, p.y + v.y, p.z + v.z); }
    }

    public partial class MbCartPoint
    {
        public double x, y;
        public MbCartPoint() : this(IntPtr.Zero, false) { }
        public MbCartPoint(double x, double y) : this() { this.x = x; this.y = y; }
    }

    public partial class MbFloatPoint3D
    {
        public float x, y, z;
        /// <summary>
        /// The doubles are narrowed to float, so anything beyond about seven significant digits is
        /// lost.
        /// </summary>
        public MbFloatPoint3D(double x, double y, double z) : this(IntPtr.Zero, false) { this.x = (float)x; this.y = (float)y; this.z = (float)z; }
    }

    public partial class MbFloatVector3D
    {
        public float x, y, z;
        public MbFloatVector3D(float x, float y, float z) : this(IntPtr.Zero, false) { this.x = x; this.y = y; this.z = z; }
    }

    public partial class MbVector3D
    {
        public double x, y, z;
        public MbVector3D() : this(IntPtr.Zero, false) { }
        public MbVector3D(double x, double y, double z) : this() { this.x = x; this.y = y; this.z = z; }
        /// <summary>
        /// Builds the vector from p1 to p2, that is p2 minus p1. For example, p1 (1,1,0) and p2
        /// (4,5,0) give (3,4,0), whose Length is 5.
        /// </summary>
        public MbVector3D(MbCartPoint3D p1, MbCartPoint3D p2) : this(p2.x - p1.x, p2.y - p1.y, p2.z - p1.z) { }
        public double Length() { return System.Math.Sqrt(x * x + y * y + z * z); }
        /// <summary>
        /// Returns the angle in radians between this vector and v, in the range 0 to π.
        /// </summary>
        public double Angle(MbVector3D v)
        {
            // This is the product of both lengths. It is zero when either vector is zero, and that
            // case returns 0 before any division happens.
            double l = Length() * v.Length();
            // The cosine is clamped to [-1, 1] because rounding can push it just outside that
            // range, and Acos would then return NaN. For example, (1,0,0) and (0,2,0) give dot 0
            // and l 2, so the result is Acos(0) = π/2.
            return l == 0 ? 0 : System.Math.Acos(System.Math.Max(-1, System.Math.Min(1, (x * v.x + y * v.y + z * v.z) / l)));
        }
        public void Normalize()
        {
            double l = Length();
            // A zero vector is left unchanged instead of being divided by zero. Otherwise each
            // component is divided in place, so (3,4,0) becomes (0.6,0.8,0).
            if (l > 0) { x /= l; y /= l; z /= l; }
        }
        public static MbVector3D operator -(MbVector3D v) { return new MbVector3D(-v.x, -v.y, -v.z); }
    }

    public partial class MbCube
    {
        /// <summary>
        /// These are the bounds of an axis-aligned box. Nothing here enforces min ≤ max, so
        /// reversed bounds give negative lengths.
        /// </summary>
        public double xMin, yMin, zMin, xMax, yMax, zMax;
        public MbCube() : this(IntPtr.Zero, false) { }
        public double lengthX { get { return xMax - xMin; } }
        public double lengthY { get { return yMax - yMin; } }
        public double lengthZ { get { return zMax - zMin; } }
        /// <summary>
        /// This is the length of the space diagonal. For example, extents 3, 4 and 12 give
        /// sqrt(9+16+144) = 13.
        /// </summary>
        public double diagonal { get { return System.Math.Sqrt(lengthX * lengthX + lengthY * lengthY + lengthZ * lengthZ); } }
        /// <summary>
        /// The product of the three extents, so extents 2, 3 and 4 give 24.
        /// </summary>
        public double GetVolume(double eps) { return lengthX * lengthY * lengthZ; }
        /// <summary>
        /// The total area of the six faces. For example, extents 2, 3 and 4 give 2(6+12+8) = 52.
        /// </summary>
        public double GetSquare(double eps) { return 2 * (lengthX * lengthY + lengthY * lengthZ + lengthZ * lengthX); }
        public MbCartPoint3D Center { get { return new MbCartPoint3D((xMin + xMax) / 2, (yMin + yMax) / 2, (zMin + zMax) / 2); } }
        /// <summary>
        /// Always 8, which matches the indices 0 to 7 that GetVertex decodes.
        /// </summary>
        public int verticesCount { get { return 8; } }
        /// <summary>
        /// Writes into the caller's point instead of allocating a new one.
        /// </summary>
        public void GetVertex(int index, MbCartPoint3D p)
        {
            // Bit 0 of index picks x, bit 1 picks y and bit 2 picks z. So 0 is the min corner, 7
            // the max corner, and 5 (binary 101) gives (xMax, yMin, zMax). Only the low three bits
            // are read, so 8 repeats corner 0.
            p.x = (index & 1) == 0 ? xMin : xMax;
            p.y = (index & 2) == 0 ? yMin : yMax;
            p.z = (index & 4) == 0 ? zMin : zMax;
        }
        /// <summary>This box becomes the box around both; false when both are empty.</summary>
        public bool Union(MbCube c1, MbCube c2)
        {
            // A null argument returns false and leaves this box untouched.
            if (c1 == null || c2 == null) return false;
            // All six results are held in locals before any field is written, so this box may
            // itself be c1 or c2.
            double x0 = System.Math.Min(c1.xMin, c2.xMin), y0 = System.Math.Min(c1.yMin, c2.yMin), z0 = System.Math.Min(c1.zMin, c2.zMin);
            double x1 = System.Math.Max(c1.xMax, c2.xMax), y1 = System.Math.Max(c1.yMax, c2.yMax), z1 = System.Math.Max(c1.zMax, c2.zMax);
            xMin = x0; yMin = y0; zMin = z0; xMax = x1; yMax = y1; zMax = z1;
            return true;
        }
        public bool Intersect(MbCube c, double eps)
        {
            // True when the boxes overlap on all three axes, with each test widened by eps, so
            // touching faces count. For example, x ranges [0,1] and [1.05,2] with eps 0.1 pass
            // because 1.05 ≤ 1.1.
            return xMin <= c.xMax + eps && c.xMin <= xMax + eps && yMin <= c.yMax + eps && c.yMin <= yMax + eps
                && zMin <= c.zMax + eps && c.zMin <= zMax + eps;
        }
        public bool IsSame(MbCube c, double eps)
        {
            // Each of the six bounds is compared on its own, and every difference must be within
            // eps.
            return System.Math.Abs(xMin - c.xMin) <= eps && System.Math.Abs(yMin - c.yMin) <= eps && System.Math.Abs(zMin - c.zMin) <= eps
                && System.Math.Abs(xMax - c.xMax) <= eps && System.Math.Abs(yMax - c.yMax) <= eps && System.Math.Abs(zMax - c.zMax) <= eps;
        }
    }

    public partial class MbSNameMaker
    {
        public unsafe MbSNameMaker() : this((MbNameMaker_wrapper*)null) { }
        public unsafe MbSNameMaker(uint? mainName, ESides? sameName, uint? buffer) : this((MbNameMaker_wrapper*)null) { }
    }

    public sealed partial class MbElementarySolidParams
    {
        public unsafe MbElementarySolidParams(ref ElementaryShellType type, MbCartPoint3D_StdVector points, MbSNameMaker names)
            : this((global::MbElementarySolidParams*)null, false) { }
    }

    public sealed partial class MbBooleanOperationParams
    {
        public unsafe MbBooleanOperationParams(OperationType operation, bool closed, MbSNameMaker names)
            : this((global::MbBooleanOperationParams*)null, false) { }
    }

    public sealed partial class MbGridShellParams
    {
        public unsafe MbGridShellParams(MbSNameMaker names, object reserved)
            : this((global::MbGridShellParams*)null, false) { }
    }

    public partial class MbPlacement3D
    {
        public MbPlacement3D() : this(IntPtr.Zero, false) { }
        public MbPlacement3D(MbCartPoint3D origin) : this() { }
        public MbPlacement3D(MbCartPoint3D origin, MbVector3D axisZ, MbVector3D axisX) : this() { }
        /// <summary>
        /// Returns false and leaves x and y as they were.
        /// </summary>
        public bool DirectPointProjection(MbCartPoint3D point, MbVector3D direction, ref double x, ref double y) { return false; }
    }

    public partial class MbControlData3D
    {
        public MbControlData3D() : this(IntPtr.Zero, false) { }
        /// <summary>
        /// GetPoint returns false and Count returns 0, so a loop up to Count runs zero times.
        /// </summary>
        public bool GetPoint(uint index, MbCartPoint3D point) { return false; }
        public uint Count() { return 0; }
    }

    public partial class MbControlData
    {
        public MbControlData() : this(IntPtr.Zero, false) { }
        public bool GetPoint(uint index, MbCartPoint point) { return false; }
        public uint Count() { return 0; }
    }

    public partial class MbStepData
    {
        public MbStepData() : this(IntPtr.Zero, false) { }
    }

    public partial class MbTriangle
    {
        public MbTriangle(uint i0, uint i1, uint i2, bool orientation) : this(IntPtr.Zero, false) { }
    }

    public partial class MbCollisionDetectionUtility
    {
        public MbCollisionDetectionUtility() : this(IntPtr.Zero, false) { }
        public void SetTouchTolerance(double tolerance) { }
        public void AddSolid(MbSolid solid, MbPlacement3D placement, IntPtr componentId) { }
        public void CheckCollisions(cdet_query_wrapper query) { }
    }

    public partial class MbLineSegment3D
    {
        public MbLineSegment3D(MbCartPoint3D p1, MbCartPoint3D p2) : this(default(MbRefItemPtr)) { point1 = p1; point2 = p2; }
        public MbCartPoint3D point1 { get; private set; }
        public MbCartPoint3D point2 { get; private set; }
    }

    public partial class MbCurve3D
    {
        public bool IsClosed() { return false; }
        public void CalculateGabarit(MbCube cube) { }
        public void GetCentre(MbCartPoint3D centre) { }
        /// <summary>
        /// A new point on each call, whatever number is passed.
        /// </summary>
        public MbCartPoint3D GetLimitPoint(int number) { return new MbCartPoint3D(); }
        public void GetBasisPoints(MbControlData3D data) { }
        public MbCurve GetProjection(MbPlacement3D placement) { return null; }
        public bool GetSurfaceCurve(out MbCurve curve, out MbSurface surface) { curve = null; surface = null; return false; }
        /// <summary>
        /// Answers double.MaxValue and leaves t1 and t2 unchanged, so a caller comparing against a
        /// distance limit sees the curves as farther apart than any limit.
        /// </summary>
        public double DistanceToCurve(MbCurve3D curve, ref double t1, ref double t2) { return double.MaxValue; }
    }

    public partial class MbContour
    {
        public void GetBasisPoints(MbControlData data) { }
        /// <summary>
        /// The location is always loc_Undefined, whatever the point or eps.
        /// </summary>
        public MbeLocation PointLocation(MbCartPoint point, double eps) { return MbeLocation.loc_Undefined; }
        /// <summary>
        /// segmentsCount is 0 and GetSegment returns null, so walking the segments yields nothing.
        /// </summary>
        public uint segmentsCount { get { return 0; } }
        public MbCurve GetSegment(uint index) { return null; }
    }

    public partial class MbSurface
    {
        public MbContour MakeContour(bool sense) { return null; }
        public bool IsSimilarToSurface(MbSurface surface, double version, double precision) { return false; }
        public bool GetPlanePlacement(MbPlacement3D placement) { return false; }
        public void CurveIntersection(MbCurve3D curve, List<MbCartPoint> uv, List<double> tt) { }
        /// <summary>
        /// Like the curve version, this returns double.MaxValue and leaves u, v and t unchanged.
        /// </summary>
        public double DistanceToCurve(MbCurve3D curve, ref double u, ref double v, ref double t) { return double.MaxValue; }
    }

    public partial class MbSolid
    {
        /// <summary>
        /// Each read builds a new box and passes it to CalculateGabarit, which leaves it as
        /// MbCube() made it.
        /// </summary>
        public MbCube cube { get { var c = new MbCube(); CalculateGabarit(c); return c; } }
        public MbFaceShell shell { get { return null; } }
        public void CalculateGabarit(MbCube cube) { }
        public void CalculateGrid(MbStepData stepData, MbMesh mesh) { }
        public void GetFaces(List<MbFace> faces) { }
        public bool IsClosed() { return false; }
        /// <summary>
        /// Both overloads answer iloc_Unknown, with or without eps.
        /// </summary>
        public MbeItemLocation PointClassification(MbCartPoint3D point) { return MbeItemLocation.iloc_Unknown; }
        public MbeItemLocation PointClassification(MbCartPoint3D point, double eps) { return MbeItemLocation.iloc_Unknown; }
    }

    public partial class MbFaceShell
    {
        public uint facesCount { get { return 0; } }
        public bool closed { get; set; }
        public void GetVertices(List<MbVertex> vertices) { }
        public MbSurface GetSurface(SizeT index) { return null; }
        /// <summary>
        /// Returns false and adds nothing to result.
        /// </summary>
        public bool DistanceToShell(MbFaceShell shell, double lDistance, bool single, double epsilon, List<MbShellsDistanceData> result) { return false; }
    }

    public partial class MbShellsDistanceData
    {
        /// <summary>
        /// double.MaxValue as the minimum distance, which matches DistanceToCurve's answer for no
        /// measurable gap.
        /// </summary>
        public double GetMinDistanse() { return double.MaxValue; }
    }

    public partial class MbFace
    {
        public MbSurface surface { get { return null; } }
    }

    public partial class MbVertex
    {
        /// <summary>
        /// A new point built by MbCartPoint3D() on each read.
        /// </summary>
        public MbCartPoint3D cartPoint { get { return new MbCartPoint3D(); } }
    }

    public partial class MbEdge
    {
        public MbCurve3D curve { get { return null; } }
    }

    public partial class MbWireFrame
    {
        public uint edgesCount { get { return 0; } }
        public MbEdge GetEdge(uint index) { return null; }
    }

    public partial class MbMesh
    {
        public MbMesh() : this(default(MbRefItemPtr)) { }
        public uint GridsCount() { return 0; }
        public MbGrid GetGrid(uint index) { return null; }
        public MbGrid AddGrid() { return null; }
        public void AddMesh(MbMesh mesh, bool checkSame) { }
    }

    public partial class ActionSolid
    {
        /// <summary>
        /// Each of these actions sets result to null and returns rt_Error. Callers must check the
        /// returned code before using result.
        /// </summary>
        public static MbResultType ElementarySolid(MbElementarySolidParams parameters, ref MbSolid result) { result = null; return MbResultType.rt_Error; }
        public static MbResultType MeshSolid(MbMesh mesh, MbGridShellParams parameters, ref MbSolid result) { result = null; return MbResultType.rt_Error; }
        public static MbResultType BooleanResult(MbSolid solid1, MbeCopyMode sameShell1, MbSolid solid2, MbeCopyMode sameShell2,
            MbBooleanOperationParams parameters, ref MbSolid result) { result = null; return MbResultType.rt_Error; }
    }

    public partial class ActionPoint
    {
        /// <summary>
        /// Both overloads leave result1 and result2 as they are, so no intersection parameters are
        /// added.
        /// </summary>
        public static void CurveCurveIntersection(MbCurve3D curve1, MbCurve3D curve2, List<double> result1, List<double> result2,
            double xEpsilon, double yEpsilon = 0, bool touchInclude = false, bool allowInaccuracy = false) { }
        public static void CurveCurveIntersection(MbCurve curve1, MbCurve curve2, List<double> result1, List<double> result2,
            double xEpsilon, double yEpsilon = 0, bool touchInclude = false, bool allowInaccuracy = false) { }
        public static void IntersectionPoints(MbSurface surface, bool surfaceExt, MbCurve3D curve, bool curveExt, List<MbCartPoint> result) { }
    }

    public partial class MbCurve
    {
        public bool IsClosed() { return false; }
        public MbeLocation PointLocation(MbCartPoint point, double eps) { return MbeLocation.loc_Undefined; }
    }

    public partial class MbGrid
    {
        public void GetPoints(List<MbFloatPoint3D> points) { }
        public uint TrianglesCount() { return 0; }
        public MbTriangle GetTriangle(uint index) { return null; }
        public void AddPoint(MbFloatPoint3D point) { }
        public void AddNormal(MbFloatVector3D normal) { }
        public void AddTriangle(MbTriangle triangle) { }
    }

    public partial class MbTriangle
    {
        public bool GetTriangle(ref uint i0, ref uint i1, ref uint i2) { return false; }
    }

    /// <summary>Reads kernel items from their stored form: the native reader is not served, so nothing is read.</summary>
    public static class ReaderC3D
    {
        /// <summary>
        /// item is set to null even if it held a value on entry.
        /// </summary>
        public static bool ReadItem(ref MbItem item, System.IO.Stream stream) { item = null; return false; }
    }

    /// <summary>Kernel helpers on bounding boxes.</summary>
    public static class McC3D
    {
        /// <summary>The gap between two axis-aligned boxes (0 when they overlap).</summary>
        public static bool GetDistanceBetweenItemCubes(double xMin1, double yMin1, double zMin1, double xMax1, double yMax1, double zMax1, bool empty1,
            double xMin2, double yMin2, double zMin2, double xMax2, double yMax2, double zMax2, bool empty2, double eps, ref double distance)
        {
            // If either box is flagged empty, this returns false and leaves distance unchanged.
            if (empty1 || empty2) return false;
            // The gap on each axis is the larger of the two one-sided gaps, clamped at 0 when the
            // ranges overlap. For example, x ranges [0,1] and [3,5] give max(0-5, 3-1) = 2.
            double dx = System.Math.Max(0, System.Math.Max(xMin1 - xMax2, xMin2 - xMax1));
            double dy = System.Math.Max(0, System.Math.Max(yMin1 - yMax2, yMin2 - yMax1));
            double dz = System.Math.Max(0, System.Math.Max(zMin1 - zMax2, zMin2 - zMax1));
            // The per-axis gaps are combined as a Euclidean distance, so gaps 3, 4 and 0 give 5,
            // and overlapping boxes give 0.
            distance = System.Math.Sqrt(dx * dx + dy * dy + dz * dz);
            return true;
        }
    }
}
