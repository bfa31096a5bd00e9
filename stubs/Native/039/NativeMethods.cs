// Stand-in for the native engine entry points that 039 calls and that are defined nowhere: plain, signatures from the call sites (generated).
#pragma warning disable
  partial class Module1 {
    internal static unsafe bool nrn(global::OdString* a0) { return default; }
    internal static unsafe bool nsq(object a0) { return default; }
    internal static unsafe bool nsr(object a0) { return default; }
    internal static unsafe bool puo() { return default; }
    internal static unsafe bool pup() { return default; }
    internal static unsafe bool vjr(global::OdDbTransformOverrule* a0, global::OdDbEntity* a1) { return default; }
    internal static unsafe bool vjs(global::OdDbTransformOverrule* a0, global::OdDbEntity* a1) { return default; }
    internal static unsafe byte* GetArrayEnd(global::NativeBlock* a0) { return default; }
    internal static unsafe char* GetOdStringBuffer(global::OdString* a0) { return default; }
    /// <summary>
    /// Win32's EncodePointer returns an encoded form of the pointer, which DecodePointer turns back
    /// into the original. Here the result is always null, whatever is passed.
    /// </summary>
    internal static unsafe delegate*<void>* EncodePointer(void* a0) { return default; }
    internal static unsafe global::OdResult vjg(global::OdDbSubentityOverrule* a0, global::OdDbEntity* a1, global::OdDbFullSubentPath* a2, void* a3) { return default; }
    internal static unsafe global::OdResult vjh(global::OdDbSubentityOverrule* a0, global::OdDbEntity* a1, global::OdDbFullSubentPath* a2, global::OdGeExtents3d* a3) { return default; }
    internal static unsafe global::OdResult vji(global::OdDbSubentityOverrule* a0, global::OdDbEntity* a1, global::OdGeMatrix3d* a2) { return default; }
    internal static unsafe global::OdResult vjk(global::OdDbSubentityOverrule* a0, global::OdDbEntity* a1, global::OdDbFullSubentPath* a2, global::NativeCursor* a3) { return default; }
    internal static unsafe global::OdResult vjl(global::OdDbSubentityOverrule* a0, global::OdDbEntity* a1, global::OdDb.SubentType a2, long a3, global::OdGePoint3d* a4, global::OdGeMatrix3d* a5, global::NativeRecord41* a6, global::NativeRecord45* a7) { return default; }
    internal static unsafe global::OdResult vjm(global::OdDbSubentityOverrule* a0, global::OdDbEntity* a1, global::NativeRecord41* a2, global::NativeProbe* a3, global::OdGeVector3d* a4, uint a5) { return default; }
    internal static unsafe global::OdResult vjt(global::OdDbTransformOverrule* a0, global::OdDbEntity* a1, global::NativeRecord66* a2) { return default; }
    internal static unsafe global::OdResult vju(global::OdDbTransformOverrule* a0, global::OdDbEntity* a1, global::OdGeMatrix3d* a2, global::EightByteRecord065* a3) { return default; }
    internal static unsafe global::OdResult vjv(global::OdDbTransformOverrule* a0, global::OdDbEntity* a1, global::OdGeMatrix3d* a2) { return default; }
    internal static unsafe global::OdResult yro(global::OdDbAssocDependency* a0, global::OdDbCompoundObjectId* a1) { return default; }
    internal static unsafe global::OdRxModule* CreateRxModule(global::HINSTANCE__* a0) { return default; }
    internal static unsafe global::OdRxObject* CreateFactoryObject(global::ManagedFactoryBase* a0, global::OdRxClass* a1) { return default; }
    internal static unsafe global::OdRxObject* ogn(global::OdTransaction* a0, global::OdRxClass* a1) { return default; }
    internal static unsafe global::OdRxObject* ogo(global::OdMgOpenCloseTransaction* a0, global::OdRxClass* a1) { return default; }
    internal static unsafe global::OdRxObject* ogq(global::OdDbTransactionManager* a0, global::OdRxClass* a1) { return default; }
    internal static unsafe global::OdString* luu(global::OdString* a0, ushort* a1) { return default; }
    internal static unsafe int GetConstBegin(global::NativeBlock* a0) { return default; }
    internal static unsafe int GetConstEnd(global::NativeBlock* a0) { return default; }
    internal static unsafe int joh(global::OdString* a0, sbyte* a1) { return default; }
    internal static unsafe int joi(global::OdString* a0) { return default; }
    internal static unsafe of* ljv(global::of* a0, global::oe* a1) { return default; }
    internal static unsafe ga* lku(global::ga* a0, global::fz* a1) { return default; }
    internal static unsafe ajw* mwm(global::ajw* a0, global::ajv* a1) { return default; }
    internal static unsafe int uav(global::OdTimeStamp* a0) { return default; }
    internal static unsafe int uaw(global::OdTimeStamp* a0) { return default; }
    internal static unsafe int usf(global::OdString* a0) { return default; }
    /// <summary>
    /// Here nothing is converted and the result is always 0, which Win32 callers read as a failed
    /// conversion. The Win32 function returns the number of bytes written, or the buffer size
    /// needed when the output size is 0.
    /// </summary>
    internal static unsafe int WideCharToMultiByte(uint a0, uint a1, char* a2, int a3, void* a4, int a5, void* a6, void* a7) { return default; }
    internal static unsafe short lis(uint* a0) { return default; }
    internal static unsafe void _app_exit_callback() {  }
    /// <summary>
    /// The C runtime keeps the given function so that it runs when the process exits. Here it is
    /// dropped, so nothing registered through this call ever runs.
    /// </summary>
    internal static unsafe void _atexit_m(delegate*<void> a0) {  }
    internal static unsafe void _cexit() {  }
    internal static unsafe void _exit_callback() {  }
    internal static unsafe void AssignFactoryValue(global::std.FactoryVector* a0, global::ManagedFactoryBase** a1) {  }
    internal static unsafe void AssignRawObject(global::NativeBlock120* a0, void* a1) {  }
    internal static unsafe void AssignRxObject(global::OdRxObjectPtr* a0, void* a1) {  }
    internal static unsafe void AssignStringW(global::CXStringW* a0, global::CXStringW* a1) {  }
    internal static unsafe void ConstructMatrix3d(global::OdGeMatrix3d* a0) {  }
    internal static unsafe void DestroyAuditInfo(global::OdAuditInfo* a0) {  }
    internal static unsafe void DestroyEntity3d(global::OdGeEntity3d* a0) {  }
    internal static unsafe void DestroyEntryRange(global::std.EntryListData* a0, global::std.EntryAllocator* a1) {  }
    internal static unsafe void DestroyEventRangeData(global::std.EventRangeData* a0) {  }
    internal static unsafe void DestroyFactoryList(global::std.FactoryList* a0) {  }
    internal static unsafe void DestroyFactoryVector(global::std.FactoryVector* a0) {  }
    internal static unsafe void DestroyMapHeadBase(global::std.MapHeadBase* a0) {  }
    internal static unsafe void DestroyMapNodeBase(global::std.MapNodeBase* a0) {  }
    internal static unsafe void DestroyMgdEngine(global::MgdEngineBase* a0) {  }
    internal static unsafe void DestroyOdString(global::OdString* a0) {  }
    internal static unsafe void DestroyStdBufferContents(global::std.StdBuffer* a0) {  }
    internal static unsafe void DestroyStdObject(global::std.StdObject* a0) {  }
    internal static unsafe void DestroyVariant(global::CCSVariant* a0) {  }
    internal static unsafe void FreeArrayBuffer(byte* a0) {  }
    internal static unsafe void FreeRecordBuffer(byte* a0) {  }
    internal static unsafe void InsertArrayRange(global::NativeBlock* a0, byte* a1, object a2, object a3) {  }
    internal static unsafe void jnw() {  }
    internal static unsafe void lih(global::std.aew* a0) {  }
    internal static unsafe void lir(uint* a0, short a1) {  }
    internal static unsafe void ljh(long a0) {  }
    internal static unsafe void lkc(long a0) {  }
    internal static unsafe void lme(long a0) {  }
    internal static unsafe void lug(global::std.aho* a0, global::std.ahq* a1) {  }
    internal static unsafe void luo(global::std.ahu* a0) {  }
    internal static unsafe void luy(long a0) {  }
    internal static unsafe void lvp(long a0) {  }
    internal static unsafe void lwb(global::EightByteRecord043* a0, long a1) {  }
    internal static unsafe void lwx(long a0) {  }
    internal static unsafe void lyp(long a0) {  }
    internal static unsafe void lyq(long a0) {  }
    internal static unsafe void lyr(long a0) {  }
    internal static unsafe void lys(long a0) {  }
    internal static unsafe void lyt(long a0) {  }
    internal static unsafe void mcd(global::Teigha.GraphicsSystem.OdMgDevice* a0) {  }
    internal static unsafe void mfh(global::NativeDrawableOverrule* a0) {  }
    internal static unsafe void mmb(long a0) {  }
    internal static unsafe void mtj(long a0) {  }
    internal static unsafe void mwu(long a0) {  }
    internal static unsafe void myv(long a0) {  }
    internal static unsafe void myw(long a0) {  }
    internal static unsafe void nbh(global::ExHostAppServices* a0) {  }
    internal static unsafe void NetLoadLISP_(object a0) {  }
    internal static unsafe void nkt(global::OdDbMTextFragment* a0) {  }
    internal static unsafe void nmq(long a0) {  }
    internal static unsafe void nwg(long a0) {  }
    internal static unsafe void odj(global::OdTransaction* a0) {  }
    internal static unsafe void odrxFree(global::OdGeCurve2d* a0) {  }
    internal static unsafe void odrxFree(global::OdGeCurve3d* a0) {  }
    internal static unsafe void odrxFree(global::OdGeEntity3d* a0) {  }
    internal static unsafe void odrxFree(global::OdGeExternalBoundedSurface* a0) {  }
    internal static unsafe void odrxFree(global::OdGeNurbCurve2d* a0) {  }
    internal static unsafe void odrxFree(void* a0) {  }
    internal static unsafe void oey(ulong a0) {  }
    internal static unsafe void ofq(global::std.ListHead* a0) {  }
    internal static unsafe void oft(global::std.ListNodeBlock* a0) {  }
    internal static unsafe void pkw(global::auz* a0) {  }
    internal static unsafe void pmc(global::avd* a0) {  }
    internal static unsafe void pmj(global::OdDbXrefFullSubentPath* a0) {  }
    internal static unsafe void pnk(long a0) {  }
    internal static unsafe void pnw(long a0) {  }
    internal static unsafe void pps(long a0) {  }
    internal static unsafe void ppt(long a0) {  }
    internal static unsafe void pqq(long a0) {  }
    internal static unsafe void psf(long a0) {  }
    internal static unsafe void ptu(object a0) {  }
    internal static unsafe void ptw() {  }
    internal static unsafe void pus() {  }
    internal static unsafe void pvg(global::q.LanguageSupport* a0) {  }
    internal static unsafe void pvj() {  }
    internal static unsafe void pwu(global::ATL.NativeHandle* a0) {  }
    internal static unsafe void qfg(global::OdDbObject* a0, global::OdDbObjectId* a1) {  }
    internal static unsafe void qfw(global::OdGeEntity3d* a0) {  }
    internal static unsafe void qgt(global::OdString* a0) {  }
    internal static unsafe void qgv(global::OdRxObject* a0) {  }
    internal static unsafe void qgw(global::OdError* a0) {  }
    internal static unsafe void qhh(global::OdGeEntity2d* a0) {  }
    internal static unsafe void ReleaseMaterialMap(global::OdGiMaterialMapNet* a0) {  }
    internal static unsafe void ReleaseStdStorage(global::std.StdNode* a0) {  }
    internal static unsafe void ReleaseStdStorage(void* a0) {  }
    internal static unsafe void sil(global::OdValue* a0) {  }
    internal static unsafe void sly(global::OdDbDatabase* a0, global::OdDbDatabaseReactor* a1) {  }
    internal static unsafe void sst(global::OdGeCurveBoundary* a0) {  }
    internal static unsafe void tdl(global::OdDbObject* a0) {  }
    internal static unsafe void tel(global::OdRxOverrule* a0) {  }
    internal static unsafe void ThrowBadArrayLength() {  }
    internal static unsafe void tyc(global::OdGiRasterImageDesc* a0) {  }
    internal static unsafe void tzz(global::OdGeMatrix3d* a0, global::OdGeMatrix3d* a1, global::OdGeMatrix3d* a2) {  }
    internal static unsafe void uat(global::OdTimeStamp* a0, short a1, short a2, short a3, short a4) {  }
    internal static unsafe void uau(global::OdTimeStamp* a0, short a1, short a2, short a3) {  }
    internal static unsafe void uju(global::OdGePoint3d* a0, global::OdGeMatrix3d* a1) {  }
    internal static unsafe void vcm(global::OdGiContextForDbDatabase* a0) {  }
    internal static unsafe void vfm(global::OdGeVector3d* a0, global::OdGeMatrix3d* a1) {  }
    internal static unsafe void vjf(global::OdDbSubentityOverrule* a0, global::OdDbEntity* a1, global::OdDb.GripStat a2, global::OdDbFullSubentPath* a3) {  }
    /// <summary>
    /// As with the other overload, the output buffer is left untouched and 0 comes back.
    /// </summary>
    internal static unsafe int WideCharToMultiByte(uint a0, uint a1, char* a2, int a3, sbyte* a4, int a5, void* a6, void* a7) { return default; }
    internal static unsafe void yrp(global::OdDbAssocDependency* a0, global::OdDbCompoundObjectId* a1) {  }
    /// <summary>
    /// Operator new returns a block of the requested size or throws. Here it gives null for every
    /// size, so callers that write through the result fault.
    /// </summary>
    internal static unsafe void* @new(ulong a0) { return default; }
    internal static unsafe void* AllocateBuffer(ulong a0) { return default; }
    internal static unsafe void* AllocateLargeBlock(ulong a0) { return default; }
    internal static unsafe void* jnu(ulong a0) { return default; }
      }
  partial struct OdGiDrawableOverrule {
    internal static unsafe void setIdFilter(global::NativeDrawableOverrule* a0, global::Teigha.DatabaseServices.ObjectId[] a1) {  }
  }
  partial struct OdRxOverrule {
    /// <summary>
    /// This is always false. The library answers from the overrules actually added, and addOverrule
    /// below records none.
    /// </summary>
    internal static unsafe bool hasOverrule(global::OdRxObject* a0, global::OdRxClass* a1) { return default; }
    /// <summary>
    /// The library returns the flag last passed to setOverruling. Here it always reports false,
    /// because setOverruling below keeps nothing.
    /// </summary>
    internal static unsafe bool overruling() { return default; }
    internal static unsafe global::OdResult removeOverrule(global::OdRxClass* a0, global::OdRxOverrule* a1) { return default; }
    internal static unsafe void addOverrule(global::OdRxClass* a0, global::OdRxOverrule* a1, bool a2) {  }
    internal static unsafe void setOverruling(bool a0) {  }
  }
