// Stand-in for the native P/Invoke entry points (NativeMethods.*) that 038_Pelvira and 004_Pelvira call and that are
// defined nowhere (generated from their callers by stubs/Native/003/gen, restricted to calls made in 038/004). Plain: each returns default and does nothing.
#pragma warning disable
internal static partial class NativeMethods
{
    internal static unsafe void DeleteExValue(global::exValue* a0, uint a1) { }
    internal static unsafe void DeleteParserProvider(global::Pelvira.Objects.ParserProvider* a0, uint a1) { }
    internal static unsafe bool ExValuesEqual(global::exValue* a0, global::exValue* a1) { return default; }
    internal static unsafe uint GetCurrentThreadId() { return default; }
    internal static unsafe global::McFEVRefKeyData* McFEVRefKeyData_construct(global::McFEVRefKeyData* a0) { return default; }
    internal static unsafe void McFEVRefKeyData_destruct(global::McFEVRefKeyData* a0) { }
    internal static unsafe uint fev_RefKeyFEV_ElementID(global::McFEVRefKeyData* a0) { return default; }
    internal static unsafe uint fev_RefKeyFEV_FeatureID(global::McFEVRefKeyData* a0, int a1) { return default; }
    internal static unsafe uint fev_RefKeyFEV_getHash(global::McFEVRefKeyData* a0) { return default; }
    internal static unsafe bool fev_RefKeyFEV_isEqual(global::McFEVRefKeyData* a0, global::McFEVRefKeyData* a1) { return default; }
    internal static unsafe bool fev_RefKeyFEV_isNull(global::McFEVRefKeyData* a0) { return default; }
    internal static unsafe int fev_RefKeyFEV_length(global::McFEVRefKeyData* a0) { return default; }
    internal static unsafe global::McModSubentType fev_RefKeyFEV_topologyType(global::McFEVRefKeyData* a0) { return default; }
    internal static unsafe void initGeomExt() { }
    internal static unsafe bool mcObjGeomRef_read(global::mcsObjGeomRef* a0, global::IMcsStream* a1) { return default; }
    internal static unsafe bool mcObjGeomRef_write(global::mcsObjGeomRef* a0, global::IMcsStream* a1) { return default; }
    internal static unsafe void mcReleaseGCVictims() { }
    internal static unsafe void mcsObjGeomRef_assign(global::mcsObjGeomRef* a0, global::mcsObjGeomRef* a1) { }
    internal static unsafe global::mcsObjGeomRef* mcsObjGeomRef_construct(global::mcsObjGeomRef* a0) { return default; }
    internal static unsafe void operator_delete(void* a0, ulong a1) { }
    internal static unsafe void* operator_new(ulong a0) { return default; }
}
