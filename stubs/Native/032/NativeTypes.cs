// Stand-in for the native engine types (C++ classes, COM interfaces, MFC/ATL/STL helpers) that the
// decompiled code of 032/026 points at and that are defined nowhere: opaque, with no members.
// Generated from the build errors; only the names the code uses.
#pragma warning disable

public struct AllocatorRef { }
public struct AreaPlacementTag
{
    public struct __clr_placement_new_t { }
}
public struct AtlString { }
public struct BaseDialogHandlePointer { }
public struct BaseGripHandle { }
public struct BaseLeaderPointer { }
public struct BufferHolder { }
/// <summary>
/// MFC's CArchive is a class with Read, Write and the stream operators used for serialization; this
/// stub is an empty struct with none of them, so it can only be passed around by pointer.
/// </summary>
public struct CArchive { }
public struct CDumpContext { }
public struct CMc3DHistoryPanel { }
public struct CMcGearAnlNetCalculator { }
public struct CMcNet3dFeatureEntity { }
public struct CMcNetCalculator { }
public struct CMcRtfEmbeddedHyperlink { }
public struct CMcRtfEmbeddedObject { }
public struct CMcRtfEmbeddedReference { }
public struct CMcRtfEmbeddedSpecPositionReference { }
public struct CMcRtfWriterTextFormat { }
public struct CMcUnitConverter { }
/// <summary>
/// MFC's CObject is a base class with virtual members such as Serialize and Dump; this stub is an
/// empty struct with no virtual table.
/// </summary>
public struct CObject { }
public struct CharAllocator { }
public struct CheckRow { }
public struct ClampPlacementTag
{
    public struct __clr_placement_new_t { }
}
public struct ContourBuilderHandle { }
public struct ContourPlacementTag
{
    public struct __clr_placement_new_t { }
}
public struct ConvertPlacementTag
{
    public struct __clr_placement_new_t { }
}
public struct CredentialsAllocator { }
public partial struct CrtImplementationDetails
{
    public struct LanguageSupport { }
}
public struct Custom3dFeatureHandle { }
public struct CustomBaseHandle { }
public struct CxImage { }
public struct DirectoryToolHandle { }
public struct EM_Entity { }
public struct EM_Params { }
public struct EditorPlacementTag
{
    public struct __clr_placement_new_t { }
}
public struct EditorServiceHandle { }
public struct ElementFilterCtrlHandle { }
public struct EventsReporter { }
public struct FacetNode { }
public struct FacetPair { }
public struct FacetPointer { }
public struct FeatureHandle { }
public struct FramePlacementTag
{
    public struct __clr_placement_new_t { }
}
public struct GcHandlePointer { }
public struct GeneralPlacementTag
{
    public struct __clr_placement_new_t { }
}
public struct GuidPlacementTag
{
    public struct __clr_placement_new_t { }
}
/// <summary>
/// In the Windows headers, DECLARE_HANDLE makes HMENU__ a struct with one int member; this stub has
/// no fields. The same holds for HWND__, HINSTANCE__, HENHMETAFILE__ and HHOOK__ below.
/// </summary>
public struct HMENU__ { }
public struct HandleSlotBlock { }
public struct HooksPlacementNew
{
    public struct __clr_placement_new_t { }
}
public struct IAnalyzerListener { }
public struct IDBDocument { }
public struct IDBElement { }
public struct IDBFolder { }
public struct IDBObjectContainer { }
public struct IDBTable { }
public struct IDictionaryCallback { }
public struct IEntityMonitor { }
public struct ILinkedFileManager { }
public struct IMc3dAlienSolid { }
public struct IMc3dArrFeatureType { }
public struct IMc3dAssocMoveFeature { }
public struct IMc3dAssocRotateFeature { }
public struct IMc3dAssocScaleFeature { }
public struct IMc3dBodyConstructor { }
public struct IMc3dBooleanFeature { }
public struct IMc3dChamferFeature { }
public struct IMc3dCircPatFeature { }
public struct IMc3dConstraint { }
public struct IMc3dCoordSysObject { }
public struct IMc3dDocHistory { }
public struct IMc3dDrawingView { }
public struct IMc3dEdgeFeatureType { }
public struct IMc3dExtrudeFeature { }
public struct IMc3dFilletFeature { }
public struct IMc3dHistoryItem { }
public struct IMc3dHole { }
public struct IMc3dLoftFeature { }
public struct IMc3dMirrorFeature { }
public struct IMc3dRectPatFeature { }
public struct IMc3dRevolveFeature { }
public struct IMc3dSection { }
public struct IMc3dSolid { }
public struct IMc3dSweepFeature { }
public struct IMc3dThicknessFeature { }
public struct IMc3dThreadFeature { }
public struct IMc3dWorkAxis { }
public struct IMc3dWorkPlane { }
public struct IMc3dWorkPoint { }
public struct IMcAlienEntity { }
public struct IMcAngularDimension { }
public struct IMcAnnotation { }
public struct IMcArc { }
public struct IMcArcDimension { }
public struct IMcAreaEntity { }
public struct IMcArrowsExtension { }
public struct IMcBaseLeader { }
public struct IMcBasePrjNode { }
public struct IMcBimAccess { }
public struct IMcBimDirectoryTool { }
public struct IMcBimTreeView { }
public struct IMcBlockRef { }
public struct IMcBreak { }
public struct IMcCalculator { }
public struct IMcCalculatorManager { }
public struct IMcCircle { }
public struct IMcContourBuilder { }
public struct IMcContourBuilderSink { }
public struct IMcCoordSystem { }
public struct IMcCurve { }
public struct IMcCustomSink { }
public struct IMcDBElementFilterCtrl { }
public struct IMcDatumIdentifier { }
public struct IMcDatumTarget { }
public struct IMcDbEntity { }
public struct IMcDbObject { }
public struct IMcDiametralDimension { }
public struct IMcDimNumber { }
public struct IMcDimStyle { }
public struct IMcDimension { }
public struct IMcDocPlotter { }
public struct IMcDocument { }
public struct IMcDynamicDimensionContainer { }
public struct IMcEllipticArc { }
public struct IMcEntity { }
public struct IMcEntityEView { }
public struct IMcEntityHoleFill { }
public struct IMcEntityLinearMark { }
public struct IMcEntityMark { }
public struct IMcEntityNote { }
public struct IMcEntityNoteChain { }
public struct IMcEntityNoteComb { }
public struct IMcEntityNoteKnot { }
public struct IMcEntityNoteMultiLayer { }
public struct IMcEntityNotePosition { }
public struct IMcEntityNoteSecant { }
public struct IMcEntityRoughness { }
public struct IMcEntitySection { }
public struct IMcEntitySurf { }
public struct IMcEntityTolerance { }
public struct IMcEntityVS { }
public struct IMcEntityVSLegend { }
public struct IMcFeatureEntity { }
public struct IMcFeatureIdentifier { }
public struct IMcFix { }
public struct IMcFormat { }
public struct IMcGanttBase { }
public struct IMcGanttCalendar { }
public struct IMcGanttChart { }
public struct IMcGearGOSTCalculator { }
public struct IMcGeometryBuilder { }
public struct IMcGradient { }
public struct IMcGroup { }
public struct IMcHugeRadialDimension { }
public struct IMcIfcEntityImpl { }
public struct IMcImageRef { }
public struct IMcInObjectPainter { }
public struct IMcInsertionNode { }
public struct IMcIsoWeld { }
public struct IMcLayer { }
public struct IMcLinearDimension { }
public struct IMcMaterialLibrary { }
public struct IMcMgdXmlPropertySrc { }
public struct IMcNet3dFeatureEntity { }
public struct IMcNetBase { }
public struct IMcNetCalculator { }
public struct IMcNetMcCdEntity { }
public struct IMcNetMcEntity { }
public struct IMcNetPropertySource { }
public struct IMcNodeGroup { }
public struct IMcNotebook { }
public struct IMcNotebookTableControl { }
public struct IMcNotifyReactor { }
public struct IMcObjNode { }
public struct IMcObjectAdapter { }
public struct IMcOrdinateDimension { }
public struct IMcPTBaseWall { }
public struct IMcPTColumn { }
public struct IMcPTObject { }
public struct IMcPTPolyWall { }
public struct IMcPTStair { }
public struct IMcPTWall { }
public struct IMcPTWindow { }
public struct IMcPainter { }
public struct IMcPainterCallback { }
public struct IMcPanelCalculator { }
public struct IMcPathEntity { }
public struct IMcPb3dFeature { }
public struct IMcPerpendicularTrajectory { }
public struct IMcPlanarSketch { }
public struct IMcPoint { }
public struct IMcPointEntity { }
public struct IMcPolyline { }
public struct IMcPolylineBasedEntity { }
public struct IMcPolylineTrajectory { }
public struct IMcPrjNode { }
public struct IMcProjSketchEnt { }
public struct IMcProject { }
public struct IMcProjectCtrlSubWindow { }
public struct IMcRadialDimension { }
public struct IMcRay { }
public struct IMcRayTrajectory { }
public struct IMcRecentValues { }
public struct IMcReferenceItem { }
public struct IMcReportManager { }
public struct IMcRfDistributionZone { }
public struct IMcRfSchematicView { }
public struct IMcRfZone { }
public struct IMcRoom { }
public struct IMcRtfEmbeddedObject { }
public struct IMcRtfEmbeddedReference { }
public struct IMcRtfEmbeddedSpecPositionReference { }
public struct IMcScriptObject { }
public struct IMcSketchProfile { }
public struct IMcSpcLeader { }
public struct IMcSpecNativeCodeUtilities { }
public struct IMcSpecObjectsTreeControl_NativePart { }
public struct IMcSpecificationObject { }
public struct IMcSpline { }
public struct IMcStdPart { }
public struct IMcStyleManager { }
public struct IMcTTRichEditControl { }
public struct IMcTabManager { }
public struct IMcTable2 { }
public struct IMcTest { }
public struct IMcText { }
public struct IMcTextStyle { }
public struct IMcTheme { }
public struct IMcTrajectory { }
public struct IMcUMarker { }
public struct IMcUndoPoint { }
public struct IMcVSSorter { }
public struct IMcWeld { }
public struct IMcWeldJoint { }
public struct IMcWindow { }
public struct IMcXLine { }
public struct IMcs2dConstraintsManager { }
public struct IMcsDocVariablesManager { }
public struct IMcsGraphics { }
public struct IMcsNativeView { }
public struct IMcsProgress { }
public struct IMechWizard { }
public struct IRecord { }
public struct ISpcBase { }
public struct ISpdsBaseRod { }
public struct ISpdsClamp { }
public struct ISpdsDistribution { }
public struct ISpdsDot { }
public struct ISpdsEntitySquare { }
public struct ISpdsReFrame { }
public struct ISpdsReinforcedArea { }
public struct ISpdsRod { }
public struct ISpdsRodTrajectory { }
public struct ISpecificationStyle { }
public struct IntArrayValueHandle { }
public struct IteratorBase { }
public struct ListAllocator { }
public struct ListHolder { }
public struct MCSUID { }
public enum MCS_STANDARD { }
public struct Mc3dHistItemErroInfo { }
public struct Mc3dImages { }
public struct McCustomDesign { }
public enum McDimBracketEnum { }
public enum McDimFieldEnum { }
public enum McDimSymbolEnum { }
public enum McDimToleranceViewEnum { }
public struct McEventEx_TmpData { }
public struct McEventRedirector { }
public struct McExportFileParams { }
public struct McGeometryParam { }
public struct McGripData
{
    public struct GripMode { }
}
public struct McGripDataPtrArray { }
public struct McIfcNode { }
public enum McLinearDimensionType { }
public struct McMAnchorData { }
public struct McNativeParam { }
public struct McParamId { }
public enum McQuitEventSubTypeEnum { }
public struct McR2VConvertorParams { }
public struct McRefEntryMap { }
public struct McSessionObjectInfo { }
public struct McTNoteUnit { }
public struct McTNoteUnitArray { }
public struct McUnits
{
    public enum MeasureCategory { }
    public enum Name { }
}
public struct Mcs2dConstraintInfo { }
public enum McsEventsEnum { kctEventViewOnEdsClose = 1, kctEventCloseDocument, kctEventActivateDocument, kctEventEntityDraw, kctEventEntityRemove }
public struct McsStopWatch { }
public struct MgdCalculatorHandle { }
public struct MgdDialogHandle { }
public struct NativeBlock013 { }
public struct NativeBlock031 { }
public struct NativeBlock046 { }
public struct NativeBlock051 { }
public struct NativeBlock053 { }
public struct NativeBlock056 { }
public struct NativeBlock078 { }
public struct NativeBlock091 { }
public struct NativeBlock1022 { }
public struct NativeBlock1112 { }
public struct NativeBlock114 { }
public struct NativeBlock1152 { }
public struct NativeBlock1172 { }
public struct NativeBlock122 { }
public struct NativeBlock1242 { }
public struct NativeBlock134 { }
public struct NativeBlock14 { }
public struct NativeBlock15 { }
public struct NativeBlock17 { }
public struct NativeBlock18 { }
public struct NativeBlock20 { }
public struct NativeBlock26 { }
public struct NativeBlock37 { }
public struct NativeBlock41 { }
public struct NativeBlock46 { }
public struct NativeBlock50 { }
public struct NativeBlock54 { }
public struct NativeBlock56 { }
public struct NativeBlock7 { }
public struct NativeBlock75 { }
public struct NativeBlock87 { }
public struct NativeBlock91 { }
public struct NativeBlock95 { }
public struct NativePointer { }
public struct NativeSlot04 { }
public struct NativeSlot74 { }
public struct NativeSlot84 { }
public struct NativeSlot95 { }
public struct NativeSupport
{
    public struct __clr_placement_new_t { }
}
public struct NetDbCtlHandle { }
public struct NetRichEditControlHandle { }
public struct NetTestContext { }
public struct NodeRef { }
public struct NodeRefHolder { }
public struct NodeValue { }
public struct NotebookHandle { }
public struct NotifyReactorHandlePointer { }
public struct ObjectAdapterHandle { }
public struct ObjectHandle { }
public struct ObjectStorageHandle2 { }
public struct PTWallComponent { }
public struct PTWallComponentArray { }
public struct PT_HatchParams { }
public struct PT_WallMaterial { }
public struct PainterHandle { }
public struct ParserVal { }
public struct PlacementHelperOne
{
    public struct __clr_placement_new_t { }
}
public struct PlacementHelperThree
{
    public struct __clr_placement_new_t { }
}
public struct PlacementHelperTwo
{
    public struct __clr_placement_new_t { }
}
public struct PlacementScope1
{
    public struct __clr_placement_new_t { }
}
public struct PlacementScope2
{
    public struct __clr_placement_new_t { }
}
public struct PlacementScope3
{
    public struct __clr_placement_new_t { }
}
public struct PlacementScope4
{
    public struct __clr_placement_new_t { }
}
public struct PlacementScope5
{
    public struct __clr_placement_new_t { }
}
public struct PlacementScope6
{
    public struct __clr_placement_new_t { }
}
public struct PlacementScope7
{
    public struct __clr_placement_new_t { }
}
public struct PointerVectorAllocator { }
public struct ProjectSubWindowHandlePointer { }
public struct PropertyDictionaryHandle { }
public struct PropertyListHandle { }
public struct RDocValue { }
public struct RichEditCallbackHandle { }
public struct RtfEmbeddingHandle { }
public struct RtfFilterHandle { }
public struct RtfWriterHandle { }
public struct SchematicPlacementTag
{
    public struct __clr_placement_new_t { }
}
public struct SpecDialogWrapperHandle { }
public struct SpecTreeNetPartHandle { }
public struct StringArgHolder { }
public struct StringCompressedPair { }
public struct StringPlacementNew
{
    public struct __clr_placement_new_t { }
}
public struct StringPointer { }
public struct StringRefHolder { }
public struct StringStorage
{
    public struct _Bxty { }
}
public struct StringTreeHolder { }
public struct StringView { }
public struct TStringConstIterator { }
public struct TStringVector { }
public struct TestIdHolder { }
public struct TestPointerIterator { }
public struct TreeNode { }
public struct TreeViewCallBackHandle { }
public struct TypeHandle { }
public struct UnitsPlacementNew
{
    public struct __clr_placement_new_t { }
}
public struct UnusedTagB { }
public struct VectorScope
{
    public struct Local62
    {
        public struct Vector3dBuffer { }
    }
}
public struct WeakRefHandle { }
public struct WpfTreeViewHandle { }
public struct XmlDocumentHandle { }
public struct XmlElementHandle { }
public struct XmlElementPtr { }
public struct XmlNamedNodeMapPtr { }
public struct XmlNodeListHandle { }
public struct XmlNodePtr { }
public struct _Equal_allocators { }
public struct _Exact_args_t { }
public struct _Iterator_base0 { }
/// <summary>
/// The comutil _bstr_t owns a reference-counted Data_t that holds a BSTR, and it converts to and
/// from strings; this stub and its nested Data_t hold nothing and do no counting or freeing.
/// </summary>
public struct _bstr_t
{
    public struct Data_t { }
}
/// <summary>
/// The comutil _variant_t wraps a VARIANT and clears it when destroyed; this stub holds no value.
/// </summary>
public struct _variant_t { }
public struct ae
{
    public struct __clr_placement_new_t { }
}
public struct alf { }
public struct alg { }
public struct alh { }
public struct alt { }
public struct alu { }
public struct alv { }
public struct aly { }
public struct alz { }
public struct ama { }
public struct amb { }
public struct ane { }
public struct anh { }
public struct ank { }
public struct anl { }
public struct ant { }
public struct aq
{
    public struct __clr_placement_new_t { }
}
public struct at
{
    public struct __clr_placement_new_t { }
}
public struct avg { }
public struct ba
{
    public struct __clr_placement_new_t { }
}
public struct bkg { }
public struct bkm { }
public struct bnb { }
public struct br
{
    public struct __clr_placement_new_t { }
}
public struct bu
{
    public struct __clr_placement_new_t { }
}
public struct ca
{
    public struct __clr_placement_new_t { }
}
public struct ce
{
    public struct __clr_placement_new_t { }
}
public struct cf
{
    public struct __clr_placement_new_t { }
}
public struct m3dCircArrIPP { }
public struct m3dIPPDef { }
public struct m3dProfileSelectionSinkEx { }
public struct m3dRectArrIPP { }
public struct mc3dArrIndex { }
public struct mcsComplexWorkIDArray { }
public struct mcsEmfParams { }
public enum mcsPropertyType { mcsSystemProp = 1 << 12, mcsObjectProp = 1 << 13, mcsCustomProp = 1 << 14 }
public struct mu { }
public struct piecewise_construct_t { }
/// <summary>
/// The Win32 MSG structure carries hwnd, message, wParam, lParam, time and pt; this stub has none
/// of these fields.
/// </summary>
public struct tagMSG { }
/// <summary>
/// The COM VARIANT holds a vt type tag and a union of values; this stub has neither.
/// </summary>
public struct tagVARIANT { }
public struct ym { }
namespace ATL
{
    public struct ATLImplementationDetails
    {
        public struct CAtlStringMgrStaticInitializer { }
    }
    public struct CAtlReleaseManagedClassFactories { }
    public struct CAtlStringMgr { }
    /// <summary>
    /// ATL's CComBSTR owns a BSTR and frees it when destroyed; this stub owns nothing.
    /// </summary>
    public struct CComBSTR { }
    /// <summary>
    /// ATL's CComCriticalSection offers Init, Lock, Unlock and Term over a Win32 critical section;
    /// this stub has no members and does no locking.
    /// </summary>
    public struct CComCriticalSection { }
    /// <summary>
    /// ATL's CComVariant derives from VARIANT and clears it when destroyed; this stub holds no
    /// value.
    /// </summary>
    public struct CComVariant { }
    public struct CFileTimeSpan { }
    public struct CHandle { }
    public struct CNilStringData { }
    public struct IAtlStringMgr { }
    public struct awt { }
    public struct aya { }
    public struct ayc { }
    public struct aye { }
    public struct ayg { }
    public struct ayi { }
    public struct ayk { }
    public struct aym { }
    public struct ayo { }
    public struct ayq { }
    public struct ays { }
    public struct ayu { }
    public struct ayw { }
    public struct ayy { }
    public struct aza { }
    public struct azc { }
    public struct aze { }
    public struct azg { }
    public struct azi { }
    public struct azk { }
    public struct azm { }
    public struct azo { }
    public struct azq { }
    public struct azs { }
    public struct vi { }
}
namespace McTesting
{
    public struct IMcTestResultsReporter { }
    public struct McTestResultsInDebMonReporter
    {
        public struct TestCredentials { }
    }
    public struct McTestSelector { }
    public struct TestException { }
    public struct TestID { }
    public struct tstring { }
}
namespace std
{
    public struct HandleFlagSlot { }
    public struct HandlePointerSlot { }
    public struct _Container_base0 { }
    public struct _Fake_allocator { }
    public struct _Fake_proxy_ptr_impl { }
    public struct asc { }
    public struct axf { }
    public struct axj
    {
        public struct _Bxty { }
    }
    public struct axn { }
    public struct bmx { }
}
/// <summary>
/// The Windows GUID is 16 bytes made of Data1, Data2, Data3 and Data4. This stub has no fields, so
/// a C# sizeof gives 1, and any size or offset computed from it differs from the real layout.
/// </summary>
public struct _GUID { }
/// <summary>
/// The COM IUnknown interface has QueryInterface, AddRef and Release; this stub is an empty struct,
/// so nothing can be queried or reference-counted through it.
/// </summary>
public struct IUnknown { }
public struct HWND__ { }
public struct IMcProjectCtrl { }
public struct IMcQuickCalc { }
public enum PanelCalcNotification { }
public struct HINSTANCE__ { }
public struct CMcRtfFilter { }
public struct CMcRtfUtils { }
public struct CMcRtfWriter { }
public struct FailureMessageHolder { }
public struct FeatureBaseHandle { }
public struct HENHMETAFILE__ { }
public struct HHOOK__ { }
public struct IMObject { }
public struct IMc3DHistoryPanel { }
public struct NativeBlock1002 { }
public struct NativeBlock107 { }
public struct NativeBlock1102 { }
public struct NativeBlock115 { }
public struct NativeBlock2 { }
public struct NativeBlock23 { }
public struct NativeBlock29 { }
public struct NativeBlock47 { }
public struct NativeBlock65 { }
public struct NativeBlock70 { }
public struct NativeBlock76 { }
public struct NativeBlock82 { }
public struct NativeSlot101 { }
public struct TStringAllocator { }
/// <summary>
/// The Win32 RTL_CRITICAL_SECTION holds DebugInfo, LockCount, RecursionCount, OwningThread,
/// LockSemaphore and SpinCount; this stub has none of these fields and cannot be used for locking.
/// </summary>
public struct _RTL_CRITICAL_SECTION { }
public struct amj { }
public struct mcsWId2WIdMap { }
public struct ud { }
namespace Pelvira.BimControls
{
    public struct McBimTreeViewCtrl { }
}
namespace std
{
    public struct ListAllocator { }
    public struct ListNode { }
    public struct StringView { }
}
