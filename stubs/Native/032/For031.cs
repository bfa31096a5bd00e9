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
        public bool IsFixed { get; set; }
        public Mc3dSolid HostSolid { get { return default; } }
        public string Name { get; set; }
        public HistoryItemStatus Status { get { return default; } }
        public bool TransformDependent(Matrix3d a0) { return default; }
        public List<McObjectId> GetAllDependent(bool a0) { return new List<McObjectId>(); }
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
        public static void Restore3dConstraints() { }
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

namespace Pelvira.Mc3D
{
    partial class Service
    {
        public static Modeler3dType ModelingCoreType { get { return default; } }
        public static bool Compare3dEntities(McObjectId a0, McObjectId a1, Tolerance a2) { return default; }
        public static bool Compare3dEntities(McObjectId a0, McObjectId a1, Matrix3d a2, Tolerance a3) { return default; }
    }

    partial class SolidBody
    {
        public EntityGeometry GetSubentGeometry(long a0) { return default; }
    }
}

namespace Pelvira
{
    partial struct McObjectId
    {
        public static McObjectId FromGsMarker(McObjectId a0, long a1) { return default; }
        public long GsMarker { get { return default; } }
        /// <summary>The id the engine now gives the same subentity: the stand-in keeps ids as they are.</summary>
        public McObjectId Actualize() { return this; }
    }
}

namespace Pelvira.Mc3D
{
    partial class ExtrudeFeature
    {
        public ExtrudeParamExtType Extent { get { return default; } }
        public McObjectId TargetSolidID { get { return default; } }
    }
}

namespace Pelvira.DatabaseServices
{
    partial class McDbEntity
    {
        public List<McObjectId> GetChildrenIdsEx(ChildrenSysFilterType a0) { return new List<McObjectId>(); }
    }
}

namespace Pelvira.Mc3D
{
    partial class ArrayFeature
    {
        public McObjectId GetSourceItemFeature(int a0) { return default; }
    }
}

namespace Pelvira.Geometry
{
    partial class EntityGeometry
    {
        public Plane3d Plane { get { return default; } }
    }
}

namespace Pelvira.DatabaseServices.Constraints
{
    partial class Constraints2D
    {
        public List<McObjectId> GetConstraints(List<McObjectId> a0) { return new List<McObjectId>(); }
        public bool DeleteConstraint(McObjectId a0) { return default; }
        public ConstraintInfo GetConstraintInfo(McObjectId a0) { return default; }
        public McObjectId GetConstraintParamId(McObjectId a0) { return default; }
        public double GetConstraintParamValue(McObjectId a0) { return default; }
        public bool SetConstraintParamValue(McObjectId a0, double a1) { return default; }
    }
}

namespace Pelvira.Mc3D
{
    partial class PlanarSketch
    {
        public void EnterEditMode() { }
        public void ExitEditMode() { }
        public EntityGeometry GetItemGeometry(McObjectId a0, bool a1) { return default; }
    }
}

namespace Pelvira.DatabaseServices
{
    partial class McUndoPoint
    {
        public void AddObject(McObjectId a0) { }
    }
}
