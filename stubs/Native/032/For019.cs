// Stand-in for engine data the 3D history panel (019) reads through the API: plain values the
// native engine keeps (links between 3D objects, their flags).
namespace Pelvira.Mc3D
{
    partial class HistoryItem
    {
        /// <summary>The solid the item belongs to (null for a free item).</summary>
        public global::Pelvira.McObjectId HostSolidID { get; set; }
        public bool CanBeSafelyUnsuppressed { get { return default; } }
        public void SetAsLastPartItem(bool a0) { }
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
        public global::System.Collections.Generic.List<global::Pelvira.McObjectId> GetPath() { return new global::System.Collections.Generic.List<global::Pelvira.McObjectId>(); }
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
