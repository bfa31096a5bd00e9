// Stand-in for the native engine entry points behind the full overloads of RefKeyFEV and SubentData
// (feature-tree reference keys and subentity data) and behind McObjectId's feature-tree queries.
// Plain: no feature tree exists here, so keys stay as they are and ids have no parent, host or root.
#pragma warning disable
internal static partial class NativeMethods
{
    internal static uint fev_RefKeyFEV_currentFeatureID() => 0;
    internal static unsafe bool fev_RefKeyFEV_initByFeatureID(McFEVRefKeyData* key, McModSubentType topology, uint featureId) => false;
    internal static unsafe bool fev_RefKeyFEV_appendFeatureID(McFEVRefKeyData* key, uint featureId, int mode) => false;
    internal static unsafe bool fev_RefKeyFEV_mergeFrom(McFEVRefKeyData* key, McFEVRefKeyData* from, int flags) => false;
    internal static unsafe bool fev_RefKeyFEV_split(McFEVRefKeyData* key, McFEVRefKeyData* newKey, int flags) => false;
    internal static unsafe McSubentIdData* McSubentIdData_fromRefKey(McSubentIdData* data, McFEVRefKeyData* key) => data;
}

namespace Pelvira
{
    public partial struct McObjectId
    {
        /// <summary>The engine's id flags (object, guid, hard reference) read from a native id.</summary>
        unsafe void initFlags(mcsWorkID* id) { }

        public McObjectId GetParentId(bool includeInexact) => Null;
        public McObjectId GetHostFeatureOrParentId(bool includeParent) => Null;
        public McObjectId GetRootFeatureForFEV(RootFeatureSearchMode mode) => Null;
        public bool GetHostFeaturesIds(out McObjectId[] ids) { ids = new McObjectId[0]; return false; }
    }
}