namespace Teigha.DatabaseServices {
  partial class LayoutManager {
    internal static unsafe global::LayoutManagerReactorImpl* OdDbLayoutManager_ReactorImpl_newDesc() { return default; }
  }
}
namespace Teigha.DatabaseServices {
  partial class LayoutManager {
    internal static unsafe void OdDbLayoutManager_ReactorImpl_delDesc(global::LayoutManagerReactorImpl* a0) {  }
  }
}
namespace Teigha.DatabaseServices {
  partial class SectionManagerIterator {
    internal static unsafe bool OdDbSectionManagerIterator_done(global::OdDbSectionManagerIterator* a0) { return default; }
    internal static unsafe void OdDbSectionManagerIterator_next(global::OdDbSectionManagerIterator* a0) {  }
    internal static unsafe void OdDbSectionManagerIterator_start(global::OdDbSectionManagerIterator* a0) {  }
  }
}
namespace Teigha.DatabaseServices {
  partial class TransactionManager {
    internal static unsafe void RemoveTransactionManager(global::OdDbDatabase* a0) {  }
    internal static unsafe void* GetTransactionManager(global::OdDbDatabase* a0) { return default; }
  }
}
namespace Teigha.GraphicsInterface {
  partial class LinetypeCollection {
    internal static unsafe bool Contains(global::Teigha.GraphicsInterface.Linetype a0) { return default; }
    internal static unsafe int Add(global::Teigha.GraphicsInterface.Linetype a0) { return default; }
    internal static unsafe int IndexOf(global::Teigha.GraphicsInterface.Linetype a0) { return default; }
    internal static unsafe void Insert(int a0, global::Teigha.GraphicsInterface.Linetype a1) {  }
    internal static unsafe void OdGiEdgeStyleLinetypeArray_delDtor(global::NativeCounter* a0, int a1) {  }
    internal static unsafe void Remove(global::Teigha.GraphicsInterface.Linetype a0) {  }
  }
}
namespace Teigha.GraphicsSystem {
  partial class GsModule {
    internal static unsafe void addEvent(int a0) {  }
    internal static unsafe void removeEvent(int a0) {  }
  }
}
namespace Teigha.Runtime {
  partial class DynamicLinker {
    internal static unsafe void addEvent(int a0) {  }
    internal static unsafe void removeEvent(int a0) {  }
  }
}
  partial class Module1 {
    internal static unsafe global::OdString* TrimEndOdString(global::OdString* a0, ushort* a1) { return default; }
    internal static unsafe global::OdString* TrimStartOdString(global::OdString* a0, ushort* a1) { return default; }
    internal static unsafe void ReleaseRxObject(global::OdRxObject* a0) {  }
    internal static unsafe void SetColorMethod(uint* a0, global::OdCmEntityColor.ColorMethod a1) {  }
  }
