// Stand-in for engine data the 3D history panel (019) reads through the API: plain values the
// native engine keeps (links between 3D objects, their flags).
namespace Pelvira.Mc3D
{
    partial class HistoryItem
    {
        /// <summary>The solid the item belongs to (null for a free item).</summary>
        public global::Pelvira.McObjectId HostSolidID { get; set; }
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
    }

    partial class Mc3dSolid
    {
        public global::Pelvira.McObjectId HostBooleanFeatureID { get; set; }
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
