// Stand-in for engine data the 3D history panel (019) reads through the API: plain values the
// native engine keeps (links between 3D objects, their flags).
namespace Pelvira.Mc3D
{
    partial class HistoryItem
    {
        /// <summary>The solid the item belongs to (null for a free item).</summary>
        public global::Pelvira.McObjectId HostSolidID { get; set; }
        public bool CanBeSafelyUnsuppressed { get { return default; } }
        public bool SetAsLastPartItem(bool a0) { return default; }
    }

    partial class ArrayFeature
    {
        public int Size1 { get { return default; } }
        public int Size2 { get { return default; } }
        public bool HasBlockReferenceItems { get { return default; } }
        public bool IsElementSuppressed(ElementIndex a0) { return default; }
        public void HighlightElement(ElementIndex a0) { }
    }

    partial class Mc3dAlienSolid
    {
        public global::Pelvira.McObjectId HostSmFlattenFeature { get; set; }
    }

    partial class DocHistory
    {
        public CoordSysObject GetGCSElement(GCSElementType a0) { return default; }
    }

    partial class SketchProfile
    {
        public global::Pelvira.McObjectId Dependent3dFeatureID { get { return default; } }
        public PlanarSketch ParentSketch { get { return default; } }
    }

    partial class ProjectionSketchEnt
    {
        public PlanarSketch HostSketch { get { return default; } }
    }

    partial class BooleanFeature
    {
        public global::Pelvira.McObjectId FirstItem { get { return default; } }
    }

    partial class ExtrudeAlongPathFeature
    {
        public global::System.Collections.Generic.List<global::Pelvira.DatabaseServices.McGeomParam> GetPath() { return new global::System.Collections.Generic.List<global::Pelvira.DatabaseServices.McGeomParam>(); }
    }

    partial class PlanarSketch
    {
        public bool IsInEditMode { get; set; }
        public bool CanBeUnfixed { get { return default; } }
    }

    partial class ThicknessFeature
    {
        public global::Pelvira.McObjectId HostFeatureID { get; set; }
    }

    partial class ThreadFeature
    {
        public bool RelatesToStdPart { get; set; }
        public string Designation { get; set; }
    }

    partial class Section
    {
        public bool LiveSectionEnabled { get; set; }
        public global::System.Collections.Generic.List<global::Pelvira.McObjectId> GetViews() { return new global::System.Collections.Generic.List<global::Pelvira.McObjectId>(); }
    }

    partial class CoordSysObject
    {
        public bool IsGCSObject { get; set; }
        public GCSElementType GCSItemType { get; set; }
    }

    partial class SketchProfile
    {
        public global::Pelvira.McObjectId ParentSketchID { get; set; }
    }

    partial class Mc3dConstraint
    {
        public global::Pelvira.McObjectId ThirdObjectId { get; set; }
        public bool Suppressed { get; set; }
        public bool IsParametric { get { return default; } }
        public bool CanBeUnsuppressed { get { return default; } }
        public string Expression { get; set; }
    }

    partial class Mc3dSolid
    {
        public global::Pelvira.McObjectId HostBooleanFeatureID { get; set; }
        public bool IsSheetMetal { get { return default; } }
        public bool IsIgnoreBuildErrors { get { return default; } }
        public bool IsAssemblyObject { get { return default; } }
    }

    partial class McCustom3dFeature
    {
        public bool IsSheetMetal { get { return default; } }
    }

    partial class Service
    {
        public static bool Is3dBomEnabled { get { return default; } }
        public static void Clear3dConstraintsData() { }
    }
}

namespace Pelvira.DatabaseServices
{
    partial class McEntity
    {
        /// <summary>The objects that depend on this one.</summary>
        public global::System.Collections.Generic.List<global::Pelvira.McObjectId> GetDependent() { return new global::System.Collections.Generic.List<global::Pelvira.McObjectId>(); }
    }

    partial class McDbEntity
    {
        /// <summary>The entity that owns this one (null for a top-level entity).</summary>
        public global::Pelvira.McObjectId ParentId { get; set; }
        public bool IsInEdit { get { return default; } }
    }
}