namespace Teigha.DatabaseServices {
  partial class NurbSurface {
    public void Rebuild(int a0, int a1, int a2, int a3, bool a4) {  }
  }
}
namespace Teigha.Geometry {
  partial class EllipticalCone {
    public bool IsClosed(global::Teigha.Geometry.Tolerance a0) { return default; }
  }
}
namespace Teigha.Geometry {
  partial class EllipticalCylinder {
    public bool IsClosed(global::Teigha.Geometry.Tolerance a0) { return default; }
    /// <summary>
    /// Gives null instead of the points where the line meets the surface, so callers that index
    /// into the result fault.
    /// </summary>
    public global::Teigha.Geometry.Point3d[] IntersectWith(global::Teigha.Geometry.LinearEntity3d a0, global::Teigha.Geometry.Tolerance a1) { return default; }
  }
}
namespace Teigha.Geometry {
  partial class NurbCurve3d {
    /// <summary>
    /// Both discontinuity queries give null instead of a DoubleCollection of curve parameters.
    /// </summary>
    public global::Teigha.Geometry.DoubleCollection GetParametersOfC1Discontinuity(global::Teigha.Geometry.Tolerance a0) { return default; }
    public global::Teigha.Geometry.DoubleCollection GetParametersOfG1Discontinuity(global::Teigha.Geometry.Tolerance a0) { return default; }
    /// <summary>
    /// All three SetFitData overloads ignore their arguments, so the curve keeps its previous
    /// definition. In the library they refit the curve through the given points.
    /// </summary>
    public void SetFitData(global::Teigha.Geometry.KnotCollection a0, global::Teigha.Geometry.Point3dCollection a1, global::Teigha.Geometry.Vector3d a2, global::Teigha.Geometry.Vector3d a3, global::Teigha.Geometry.Tolerance a4, bool a5) {  }
    public void SetFitData(global::Teigha.Geometry.Point3dCollection a0, global::Teigha.Geometry.Vector3d a1, global::Teigha.Geometry.Vector3d a2, global::Teigha.Geometry.Tolerance a3) {  }
    public void SetFitData(int a0, global::Teigha.Geometry.Point3dCollection a1, global::Teigha.Geometry.Tolerance a2) {  }
  }
}
namespace Teigha.Geometry {
  partial class NurbSurface {
    public void Set(int a0, int a1, int a2, int a3, int a4, int a5, global::Teigha.Geometry.Point3dCollection a6, global::Teigha.Geometry.DoubleCollection a7, global::Teigha.Geometry.KnotCollection a8, global::Teigha.Geometry.KnotCollection a9, global::Teigha.Geometry.Tolerance a10) {  }
  }
}
namespace Teigha.Geometry {
  partial class Sphere {
    public bool IsClosed(global::Teigha.Geometry.Tolerance a0) { return default; }
    public global::Teigha.Geometry.Point3d[] IntersectWith(global::Teigha.Geometry.LinearEntity3d a0, global::Teigha.Geometry.Tolerance a1) { return default; }
  }
}
namespace Teigha.Geometry {
  partial class Torus {
    public global::Teigha.Geometry.Point3d[] IntersectWith(global::Teigha.Geometry.LinearEntity3d a0, global::Teigha.Geometry.Tolerance a1) { return default; }
  }
}
  partial class Module1 {
    internal static unsafe void NetLoadLISP_(global::CNetLoadCmd* a0) {  }
  }
  partial class NativeMethods {
    internal static unsafe void CopyDisplayStyle(global::OdGiDisplayStyle* a0, global::OdGiDisplayStyle* a1) {  }
    internal static unsafe void CopyEdgeStyle(global::OdGiEdgeStyle* a0, global::OdGiEdgeStyle* a1) {  }
    internal static unsafe void CopyFaceStyle(global::OdGiFaceStyle* a0, global::OdGiFaceStyle* a1) {  }
    internal static unsafe void SetVisualStyleType(global::OdGiVisualStyle* a0, global::OdGiVisualStyle.Type a1) {  }
    internal static unsafe bool IsValidId(global::OdGiViewportDraw* a0, global::System.IntPtr a1) { return default; }
  }
  partial class OdGiDrawablePtr {
    internal static unsafe bool worldDraw(global::OdGiDrawableOverrule* a0, global::OdGiDrawable* a1, global::OdGiWorldDraw* a2) { return default; }
    internal static unsafe uint regenSupportFlags(global::OdGiDrawableOverrule* a0, global::OdGiDrawable* a1) { return default; }
    internal static unsafe uint setAttributes(global::OdGiDrawableOverrule* a0, global::OdGiDrawable* a1, global::OdGiDrawableTraits* a2) { return default; }
    internal static unsafe uint viewportDrawLogicalFlags(global::OdGiDrawableOverrule* a0, global::OdGiDrawable* a1, global::OdGiViewportDraw* a2) { return default; }
    internal static unsafe void viewportDraw(global::OdGiDrawableOverrule* a0, global::OdGiDrawable* a1, global::OdGiViewportDraw* a2) {  }
  }
  partial class RxSystemServices {
    internal static unsafe void* odrxDynamicLinker() { return default; }
  }
