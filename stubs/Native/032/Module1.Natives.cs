// Stand-in for the native engine entry points (Module1.xxx) that the code of 032/026 calls and that are
// defined nowhere: plain, with the signatures of the call sites; they do nothing and return default.
// Generated from the call sites (argument types and the type each result is used as).
#pragma warning disable
internal unsafe partial class Module1
{
    internal static void AddDocument(global::NativeBlock26* a0, global::IDBDocument* a1) { }
    internal static global::ATL.IAtlStringMgr* AfxGetStringManager() { return default; }
    /// <summary>
    /// MFC's AfxThrowMemoryException throws a CMemoryException and never returns, but this stub
    /// returns normally, so code after the call keeps running.
    /// </summary>
    internal static void AfxThrowMemoryException() { }
    /// <summary>
    /// MFC's AfxThrowOleException throws a COleException carrying the given SCODE; this stub
    /// ignores the code and returns.
    /// </summary>
    internal static void AfxThrowOleException(int a0) { }
    internal static void* AllocateLargeBlock(ulong a0) { return default; }
    internal static void* AllocateNative(ulong a0) { return default; }
    internal static void AppendArrayItem(global::NativeBlock1002* a0, global::exValue* a1) { }
    internal static void AssignExValue(global::exValue* a0, global::exValue* a1) { }
    internal static void AssignPolylineArrayNative(global::NativeBlock1102* a0, global::NativeBlock1102* a1) { }
    internal static void AssignR2VConvertorParams(global::McR2VConvertorParams* a0, global::McR2VConvertorParams* a1) { }
    internal static void AssignTest(global::McTesting.TestID* a0, global::McTesting.TestID* a1) { }
    internal static void BeginStopWatchMeasure(global::McsStopWatch* a0) { }
    /// <summary>
    /// Win32 CallNextHookEx passes the event to the next hook procedure and returns its result;
    /// this stub passes nothing on and returns 0.
    /// </summary>
    internal static long CallNextHookEx(global::HHOOK__* a0, int a1, ulong a2, long a3) { return default; }
    internal static void ClearCxImage(global::CxImage* a0) { }
    internal static void ClearTlsValue() { }
    internal static int CompareAtlString(global::AtlString* a0, char* a1) { return default; }
    internal static int CompareStrings(global::StringView* a0, global::StringView* a1) { return default; }
    internal static global::CxImage* ConstructCxImage(global::CxImage* a0, global::CxImage* a1) { return default; }
    internal static global::CxImage* ConstructCxImage(global::CxImage* a0) { return default; }
    internal static global::exValue* ConstructExValue(global::exValue* a0) { return default; }
    internal static global::McR2VConvertorParams* ConstructR2VConvertorParams(global::McR2VConvertorParams* a0) { return default; }
    internal static global::CMcRtfFilter* ConstructRtfFilter(global::CMcRtfFilter* a0) { return default; }
    internal static global::CMcRtfUtils* ConstructRtfUtils(global::CMcRtfUtils* a0) { return default; }
    internal static global::CMcRtfWriter* ConstructRtfWriter(global::CMcRtfWriter* a0) { return default; }
    internal static global::McsStopWatch* ConstructStopWatch(global::McsStopWatch* a0) { return default; }
    internal static global::McTesting.TestID* ConstructTestID(global::McTesting.TestID* a0, global::McTesting.TestID* a1) { return default; }
    internal static global::McTesting.TestID* ConstructTestID(global::McTesting.TestID* a0) { return default; }
    internal static void CopyConstructTest(global::McTesting.TestID* a0, global::McTesting.TestID* a1) { }
    internal static void CopyExValue(global::exValue* a0, global::exValue* a1) { }
    internal static void CopyPoint3d(global::McGePoint3d* a0, global::McGePoint3d* a1) { }
    internal static void CopyPolylineArrayNative(global::NativeBlock1102* a0, global::NativeBlock1102* a1) { }
    internal static void* CopyTestsUnchecked(global::McTesting.TestID* a0, global::McTesting.TestID* a1, global::McTesting.TestID* a2, global::NodeRef* a3) { return default; }
    internal static void CopyVector3d(global::McGeVector3d* a0, global::McGeVector3d* a1) { }
    /// <summary>
    /// Win32 DeleteCriticalSection frees the section's resources; this stub leaves the structure
    /// untouched.
    /// </summary>
    internal static void DeleteCriticalSection(global::_RTL_CRITICAL_SECTION* a0) { }
    internal static void DeleteExValue(global::exValue* a0, uint a1) { }
    internal static void DestroyNativeBlock(global::NativeBlock2* a0) { }
    internal static void DestroyStopWatch(global::McsStopWatch* a0) { }
    internal static void DestructCompactBlock(global::NativeBlock1152* a0) { }
    internal static void DestructConstraintInfo(global::Mcs2dConstraintInfo* a0) { }
    internal static void DestructCredentials(global::McTesting.McTestResultsInDebMonReporter.TestCredentials* a0, uint a1) { }
    internal static void DestructFeatureBase(global::FeatureBaseHandle* a0) { }
    internal static void DestructGripMode(global::McGripData.GripMode* a0) { }
    internal static void DestructLargeBlock(global::NativeBlock41* a0) { }
    internal static void DestructNativeBlock051(global::NativeBlock051* a0) { }
    internal static void DestructNativeBlock29(global::NativeBlock29* a0) { }
    internal static void DestructNativeBlock46(global::NativeBlock46* a0) { }
    internal static void DestructNativeSlot101(global::NativeSlot101* a0) { }
    internal static void DestructNativeSlot84(global::NativeSlot84* a0) { }
    internal static void DestructObjectStorage2(global::ObjectStorageHandle2* a0) { }
    internal static void DestructSmallBlock(global::NativeBlock013* a0) { }
    internal static void DestructTest(global::McTesting.TestID* a0, uint a1) { }
    internal static void DestructWorkIdMap(global::mcsWId2WIdMap* a0) { }
    /// <summary>
    /// Win32 DispatchMessageW hands the message to the window procedure and returns that
    /// procedure's result; this stub dispatches nothing and returns 0.
    /// </summary>
    internal static long DispatchMessageW(global::tagMSG* a0) { return default; }
    /// <summary>
    /// Win32 EncodePointer returns an encoded value that DecodePointer turns back into the
    /// argument; this stub returns null for every input.
    /// </summary>
    internal static void* EncodePointer(void* a0) { return default; }
    internal static bool ExValuesEqual(global::exValue* a0, global::exValue* a1) { return default; }
    internal static void ExtGripWrapperProc_Move(global::Pelvira.McObject a0, global::Pelvira.CustomObjectBase.McBaseGrip a1, global::Pelvira.Geometry.Vector3d a2) { }
    internal static void FillComplexIdArray(global::mcsComplexWorkIDArray* a0, global::System.Collections.Generic.List<global::Pelvira.McObjectComplexId> a1) { }
    internal static void FreeBstrData(global::_bstr_t.Data_t* a0) { }
    internal static void FreeExValueMemory(global::exValue* a0) { }
    internal static void FreeLargeBlock(void* a0) { }
    internal static bool GeometryBuilderDrawArrow(global::IMcGeometryBuilder* a0, global::McGePoint3d* a1, global::McGeVector3d* a2, global::Pelvira.Geometry.Arrows a3, double a4, double a5, int a6) { return default; }
    internal static bool GeometryBuilderDrawLeader(global::IMcGeometryBuilder* a0, global::McGePoint3d* a1, global::McGePoint3d* a2, global::Pelvira.Geometry.Arrows a3, double a4, double a5, int a6, void* a7) { return default; }
    internal static int GetArrayCount(global::NativeBlock1002* a0) { return default; }
    /// <summary>
    /// Win32 GetCurrentDirectoryW writes the path into the buffer and returns its length; this stub
    /// leaves the buffer unwritten and returns 0, the value Win32 uses for failure.
    /// </summary>
    internal static uint GetCurrentDirectoryW(uint a0, char* a1) { return default; }
    /// <summary>
    /// Win32 returns the calling thread's identifier; this stub returns 0 on every thread, so ids
    /// taken on different threads compare equal.
    /// </summary>
    internal static uint GetCurrentThreadId() { return default; }
    internal static int GetCxImageType(global::CxImage* a0) { return default; }
    internal static int GetDocumentAt(global::NativeBlock26* a0, int a1) { return default; }
    internal static int GetDocumentCount(global::NativeBlock26* a0) { return default; }
    internal static int GetDocumentPointer(object a0) { return default; }
    internal static global::exValue* GetExValueAt(global::mcsExValueArray* a0, int a1) { return default; }
    internal static global::exValue* GetExValueAt(object a0, int a1) { return default; }
    internal static int GetGeomParamAt(global::NativeBlock46* a0, int a1) { return default; }
    internal static int GetGeomParamCount(global::NativeBlock46* a0) { return default; }
    internal static global::HHOOK__* GetHookHandle(int a0) { return default; }
    internal static int* GetIntArrayItem(global::NativeBlock1022* a0, int a1) { return default; }
    internal static int GetIntArrayLength(global::NativeBlock1022* a0) { return default; }
    internal static int* GetIntArraySlot(global::NativeBlock1022* a0, int a1) { return default; }
    /// <summary>
    /// This stub always returns 0, the success code, whatever call failed before it, unlike Win32,
    /// which returns the thread's last error code.
    /// </summary>
    internal static uint GetLastError() { return default; }
    internal static long* GetLongArraySlot(global::NativeBlock91* a0, int a1) { return default; }
    /// <summary>
    /// Win32 GetMessageW waits for a message and fills the MSG; this stub fills nothing and returns
    /// 0, the Win32 result for WM_QUIT, so a message loop ends at once.
    /// </summary>
    internal static int GetMessageW(global::tagMSG* a0, global::HWND__* a1, uint a2, uint a3) { return default; }
    internal static global::Pelvira.DataServices.McDataBaseObjectManagerBase GetObjectManager(global::Pelvira.DataServices.CMcDBObjectContainer* a0) { return default; }
    internal static global::Pelvira.Objects.McParser GetParserFromProvider(global::Pelvira.Objects.ParserProvider* a0) { return default; }
    /// <summary>
    /// Win32 GetPrivateProfileIntW reads the key from the file and returns the given default when
    /// the key is missing; this stub reads no file and returns 0 even when the default differs.
    /// </summary>
    internal static uint GetPrivateProfileIntW(char* a0, char* a1, int a2, char* a3) { return default; }
    internal static char* GetStringBuffer(object a0) { return default; }
    internal static global::Pelvira.Text.Rtf.RtfWriterTextFormat GetTextFormatObject(global::CMcRtfWriterTextFormat* a0) { return default; }
    internal static object GetTlsObject() { return default; }
    internal static int GetVariantInt(global::MCSVariant* a0) { return default; }
    internal static global::MCSVariant.Type GetVariantType(global::MCSVariant* a0) { return default; }
    internal static void InitializeDefaultDomain() { }
    internal static bool IsDefaultDomainStartup() { return default; }
    internal static bool IsEqual(global::McTesting.TestID* a0, global::McTesting.TestID* a1) { return default; }
    internal static bool IsNativeStartup() { return default; }
    internal static bool IsParserValUndefined(global::ParserVal* a0) { return default; }
    internal static int LockMainWnd(global::HWND__* a0, int a1) { return default; }
    internal static void* McAlloc(ulong a0) { return default; }
    internal static bool McArrayIsEMPTY(global::NativeBlock1172* a0) { return default; }
    internal static void McDelete(global::NativeBlock1172* a0) { }
    internal static int* McGetTopPtr(global::NativeBlock1172* a0) { return default; }
    internal static int McIds2Id(global::McParamId* a0) { return default; }
    internal static char* McIds2Prefix(global::McParamId* a0) { return default; }
    internal static global::NativeBlock1172* McInitArray(global::NativeBlock1172* a0) { return default; }
    internal static void McPop(global::NativeBlock1172* a0) { }
    internal static void McPushValue(global::NativeBlock1172* a0, byte a1) { }
    internal static bool McSPDSLikeScale(long a0, global::MCS_STANDARD a1) { return default; }
    internal static void* MoveStringsUnchecked(global::McTesting.tstring* a0, global::McTesting.tstring* a1, global::McTesting.tstring* a2, global::TStringAllocator* a3) { return default; }
    internal static void* MoveTestsUnchecked(global::McTesting.TestID* a0, global::McTesting.TestID* a1, global::McTesting.TestID* a2, global::NodeRef* a3) { return default; }
    internal static void* NativeAlloc(ulong a0) { return default; }
    internal static void NativeBlockAssign(global::NativeBlock2* a0, global::NativeBlock2* a1) { }
    internal static void NativeBlockCopy(global::NativeBlock2* a0, global::NativeBlock2* a1) { }
    internal static int PlaceFitList() { return default; }
    internal static void PushBackChar(global::StringView* a0, char a1) { }
    /// <summary>
    /// Win32 RaiseException raises a structured exception that unwinds the caller unless a handler
    /// continues it; this stub just returns.
    /// </summary>
    internal static void RaiseException(uint a0, uint a1, int a2, void* a3) { }
    internal static void ReleaseBstrDataPointer(ulong a0) { }
    internal static void ReleaseGripModeStorage(global::McGripData.GripMode* a0) { }
    internal static void ReleaseHistoryPanelInterface(global::IMc3DHistoryPanel* a0) { }
    internal static void ReleaseNativeBlock46Storage(global::NativeBlock46* a0) { }
    internal static void ResetStopWatch(global::McsStopWatch* a0) { }
    internal static void ResizeIntArray(global::NativeBlock1022* a0, long a1, long a2) { }
    internal static void ResizeIntArray(global::NativeBlock1022* a0, int a1, long a2) { }
    internal static void ResizeLongArray(global::NativeBlock91* a0, long a1, long a2) { }
    internal static void ResizeLongArray(global::NativeBlock91* a0, int a1, long a2) { }
    internal static int SelectFitsDlg(global::IMcDimension* a0, global::HWND__* a1, bool a2) { return default; }
    /// <summary>
    /// Win32 SendMessageW delivers the message and returns the window procedure's result; this stub
    /// sends nothing and returns 0.
    /// </summary>
    internal static long SendMessageW(global::HWND__* a0, uint a1, ulong a2, long a3) { return default; }
    internal static int SerializeCxImage(global::CxImage* a0, global::IMcsStream* a1, bool a2) { return default; }
    /// <summary>
    /// Win32 SetCurrentDirectoryW changes the process directory and returns nonzero on success;
    /// this stub changes nothing and returns 0, which reads as failure.
    /// </summary>
    internal static int SetCurrentDirectoryW(char* a0) { return default; }
    internal static int SetCxImageMetafile(global::CxImage* a0, global::HENHMETAFILE__* a1, bool a2) { return default; }
    internal static void SetDefaultExporter(bool a0) { }
    internal static void SetExValuePlane(global::exValue* a0, global::McGePoint3d* a1, global::McGeVector3d* a2) { }
    internal static void SetFailureMessage(global::FailureMessageHolder* a0, string a1) { }
    internal static void SetHookHandle(int a0, global::HHOOK__* a1) { }
    internal static int StopWatchCurrentTime(global::McsStopWatch* a0) { return default; }
    internal static void StopWatchMeasure(global::McsStopWatch* a0, int a1) { }
    internal static void StoreTlsValue(object a0) { }
    /// <summary>
    /// OLE SysAllocStringByteLen allocates a BSTR and copies the bytes in; this stub allocates
    /// nothing and returns null, which OLE returns only on allocation failure.
    /// </summary>
    internal static char* SysAllocStringByteLen(sbyte* a0, uint a1) { return default; }
    /// <summary>
    /// OLE SysStringByteLen returns the BSTR's length in bytes; this stub returns 0 for any string.
    /// </summary>
    internal static uint SysStringByteLen(char* a0) { return default; }
    /// <summary>
    /// OLE SysStringLen returns the BSTR's length in characters; this stub returns 0 for any
    /// string.
    /// </summary>
    internal static uint SysStringLen(ulong a0) { return default; }
    internal static void TakeStringContents(global::StringView* a0, global::StringView* a1) { }
    internal static char* TestID_GetCategory(global::McsStringW* a0) { return default; }
    internal static void ThrowBadArrayLength() { }
    internal static void TidyString(global::StringView* a0) { }
    internal static void TransformExValue(global::exValue* a0, global::McGeMatrix3d* a1) { }
    /// <summary>
    /// Win32 UnhookWindowsHookEx removes the hook and returns nonzero on success; this stub removes
    /// nothing and returns 0, the failure value.
    /// </summary>
    internal static int UnhookWindowsHookEx(global::HHOOK__* a0) { return default; }
    internal static void UninitializedCopyTests(global::McTesting.TestID* a0, global::McTesting.TestID* a1, global::McTesting.TestID* a2, global::NodeRef* a3) { }
    internal static int UnserializeCxImage(global::CxImage* a0, global::IMcsStream* a1) { return default; }
    /// <summary>
    /// OLE VariantChangeType converts the source into the target type; this stub converts nothing
    /// yet returns 0, which is S_OK.
    /// </summary>
    internal static int VariantChangeType(global::tagVARIANT* a0, global::tagVARIANT* a1, int a2, ushort a3) { return default; }
    /// <summary>
    /// OLE VariantClear frees the contents and sets the type to VT_EMPTY; this stub leaves the
    /// variant as it was.
    /// </summary>
    internal static void VariantClear(global::tagVARIANT* a0) { }
    /// <summary>
    /// OLE VariantCopy frees the destination and copies the source into it; this stub copies
    /// nothing but returns 0, which is S_OK.
    /// </summary>
    internal static int VariantCopy(global::tagVARIANT* a0, global::tagVARIANT* a1) { return default; }
    /// <summary>
    /// OLE VariantInit sets the type to VT_EMPTY; this stub leaves the variant uninitialized.
    /// </summary>
    internal static void VariantInit(global::tagVARIANT* a0) { }
    internal static int VidFlag2StringDyn(int a0) { return default; }
    internal static void __ExceptionPtrCopy(global::std.exception_ptr* a0, global::std.exception_ptr* a1) { }
    internal static void __ExceptionPtrDestroy(global::std.exception_ptr* a0) { }
    internal static void _app_exit_callback() { }
    internal static void _atexit_m(delegate*<void> a0) { }
    /// <summary>
    /// The COM support library's _com_issue_error throws a _com_error for the HRESULT; this stub
    /// ignores the HRESULT and returns.
    /// </summary>
    internal static void _com_issue_error(int a0) { }
    internal static int _eds_GetMcsAssertInRelease() { return default; }
    /// <summary>
    /// The CRT's _itow_s writes the number's digits in the given radix into the buffer; this stub
    /// writes nothing yet returns 0, the success code.
    /// </summary>
    internal static int _itow_s(int a0, char* a1, ulong a2, int a3) { return default; }
    internal static void aaeu(global::McTesting.TestID* a0, global::McTesting.TestID* a1) { }
    internal static void aaeu(global::McTesting.TestID* a0) { }
    internal static bool aafi(global::McTesting.TestID* a0, global::McTesting.TestID* a1) { return default; }
    internal static void aalp(global::std.StringView* a0) { }
    internal static void aaqq(global::std.ListNode* a0, global::std.ListAllocator* a1) { }
    internal static void ably(global::NativeBlock37* a0) { }
    internal static void* ablz(ulong a0) { return default; }
    internal static int abnk(object a0) { return default; }
    internal static void abnl(global::NativeBlock031* a0) { }
    internal static void abod(global::NativeSlot95* a0) { }
    internal static void abtr(global::NativeSlot04* a0) { }
    internal static int abuh(object a0) { return default; }
    internal static int abul(object a0) { return default; }
    internal static int* abvt(global::NativeBlock1022* a0, long a1) { return default; }
    internal static int* abvt(global::NativeBlock1022* a0, int a1) { return default; }
    internal static int abxo(global::NativeBlock17* a0, int a1) { return default; }
    internal static int abxp(global::NativeBlock17* a0) { return default; }
    internal static global::NativeBlock37* abxq(global::NativeBlock37* a0) { return default; }
    internal static int abxq(global::NativeBlock15* a0, int a1) { return default; }
    internal static int abxr(global::NativeBlock15* a0) { return default; }
    internal static int abxs(global::NativeBlock7* a0, int a1) { return default; }
    internal static int abxt(global::NativeBlock7* a0) { return default; }
    internal static void abxu(object a0, global::IMcBasePrjNode* a1) { }
    internal static int abxv(global::NativeBlock20* a0, int a1) { return default; }
    internal static int abxw(global::NativeBlock20* a0) { return default; }
    internal static void abxx(object a0, global::IMcPrjNode* a1) { }
    internal static int abxy(global::NativeBlock18* a0, int a1) { return default; }
    internal static void abyd(global::NativeBlock7* a0, int a1, int a2) { }
    internal static void abye(global::NativeBlock20* a0, int a1, int a2) { }
    internal static int* abyh(global::NativeBlock1172* a0, long a1) { return default; }
    internal static int* abyh(global::NativeBlock1172* a0, int a1) { return default; }
    internal static void abyi(global::NativeBlock1172* a0, long a1, int a2) { }
    internal static void abyi(global::NativeBlock1172* a0, int a1, int a2) { }
    internal static void abyp(global::MCSUID* a0, char* a1) { }
    internal static int abyw(object a0) { return default; }
    internal static void abyx(global::NativeBlock1112* a0) { }
    internal static int abyy(global::NativeBlock18* a0) { return default; }
    internal static void abza(global::NativeBlock134* a0) { }
    internal static int abzb(object a0) { return default; }
    internal static void abze(global::NativeBlock091* a0) { }
    internal static void abzf(global::NativeBlock114* a0) { }
    internal static void acaa(global::IMObject* a0) { }
    internal static int acah(global::NativeBlock115* a0) { return default; }
    internal static void acal(void* a0) { }
    internal static void acar(void* a0) { }
    internal static void acax(global::NativeBlock056* a0) { }
    internal static void acbw(global::McGeometryParam* a0) { }
    internal static void acby(global::mcsComplexWorkID* a0) { }
    internal static void accl(global::McGeVector3d* a0, double a1, double a2, double a3) { }
    internal static void accl(global::McGeVector3d* a0, global::McGeVector3d* a1) { }
    internal static void acco(global::mcsBoundBlock* a0) { }
    internal static void accr(global::NativeBlock053* a0) { }
    internal static void acdc(global::NativeBlock1022* a0, long a1, int a2) { }
    internal static void acdc(global::NativeBlock1022* a0, int a1, int a2) { }
    internal static void acde(global::NativeBlock046* a0) { }
    internal static void acdf(void* a0) { }
    internal static void acdh(global::mcsGeomEntArray* a0) { }
    internal static char* acdk(global::McsStringW* a0) { return default; }
    internal static char* acdk(object a0) { return default; }
    internal static void acdp(global::MCSVariant* a0) { }
    internal static void acdu(global::McsStringW* a0) { }
    internal static int acdy(global::McsStringW* a0) { return default; }
    internal static void acdz(object a0, global::McsEntityGeometry* a1) { }
    internal static void acea(global::McsEntityGeometry* a0) { }
    internal static int acfd(global::NativeBlock50* a0, int a1) { return default; }
    internal static int acfe(global::NativeBlock50* a0) { return default; }
    internal static long* achu(global::NativeBlock91* a0, int a1) { return default; }
    internal static int achv(global::NativeBlock91* a0) { return default; }
    internal static void achz(global::NativeBlock1102* a0, global::NativeBlock1102* a1) { }
    internal static void achz(global::NativeBlock1102* a0) { }
    internal static void* acjg(int a0) { return default; }
    internal static void* acjg(ulong a0) { return default; }
    internal static void ackf(global::McsStopWatch* a0) { }
    internal static void ackq(global::NativeBlock70* a0, long a1, int a2) { }
    internal static void ackq(global::NativeBlock70* a0, int a1, int a2) { }
    internal static void ackr(global::NativeBlock1102* a0) { }
    internal static void acku(void* a0) { }
    internal static void ackw(global::NativeBlock91* a0, long a1, int a2) { }
    internal static void ackw(global::NativeBlock91* a0, int a1, int a2) { }
    internal static void aclc(global::IMcObject* a0) { }
    internal static void acqe(global::NativeSlot101* a0) { }
    internal static bool acsc(global::Mcs2dConstraintInfo* a0) { return default; }
    internal static bool acsd(global::Mcs2dConstraintInfo* a0) { return default; }
    internal static void acse(global::Mcs2dConstraintInfo* a0) { }
    internal static global::Mcs2dConstraintInfo* acsf(global::Mcs2dConstraintInfo* a0) { return default; }
    internal static int addw(global::mcsPline3d* a0) { return default; }
    internal static double* adea(global::NativeBlock95* a0, long a1) { return default; }
    internal static int adje(global::NativeBlock87* a0, long a1) { return default; }
    internal static int adjf(global::NativeBlock87* a0) { return default; }
    internal static void adji(global::NativeBlock1002* a0, global::exValue* a1) { }
    internal static void adkn(global::IMcPropertySource* a0) { }
    internal static void adnc(global::MCSUID* a0, double a1) { }
    internal static int adow(global::md* a0) { return default; }
    internal static global::IMcFormat* adrb(object a0) { return default; }
    internal static void adrc(global::NativeBlock078* a0) { }
    internal static global::Pelvira.Symbols.McNoteUnit adsc(global::NativeBlock65* a0, int a1) { return default; }
    internal static int adse(global::NativeBlock65* a0) { return default; }
    internal static int adsn(global::NativeBlock14* a0, int a1) { return default; }
    internal static int adso(global::NativeBlock14* a0) { return default; }
    internal static int adtk(global::NativeBlock56* a0, int a1) { return default; }
    internal static int adtl(global::NativeBlock56* a0) { return default; }
    internal static uint* adtw(global::NativeBlock122* a0, int a1) { return default; }
    internal static int adty(global::NativeBlock122* a0) { return default; }
    internal static void aduy(global::NativeBlock23* a0) { }
    internal static void aduy(global::NativeBlock23* a0, global::NativeBlock23* a1) { }
    internal static void aduz(global::NativeBlock23* a0) { }
    internal static void advb(global::NativeSlot74* a0) { }
    internal static global::MCSVariant* adwh(global::NativeBlock2* a0, int a1) { return default; }
    internal static int adwj(global::NativeBlock2* a0) { return default; }
    internal static void adww(global::amj* a0) { }
    internal static void adxl(global::NativeBlock2* a0) { }
    internal static bool adxx(global::MCSVariant* a0, global::MCSVariant* a1) { return default; }
    internal static void adyg(global::NativeBlock2* a0) { }
    internal static int adyh(global::NativeBlock75* a0) { return default; }
    internal static void adzt(global::NativeBlock47* a0) { }
    internal static void adzu(global::NativeBlock47* a0) { }
    internal static global::mcsWorkIDArray* aeav(global::NativeBlock115* a0) { return default; }
    internal static void aebf(global::NativeBlock1002* a0, long a1, int a2) { }
    internal static void aebg(global::NativeBlock95* a0, long a1, int a2) { }
    internal static void aebg(global::NativeBlock95* a0, int a1, int a2) { }
    internal static void aeir(global::NativeBlock107* a0) { }
    internal static void aeit(global::mc3dArrIndex* a0, int a1, int a2) { }
    internal static int aejb(global::Mc3dHistItemErroInfo* a0) { return default; }
    internal static void aeje(global::mcsPline3d* a0, uint a1, long a2) { }
    internal static void aemk(global::NativeBlock1102* a0, global::NativeBlock1102* a1) { }
    internal static int aeqj(global::_RTL_CRITICAL_SECTION* a0, int a1, int a2) { return default; }
    internal static void aeyv(global::ud* a0, global::ud* a1) { }
    internal static void aezc(global::NativeBlock65* a0, global::NativeBlock65* a1) { }
    internal static void aezc(global::NativeBlock65* a0) { }
    internal static void aezd(global::NativeBlock65* a0) { }
    internal static void aezt(global::NativeBlock76* a0, global::NativeBlock76* a1) { }
    internal static void aezu(global::NativeBlock76* a0) { }
    internal static void afae(global::mcsPolylineArray* a0) { }
    internal static void afbr(global::NativeBlock82* a0) { }
    internal static char* akcq(char* a0, char a1) { return default; }
    internal static int aken(global::NativeBlock75* a0, long a1) { return default; }
    internal static int akeq(global::NativeBlock7* a0, int a1) { return default; }
    internal static int aker(global::NativeBlock20* a0, int a1) { return default; }
    internal static int akev(global::NativeBlock70* a0, int a1) { return default; }
    internal static long* akez(global::NativeBlock91* a0, long a1) { return default; }
    internal static global::MCSVariant* akfm(global::NativeBlock2* a0, int a1) { return default; }
    internal static void delete_TestID(global::McTesting.TestID* a0, int a1) { }
    internal static bool isInTestingMode() { return default; }
    internal static void setTestingMode(bool a0) { }
    internal static void tic(global::mcsEmfParams* a0, global::mcsEmfParams* a1) { }
    internal static global::mcsEmfParams* tic(global::mcsEmfParams* a0) { return default; }
    internal static void tid(global::mcsEmfParams* a0, global::mcsEmfParams* a1) { }
    internal static global::McExportFileParams* tie(global::McExportFileParams* a0) { return default; }
    internal static void tig(global::McExportFileParams* a0, global::McExportFileParams* a1) { }
    internal static global::System.Collections.Generic.List<global::Pelvira.Geometry.EntityGeometry> tnn(global::NativeBlock70* a0) { return default; }
    internal static void tud(global::McCustomDesign* a0) { }
    internal static global::Pelvira.BimAccess.McNetIfcNode tuy(object a0) { return default; }
    internal static void twe(global::McIfcNode* a0) { }
    internal static global::Pelvira.BimControls.McBimTreeViewCtrl* txz(global::Pelvira.BimControls.McBimTreeViewCtrl* a0) { return default; }
    internal static object ubm(global::ObjectHandle* a0) { return default; }
    internal static void ubu(global::Mcs2dConstraintInfo* a0) { }
    internal static global::System.Type vcv(global::TypeHandle* a0) { return default; }
    internal static void vgu(global::McMAnchorData* a0, global::McMAnchorData* a1) { }
    internal static global::Pelvira.GanttChart.McNetScheduleCalendar vke(object a0) { return default; }
    internal static global::Pelvira.GanttChart.McGanttBase* vkk(global::Pelvira.GanttChart.McGanttBase* a0) { return default; }
    internal static global::Pelvira.GanttChart.McGanttChart* vkr(global::Pelvira.GanttChart.McGanttChart* a0) { return default; }
    internal static global::Pelvira.GanttChart.McGanttCalendar* vln(global::Pelvira.GanttChart.McGanttCalendar* a0) { return default; }
    internal static global::Pelvira.DataServices.McDBElementFilterCtrl* vtp(global::Pelvira.DataServices.McDBElementFilterCtrl* a0) { return default; }
    internal static global::Pelvira.Symbols.Specification.McSpecObjectsTreeControl_NativePart* vxd(global::Pelvira.Symbols.Specification.McSpecObjectsTreeControl_NativePart* a0) { return default; }
    internal static global::Pelvira.Symbols.McTTRichEditControl* vxp(global::Pelvira.Symbols.McTTRichEditControl* a0) { return default; }
    internal static void wgf(ulong a0) { }
    internal static global::_bstr_t.Data_t* wgj(global::_bstr_t.Data_t* a0, global::_bstr_t* a1, global::_bstr_t* a2) { return default; }
    internal static global::_bstr_t.Data_t* wgj(global::_bstr_t.Data_t* a0, char* a1, bool a2) { return default; }
    internal static int wnj(global::ank* a0, char* a1, global::IUnknown* a2, uint a3) { return default; }
    internal static void wou(void* a0, ulong a1, void* a2, ulong a3) { }
    internal static global::_GUID wqi(global::System.Guid a0) { return default; }
    internal static global::System.Guid wqi(object a0) { return default; }
    internal static string wsk(object a0) { return default; }
    internal static global::Pelvira.Objects.McEntExtProps* xdb(global::Pelvira.Objects.McEntExtProps* a0, global::IMcEntity* a1, int a2) { return default; }
    internal static int ybm(global::Pelvira.Mc3D.CMc3dSmFeature* a0, global::_GUID* a1, void** a2) { return default; }
    internal static void zji() { }
    internal static void zqu(global::ATL.awt* a0) { }
    internal static void* zty(ulong a0) { return default; }
    internal static void zxc(global::PT_WallMaterial* a0) { }
    internal static void zxd(global::PTWallComponent* a0) { }
    internal static int zyh(global::bkg* a0, char* a1, global::IUnknown* a2, uint a3) { return default; }
}