namespace Pelvira.DatabaseServices.StandardObjects
{
    partial class McBlockRef
    {
        public bool IsFixed { get; set; }
        public bool IsXRef { get; set; }
        public global::Pelvira.McObjectId Host3dPatternID { get; set; }
        public global::Pelvira.McObjectId HostBooleanFeatureID { get; set; }
        public bool IsStdXrefOutOfCatalog() { return default; }
        public bool IsStdXrefFromCatalog() { return default; }
    }
}

namespace Pelvira.Objects
{
    partial class McParametricObject
    {
        public bool IsStdPart { get; set; }
        public bool IsReflection { get; set; }
        public bool IsM3dhObject { get { return default; } }
        public bool IsJointOwner { get { return default; } }
        public bool CanResideInCatalog { get { return default; } }
    }
}

namespace Pelvira.AplicationServices
{
    partial class DocumentEventArgs
    {
        /// <summary>True when the document event comes from an autosave.</summary>
        public bool IsAutosave { get; set; }
    }
}

namespace Pelvira.Mc3D
{
    using System.Collections.Generic;
    using Pelvira.DatabaseServices;
    using Pelvira.Geometry;

    partial class HistoryItem
    {
        public bool IsBeyondEndOfPart { get { return default; } }
        public bool IsShownInTree { get { return true; } }
        public bool CanBeUnfixed { get { return default; } }
        public StatusInfoData StatusInfo { get { return new StatusInfoData(); } }
        public string PartName { get { return string.Empty; } }
        public System.DateTime CreationTime { get { return default; } }
        public List<McObjectId> GetAllDependsOn(bool a0) { return new List<McObjectId>(); }
        public List<McObjectId> GetDependsOn(bool a0) { return GetDependsOn(a0, false); }
        public List<EntityGeometry> GetPreviewGraphics() { return new List<EntityGeometry>(); }
    }

    public static class HistoryItemOrderExtensions
    {
        /// <summary>Moves the item before objectId in the history (or only checks that it can); the engine's order.</summary>
        public static bool SetOrderObjBefore(this HistoryItem item, McObjectId objectId, bool justCheckPossibility) { return default; }
        public static bool SetOrderAsmObjBefore(this HistoryItem item, McObjectId objectId, bool justCheckPossibility) { return default; }
        public static bool SetOrderAsmObjBefore(this global::Pelvira.DatabaseServices.StandardObjects.McBlockRef blockRef, McObjectId objectId, bool justCheckPossibility) { if (!justCheckPossibility) blockRef.SetOrderAsmObjBefore(objectId, false); return default; }
        // The engine's members behind these are internal: plug-ins reach them here.
        public static McObjectId GetLastPartItem(this Mc3dSolid solid) { return solid.GetLastPartItem(); }
        public static List<McObjectId> GetSections(this DocHistory history) { return history.GetSections() ?? new List<McObjectId>(); }
        public static void Stop(this McUndoPoint undoPoint) { undoPoint.Stop(); }
    }

    partial class Mc3dConstraint
    {
        public string SolvingStatusDescription { get { return string.Empty; } }
        public bool Codirect { get { return default; } }
        public HistoryItemStatus Status { get { return default; } }
        public global::Pelvira.DatabaseServices.McDbObject DbObject { get { return default; } }
        public void SetName(string name) { }
        public hresult OnEvent(global::Pelvira.DatabaseServices.McEntity.Events a0, object a1) { return default; }
        public List<EntityGeometry> GetPreviewGraphics() { return new List<EntityGeometry>(); }
    }

    partial class Mc3dSolid
    {
        public void HighlightPart(bool a0) { }
        public void RebuildPart() { }
        public void SetPartName(string name) { }
        public List<EntityGeometry> GetPartPreviewGraphics() { return new List<EntityGeometry>(); }
    }

