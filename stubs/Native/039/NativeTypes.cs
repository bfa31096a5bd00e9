// Stand-in for the opaque native structs of the engine that the 039 wrappers point at (plain, generated from the build errors).
#pragma warning disable
public partial struct AssemblyRoot { }
public partial struct AssocVariableCallbackMgd { }
public partial struct AuditInfoRoot { }
public partial struct BaseCmd { }
public partial struct CCSVariant { }
public partial struct CLMSink { }
public partial struct CMD_RUNSTATUS { }
public partial struct CMD_STATUS_CHANGING { }
public partial struct CNetLoadCmd { }
public enum CSErrCode { eOk, eNotImplemented }
public partial struct CXStringW { }
public partial struct ContextForDbDatabaseRef { }
public partial struct DatabaseEventRoot { }
public partial struct DbObjectEventExtenderHandleRef { }
public partial struct EightByteRecord043 { }
public partial struct EightByteRecord044 { }
public partial struct EightByteRecord065 { }
public partial struct EventHandlerHandleRef { }
public partial struct ExHostAppServices { }
public partial struct ExUndoControllerIterator { }
public partial struct ExUndoControllerRecord { }
public partial struct ExtensionAppRoot { }
public partial struct FactoryPair { }
public partial struct HINSTANCE__ { }
public partial struct HashtableRoot { }
public partial struct HostAp { public enum DocLockMode { kNone = 0 } }
public partial struct HostApDocManagerReactor { }
public partial struct HostApDocument { }
public partial struct HostAppServicesHandleRef { }
public partial struct HostAppWrapperRef { }
public partial struct ICSUnknown { }
public partial struct ICmdDesc { }
public partial struct ICmdRun { }
public partial struct IParam { }
public partial struct LayerStateManagerHandleRef { }
public partial struct LayoutCopiedHandleRef { }
public partial struct LayoutEventHandleRef { }
public partial struct LayoutManagerHandleRef { }
public partial struct LayoutManagerReactorImpl { }
public partial struct LayoutRenamedHandleRef { }
public partial struct LightTraitsHandleRef { }
public partial struct ManagedFactoryBase { }
public partial struct MaterialMapNetRef { }
public partial struct MethodInfoRoot { }
public partial struct NativeBlock { }
public partial struct NativeBlock047 { }
public partial struct NativeBlock097 { }
public partial struct NativeBlock120 { }
public partial struct NativeCounter { }
public partial struct NativeCursor { }
public partial struct NativeEllipticalCone { }
public partial struct NativeEllipticalCylinder { }
public partial struct NativeHandleRef { }
public partial struct NativeObjectBase { }
public partial struct NativeProbe { }
public partial struct NativeRecord12 { }
public partial struct NativeRecord13 { }
public partial struct NativeRecord16 { }
public partial struct NativeRecord23 { }
public partial struct NativeRecord24 { }
public partial struct NativeRecord26 { }
public partial struct NativeRecord28 { }
public partial struct NativeRecord29 { }
public partial struct NativeRecord30 { }
public partial struct NativeRecord36 { }
public partial struct NativeRecord37 { }
public partial struct NativeRecord40 { }
public partial struct NativeRecord41 { }
public partial struct NativeRecord44 { }
public partial struct NativeRecord45 { }
public partial struct NativeRecord48 { }
public partial struct NativeRecord49 { }
public partial struct NativeRecord52 { }
public partial struct NativeRecord57 { }
public partial struct NativeRecord59 { }
public partial struct NativeRecord66 { }
public partial struct NativeRecord67 { }
public partial struct NativeRecord68 { }
public partial struct NativeRecord69 { }
public partial struct NativeRecord70 { }
public partial struct NativeRecord71 { }
public partial struct NativeRecord72 { }
public partial struct NativeRecord73 { }
public partial struct NativeRecord74 { }
public partial struct NativeRecord75 { }
public partial struct NativeRecord76 { }
public partial struct NativeRecord77 { }
public partial struct NativeRecord78 { }
public partial struct NativeRecord80 { }
public partial struct NativeSlot { }
public partial struct NativeTicket { }
public partial struct NativeToken { }
public partial struct OdBrBrep { }
public partial struct OdBrComplex { }
public partial struct OdBrEdge { }
public partial struct OdBrElement { }
public partial struct OdBrElement2d { }
public partial struct OdBrFace { }
public partial struct OdBrHit { }
public partial struct OdBrLoop { }
public partial struct OdBrMesh { }
public partial struct OdBrMesh2d { }
public partial struct OdBrMesh2dControl { }
public partial struct OdBrMesh2dFilter { }
public partial struct OdBrMeshControl { }
public partial struct OdBrMeshEntity { }
public partial struct OdBrNode { }
public partial struct OdBrShell { }
public partial struct OdBrVertex { }
public partial struct OdCmEntityColor {
  /// <summary>
  /// Holds only kByColor, which is 0 here as the first member. The library's
  /// OdCmEntityColor::ColorMethod also has kByLayer, kByBlock, kByACI and more, with values from
  /// 0xC0 up and kByColor at 0xC2. So in this stub a zeroed or default value reads as kByColor, and
  /// no other method can be named.
  /// </summary>
  public enum ColorMethod { kByColor }
}
public partial struct OdCmTransparency { }
public partial struct OdConstrainedGeometry { }
public partial struct OdConstraintGroupNode { }
public partial struct OdDb { public enum GripStat { kGripsDone = 0 } public enum SubentType { kNullSubentType = 0 } }
public partial struct OdDbAssoc2dConstraintCallback { }
public partial struct OdDbAssoc2dConstraintGroup { }
public partial struct OdDbAssocAction { }
public partial struct OdDbAssocArrayCommonParameters { }
public partial struct OdDbAssocArrayParameters { }
public partial struct OdDbAssocArrayPathParameters { }
public partial struct OdDbAssocArrayPolarParameters { }
public partial struct OdDbAssocArrayRectangularParameters { }
public partial struct OdDbAssocDependency { }
public partial struct OdDbAssocEvaluationCallback { }
public partial struct OdDbAssocManager { }
public partial struct OdDbAssocNetwork { }
public partial struct OdDbAssocVariable { }
public partial struct OdDbAuditInfo { }
public partial struct OdDbCompoundObjectId { }
public partial struct OdDbDataColumn { }
public partial struct OdDbDataLink { }
public partial struct OdDbDataLinkManager { }
public partial struct OdDbDatabase { }
public partial struct OdDbDatabaseReactor { }
public partial struct OdDbDate { }
public partial struct OdDbDimStyleTableRecord { }
public partial struct OdDbDwgFiler { }
public partial struct OdDbDxfFiler { }
public partial struct OdDbEdgeRef { }
public partial struct OdDbEntity { }
public partial struct OdDbEvalVariant { }
public partial struct OdDbFaceRef { }
public partial struct OdDbFiler { }
public partial struct OdDbFullSubentPath { }
public partial struct OdDbGeomRef { }
public partial struct OdDbGraph { }
public partial struct OdDbHostAppProgressMeter { }
public partial struct OdDbLayerStateManagerReactor { }
public partial struct OdDbLayoutManager { }
public partial struct OdDbLayoutManagerReactor { }
public partial struct OdDbLayoutPaperPE { }
public partial struct OdDbLight { }
public partial struct OdDbMTextFragment { }
public partial struct OdDbNurbSurface { }
public partial struct OdDbObject { }
public partial struct OdDbObjectId { }
public partial struct OdDbObjectReactor { }
public partial struct OdDbPlaneSurface { }
public partial struct OdDbRadialDimensionLarge { }
public partial struct OdDbSectionManagerIterator { }
public partial struct OdDbSpline { }
public partial struct OdDbStub { }
public partial struct OdDbSubentRef { }
public partial struct OdDbSubentityOverrule { }
public partial struct OdDbSweptSurface { }
public partial struct OdDbTransactionManager { }
public partial struct OdDbTransactionManagerImpl { }
public partial struct OdDbTransformOverrule { }
public partial struct OdDbUndoController { }
public partial struct OdDbUndoControllerRecord { }
public partial struct OdDbVertexRef { }
public partial struct OdDbVisualStyle { }
public partial struct OdDbXrefFullSubentPath { }
public partial struct OdEditorReactor { }
public partial struct OdError_FileException { }
public partial struct OdExplicitConstraint { }
public partial struct OdFdFieldEvaluator { }
public partial struct OdFdFieldEvaluatorLoader { }
public partial struct OdFieldValue { }
public partial struct OdFlatMemStream { }
public partial struct OdGeCurve2d { }
public partial struct OdGeCurve3d { }
public partial struct OdGeCurveBoundary { }
public partial struct OdGeEllipArc3d { }
public partial struct OdGeEntity3d { }
public partial struct OdGeExtents3d { }
public partial struct OdGeExternalBoundedSurface { }
public partial struct OdGeExternalSurface { }
public partial struct OdGeLine2d { }
public partial struct OdGeLine3d { }
public partial struct OdGeMatrix3d { }
public partial struct OdGeNurbCurve2d { }
public partial struct OdGeNurbSurface { }
public partial struct OdGePlane { }
public partial struct OdGePoint3d { }
public partial struct OdGePointOnCurve2d { }
public partial struct OdGePointOnCurve3d { }
public partial struct OdGePointOnSurface { }
public partial struct OdGePosition3d { }
public partial struct OdGeSurface { }
public partial struct OdGeVector3d { }
public partial struct OdGeomConstraint { }
public partial struct OdGiCommonDraw { }
public partial struct OdGiContext { }
public partial struct OdGiContextForDbDatabase { }
public partial struct OdGiDisplayStyle { }
public partial struct OdGiDistantLightTraits { }
public partial struct OdGiDrawable { }
public partial struct OdGiDrawableOverrule { }
public partial struct OdGiDrawableTraits { }
public partial struct OdGiEdgeStyle { }
public partial struct OdGiFaceStyle { }
public partial struct OdGiImageFileTexture { }
public partial struct OdGiImageTexture { }
public partial struct OdGiLightAttenuation { }
public partial struct OdGiLightTraits { }
public partial struct OdGiMaterialColorNet { }
public partial struct OdGiMaterialTexture { }
public partial struct OdGiPathNode { }
public partial struct OdGiRasterImage { }
public partial struct OdGiRasterImageDesc { }
public partial struct OdGiStandardLightTraits { }
public partial struct OdGiSubEntityTraits { }
public partial struct OdGiVariant { }
public partial struct OdGiViewport { }
public partial struct OdGiViewportDraw { }
public partial struct OdGiVisualStyle { public enum Type { kFlat = 0 } }
public partial struct OdGiWorldDraw { }
public partial struct OdGsDCRect { }
public partial struct OdGsDevice { }
public partial struct OdGsLayoutHelper { }
public partial struct OdGsModel { }
public partial struct OdGsModule { }
public partial struct OdGsReactor { }
public partial struct OdGsSelectionReactor { }
public partial struct OdGsView { }
public partial struct OdLyLayerGroup { }
public partial struct OdMgDynamicLinkerReactor { }
public partial struct OdMgHyperlinkImpl { }
public partial struct OdMgOpenCloseTransaction { }
public partial struct OdMgStreamBuf { }
public partial struct OdNonCopyable { }
/// <summary>
/// Holds only eOk, which is 0 here as in the library, so default(OdResult) is eOk. The library's
/// OdResult also lists many error codes. No result other than success can be named or returned
/// through this enum in this stub.
/// </summary>
public enum OdResult { eOk = 0 }
public partial struct OdRxClass { }
public partial struct OdRxDLinkerReactor { }
public partial struct OdRxDictionaryIterator { }
public partial struct OdRxDynamicLinker { }
public partial struct OdRxEventReactor { }
public partial struct OdRxIterator { }
public partial struct OdRxModule { }
public partial struct OdRxObject { }
public partial struct OdRxObjectPtr { }
public partial struct OdRxOverrule { }
public partial struct OdRxSystemServices { }
public partial struct OdRxVariant { }
public partial struct OdStreamBuf { }
public partial struct OdTransaction { }
public partial struct PlacementTagsA {
  public struct __clr_placement_new_t { }
}
public partial struct PlacementTagsB {
  public struct __clr_placement_new_t { }
}
public partial struct PlacementTagsC {
  public struct __clr_placement_new_t { }
}
public partial struct PlacementTagsD {
  public struct __clr_placement_new_t { }
}
public partial struct PlotStyleTableEventHandleRef { }
public partial struct RasterImageDescRef { }
public partial struct RxObjectPy { }
public partial struct RxObjectPz { }
public partial struct RxObjectQa { }
public partial struct RxObjectQb { }
public partial struct RxObjectQd { }
public partial struct RxObjectRef { }
public partial struct RxObjectWrapperRef { }
public partial struct RxObjectXw { }
public partial struct RxObjectXx { }
public partial struct RxSystemServicesImpl { }
public partial struct SelectionReactorHandleRef { }
public partial struct SpecialNameHandleRef { }
public partial struct StreamBufHandleRef { }
public partial struct SubEntityTraitsHandleRef { }
public partial struct ToOdCellRange { }
public partial struct TransactionHandleRef { }
public partial struct TransactionWrapperRef { }
public partial struct TypeRoot { }
public partial struct WCharToChar { }
public partial struct aa {
  public struct __clr_placement_new_t { }
}
public partial struct ab {
  public struct __clr_placement_new_t { }
}
public partial struct adm { }
public partial struct aep { }
public partial struct afj { }
public partial struct aio { }
public partial struct aip { }
public partial struct aiw { }
public partial struct aiz { }
public partial struct aja { }
public partial struct ajf { }
public partial struct ajj { }
public partial struct ajm { }
public partial struct ajr { }
public partial struct aju { }
public partial struct ajv { }
public partial struct aka { }
public partial struct aki { }
public partial struct akl { }
public partial struct aux { }
public partial struct auy { }
public partial struct avb { }
public partial struct avc { }
public partial struct avg { }
public partial struct avi { }
public partial struct avx { }
public partial struct avy { }
public partial struct fz { }
public partial struct hostLangEngine {
  public enum LoadStage { kStageInitComplete }
}
public partial struct hostMgdEngine { }
public partial struct hstDimData { }
public partial struct oe { }
public partial class q {
  public struct LanguageSupport { }
  public struct ThisModule { }
  public class ModuleLoadException : System.Exception {
    public ModuleLoadException(string message) : base(message) { }
    public ModuleLoadException(string message, System.Exception inner) : base(message, inner) { }
  }
  public class ModuleLoadExceptionHandlerException : ModuleLoadException {
    public ModuleLoadExceptionHandlerException(string message, System.Exception inner, System.Exception nested) : base(message, inner) { NestedException = nested; }
    public System.Exception NestedException { get; }
  }
  public static class ModuleUninitializer { public static class _ModuleUninitializer { public static void AddHandler(System.EventHandler handler) => System.AppDomain.CurrentDomain.DomainUnload += handler; } }
}
public partial struct std {
  public struct AssemblyRootAllocator { }
  public struct EmptyListNode { }
  public struct Entry { }
  public struct EntryAllocator { }
  public struct EntryList { }
  public struct EntryListData { }
  public struct EventRange { }
  public struct EventRangeData { }
  public struct ExtensionAppRootAllocator { }
  public struct FactoryEntry { }
  public struct FactoryEntryAllocator { }
  public struct FactoryList { }
  public struct FactoryPtrAllocator { }
  public struct FactoryVector { }
  public struct ListBase { }
  public struct ListClearTraits { public struct _Clear_guard { } }
  public struct ListHead { }
  public struct ListNode { }
  public struct ListNodeBlock { }
  public struct MapHead { }
  public struct MapHeadBase { }
  public struct MapNode { }
  public struct MapNodeBase { }
  public struct NodeAllocator { }
  public struct NodePointer { }
  public struct PointerAllocator { }
  public struct SizeTraits { }
  public struct StdBlock { }
  public struct StdBuffer { }
  public struct StdNode { }
  public struct StdObject { }
  public struct StringStorage { }
  public struct StringValue { public struct _Bxty { } }
  public struct StringWAllocator { }
  public struct TreeNode { }
  public struct TreeNodeAllocator { }
  public struct aeq { }
  public struct aes { }
  public struct aew { }
  public struct aex { }
  public struct ahg { }
  public struct ahn { }
  public struct aho { }
  public struct ahp { }
  public struct ahq { }
  public struct aht { }
  public struct ahu { }
  public struct ahv { }
}
namespace Teigha.DatabaseServices {
  public partial struct AssocVariableCallbackMgd { }
  public partial struct CUnMgdDatabaseEventImpl { }
  public partial struct MgSubentityOverrule { }
  public partial struct MgTransformOverrule { }
}
namespace Teigha.GraphicsInterface {
  public partial struct MgDrawableOverrule { }
  public partial struct OdMgGiDrawable { }
}
namespace Teigha.GraphicsSystem {
  public partial struct OdMgDevice { }
  public partial struct OdMgGsReactor { }
}
public partial struct MgdEngineBase { }
public partial struct MgdEngineHolder { }
public partial struct NativeDrawableOverrule { }
public partial struct OdAuditInfo { }
public partial struct OdError { }
public partial struct OdGeEntity2d { }
public partial struct OdGiMaterialMapNet { }
public partial struct OdTimeStamp { }
public partial struct OdValue { }
public partial struct ajw { }
public partial struct auz { }
public partial struct avd { }
public partial struct ga { }
public partial struct of { }
public partial struct OdDbMlineStyle { }
