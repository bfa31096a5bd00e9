// Stand-in for the native engine's 3D-model data that 031_Action3D reads through the API (3D
// history items, solids, entity bounds and transforms): plain, they return default.
#pragma warning disable
using System.Collections.Generic;
using Pelvira.Geometry;

namespace Pelvira.Mc3D
{
    partial class HistoryItem
    {
        public bool Is3dPart { get { return default; } }
        public bool IsFixed { get { return default; } }
        public Mc3dSolid HostSolid { get { return default; } }
        public string Name { get; set; }
        public HistoryItemStatus Status { get { return default; } }
        public bool TransformDependent(Matrix3d a0) { return default; }
    }

    partial class Mc3dSolid
    {
        public double Volume { get { return default; } }
    }

    partial class DocHistory
    {
        public List<McObjectId> GetChildrenForItem(McObjectId a0, bool a1) { return default; }
    }
}

namespace Pelvira.DatabaseServices
{
    partial class McDbEntity
    {
        public BoundBlock BoundingBox { get { return default; } }
        public bool Transform(Matrix3d a0) { return default; }
    }

    partial class McDocument
    {
        public Pelvira.Mc3D.DocHistory Get3dHistory() { return default; }
    }
}

namespace Pelvira.Mc3D
{
    partial class Mc3dSolid
    {
        public Dictionary<McObjectId, List<LineSeg3d>> _test_GetPartThreadsAxesGraphics() { return default; }
        public Dictionary<McObjectId, Matrix3d[]> GetThreadsInPart(bool a0, bool a1, bool a2) { return default; }
    }

    partial class Service
    {
        /// <summary>The engine's 3D length tolerance: the global point tolerance.</summary>
        public static double dTol3d => Tolerance.Global.EqualPoint;
    }
}

namespace Pelvira.ApplicationServices
{
    partial class NativeView
    {
        public void Regenerate(bool a0) { }
    }
}

namespace Pelvira.Mc3D
{
    partial class PlanarSketch
    {
        public bool IsLocalCutSketch { get { return default; } }
        public McLocalCutData GetLocalCutData() { return default; }
        public void SetLocalCutData(McLocalCutData a0) { }
    }

    partial class Section
    {
        public McObjectId AssociatedPlanarObjectID { get; set; }
        public Vector3d VerticalDirection { get; set; }
        public Vector3d ViewingDirection { get; set; }
        public List<Point3d> GetVertices() { return default; }
        public void SetVertices(List<Point3d> a0) { }
    }
}

namespace Pelvira.DatabaseServices
{
    static partial class McObjectManager
    {
        /// <summary>Has the engine send the current session's pending notifications.</summary>
        public static void RaiseCurrentSession() { }
    }
}

namespace Pelvira.Geometry
{
    partial class EntityGeometry
    {
        public bool IsEqualTo(EntityGeometry a0, Tolerance a1, bool a2) { return default; }
        public void TransformBy(Matrix3d a0) { }
    }
}

namespace Pelvira.DatabaseServices.StandardObjects
{
    partial class DbGeometry
    {
        public EntityGeometry Geometry { get { return default; } set { } }
    }
}

namespace Pelvira.Dimensions
{
    partial class McDimension
    {
        /// <summary>The measured value of the dimension.</summary>
        public double ActualValue { get { return default; } }
    }
}

namespace Pelvira.Mc3D
{
    partial class DrawingView
    {
        public List<McObjectId> Attached2dBreaks { get { return default; } }
    }
}