    partial class ArrayFeature
    {
        public int SourceItemsCount { get { return default; } }
        public McObjectId GetSourceItem(int a0) { return default; }
        public List<ElementIndex> GetHighlightedElementsIndices() { return new List<ElementIndex>(); }
        public void UnhighlightAllElements() { }
        public void SuppressElement(ElementIndex a0) { }
        public void UnsuppressElement(ElementIndex a0) { }
        public List<McObjectId> GetObjectList(ArrayFeatureGetObjectListMode a0) { return new List<McObjectId>(); }
    }

    partial class BooleanFeature
    {
        public BoolOperType Operation { get { return default; } }
    }

    partial class LoftFeature
    {
        public LoftType LoftType { get; set; }
        public int SectionsCount { get { return default; } }
        public int GuideRailsCount { get { return default; } }
        public McGeomParam Path { get { return default; } }
        public void RemoveSection(int a0) { }
        public SketchProfile GetSection(int a0) { return default; }
        public List<McGeomParam> GetGuideRailsParams(int a0) { return new List<McGeomParam>(); }
        public void HighlightSection(int a0) { }
        public void UnhighlightSections() { }
        public List<int> GetHighlightedSectionIndices() { return new List<int>(); }
        public void HighlightGuideRail(int a0) { }
        public void UnhighlightGuideRails() { }
        public List<int> GetHighlightedGuideRailIndices() { return new List<int>(); }
        public void HighlightPath() { }
        public void UnhighlightPath() { }
    }

    partial class HoleFeature
    {
        public ThreadFeature GetThread() { return default; }
        public McObject GetStdHolePart() { return default; }
    }

    partial class SketchProfile
    {
        public GeomType ProfileGeomType { get { return default; } }
        public List<global::Pelvira.Symbols.LocationLoops> GetContours(bool a0) { return new List<global::Pelvira.Symbols.LocationLoops>(); }
    }

    partial class ExtrudeFeature { public SketchProfile Profile { get { return default; } } }
    partial class RevolveFeature { public SketchProfile Profile { get { return default; } } }

    partial class ExtrudeAlongPathFeature
    {
        public SketchProfile Profile { get { return default; } }
        public void HighlightPath() { }
        public void UnhighlightPath() { }
    }

    partial class DrawingView
    {
        public McObjectId[] AttachedLocalCuts { get { return new McObjectId[0]; } }
        public McObjectId OuterCutSketch { get { return default; } }
    }

    partial class DocHistory
    {
        public List<McObjectId> GetExistingGCSElementsIDs() { return new List<McObjectId>(); }
        public bool DoesGCSElementExist(GCSElementType a0) { return default; }
    }

    partial class Service
    {
        public static void Set3dConstraintsRestoringMode(Restore3dCtrsMode a0) { }
        public static void SetNewObjFor3dConstraintsRestoring(McObjectId a0) { }
        public static void SelectLinkedObjectToKeep(List<McObjectId> a0) { }
        public static bool Edit3dBomItemProperties(McObjectId a0) { return default; }
        public static void InplaceEdit(McObjectComplexId a0) { }
        /// <summary>The ids in the order their dependencies allow; the engine keeps the links, so the order stays.</summary>
        public static List<McObjectId> ReorderObjectsDueToTheirDepends(List<McObjectId> ids, bool a1, bool a2) { return new List<McObjectId>(ids); }
    }
}

namespace Pelvira.DatabaseServices.StandardObjects
{
    partial class McBlockRef
    {
        public bool Has3d(bool a0) { return default; }
        public global::System.Collections.Generic.List<global::Pelvira.McObjectId> GetStdPartReflections(bool a0) { return new global::System.Collections.Generic.List<global::Pelvira.McObjectId>(); }
        public global::System.DateTime CreationTime { get { return default; } }
    }
}

namespace Pelvira.DatabaseServices
{
    partial class McDocument
    {
        public McObjectId GetBlock(string a0) { return default; }
        public McDocument CreateBlock(global::System.Collections.Generic.List<McObjectId> a0, string a1, bool a2, global::Pelvira.Geometry.Point3d a3, bool a4) { return default; }
    }
}

namespace Pelvira.DatabaseServices
{
    partial class McGeomParam
    {
        public global::Pelvira.Geometry.EntityGeometry GetGeometry() { return default; }
    }
}
