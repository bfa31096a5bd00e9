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

    partial class Section
    {
        public bool LiveSectionEnabled { get; set; }
        public global::System.Collections.Generic.List<global::Pelvira.McObjectId> GetViews() { return new global::System.Collections.Generic.List<global::Pelvira.McObjectId>(); }
    }

    partial class CoordSysObject
    {
        public bool IsGCSObject { get; set; }
    }

    partial class SketchProfile
    {
        public global::Pelvira.McObjectId ParentSketchID { get; set; }
    }

    partial class Mc3dConstraint
    {
        public global::Pelvira.McObjectId ThirdObjectId { get; set; }
        public bool Suppressed { get; set; }
        public bool CanBeUnsuppressed { get { return default; } }
        public string Expression { get; set; }
    }

    partial class Mc3dSolid
    {
        public global::Pelvira.McObjectId HostBooleanFeatureID { get; set; }
    }
}

namespace Pelvira.DatabaseServices
{
    partial class McDbEntity
    {
        /// <summary>The entity that owns this one (null for a top-level entity).</summary>
        public global::Pelvira.McObjectId ParentId { get; set; }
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
    }
}

namespace Pelvira.Objects
{
    partial class McParametricObject
    {
        public bool IsStdPart { get; set; }
        public bool IsReflection { get; set; }
    }
}
