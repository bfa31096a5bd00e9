/*
 * Collects static helpers on Module1 that sit between managed code and native memory layouts; most
 * read or write the first bytes behind a raw pointer or forward to a native routine. Option flags
 * take single bits of the word from _eds_GetArrOptions, and the sheet-metal interface lookups all
 * route to ybm. Placement-new forms are paired with empty deletes, and the checked arithmetic
 * reports overflow as an HRESULT instead of throwing. BSTR, VARIANT, handle and critical-section
 * wrappers sit beside GCHandle slots that let native blocks refer to managed objects. The
 * test-reporting callbacks near the end have empty bodies, so reporting through them has no
 * effect.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Security;
using MSXML2;

#pragma warning disable 0105
#pragma warning disable 0108
#pragma warning disable 0109
#pragma warning disable 0162
#pragma warning disable 0168
#pragma warning disable 0414

internal partial class Module1
{
    /// <summary>
    /// Reads the option word each time it runs and keeps only bit 4, so msv holds a snapshot until
    /// this runs again. InitNxhFlag, InitPskFlag, InitQqgFlag, InitRacFlag and InitReoFlag test the
    /// same bit.
    /// </summary>
    internal static void InitMsvOption() { msv = (_eds_GetArrOptions() & 4) != 0; }
}

internal partial class Module1
{
    /// <summary>
    /// Each QueryInterface wrapper in this group reinterprets its pointer as CMc3dSmFeature* with
    /// no offset and hands riid and ppvobj to ybm, so the HRESULT and the out pointer are whatever
    /// ybm produces for that shared layout.
    /// </summary>
    internal static unsafe int QueryInterfaceSheetSolid(Pelvira.Mc3D.NativeSheetSolid* a, _GUID* riid, void** ppvobj) { return ybm((Pelvira.Mc3D.CMc3dSmFeature*)a, riid, ppvobj); }
    internal static unsafe int QueryInterfaceCurling(Pelvira.Mc3D.CMc3dSmCurling* a, _GUID* riid, void** ppvobj) { return ybm((Pelvira.Mc3D.CMc3dSmFeature*)a, riid, ppvobj); }
    internal static unsafe int QueryInterfaceOverSegCommon(Pelvira.Mc3D.CMc3dSmOverSegCommon* a, _GUID* riid, void** ppvobj) { return ybm((Pelvira.Mc3D.CMc3dSmFeature*)a, riid, ppvobj); }
    internal static unsafe int QueryInterfaceBendOverSeg(Pelvira.Mc3D.CMc3dSmBendOverSeg* a, _GUID* riid, void** ppvobj) { return ybm((Pelvira.Mc3D.CMc3dSmFeature*)a, riid, ppvobj); }
    internal static unsafe int QueryInterfaceJog(Pelvira.Mc3D.NativeJog* a, _GUID* riid, void** ppvobj) { return ybm((Pelvira.Mc3D.CMc3dSmFeature*)a, riid, ppvobj); }
    internal static unsafe int QueryInterfaceJalousie(Pelvira.Mc3D.CMc3dSmJalousie* a, _GUID* riid, void** ppvobj) { return ybm((Pelvira.Mc3D.CMc3dSmFeature*)a, riid, ppvobj); }
    internal static unsafe int QueryInterfaceStamp(Pelvira.Mc3D.CMc3dSmStamp* a, _GUID* riid, void** ppvobj) { return ybm((Pelvira.Mc3D.CMc3dSmFeature*)a, riid, ppvobj); }
    internal static unsafe int QueryInterfaceRuledBase(Pelvira.Mc3D.NativeRuledBase* a, _GUID* riid, void** ppvobj) { return ybm((Pelvira.Mc3D.CMc3dSmFeature*)a, riid, ppvobj); }
    internal static unsafe int QueryInterfaceRuledSolid(Pelvira.Mc3D.NativeRuledSolid* a, _GUID* riid, void** ppvobj) { return ybm((Pelvira.Mc3D.CMc3dSmFeature*)a, riid, ppvobj); }
    internal static unsafe int QueryInterfaceRuledLine(Pelvira.Mc3D.NativeRuledLine* a, _GUID* riid, void** ppvobj) { return ybm((Pelvira.Mc3D.CMc3dSmFeature*)a, riid, ppvobj); }
    internal static unsafe int QueryInterfaceRib(Pelvira.Mc3D.NativeRib* a, _GUID* riid, void** ppvobj) { return ybm((Pelvira.Mc3D.CMc3dSmFeature*)a, riid, ppvobj); }
    internal static unsafe int QueryInterfacePlate(Pelvira.Mc3D.CMc3dSmPlate* a, _GUID* riid, void** ppvobj) { return ybm((Pelvira.Mc3D.CMc3dSmFeature*)a, riid, ppvobj); }
    internal static unsafe int QueryInterfaceHole(Pelvira.Mc3D.CMc3dSmHole* a, _GUID* riid, void** ppvobj) { return ybm((Pelvira.Mc3D.CMc3dSmFeature*)a, riid, ppvobj); }
    internal static unsafe int QueryInterfaceBead(Pelvira.Mc3D.CMc3dSmBead* a, _GUID* riid, void** ppvobj) { return ybm((Pelvira.Mc3D.CMc3dSmFeature*)a, riid, ppvobj); }
    internal static unsafe int QueryInterfaceFlatten(Pelvira.Mc3D.CMc3dSmFlatten* a, _GUID* riid, void** ppvobj) { return ybm((Pelvira.Mc3D.CMc3dSmFeature*)a, riid, ppvobj); }
    internal static unsafe int QueryInterfaceBendCommon(Pelvira.Mc3D.CMc3dSmBendCommon* a, _GUID* riid, void** ppvobj) { return ybm((Pelvira.Mc3D.CMc3dSmFeature*)a, riid, ppvobj); }
    internal static unsafe int QueryInterfaceBend(Pelvira.Mc3D.CMc3dSmBend* a, _GUID* riid, void** ppvobj) { return ybm((Pelvira.Mc3D.CMc3dSmFeature*)a, riid, ppvobj); }
    internal static unsafe int QueryInterfaceUnbend(Pelvira.Mc3D.CMc3dSmUnbend* a, _GUID* riid, void** ppvobj) { return ybm((Pelvira.Mc3D.CMc3dSmFeature*)a, riid, ppvobj); }
    internal static unsafe int QueryInterfaceCorner(Pelvira.Mc3D.CMc3dSmCorner* a, _GUID* riid, void** ppvobj) { return ybm((Pelvira.Mc3D.CMc3dSmFeature*)a, riid, ppvobj); }
    internal static unsafe int QueryInterfaceJumping(Pelvira.Mc3D.CMc3dSmJumping* a, _GUID* riid, void** ppvobj) { return ybm((Pelvira.Mc3D.CMc3dSmFeature*)a, riid, ppvobj); }
}

internal partial class Module1
{
    /// <summary>
    /// Empty because the matching PlacementNew allocated nothing; the storage belongs to whoever
    /// supplied it.
    /// </summary>
    internal static unsafe void delete(void* A_0, void* A_1, bg.__clr_placement_new_t A_2) { }
    /// <summary>
    /// Returns _Where unchanged and ignores the size, so the caller must provide storage that is
    /// large enough.
    /// </summary>
    internal static unsafe void* PlacementNew(ulong __unnamed000, void* _Where, bg.__clr_placement_new_t __unnamed002) { return _Where; }
}

internal partial class Module1
{
    /// <summary>
    /// Bit 2 of the option word; InitNxfFlag tests bit 1 and InitNxhFlag bit 4, so the three flags
    /// are independent and any combination can be true.
    /// </summary>
    internal static void InitNxcFlag() { nxc = (_eds_GetArrOptions() & 2) != 0; }
    internal static void InitNxfFlag() { nxf = (_eds_GetArrOptions() & 1) != 0; }
    internal static void InitNxhFlag() { nxh = (_eds_GetArrOptions() & 4) != 0; }
}

internal partial class Module1
{
    /// <summary>
    /// Same empty pairing as the other placement deletes.
    /// </summary>
    internal static unsafe void delete(void* A_0, void* A_1, az.__clr_placement_new_t A_2) { }
    internal static unsafe void* PlacementNew(ulong __unnamed000, void* _Where, az.__clr_placement_new_t __unnamed002) { return _Where; }
}

internal partial class Module1
{
    /// <summary>
    /// Size-only placement form: no allocation happens and the result is _Where.
    /// </summary>
    internal static unsafe void* PlacementNew(ulong _Size, void* _Where) { return _Where; }
}

internal partial class Module1
{
    /// <summary>
    /// Values whose signed reading is zero or below pass through unchanged, so 0 stays 0 and a
    /// value with the high bit set is kept. Others keep their low 16 bits under 0x80070000: 5
    /// becomes 0x80070005, and 0x12345 loses its upper bits to give 0x80072345.
    /// </summary>
    internal static int HRESULT_FROM_WIN32(uint x) { return unchecked((int)x <= 0 ? (int)x : (int)((x & 0x0000FFFF) | 0x80070000)); }
    /// <summary>
    /// The product is formed in 64 bits so it cannot wrap; 65536 × 65536 = 4294967296 exceeds
    /// uint.MaxValue, so 0x80070216 is returned and *piResult is left untouched. On success the
    /// value is stored and 0 returned.
    /// </summary>
    internal static unsafe int MultiplyUInt32Checked(uint* piResult, uint iLeft, uint iRight) { ulong ulResult = (ulong)iLeft * iRight; if (ulResult > uint.MaxValue) return unchecked((int)0x80070216); *piResult = (uint)ulResult; return 0; }
    /// <summary>
    /// RaiseException gets an argument count of 0 and a null argument array.
    /// </summary>
    internal static unsafe void RaiseSehException(uint dwExceptionCode, uint dwExceptionFlags) { RaiseException(dwExceptionCode, dwExceptionFlags, 0, null); }
    /// <summary>
    /// 0x8007000E is routed to AfxThrowMemoryException; any other value reaches
    /// AfxThrowOleException.
    /// </summary>
    internal static void ThrowHResultException(int hr) { if (hr == unchecked((int)0x8007000E)) AfxThrowMemoryException(); AfxThrowOleException(hr); }
    /// <summary>
    /// Leaves the memory untouched; initialisation happens in InitializeCriticalSectionChecked.
    /// </summary>
    internal static unsafe void ConstructCriticalSection(ATL.CComCriticalSection* a) { }
    /// <summary>
    /// A nonzero result from aeqj counts as success and gives 0. On failure the GetLastError code
    /// is mapped by the same rule as HRESULT_FROM_WIN32, so error 8 comes back as 0x80070008.
    /// </summary>
    internal static unsafe int InitializeCriticalSectionChecked(ATL.CComCriticalSection* a) { bool bRet; int hRet = 0; bRet = (aeqj(((_RTL_CRITICAL_SECTION*)a), 0, 0) != 0); if (!bRet) { uint dwRet = GetLastError(); hRet = unchecked((int)dwRet <= 0 ? (int)dwRet : (int)((dwRet & 0x0000FFFF) | 0x80070000)); } return hRet; }
    /// <summary>
    /// Always reports 0, because DeleteCriticalSection returns nothing to check.
    /// </summary>
    internal static unsafe int DestroyCriticalSection(ATL.CComCriticalSection* a) { DeleteCriticalSection(((_RTL_CRITICAL_SECTION*)a)); return 0; }
}

internal partial class Module1
{
    /// <summary>
    /// Reads the BSTR pointer stored at the start of the wrapper. A null pointer gives null with no
    /// allocation. Otherwise the copy is sized by SysStringByteLen, so its byte length matches the
    /// source even with embedded nulls, and the caller owns the new string.
    /// </summary>
    internal static unsafe char* CopyBstr(ATL.CComBSTR* a) { char* str = *(char**)a; if (str == null) return null; uint len = SysStringByteLen(str); return SysAllocStringByteLen((sbyte*)str, len); }
    /// <summary>
    /// True only for a null pointer; an allocated zero-length string counts as not empty here.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsBstrEmpty(ATL.CComBSTR* a) { return *(char**)a == null; }
}

internal partial class Module1
{
    /// <summary>
    /// The wrapper is treated as a plain VARIANT; the HRESULT from VariantCopy is returned, not
    /// thrown.
    /// </summary>
    internal static unsafe int CopyVariant(ATL.CComVariant* a, tagVARIANT* pSrc) { return VariantCopy((tagVARIANT*)a, pSrc); }
}

internal partial class Module1
{
    /// <summary>
    /// Stores pMgr in the first pointer-sized field of the block; nothing else in the block
    /// changes.
    /// </summary>
    internal static unsafe void SetNilStringManager(ATL.CNilStringData* a, ATL.IAtlStringMgr* pMgr) { *(ATL.IAtlStringMgr**)a = pMgr; }
}

internal partial class Module1
{
    /// <summary>
    /// Copies the first 8 bytes of span into a and returns a, so assignments can chain.
    /// </summary>
    [SpecialName]
    internal static unsafe ATL.CFileTimeSpan* CopyFileTimeSpan(ATL.CFileTimeSpan* a, ATL.CFileTimeSpan* span) { *(long*)a = *(long*)span; return a; }
}

internal partial class Module1
{
    /// <summary>
    /// Always 0; nothing is initialised here.
    /// </summary>
    internal static int _AfxInitManaged() { return 0; }
}

internal partial class Module1
{
    /// <summary>
    /// Returns the destination without copying anything from dcSrc.
    /// </summary>
    [SpecialName]
    internal static unsafe CDumpContext* CopyDumpContext(CDumpContext* a, CDumpContext* dcSrc) { return a; }
}

internal partial class Module1
{
    /// <summary>
    /// Reads the source, clears it, then writes the destination. Because of that order the handle
    /// survives even when a and h are the same object: hold is taken, the slot is cleared, then
    /// hold is written back. Ownership moves, and nothing is duplicated or closed.
    /// </summary>
    [SpecialName]
    internal static unsafe ATL.CHandle* MoveHandle(ATL.CHandle* a, ATL.CHandle* h) { void* hold = *(void**)h; *(void**)h = null; *(void**)a = hold; return a; }
    /// <summary>
    /// Overwrites the stored handle without closing the previous one.
    /// </summary>
    internal static unsafe void SetHandle(ATL.CHandle* a, void* h) { *(void**)a = h; }
    /// <summary>
    /// Returns the stored handle and clears the slot, so the caller now owns it; a second call
    /// returns null.
    /// </summary>
    internal static unsafe void* DetachHandle(ATL.CHandle* a) { void* tmp = *(void**)a; *(void**)a = null; return tmp; }
}

internal partial class Module1
{
    /// <summary>
    /// Returns the same pointer with no conversion.
    /// </summary>
    internal static unsafe ATL.CAtlReleaseManagedClassFactories* AsReleaseFactories(ATL.CAtlReleaseManagedClassFactories* a) { return a; }
}

internal partial class Module1
{
    /// <summary>
    /// Passes the address of zja to _atexit_m.
    /// </summary>
    internal static unsafe void RegisterExitCallback() { _atexit_m((delegate*<void>)&zja); }
}

internal partial class Module1
{
    /// <summary>
    /// Reinterprets the manager pointer as the interface pointer with no offset.
    /// </summary>
    internal static unsafe ATL.IAtlStringMgr* AsStringMgrInterface(ATL.CAtlStringMgr* a) { return (ATL.IAtlStringMgr*)a; }
}

internal partial class Module1
{
    /// <summary>
    /// Runs zji and returns a without reading or writing it.
    /// </summary>
    internal static unsafe ATL.ATLImplementationDetails.CAtlStringMgrStaticInitializer* InitializeStringMgrStatics(ATL.ATLImplementationDetails.CAtlStringMgrStaticInitializer* a) { zji(); return a; }
    /// <summary>
    /// Gives back the same address, typed as void*.
    /// </summary>
    internal static unsafe void* GetStringMgrStaticsPointer(ATL.ATLImplementationDetails.CAtlStringMgrStaticInitializer* a) { return a; }
    /// <summary>
    /// Does the same work as InitializeStringMgrStatics without an object.
    /// </summary>
    internal static unsafe void InitializeStringMgrStaticsOnce() { zji(); }
}

internal partial class Module1
{
    /// <summary>
    /// (ulong)-1 / 2 is 0x7FFFFFFFFFFFFFFF, the same as long.MaxValue, so the cast cannot turn
    /// negative.
    /// </summary>
    internal static long GetMaxInt64() { return unchecked((long)((ulong)-1 / 2)); }
}

internal partial class Module1
{
    internal static unsafe void DestroyExceptionPtr(std.exception_ptr* a) { __ExceptionPtrDestroy(a); }
    /// <summary>
    /// Copies through __ExceptionPtrCopy and returns a for chaining.
    /// </summary>
    [SpecialName]
    internal static unsafe std.exception_ptr* CopyExceptionPtr(std.exception_ptr* a, std.exception_ptr* _Rhs) { __ExceptionPtrCopy(a, _Rhs); return a; }
    internal static unsafe void* AllocateBytes(ulong _Bytes) { return @new(_Bytes); }
}

internal partial class Module1
{
    /// <summary>
    /// These container-base helpers do nothing, because the base here carries no state to set, move
    /// or release.
    /// </summary>
    internal static unsafe void InitContainerBase(std._Container_base0* a) { }
    internal static unsafe void MoveContainerBase(std._Container_base0* a, std._Container_base0* source) { }
    internal static unsafe void SetContainerAllocator(std._Container_base0* a, std._Fake_allocator* A_0) { }
    /// <summary>
    /// Copies only the first 8 bytes of _Right.
    /// </summary>
    internal static unsafe std._Iterator_base12* CopyIteratorBase(std._Iterator_base12* a, std._Iterator_base12* _Right) { *(long*)a = *(long*)_Right; return a; }
    /// <summary>
    /// Returns a; both other arguments are ignored.
    /// </summary>
    internal static unsafe std._Fake_proxy_ptr_impl* ConstructFakeProxyPtr(std._Fake_proxy_ptr_impl* a, std._Fake_allocator* A_0, std._Container_base0* A_1) { return a; }
    internal static unsafe void DestroyFakeProxyPtr(std._Fake_proxy_ptr_impl* a) { }
    /// <summary>
    /// Returns a without reading source.
    /// </summary>
    [SpecialName]
    internal static unsafe std.NativeOpaqueValue* CopyAsb(std.NativeOpaqueValue* a, std.NativeOpaqueValue* source) { return a; }
    /// <summary>
    /// VariantInit runs first so that VariantCopy, which clears its destination before copying,
    /// never treats leftover bytes as a live VARIANT. A negative hr goes to _com_issue_error; any
    /// success code returns a.
    /// </summary>
    [SpecialName]
    internal static unsafe _variant_t* CopyVariantT(_variant_t* a, _variant_t* varSrc) { VariantInit((tagVARIANT*)a); int hr = VariantCopy((tagVARIANT*)a, (tagVARIANT*)varSrc); if (hr < 0) _com_issue_error(hr); return a; }
}

internal partial class Module1
{
    /// <summary>
    /// Caches the result of _eds_GetMcsAssertInRelease in ppr.
    /// </summary>
    internal static void InitMcsAssertInRelease() { ppr = _eds_GetMcsAssertInRelease(); }
    /// <summary>
    /// pmq, pvk and psk take bits 1, 2 and 4 of the option word, which is read again on each call.
    /// </summary>
    internal static void InitPmqFlag() { pmq = (_eds_GetArrOptions() & 1) != 0; }
    internal static void InitPvkFlag() { pvk = (_eds_GetArrOptions() & 2) != 0; }
    internal static void InitPskFlag() { psk = (_eds_GetArrOptions() & 4) != 0; }
}

internal partial class Module1
{
    /// <summary>
    /// Helpers in this group with empty bodies leave memory untouched, and AssignAxn returns a
    /// without reading _Al.
    /// </summary>
    internal static unsafe void DestroyAxf(std.axf* a) { }
    internal static unsafe void DestroyAxj(std.axj* a) { }
    /// <summary>
    /// Reinterprets the pointer with no offset; AsAxnFromAscAlt and both AsAxnFromAxf forms do the
    /// same.
    /// </summary>
    internal static unsafe std.axn* AsAxnFromAsc(std.asc* a) { return (std.axn*)a; }
    internal static unsafe std.axn* AsAxnFromAscAlt(std.asc* a) { return (std.axn*)a; }
    internal static unsafe void DestroyBxty(std.axj._Bxty* a) { }
    internal static unsafe std.axn* AssignAxn(std.axn* a, std.axn* _Al) { return a; }
    /// <summary>
    /// Returns the pointer to the larger value, with ties going to _Left: 5 and 5 give _Left, and 3
    /// and 7 give _Right.
    /// </summary>
    internal static unsafe ulong* MaxUlongPointer(ulong* _Left, ulong* _Right) { return (*_Left >= *_Right) ? _Left : _Right; }
    internal static unsafe std.axn* AsAxnFromAxf(std.axf* a) { return (std.axn*)a; }
    internal static unsafe std.axn* AsAxnFromAxfAlt(std.axf* a) { return (std.axn*)a; }
    internal static unsafe void CopyAsc(std.asc* a, std.asc* _Right) { }
    /// <summary>
    /// 0x7FFFFFFFFFFFFFFF, half the unsigned range, whereas GetAxnMaxSize reports the full range.
    /// </summary>
    internal static unsafe ulong GetAscMaxSize(std.asc* a) { return (unchecked((ulong)-1 / 2)); }
    internal static unsafe sbyte* AllocateArrayElements(std.axn* a, ulong _Count) { return (sbyte*)((_Count >= 4096) ? zty(_Count) : (_Count != 0) ? @new(_Count) : null); }
    internal static unsafe void CopySbyte(sbyte* _Left, sbyte* _Right) { *_Left = *_Right; }
    internal static unsafe ulong GetAxnMaxSize(std.axn* A_0) { return ~0ul; }
    /// <summary>
    /// Checks the remaining room before adding, so nothing wraps: with tLeft = ulong.MaxValue - 1
    /// and tRight = 2 the room is 1, which is less than 2, so 0x80070216 comes back and *ptResult
    /// is untouched.
    /// </summary>
    internal static unsafe int AddUInt64Checked(ulong* ptResult, ulong tLeft, ulong tRight) { if (~0ul - tLeft < tRight) { return unchecked((int)0x80070216); } *ptResult = tLeft + tRight; return 0; }
    /// <summary>
    /// Each CategoryStub returns a and ignores pszCategoryName.
    /// </summary>
    internal static unsafe ATL.aya* CategoryStubAya(ATL.aya* a, char* pszCategoryName) { return a; }
    internal static unsafe ATL.ayc* CategoryStubAyc(ATL.ayc* a, char* pszCategoryName) { return a; }
    internal static unsafe ATL.aye* CategoryStubAye(ATL.aye* a, char* pszCategoryName) { return a; }
    internal static unsafe ATL.ayg* CategoryStubAyg(ATL.ayg* a, char* pszCategoryName) { return a; }
    internal static unsafe ATL.ayi* CategoryStubAyi(ATL.ayi* a, char* pszCategoryName) { return a; }
    internal static unsafe ATL.ayk* CategoryStubAyk(ATL.ayk* a, char* pszCategoryName) { return a; }
    internal static unsafe ATL.aym* CategoryStubAym(ATL.aym* a, char* pszCategoryName) { return a; }
    internal static unsafe ATL.ayo* CategoryStubAyo(ATL.ayo* a, char* pszCategoryName) { return a; }
    internal static unsafe ATL.ayq* CategoryStubAyq(ATL.ayq* a, char* pszCategoryName) { return a; }
    internal static unsafe ATL.ays* CategoryStubAys(ATL.ays* a, char* pszCategoryName) { return a; }
    internal static unsafe ATL.ayu* CategoryStubAyu(ATL.ayu* a, char* pszCategoryName) { return a; }
    internal static unsafe ATL.ayw* CategoryStubAyw(ATL.ayw* a, char* pszCategoryName) { return a; }
    internal static unsafe ATL.ayy* CategoryStubAyy(ATL.ayy* a, char* pszCategoryName) { return a; }
    internal static unsafe ATL.aza* CategoryStubAza(ATL.aza* a, char* pszCategoryName) { return a; }
    internal static unsafe ATL.azc* CategoryStubAzc(ATL.azc* a, char* pszCategoryName) { return a; }
    internal static unsafe ATL.aze* CategoryStubAze(ATL.aze* a, char* pszCategoryName) { return a; }
    internal static unsafe ATL.azg* CategoryStubAzg(ATL.azg* a, char* pszCategoryName) { return a; }
    internal static unsafe ATL.azi* CategoryStubAzi(ATL.azi* a, char* pszCategoryName) { return a; }
    internal static unsafe ATL.azk* CategoryStubAzk(ATL.azk* a, char* pszCategoryName) { return a; }
    internal static unsafe ATL.azm* CategoryStubAzm(ATL.azm* a, char* pszCategoryName) { return a; }
    internal static unsafe ATL.azo* CategoryStubAzo(ATL.azo* a, char* pszCategoryName) { return a; }
    internal static unsafe ATL.azq* CategoryStubAzq(ATL.azq* a, char* pszCategoryName) { return a; }
    internal static unsafe ATL.azs* CategoryStubAzs(ATL.azs* a, char* pszCategoryName) { return a; }
    /// <summary>
    /// A zero left operand returns 0 early, which also keeps the division below from dividing by
    /// zero. Otherwise ulong.MaxValue / tLeft is the largest allowed right operand: for tLeft = 2
    /// that is 9223372036854775807, so tRight = 2^63 fails with 0x80070216.
    /// </summary>
    internal static unsafe int MultiplyUInt64Checked(ulong* ptResult, ulong tLeft, ulong tRight) { if (tLeft == 0) { *ptResult = 0; return 0; } if (~0ul / tLeft < tRight) { return unchecked((int)0x80070216); } *ptResult = tLeft * tRight; return 0; }
    /// <summary>
    /// Same pattern for int: with tLeft = int.MaxValue - 1 and tRight = 2 the room is 1, so the sum
    /// is refused and *ptResult keeps its value.
    /// </summary>
    internal static unsafe int AddInt32Checked(int* ptResult, int tLeft, int tRight) { if (int.MaxValue - tLeft < tRight) { return unchecked((int)0x80070216); } *ptResult = tLeft + tRight; return 0; }
    /// <summary>
    /// Forwards to zqu.
    /// </summary>
    internal static unsafe void ResetAwt(ATL.awt* a) { zqu(a); }
    /// <summary>
    /// Rounds n up to a multiple of nAlign by adding nAlign - 1 and masking off the low bits, which
    /// is correct only when nAlign is a power of two. With n = 13 and nAlign = 8: 13 + 7 = 20, and
    /// 20 &amp; ~7 = 16; n = 16 stays 16.
    /// </summary>
    internal static int AlignUp(int n, uint nAlign) { return (n + (int)(nAlign) - 1) & ~((int)(nAlign) - 1); }
    /// <summary>
    /// Unsigned 32-bit form of the add check: with tLeft = 4294967295, any nonzero tRight fails.
    /// </summary>
    internal static unsafe int AddUInt32Checked(uint* ptResult, uint tLeft, uint tRight) { if (~0u - tLeft < tRight) { return unchecked((int)0x80070216); } *ptResult = tLeft + tRight; return 0; }
    /// <summary>
    /// Returns _Left when *_Right &gt;= *_Left, so it yields the pointer to the smaller value, with
    /// ties going to _Left: 3 and 7 give _Left, and 7 and 3 give _Right.
    /// </summary>
    internal static unsafe ulong* MaxUlongPointerAlt(ulong* _Left, ulong* _Right) { return (*_Right >= *_Left) ? _Left : _Right; }
    /// <summary>
    /// The Forward helpers return their argument unchanged.
    /// </summary>
    internal static unsafe std.axn* ForwardAxn(std.axn* _Arg) { return _Arg; }
    /// <summary>
    /// Destroying a pointer slot releases nothing it points to.
    /// </summary>
    internal static unsafe void DestroySbytePointer(sbyte** _Obj) { }
    /// <summary>
    /// Copies the pointer value, not the byte it points at; AssignSbytePointer does the same.
    /// </summary>
    internal static unsafe void CopySbytePointer(sbyte** _Obj, sbyte** a) { *_Obj = *a; }
    internal static unsafe sbyte* ForwardSbytePointer(sbyte* _Ptr) { return _Ptr; }
    internal static unsafe void AssignSbytePointer(sbyte** _Obj, sbyte** a) { *_Obj = *a; }
    internal static unsafe std.axj* ForwardAxj(std.axj* _Val) { return _Val; }
    internal static unsafe std.axj* ForwardAxjAlt(std.axj* _Val) { return _Val; }
    internal static ulong ForwardCount(ulong _Count) { return _Count; }
    internal static unsafe void* AllocateBytesOrLarge(ulong _Bytes) { return (_Bytes >= 4096) ? zty(_Bytes) : _Bytes != 0 ? @new(_Bytes) : null; }
    /// <summary>
    /// Clears only the first 8 bytes and returns a.
    /// </summary>
    internal static unsafe std.axj._Bxty* ZeroBxty(std.axj._Bxty* a) { *(long*)a = 0; return a; }
    internal static unsafe std.axn* ForwardAxnAlt(std.axn* _Arg) { return _Arg; }
    internal static unsafe sbyte** ForwardSbytePointerPointer(sbyte** _Val) { return _Val; }
    /// <summary>
    /// Returns the address of the iterator slot itself, not the byte it refers to.
    /// </summary>
    internal static unsafe void* GetSbyteIteratorAddress(sbyte** _It) { return _It; }
    internal static unsafe sbyte** ForwardSbytePointerPointerAlt(sbyte** _Arg) { return _Arg; }
    internal static unsafe sbyte** ForwardSbytePointerPointerAltTwo(sbyte** _Arg) { return _Arg; }
}

internal partial class Module1
{
    /// <summary>
    /// Copies through the two-argument aezc and returns a. InitNoteUnitArray uses the one-argument
    /// aezc, and DestroyNoteUnitArray uses aezd.
    /// </summary>
    [SpecialName]
    internal static unsafe McTNoteUnitArray* CopyNoteUnitArray(McTNoteUnitArray* a, McTNoteUnitArray* source) { aezc((NativeBlock65*)a, (NativeBlock65*)source); return a; }
    internal static unsafe void DestroyNoteUnitArray(McTNoteUnitArray* a) { aezd((NativeBlock65*)a); }
}

internal partial class Module1
{
    internal static unsafe McTNoteUnitArray* InitNoteUnitArray(McTNoteUnitArray* a) { aezc((NativeBlock65*)a); return a; }
}

internal partial class Module1
{
    /// <summary>
    /// The stored int is one above the enum value, with 0 clamped: 3 gives 2, 1 gives 0, and 0 also
    /// gives 0, so those two stored values map to the same result.
    /// </summary>
    internal static unsafe Pelvira.Geometry.PatternType GetHatchPatternType(PT_HatchParams* a) { int type = *(int*)a; return (Pelvira.Geometry.PatternType)(type != 0 ? type - 1 : 0); }
}

internal partial class Module1
{
    /// <summary>
    /// Assigns via achz, while AssignPolylineArrayAlt uses aemk on the same layout.
    /// </summary>
    internal static unsafe mcsPolylineArray* AssignPolylineArray2(mcsPolylineArray* a, mcsPolylineArray* source) { achz((NativeBlock1102*)a, (NativeBlock1102*)source); return a; }
}

internal partial class Module1
{
    /// <summary>
    /// Assigns through aezt and returns a; DestroyWallComponentArray releases through aezu.
    /// </summary>
    [SpecialName]
    internal static unsafe PTWallComponentArray* AssignWallComponentArray(PTWallComponentArray* a, PTWallComponentArray* source) { aezt((NativeBlock76*)a, (NativeBlock76*)source); return a; }
    internal static unsafe void DestroyWallComponentArray(PTWallComponentArray* a) { aezu((NativeBlock76*)a); }
}

internal partial class Module1
{
    /// <summary>
    /// Both assignments return a after delegating, via aeyv for holed areas.
    /// </summary>
    internal static unsafe CHoledAreaArray* AssignHoledAreaArray(CHoledAreaArray* a, CHoledAreaArray* source) { aeyv((ud*)a, (ud*)source); return a; }
    internal static unsafe mcsPolylineArray* AssignPolylineArrayAlt(mcsPolylineArray* a, mcsPolylineArray* source) { aemk((NativeBlock1102*)a, (NativeBlock1102*)source); return a; }
}

internal partial class Module1
{
    /// <summary>
    /// Returns the wrapped pointer when it is set. A null pointer is reported through
    /// _com_issue_error with 0x80004003, and the trailing null return is reached only if that call
    /// returns.
    /// </summary>
    internal static unsafe IXMLDOMDocument2* GetXmlDomDocumentPointer(bkg* a) { IXMLDOMDocument2* p = *(IXMLDOMDocument2**)a; if (p != null) return p; _com_issue_error(unchecked((int)0x80004003)); return null; }
    /// <summary>
    /// Zeroes the pointer slot before zyh so the call starts from an empty slot. Negative results
    /// raise through _com_issue_error, except 0x80004002, which returns a without raising.
    /// </summary>
    internal static unsafe bkg* CreateXmlDomDocument(bkg* a, char* str, IUnknown* pOuter, uint dwClsContext) { *(long*)a = 0; int result = zyh(a, str, pOuter, dwClsContext); if (result < 0 && result != unchecked((int)0x80004002)) _com_issue_error(result); return a; }
}

internal partial class Module1
{
    /// <summary>
    /// The first 8 bytes of the block hold a GCHandle in integer form. The target is cast to
    /// INetRichEdit, so a null target gives null and a target of another type throws
    /// InvalidCastException. Once FreeGcHandle has zeroed the slot, converting it back to a
    /// GCHandle throws.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe Pelvira.Symbols.INetRichEdit GetNetRichEditFromHandle(bkm* a) { IntPtr handleValue = new IntPtr(*(long*)a);
        GCHandle handle = (GCHandle)handleValue; return (Pelvira.Symbols.INetRichEdit)handle.Target; }
    /// <summary>
    /// Same lookup as GetNetRichEditFromHandle.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe Pelvira.Symbols.INetRichEdit GetNetRichEditFromHandleAlt(bkm* a) { IntPtr handleValue = new IntPtr(*(long*)a);
        GCHandle handle = (GCHandle)handleValue; return (Pelvira.Symbols.INetRichEdit)handle.Target; }
    /// <summary>
    /// Replaces the target of the existing handle in place, leaving the slot value unchanged, so
    /// AllocGcHandle must have filled the slot first.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe bkm* SetNetRichEditHandle(bkm* a, Pelvira.Symbols.INetRichEdit t) { IntPtr handleValue = new IntPtr(*(long*)a); GCHandle handle = (GCHandle)handleValue; handle.Target = t; return a; }
    /// <summary>
    /// Frees the handle and zeroes the slot; the object it held can then be collected, and a later
    /// lookup through the slot fails instead of reaching a freed handle.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeGcHandle(bkm* a) { IntPtr handleValue = new IntPtr(*(long*)a); GCHandle handle = (GCHandle)handleValue; handle.Free(); *(long*)a = 0; }
    /// <summary>
    /// Allocates a normal, unpinned handle with a null target and stores it in integer form; any
    /// earlier slot value is overwritten without being freed. The order of use is AllocGcHandle,
    /// then SetNetRichEditHandle, then lookups, then FreeGcHandle.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe bkm* AllocGcHandle(bkm* a) { IntPtr handleValue = GCHandle.ToIntPtr(GCHandle.Alloc(null)); *(long*)a = (long)handleValue; return a; }
}

internal partial class Module1
{
    /// <summary>
    /// Returns the wrapped attribute pointer when set, and reports null through _com_issue_error
    /// with 0x80004003.
    /// </summary>
    internal static unsafe IXMLDOMAttribute* GetXmlDomAttributePointer(avg* a) { IXMLDOMAttribute* p = *(IXMLDOMAttribute**)a; if (p != null) return p; _com_issue_error(unchecked((int)0x80004003)); return null; }
}

internal partial class Module1
{
    /// <summary>
    /// Bit 1 of flags asks for the memory to be released after ackr runs. Bit 4 then selects delete
    /// with 24 bytes instead of afae. Without bit 1, only ackr runs and the block stays allocated.
    /// </summary>
    internal static unsafe void* DeletePolylineArray(mcsPolylineArray* a, uint flags) { ackr((NativeBlock1102*)a); if ((flags & 1) != 0) { if ((flags & 4) == 0) afae(a); else delete(a, 24); } return a; }
}

internal partial class Module1
{
    /// <summary>
    /// Bit 1 of flags releases the 120-byte block after zxc; otherwise only zxc runs.
    /// </summary>
    internal static unsafe void* DeleteWallMaterial(PT_WallMaterial* a, uint flags) { zxc(a); if ((flags & 1) != 0) { delete(a, 120); } return a; }
    /// <summary>
    /// Bit 1 of flags releases the 224-byte block after zxd; otherwise only zxd runs.
    /// </summary>
    internal static unsafe void* DeleteWallComponent(PTWallComponent* a, uint flags) { zxd(a); if ((flags & 1) != 0) { delete(a, 224); } return a; }
}

internal partial class Module1
{
    /// <summary>
    /// Allocates a 24-byte block and builds it through wgj. __leave is set only after wgj returns,
    /// so if wgj throws, the finally block releases the block; on success ownership passes to a. A
    /// failed allocation leaves data null, which is stored and then raised through _com_issue_error
    /// with 0x8007000E.
    /// </summary>
    internal static unsafe _bstr_t* ConstructBstrT(_bstr_t* a, char* bstr, [MarshalAs(UnmanagedType.U1)] bool fCopy) { _bstr_t.Data_t* data; _bstr_t.Data_t* temp = (_bstr_t.Data_t*)@new(24); bool __leave = false; try { if (temp != null) { data = wgj(temp, bstr, fCopy); __leave = true; } else { data = null; __leave = true; } } finally { if (!__leave) delete(temp, 24); } *(_bstr_t.Data_t**)a = data; if (data == null) _com_issue_error(unchecked((int)0x8007000E)); return a; }
}

internal partial class Module1
{
    /// <summary>
    /// Calls the wide-character Win32 form directly and returns its result as is.
    /// </summary>
    internal static unsafe int SetCurrentDirectory(char* lpPathName) { return SetCurrentDirectoryW(lpPathName); }
    internal static unsafe uint GetCurrentDirectory(uint nBufferLength, char* lpBuffer) { return GetCurrentDirectoryW(nBufferLength, lpBuffer); }
}

internal partial class Module1
{
    /// <summary>
    /// Placement pair of the same empty and pass-through kind as the others.
    /// </summary>
    internal static unsafe void delete(void* A_0, void* A_1, ba.__clr_placement_new_t A_2) { }
    internal static unsafe void* PlacementNew(ulong __unnamed000, void* _Where, ba.__clr_placement_new_t __unnamed002) { return _Where; }
}

internal partial class Module1
{
    /// <summary>
    /// qpz, qqc and qqg take bits 2, 1 and 4 of the option word.
    /// </summary>
    internal static void InitQpzFlag() { qpz = (_eds_GetArrOptions() & 2) != 0; }
    internal static void InitQqcFlag() { qqc = (_eds_GetArrOptions() & 1) != 0; }
    internal static void InitQqgFlag() { qqg = (_eds_GetArrOptions() & 4) != 0; }
}

internal partial class Module1
{
    /// <summary>
    /// Same placement pair as above.
    /// </summary>
    internal static unsafe void delete(void* A_0, void* A_1, at.__clr_placement_new_t A_2) { }
    internal static unsafe void* PlacementNew(ulong __unnamed000, void* _Where, at.__clr_placement_new_t __unnamed002) { return _Where; }
}

internal partial class Module1
{
    /// <summary>
    /// qzv, qzy and rac take bits 2, 1 and 4.
    /// </summary>
    internal static void InitQzvFlag() { qzv = (_eds_GetArrOptions() & 2) != 0; }
    internal static void InitQzyFlag() { qzy = (_eds_GetArrOptions() & 1) != 0; }
    internal static void InitRacFlag() { rac = (_eds_GetArrOptions() & 4) != 0; }
}

internal partial class Module1
{
    /// <summary>
    /// Same placement pair as above.
    /// </summary>
    internal static unsafe void delete(void* A_0, void* A_1, bd.__clr_placement_new_t A_2) { }
    internal static unsafe void* PlacementNew(ulong __unnamed000, void* _Where, bd.__clr_placement_new_t __unnamed002) { return _Where; }
}

internal partial class Module1
{
    /// <summary>
    /// reh, rek and reo take bits 2, 1 and 4.
    /// </summary>
    internal static void InitRehFlag() { reh = (_eds_GetArrOptions() & 2) != 0; }
    internal static void InitRekFlag() { rek = (_eds_GetArrOptions() & 1) != 0; }
    internal static void InitReoFlag() { reo = (_eds_GetArrOptions() & 4) != 0; }
}

internal partial class Module1
{
    /// <summary>
    /// Releases the string through aalp on its StringView layout and returns a.
    /// </summary>
    internal static unsafe McTesting.tstring* ReleaseTestString(McTesting.tstring* a) { aalp((std.StringView*)a); return a; }
}

internal partial class Module1
{
    /// <summary>
    /// Copies test_id_arg into the start of the exception through aaeu, which treats the exception
    /// as beginning with a TestID.
    /// </summary>
    internal static unsafe McTesting.TestException* InitTestExceptionWithId(McTesting.TestException* a, McTesting.TestID* test_id_arg) { aaeu((McTesting.TestID*)a, test_id_arg); return a; }
}

internal partial class Module1
{
    /// <summary>
    /// Every reporter callback here has an empty body, so counts, results, start and end events,
    /// and locations are all discarded.
    /// </summary>
    internal static unsafe void OnTotalTestsCount(McTesting.IMcTestResultsReporter* a, ulong total_tests_count) { }
    internal static unsafe void OnTestResult(McTesting.IMcTestResultsReporter* a, McTesting.TestID* test_id, [MarshalAs(UnmanagedType.U1)] bool bSucceeded, [MarshalAs(UnmanagedType.U1)] bool bMustSucceed) { }
    internal static unsafe void OnTestStarted(McTesting.IMcTestResultsReporter* a, McTesting.TestID* test_id) { }
    internal static unsafe void OnTestEnded(McTesting.IMcTestResultsReporter* a, McTesting.TestID* test_id) { }
    internal static unsafe void OnSourceLocation(McTesting.IMcTestResultsReporter* a, sbyte* spzFile, int iLine) { }
    internal static unsafe void OnTestCollectionLocation(McTesting.IMcTestResultsReporter* a, sbyte* spzFile, int iLine, char* spzTestCollectionName) { }
    internal static unsafe void OnTestCollectionCount(McTesting.IMcTestResultsReporter* a, sbyte* spzFile, int iLine, char* spzTestCollectionName, ulong tests_count) { }
    internal static unsafe void OnTestSkipped(McTesting.IMcTestResultsReporter* a, McTesting.TestID* test_id) { }
}

internal partial class Module1
{
    /// <summary>
    /// Calls the one-argument aaeu on the credentials viewed as a TestID; InitTestCredentials uses
    /// the two-argument form to copy arg in.
    /// </summary>
    internal static unsafe McTesting.McTestResultsInDebMonReporter.TestCredentials* ReleaseTestCredentials(McTesting.McTestResultsInDebMonReporter.TestCredentials* a) { aaeu((McTesting.TestID*)a); return a; }
    internal static unsafe McTesting.McTestResultsInDebMonReporter.TestCredentials* InitTestCredentials(McTesting.McTestResultsInDebMonReporter.TestCredentials* a, McTesting.TestID* arg) { aaeu((McTesting.TestID*)a, arg); return a; }
}

internal partial class Module1
{
    /// <summary>
    /// Assignment reuses the same two-argument aaeu on the TestID at the start of each exception.
    /// </summary>
    [SpecialName]
    internal static unsafe McTesting.TestException* AssignTestException(McTesting.TestException* a, McTesting.TestException* source) { aaeu((McTesting.TestID*)a, (McTesting.TestID*)source); return a; }
    /// <summary>
    /// True exactly when aafi returns false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsTestIdNotEqual(McTesting.TestID* a, McTesting.TestID* arg) { return !aafi(a, arg); }
    /// <summary>
    /// ORs the flags into the first int, so bits only accumulate: adding 1 then 4 leaves 5, and
    /// nothing here clears them.
    /// </summary>
    internal static unsafe McTesting.McTestSelector* AddSelectorFlags(McTesting.McTestSelector* a, uint dwFlags) { *(int*)a |= (int)(dwFlags); return a; }
    /// <summary>
    /// Reads back the accumulated int unchanged.
    /// </summary>
    internal static unsafe uint GetSelectorFlags(McTesting.McTestSelector* a) { return (uint)(*(int*)a); }
    /// <summary>
    /// Passes the same pointer to aaqq as both the list node and its allocator.
    /// </summary>
    internal static unsafe void ResetBmx(std.bmx* a) { aaqq((std.ListNode*)a, (std.ListAllocator*)a); }
}

internal partial class Module1
{
    /// <summary>
    /// Always false, whatever the context holds.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsNetTestRunning(NetTestContext* a) { return false; }
}

internal partial class Module1
{
    /// <summary>
    /// Empty body, so the report is discarded.
    /// </summary>
    internal static unsafe void OnEventsTestReported(EventsReporter* a, McTesting.TestID* test_id) { }
}

internal partial class Module1
{
    /// <summary>
    /// Releases through afbr on the NativeBlock82 view of the same memory and returns a.
    /// </summary>
    internal static unsafe NativeBlock1242* ReleaseBna(NativeBlock1242* a) { afbr((NativeBlock82*)a); return a; }
    /// <summary>
    /// Uses the same GCHandle slot scheme as the rich-edit lookups: the first 8 bytes hold the
    /// handle, and the target is cast to InAppTestRunner.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe Pelvira.Test.InAppTestRunner GetInAppTestRunner(bnb* a) { IntPtr handleValue = new IntPtr(*(long*)a);
        GCHandle handle = (GCHandle)handleValue; return (Pelvira.Test.InAppTestRunner)handle.Target; }
}
