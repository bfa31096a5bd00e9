// Stand-in for engine data that 012 (VelleVel, sheet-metal features) reads and sets through the API:
// plain (the native engine keeps these; nothing here holds them).
namespace Pelvira.Mc3D
{
    partial class SketchProfile
    {
        public global::System.Collections.Generic.List<global::Pelvira.Symbols.LocationLoops> GetContours() { return GetContours(false); }
        /// <summary>Links the profile to the 3D feature it depends on (the engine's link).</summary>
        public void SetDependent3dFeatureID(global::Pelvira.McObjectId id) { }
    }

    partial class HistoryItem
    {
        public global::System.Collections.Generic.List<global::Pelvira.McObjectId> GetAllDependent() { return GetAllDependent(false); }
    }

    partial class BooleanFeature
    {
        public bool SetFirstItem(global::Pelvira.McObjectId a0) { return false; }
        public bool AddOtherItem(global::Pelvira.McObjectId a0) { return false; }
    }
}
