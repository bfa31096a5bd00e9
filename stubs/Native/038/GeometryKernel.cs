// Stand-in for the native geometry kernel behind 038's wrappers: the data the kernel keeps for cones,
// cylinders, spheres, positions, NURBS curves, knot vectors, offset curves and meshes, and the kernel
// calls the wrappers make unqualified (saveSpline2MS, getDistance, MCRING_PINVOKE.*, Native.CDBase.*).
// Plain: there is no kernel here, so these answer defaults and change nothing.
#pragma warning disable
using System.Collections.Generic;
using Pelvira;

namespace Pelvira.Geometry
{
    public partial class Cone
    {
        public Point3d BasePoint => Point3d.Origin;
        public Vector3d DirAxis => Vector3d.ZAxis;
    }

    public partial class Cylinder
    {
        public Point3d BasePnt => Point3d.Origin;
        public Vector3d Axis => Vector3d.ZAxis;
    }

    public partial class Sphere
    {
        public Point3d Center => Point3d.Origin;
    }

    public partial class Position3d
    {
        public Point3d Pnt3d => Point3d.Origin;
    }

    public partial class GeomKnotVector
    {
        public double this[int index] => throw new System.ArgumentOutOfRangeException(nameof(index));
    }

    public partial class NurbCurve3d
    {
        public int NumControlPoints => 0;
        public int NumFitPoints => 0;
        public Point3d this[int index] => throw new System.ArgumentOutOfRangeException(nameof(index));
        static unsafe hresult saveSpline2MS(IMcsStream* s, McGeNurbCurve3d* c) => hresult.e_NotImplemented;
        static unsafe hresult loadSplineFromMS(IMcsStream* s, McGeNurbCurve3d* c) => hresult.e_NotImplemented;
    }

    public partial class OffsetCurve3d
    {
        static unsafe double getDistance(McGeOffsetCurve3d* c) => 0;
        static unsafe void setDistance(McGeOffsetCurve3d* c, double d) { }
    }

    public partial class Curve3d
    {
        public virtual bool IsClosed() => false;
    }

    public partial class Polyline3d
    {
        public void SetToRect(Point3d leftBottom, Point3d rightTop) { }

        public partial class PointDataOfPolyline
        {
            public bool GetGripPoints(out List<Point3d> gripPoints, GripPointsMode mode) { gripPoints = new List<Point3d>(); return false; }
            public bool MoveGripPointsAt(int[] gripIndices, Vector3d offset, GripPointsMode mode) => false;
            public bool MoveGripPointsAt(int[] gripIndices, Vector3d offset, bool fStretchMode, GripPointsMode mode) => false;
        }
    }
}

/// <summary>The kernel's entry points for repeated shapes and triangles.</summary>
internal static class MCRING_PINVOKE
{
    internal static void GeRepeatedShape_SetPath(Pelvira.Geometry.RepeatedShape shape, Pelvira.Geometry.EntityGeometry path) { }
    internal static unsafe McsEntityGeometry* GeRepeatedShape_GetPath(Pelvira.Geometry.RepeatedShape shape) => NativeHeap.New<McsEntityGeometry>();
    internal static hresult GeRepeatedShape_write(Pelvira.Geometry.RepeatedShape shape, McStream stream) => hresult.e_NotImplemented;
    internal static hresult GeRepeatedShape_read(Pelvira.Geometry.RepeatedShape shape, McStream stream) => hresult.e_NotImplemented;
    internal static hresult GeTriangle_write(Pelvira.Geometry.Triangle triangle, McStream stream) => hresult.e_NotImplemented;
    internal static hresult GeTriangle_read(Pelvira.Geometry.Triangle triangle, McStream stream) => hresult.e_NotImplemented;
}

namespace Native
{
    /// <summary>The kernel's polyline-vertex entry points.</summary>
    internal static unsafe class CDBase
    {
        internal static void mcsPline3dVertex_fromCPL(mcsPline3dVertex* v, int del) { }
        internal static void mcsPline3dVertex_SetEllipseArc(mcsPline3dVertex* v, McGeEllipArc3d* arc) { }
        internal static void mcsPline3dVertex_SetSpline(mcsPline3dVertex* v, McGeNurbCurve3d* nurb, bool keepStart, bool keepEnd) { }
        internal static bool mcsPline3dVertex_IsZeroBulge(mcsPline3dVertex* v) => true;
        internal static bool mcsPline3dVertex_IsPoint(mcsPline3dVertex* v) => false;
        internal static void mcsPline3dVertex_ConvertToPoint(mcsPline3dVertex* v, bool autoAdded) { }
        internal static McGeCurve3d* mcsPline3dVertex_HeldCurve_1(mcsPline3dVertex* v) => null;
    }
}

internal static partial class NativeMethods
{
    internal static unsafe McGePointOnCurve3d* McGePointOnCurve3d_new(McGeCurve3d* c) => NativeHeap.New<McGePointOnCurve3d>();
    internal static unsafe bool mcsMesh_InitAsShell(mcsMesh* m, ICollection<Pelvira.Geometry.Point3d> v, ICollection<Pelvira.Geometry.Vector3d> n, ICollection<int> i) => false;
}
