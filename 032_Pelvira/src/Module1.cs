/*
 * Connects managed code with native objects. It wraps native interface pointers in new managed
 * objects, and stores managed objects in GCHandle slots that native structures keep as 64-bit
 * values. It copies collections between managed lists and native arrays, and tears down or
 * releases native records. Every handle-slot helper reads or writes the first 8 bytes of its slot
 * as the handle's IntPtr. A slot must be filled by an Alloc or Copy helper before any Get or Set,
 * and freed once, since converting a zero IntPtr to GCHandle throws. The option loaders cache
 * single bits of _eds_GetArrOptions in static fields.
 */
using System;
using System.Diagnostics;
using System.Security;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Media;
using System.Windows.Forms;
using Pelvira;
using Pelvira.Constants;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.BimAccess;
using Pelvira.DataServices;
using Pelvira.Geometry;
using Pelvira.AplicationServices;
using Pelvira.DynamicBlocks;
using Pelvira.CustomObjectBase;
using Pelvira.MathLib;
using Pelvira.Symbols;
using Pelvira.ReinforcementsObsolete;
using Pelvira.DesignCommon;
using Pelvira.Elevations;
using Pelvira.Elevations.LevelMark;
using System.Collections.Generic;


internal unsafe partial class Module1
{
    /// <summary>
    /// The low bit of flags asks for the memory to be released after cleanup; bit 4 then picks sized
    /// delete (32 bytes) over acar. With bit 1 clear, only the cleanup runs, so storage the caller
    /// owns is left in place. The pointer is returned in every case.
    /// </summary>
    internal static unsafe void *DestroyGeomEntArray(mcsGeomEntArray *a, uint flags)
    {
        {
            {
                // Cleanup runs while the block is still valid. Only after that may the memory be
                // released, because acdh would otherwise touch freed storage.
                acdh(a);
                if ((flags & 1) != 0)
                {
                    if ((flags & 4) == 0) acar(unchecked((void *)a));
                    else delete(unchecked((void *)a), 32ul);
                }
            }
        }
        // The returned value is just the input address. After a release it must not be
        // dereferenced.
        return unchecked((void *)a);
    }
    /// <summary>
    /// This helper and the two after it pass their pointer, reinterpreted as IMObject*, to acaa. No
    /// null check is made here.
    /// </summary>
    internal static unsafe void ReleaseNotifyReactor(IMcNotifyReactor *a)
    {
        {
            {
                acaa(unchecked((IMObject *)a));
            }
        }
    }
    internal static unsafe void ReleaseProjectCtrlSubWindow(IMcProjectCtrlSubWindow *a)
    {
        {
            {
                acaa(unchecked((IMObject *)a));
            }
        }
    }
    internal static unsafe void ReleaseWindow(IMcWindow *a)
    {
        {
            {
                acaa(unchecked((IMObject *)a));
            }
        }
    }
    /// <summary>
    /// Turns the two raw event parameters into managed objects for a few event codes, then forwards
    /// everything to the dialog's OnEvent, with the event code cast to int.
    /// </summary>
    internal static unsafe void RaiseDialogEvent(Pelvira.DataServices.IMgdBaseDialog pWnd, McsEventsEnum EventCode, ulong EventDependentParam1, long EventDependentParam2)
    {
        // Both parameters start out boxed as they arrived. So for any event code not matched
        // below, the dialog receives a boxed ulong and a boxed long.
        Object _Par1 = (Object)EventDependentParam1;
        Object _Par2 = (Object)EventDependentParam2;
        switch (EventCode)
        {
            case McsEventsEnum.kctEventViewOnEdsClose:
            case McsEventsEnum.kctEventCloseDocument:
            case McsEventsEnum.kctEventActivateDocument:
                // Param1 becomes a McDocument only when it is above 10000. For example, 20000 is
                // wrapped, while 5000 or 0 reach OnEvent as a boxed number.
                if (EventDependentParam1 != 0
                       && EventDependentParam1 > 10000)
                    _Par1 = new McDocument(EventDependentParam1);
                break;
            case McsEventsEnum.kctEventEntityDraw:
            case McsEventsEnum.kctEventEntityRemove:
                // Any nonzero Param2 is wrapped in a WindowWrapper, negative values included. Zero
                // stays a boxed long.
                if (EventDependentParam2 != 0)
                    _Par2 = new WindowWrapper(EventDependentParam2);
                break;
        }
        // pWnd is not checked, so a null dialog throws NullReferenceException at this call.
        pWnd.OnEvent((int)EventCode, _Par1, _Par2);
    }
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeGcHandle(GcHandlePointer *a)
    {
        // Reads the stored handle value, frees it, then zeroes the slot. A second call on the same
        // slot would then convert a zero IntPtr and throw.
        IntPtr address = new IntPtr(*(long *)a);
        GCHandle handle = (GCHandle)address;
        handle.Free();
        *(long *)a = 0;
    }
    /// <summary>
    /// Allocates a new normal handle to the same target that r refers to. The target object is
    /// shared, not cloned, but a and r now hold separate handles that must each be freed.
    /// </summary>
    internal static unsafe GcHandlePointer *CopyGcHandle(GcHandlePointer *a, GcHandlePointer *r)
    {
        IntPtr address = new IntPtr(*(long *)r);
        GCHandle handle = (GCHandle)address;
        // GCHandle.Alloc without a type gives a Normal handle, which keeps the target alive until
        // Free.
        IntPtr refAddr = (IntPtr)GCHandle.Alloc(handle.Target);
        *(long *)a = refAddr.ToInt64();
        return a;
    }
    /// <summary>
    /// Writes a new handle to the MethodInfo into a. Whatever a held before is overwritten, so a
    /// should not hold a live handle when this is called.
    /// </summary>
    internal static unsafe GcHandlePointer *AllocMethodHandle(GcHandlePointer *a, System.Reflection.MethodInfo t)
    {
        IntPtr refAddr = (IntPtr)GCHandle.Alloc(t);
        *(long *)a = refAddr.ToInt64();
        return a;
    }
    [SecuritySafeCritical]
    internal static unsafe Pelvira.Projects.IMgdProjectSubWindow GetProjectSubWindow(ProjectSubWindowHandlePointer *a)
    {
        // Reads the slot and casts the handle's target. A handle made by the empty allocator
        // yields null, and a target of another type throws InvalidCastException.
        IntPtr address = new IntPtr(*(long *)a);
        GCHandle handle = (GCHandle)address;
        return (Pelvira.Projects.IMgdProjectSubWindow)handle.Target;
    }
    /// <summary>
    /// Has the same body as GetProjectSubWindow.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe Pelvira.Projects.IMgdProjectSubWindow GetProjectSubWindowFromHandle(ProjectSubWindowHandlePointer *a)
    {
        IntPtr address = new IntPtr(*(long *)a);
        GCHandle handle = (GCHandle)address;
        return (Pelvira.Projects.IMgdProjectSubWindow)handle.Target;
    }
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe ProjectSubWindowHandlePointer *SetProjectSubWindow(ProjectSubWindowHandlePointer *a, Pelvira.Projects.IMgdProjectSubWindow t)
    {
        // Changes the target of the existing handle in place, so the 64-bit slot value stays the
        // same. The slot must already hold an allocated handle, for example one from
        // AllocEmptyProjectSubWindowHandle.
        IntPtr address = new IntPtr(*(long *)a);
        GCHandle handle = (GCHandle)address;
        handle.Target = t;
        return a;
    }
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeProjectSubWindowHandle(ProjectSubWindowHandlePointer *a)
    {
        IntPtr address = new IntPtr(*(long *)a);
        GCHandle handle = (GCHandle)address;
        // After Free the slot is set to zero, so Get, Set and Free must not be used on this slot
        // until a new handle is allocated.
        handle.Free();
        *(long *)a = 0;
    }
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe ProjectSubWindowHandlePointer *AllocEmptyProjectSubWindowHandle(ProjectSubWindowHandlePointer *a)
    {
        // A Normal handle with a null target gives the slot a valid value right away. The expected
        // order is AllocEmpty, Set, Get and finally Free.
        IntPtr refAddr = (IntPtr)GCHandle.Alloc(null);
        *(long *)a = refAddr.ToInt64();
        return a;
    }
    [SecuritySafeCritical]
    internal static unsafe Pelvira.DataServices.IMgdBaseDialog GetBaseDialog(BaseDialogHandlePointer *a)
    {
        // The same read-and-cast pattern as the project sub-window getter, here for dialog
        // handles.
        IntPtr address = new IntPtr(*(long *)a);
        GCHandle handle = (GCHandle)address;
        return (Pelvira.DataServices.IMgdBaseDialog)handle.Target;
    }
    [SecuritySafeCritical]
    internal static unsafe Pelvira.DataServices.IMgdBaseDialog GetBaseDialogFromHandle(BaseDialogHandlePointer *a)
    {
        IntPtr address = new IntPtr(*(long *)a);
        GCHandle handle = (GCHandle)address;
        return (Pelvira.DataServices.IMgdBaseDialog)handle.Target;
    }
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe BaseDialogHandlePointer *SetBaseDialog(BaseDialogHandlePointer *a, Pelvira.DataServices.IMgdBaseDialog t)
    {
        // Retargets the existing dialog handle without allocating. The slot must have been filled
        // beforehand.
        IntPtr address = new IntPtr(*(long *)a);
        GCHandle handle = (GCHandle)address;
        handle.Target = t;
        return a;
    }
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeBaseDialogHandle(BaseDialogHandlePointer *a)
    {
        IntPtr address = new IntPtr(*(long *)a);
        GCHandle handle = (GCHandle)address;
        handle.Free();
        *(long *)a = 0;
    }
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe BaseDialogHandlePointer *AllocEmptyBaseDialogHandle(BaseDialogHandlePointer *a)
    {
        // The empty handle lets native code own a valid slot before any dialog object exists.
        IntPtr refAddr = (IntPtr)GCHandle.Alloc(null);
        *(long *)a = refAddr.ToInt64();
        return a;
    }
    [SecuritySafeCritical]
    internal static unsafe Pelvira.AplicationServices.McNotifyReactor GetNotifyReactor(NotifyReactorHandlePointer *a)
    {
        // Casts to the concrete McNotifyReactor class rather than an interface. A target of any
        // other type throws InvalidCastException.
        IntPtr address = new IntPtr(*(long *)a);
        GCHandle handle = (GCHandle)address;
        return (Pelvira.AplicationServices.McNotifyReactor)handle.Target;
    }
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe NotifyReactorHandlePointer *SetNotifyReactor(NotifyReactorHandlePointer *a, Pelvira.AplicationServices.McNotifyReactor t)
    {
        // Needs an already allocated slot, as with the other Set helpers.
        IntPtr address = new IntPtr(*(long *)a);
        GCHandle handle = (GCHandle)address;
        handle.Target = t;
        return a;
    }
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeNotifyReactorHandle(NotifyReactorHandlePointer *a)
    {
        IntPtr address = new IntPtr(*(long *)a);
        GCHandle handle = (GCHandle)address;
        handle.Free();
        *(long *)a = 0;
    }
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe NotifyReactorHandlePointer *AllocEmptyNotifyReactorHandle(NotifyReactorHandlePointer *a)
    {
        // Starts the reactor slot with a null target. SetNotifyReactor later fills it.
        IntPtr refAddr = (IntPtr)GCHandle.Alloc(null);
        *(long *)a = refAddr.ToInt64();
        return a;
    }
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeObjectHandle(ObjectHandle *a)
    {
        // Frees the general object handle and zeroes the slot. This mirrors FreeGcHandle.
        IntPtr address = new IntPtr(*(long *)a);
        GCHandle handle = (GCHandle)address;
        handle.Free();
        *(long *)a = 0;
    }
    internal static unsafe ObjectHandle *CopyObjectHandle(ObjectHandle *a, ObjectHandle *r)
    {
        // As with CopyGcHandle, the new handle in a points to the same object as r. Both handles
        // must be freed on their own.
        IntPtr address = new IntPtr(*(long *)r);
        GCHandle handle = (GCHandle)address;
        IntPtr refAddr = (IntPtr)GCHandle.Alloc(handle.Target);
        *(long *)a = refAddr.ToInt64();
        return a;
    }
    internal static unsafe ObjectHandle *AllocObjectHandle(ObjectHandle *a, Object t)
    {
        // A null t is allowed and gives a handle whose target is null.
        IntPtr refAddr = (IntPtr)GCHandle.Alloc(t);
        *(long *)a = refAddr.ToInt64();
        return a;
    }
    internal static unsafe Pelvira.DatabaseServices.McDocument WrapDocument(IMcDocument *v)
    {
        // A null native pointer maps to null. Each call creates a new wrapper, so two calls with
        // the same pointer return distinct managed objects. The other Wrap helpers behave the same
        // way.
        return v != null ? new Pelvira.DatabaseServices.McDocument(v) : null;
    }
    internal static unsafe void WriteByteArray(NativeBlock1172 *arr, System.Collections.Generic.ICollection<byte> pValues)
    {
        // A null collection still resizes the native array, to zero elements, so it never keeps
        // stale contents.
        if (pValues == null) { abyi(arr, 0, -1); return; }
        int count = 0;
        // The array is sized to Count first. Each byte is then written through the element pointer
        // abyh returns, in enumeration order. For example, {7, 9} gives size 2, with 7 at index 0
        // and 9 at index 1.
        abyi(arr, pValues.Count, -1);
        foreach(byte a in pValues) *abyh(arr, count++) = a;
    }
    internal static Pelvira.Standarts ToStandarts(MCS_STANDARD v) {
        // A plain numeric cast. A value with no named Standarts member still passes through
        // without any check.
        return (Pelvira.Standarts)v;   
    }
    internal static unsafe void WriteIntArray(NativeBlock1022 *arr, System.Collections.Generic.ICollection<int> pValues)
    {
        // Same scheme as WriteByteArray. Null gives an empty native array, otherwise it is sized
        // to Count and filled in order through abvt.
        if (pValues == null) { acdc(arr, 0, -1); return; }
        int count = 0;
        acdc(arr, pValues.Count, -1);
        foreach(int a in pValues) *abvt(arr, count++) = a;
    }
    internal static unsafe Pelvira.DatabaseServices.McDbEntity WrapDbEntity(IMcDbEntity *v)
    {
        return v != null ? new Pelvira.DatabaseServices.McDbEntity(v) : null;
    }
    internal static unsafe Pelvira.ReinforcementsObsolete.McOrfTrajectory WrapTrajectory(IMcTrajectory *v)
    {
        return v != null ? new Pelvira.ReinforcementsObsolete.McOrfTrajectory(v) : null;
    }
    internal static unsafe Pelvira.DatabaseServices.McEntity WrapEntity(IMcEntity *v)
    {
        return v != null ? new Pelvira.DatabaseServices.McEntity(v) : null;
    }
    internal static unsafe Pelvira.ReinforcementsObsolete.McOrfDistribution WrapDistribution(ISpdsDistribution *v)
    {
        return v != null ? new Pelvira.ReinforcementsObsolete.McOrfDistribution(v) : null;
    }
    internal static unsafe Pelvira.ApplicationServices.NativeView WrapNativeView(IMcsNativeView *v)
    {
        return v != null ? new Pelvira.ApplicationServices.NativeView(v) : null;
    }
    internal static unsafe Pelvira.Projects.McInsertionNode WrapInsertionNode(IMcInsertionNode *v)
    {
        return v != null ? new Pelvira.Projects.McInsertionNode(v) : null;
    }
    internal static unsafe System.Collections.Generic.List<Pelvira.Projects.McObjNode> ReadObjNodes(NativeBlock18 *arr)
    {
        // The list capacity comes from the native count. A null element pointer adds a null entry,
        // so list indices match native indices.
        var list = new System.Collections.Generic.List<Pelvira.Projects.McObjNode>(abyy(arr));
        for (int i = 0; i < abyy(arr); ++i)
            list.Add(abul(abxy(arr, i)) != null ? new Pelvira.Projects.McObjNode(abul(abxy(arr, i))) : null);
        return list;
    }
    internal static unsafe Pelvira.Projects.McObjNode WrapObjNode(IMcObjNode *v)
    {
        return v != null ? new Pelvira.Projects.McObjNode(v) : null;
    }
    internal static unsafe Pelvira.Projects.McPrjNode WrapPrjNode(IMcPrjNode *v)
    {
        return v != null ? new Pelvira.Projects.McPrjNode(v) : null;
    }
    internal static unsafe Pelvira.Projects.McProject WrapProject(IMcProject *v)
    {
        return v != null ? new Pelvira.Projects.McProject(v) : null;
    }
    internal static unsafe System.Collections.Generic.List<Pelvira.Projects.McBasePrjNode> ReadBasePrjNodes(NativeBlock7 *arr)
    {
        // Same pattern as ReadObjNodes. The count is read again on each loop pass, and null
        // entries are kept to preserve positions.
        var list = new System.Collections.Generic.List<Pelvira.Projects.McBasePrjNode>(abxt(arr));
        for (int i = 0; i < abxt(arr); ++i)
            list.Add(abnk(abxs(arr, i)) != null ? new Pelvira.Projects.McBasePrjNode(abnk(abxs(arr, i))) : null);
        return list;
    }
    internal static unsafe void WriteBasePrjNodes(NativeBlock7 *arr, System.Collections.Generic.ICollection<Pelvira.Projects.McBasePrjNode> pObjects)
    {
        // Null resizes the native array to zero. Otherwise each slot receives the node's GetImpObj
        // pointer, or null for a null node.
        if (pObjects == null) { abyd(arr, 0, -1); return; }
        int count = 0;
        abyd(arr, pObjects.Count, -1);
        foreach(var a in pObjects) abxu(akeq(arr, count++), (a != null) ? a.GetImpObj() : null);
    }
    internal static unsafe System.Collections.Generic.List<Pelvira.Projects.McPrjNode> ReadPrjNodes(NativeBlock20 *arr)
    {
        // Same index-preserving read as ReadBasePrjNodes, for project nodes.
        var list = new System.Collections.Generic.List<Pelvira.Projects.McPrjNode>(abxw(arr));
        for (int i = 0; i < abxw(arr); ++i)
            list.Add(abzb(abxv(arr, i)) != null ? new Pelvira.Projects.McPrjNode(abzb(abxv(arr, i))) : null);
        return list;
    }
    internal static unsafe System.Collections.Generic.List<Pelvira.Projects.McInsertionNode> ReadInsertionNodes(NativeBlock15 *arr)
    {
        // Same index-preserving read, for insertion nodes.
        var list = new System.Collections.Generic.List<Pelvira.Projects.McInsertionNode>(abxr(arr));
        for (int i = 0; i < abxr(arr); ++i)
            list.Add(abuh(abxq(arr, i)) != null ? new Pelvira.Projects.McInsertionNode(abuh(abxq(arr, i))) : null);
        return list;
    }
    internal static unsafe System.Collections.Generic.List<Pelvira.Projects.McNodeGroup> ReadNodeGroups(NativeBlock17 *arr)
    {
        // Same index-preserving read, for node groups.
        var list = new System.Collections.Generic.List<Pelvira.Projects.McNodeGroup>(abxp(arr));
        for (int i = 0; i < abxp(arr); ++i)
            list.Add(abyw(abxo(arr, i)) != null ? new Pelvira.Projects.McNodeGroup(abyw(abxo(arr, i))) : null);
        return list;
    }
    internal static unsafe Pelvira.Projects.McNodeGroup WrapNodeGroup(IMcNodeGroup *v)
    {
        return v != null ? new Pelvira.Projects.McNodeGroup(v) : null;
    }
    internal static unsafe Pelvira.Projects.McBasePrjNode WrapBasePrjNode(IMcBasePrjNode *v)
    {
        return v != null ? new Pelvira.Projects.McBasePrjNode(v) : null;
    }
    internal static unsafe void WritePrjNodes(NativeBlock20 *arr, System.Collections.Generic.ICollection<Pelvira.Projects.McPrjNode> pObjects)
    {
        // Mirrors WriteBasePrjNodes for project nodes. Null nodes are stored as null pointers.
        if (pObjects == null) { abye(arr, 0, -1); return; }
        int count = 0;
        abye(arr, pObjects.Count, -1);
        foreach(var a in pObjects) abxx(aker(arr, count++), (a != null) ? a.GetImpObj() : null);
    }
    internal static unsafe McGeVector3d *SetVector3d(McGeVector3d *a, Pelvira.Geometry.Vector3d v)
    {
        // The Vector3d is converted to a native vector pointer through its explicit conversion,
        // then handed to accl together with the target. Returning a allows chained calls.
        accl(a, (McGeVector3d *)v);
        return a;
    }
    /// <summary>
    /// Cleanup always runs; the 8-byte block is freed only when bit 1 of flags is set. The other
    /// DisposeNative helpers below follow the same rule.
    /// </summary>
    internal static unsafe void *DisposeNativeRecord(NativeBlock046 *a, uint flags)
    {
        {
            {
                acde(a);
                if ((flags & 1) != 0) { delete(unchecked((void *)a), 8ul); }
            }
        }
        return unchecked((void *)a);
    }
    internal static unsafe void *DisposeNativeSegment(NativeBlock053 *a, uint flags)
    {
        {
            {
                accr(a);
                if ((flags & 1) != 0) { delete(unchecked((void *)a), 8ul); }
            }
        }
        return unchecked((void *)a);
    }
    internal static unsafe void *DisposeNativeBuffer(NativeSlot04 *a, uint flags)
    {
        {
            {
                abtr(a);
                if ((flags & 1) != 0) { delete(unchecked((void *)a), 8ul); }
            }
        }
        return unchecked((void *)a);
    }
    internal static unsafe void *DisposeNativeCell(NativeBlock031 *a, uint flags)
    {
        {
            {
                abnl(a);
                if ((flags & 1) != 0) { delete(unchecked((void *)a), 8ul); }
            }
        }
        return unchecked((void *)a);
    }
    internal static unsafe void *DisposeNativeNode(NativeBlock134 *a, uint flags)
    {
        {
            {
                abza(a);
                if ((flags & 1) != 0) { delete(unchecked((void *)a), 8ul); }
            }
        }
        return unchecked((void *)a);
    }
    internal static unsafe void *DisposeNativeItem(NativeBlock091 *a, uint flags)
    {
        {
            {
                abze(a);
                if ((flags & 1) != 0) { delete(unchecked((void *)a), 8ul); }
            }
        }
        return unchecked((void *)a);
    }
    internal static unsafe void *DisposeNativeEntry(NativeBlock1112 *a, uint flags)
    {
        {
            {
                abyx(a);
                if ((flags & 1) != 0) { delete(unchecked((void *)a), 8ul); }
            }
        }
        return unchecked((void *)a);
    }
    internal static unsafe void *DisposeNativeToken(NativeSlot95 *a, uint flags)
    {
        {
            {
                abod(a);
                if ((flags & 1) != 0) { delete(unchecked((void *)a), 8ul); }
            }
        }
        return unchecked((void *)a);
    }
    internal static unsafe void *DisposeNativeSlot(NativeBlock056 *a, uint flags)
    {
        {
            {
                acax(a);
                if ((flags & 1) != 0) { delete(unchecked((void *)a), 8ul); }
            }
        }
        return unchecked((void *)a);
    }
    internal static unsafe long DispatchMessage(tagMSG *lpMsg)
    {
        // Thin wrapper over the wide-character Win32 call.
        return DispatchMessageW(lpMsg);
    }
    internal static unsafe int GetMessage(tagMSG *lpMsg, HWND__ *hWnd, uint wMsgFilterMin, uint wMsgFilterMax)
    {
        // Passes through GetMessageW's result: nonzero for a message, 0 when WM_QUIT is retrieved,
        // and -1 on error.
        return GetMessageW(lpMsg, hWnd, wMsgFilterMin, wMsgFilterMax);
    }
    internal static unsafe void *DisposeNativeValue(NativeBlock114 *a, uint flags)
    {
        {
            {
                abzf(a);
                if ((flags & 1) != 0) { delete(unchecked((void *)a), 8ul); }
            }
        }
        return unchecked((void *)a);
    }
    /// <summary>
    /// Follows the same flag rule as DestroyGeomEntArray. The cleanup is acco, the default release
    /// is acal, and the sized delete is 251 bytes.
    /// </summary>
    internal static unsafe void *DisposeBoundBlock(mcsBoundBlock *a, uint flags)
    {
        {
            {
                acco(a);
                if ((flags & 1) != 0)
                {
                    if ((flags & 4) == 0) acal(unchecked((void *)a));
                    else delete(unchecked((void *)a), 251ul);
                }
            }
        }
        return unchecked((void *)a);
    }
    /// <summary>
    /// This delete overload pairs with the PlacementNew below it and does nothing. Memory placed
    /// that way is owned by whoever supplied the address.
    /// </summary>
    internal static unsafe void delete(void *A_0, void *A_1, PlacementHelperOne.__clr_placement_new_t A_2)
    {
    }
    internal static unsafe void *PlacementNew(ulong __unnamed000, void *_Where, PlacementHelperOne.__clr_placement_new_t __unnamed002)
    {
        // No allocation happens here. The size is ignored, and the object is built at the address
        // the caller passes in.
        return _Where;
    }
    internal static unsafe uint GetPrivateProfileInt(char *lpAppName, char *lpKeyName, int nDefault, char *lpFileName)
    {
        // Returns the integer read from the given section and key, or nDefault when the key is
        // absent. This is standard GetPrivateProfileIntW behavior.
        return GetPrivateProfileIntW(lpAppName, lpKeyName, nDefault, lpFileName);
    }
    internal static void LoadDrawOptionBit1()
    {
        // Caches bit 1 of the options word. For options 5 (binary 101), caz becomes false. The
        // field is a snapshot that only changes when this loader runs again.
        caz = (_eds_GetArrOptions() >> 1 & 1) != 0;
    }
    internal static void LoadDrawOptionBit0()
    {
        // The cast to byte keeps the low 8 bits, which does not change bit 0. For options 5, cbg
        // becomes true.
        cbg = ((byte)_eds_GetArrOptions() & 1) != 0;
    }
    internal static unsafe char *wcsrchr(char *_String, [MarshalAs(UnmanagedType.U2)]
        char _C)
    {
        return akcq(_String, _C);
    }
    internal static unsafe long SendMessage(HWND__ *hWnd, uint Msg, ulong wParam, long lParam)
    {
        // Calls SendMessageW directly and returns its result unchanged.
        return SendMessageW(hWnd, Msg, wParam, lParam);
    }
    internal static unsafe void *DestroyEntityGeometry(McsEntityGeometry *a, uint flags)
    {
        {
            {
                // Cleanup runs first; memory is released only when bit 1 of flags is set, through
                // acdf or a 64-byte sized delete when bit 4 is set.
                acea(a);
                if ((flags & 1) != 0)
                {
                    if ((flags & 4) == 0) acdf(unchecked((void *)a));
                    else delete(unchecked((void *)a), 64ul);
                }
            }
        }
        return unchecked((void *)a);
    }
    internal static void LoadDrawOptionBit2()
    {
        // Caches bit 2. For options 5, cbn becomes true.
        cbn = (_eds_GetArrOptions() >> 2 & 1) != 0;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AreGuidsEqual(_GUID *guidOne, _GUID *guidOther)
    {
        // IsEqualGUID returns nonzero for equal GUIDs, which is mapped to true. The result is
        // marshaled as a single byte.
        return IsEqualGUID(guidOne, guidOther) != 0;
    }
    internal static unsafe void *DisposeStringValue(RDocValue *a, uint flags)
    {
        {
            {
                // The record is cleaned up as a McsStringW, so its string must sit at the start of
                // RDocValue. It is freed as 16 bytes only when bit 1 of flags is set.
                acdu(unchecked((McsStringW *)a));
                if ((flags & 1) != 0) { delete(unchecked((void *)a), 16ul); }
            }
        }
        return unchecked((void *)a);
    }
    internal static unsafe void ClearStringValue(RDocValue *a)
    {
        {
            {
                // Runs the same string cleanup as DisposeStringValue but never frees, which suits
                // records whose storage the caller owns.
                acdu(unchecked((McsStringW *)a));
            }
        }
    }
    /// <summary>
    /// A second placement pair with the same no-op delete and pass-through PlacementNew, here keyed
    /// on PlacementHelperTwo.
    /// </summary>
    internal static unsafe void delete(void *A_0, void *A_1, PlacementHelperTwo.__clr_placement_new_t A_2)
    {
    }
    internal static unsafe void *PlacementNew(ulong __unnamed000, void *_Where, PlacementHelperTwo.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }
    internal static void LoadSecondaryOptionBit1()
    {
        // The secondary loaders read the same three option bits as the draw loaders but store them
        // in other fields. Each one queries the options afresh.
        cll = (_eds_GetArrOptions() >> 1 & 1) != 0;
    }
    internal static void LoadSecondaryOptionBit0()
    {
        clo = ((byte)_eds_GetArrOptions() & 1) != 0;
    }
    internal static void LoadSecondaryOptionBit2()
    {
        clq = (_eds_GetArrOptions() >> 2 & 1) != 0;
    }
    internal static unsafe List<global::Pelvira.Geometry.EntityGeometry> ToEntityGeometryList(mcsGeomEntArray *geArr)
    {
        // The geometry array is reinterpreted as NativeBlock70 and converted by tnn.
        return tnn((NativeBlock70 *)geArr);
    }
    internal static unsafe long MCSUID2NetID(MCSUID *uid)
    {
        // Only the first 8 bytes of the UID are read, as one long. Any bytes after them have no
        // effect on the result.
        return unchecked((long)(*(long *)uid));
    }
    internal static unsafe mcsPolylineArray *ResetPolylineArray(mcsPolylineArray *a)
    {
        {
            {
                // Runs achz on the array's own storage and hands back the same pointer, so calls
                // can be chained.
                achz(unchecked((NativeBlock1102 *)a));
            }
        }
        return a;
    }
    internal static unsafe void *DisposeStopWatch(McsStopWatch *a, uint flags)
    {
        {
            {
                ackf(a);
                // Cleanup first, then a 200-byte delete only when bit 1 of flags is set.
                if ((flags & 1) != 0) { delete(unchecked((void *)a), 200ul); }
            }
        }
        return unchecked((void *)a);
    }
    internal static unsafe List<global::Pelvira.BimAccess.McNetIfcNode> ReadIfcNodes(NativeBlock50 *arIfcNodes)
    {
        int i;
        // Unlike the project-node readers, this one reads the size once before the loop. Each
        // element is converted by tuy, so how null elements are handled is up to tuy.
        int size = acfe(arIfcNodes);
        List<global::Pelvira.BimAccess.McNetIfcNode> retVal = new List<global::Pelvira.BimAccess.McNetIfcNode>(size);
        for (i = 0; i < size; i++)
        {
            global::Pelvira.BimAccess.McNetIfcNode item;
            item = tuy(acfd(arIfcNodes, i));
            retVal.Add(item);
        }
        return retVal;
    }
    internal static unsafe void ClearArchMaterial(McArchMaterial *a)
    {
        {
            {
                // Treats the material as a McsStringW for cleanup and does not free it.
                acdu(unchecked((McsStringW *)a));
            }
        }
    }
    [SecuritySafeCritical]
    internal static unsafe XmlElement GetXmlElement(XmlElementHandle *a)
    {
        // The same handle-read pattern. An empty handle returns null, and a non-XmlElement target
        // throws InvalidCastException.
        IntPtr address = new IntPtr(*(long *)a);
        GCHandle handle = (GCHandle)address;
        return (XmlElement)handle.Target;
    }
    [SecuritySafeCritical]
    internal static unsafe Pelvira.DataServices.INetDbCtl GetNetDbCtl(NetDbCtlHandle *a)
    {
        // Reads the database-control object from its handle slot. Like the other getters, the slot
        // must hold an allocated handle.
        IntPtr address = new IntPtr(*(long *)a);
        GCHandle handle = (GCHandle)address;
        return (Pelvira.DataServices.INetDbCtl)handle.Target;
    }
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe BaseGripHandle *SetBaseGrip(BaseGripHandle *a, global::Pelvira.CustomObjectBase.McBaseGrip t)
    {
        // Retargets an existing grip handle in place, so the slot must already be allocated.
        IntPtr address = new IntPtr(*(long *)a);
        GCHandle handle = (GCHandle)address;
        handle.Target = t;
        return a;
    }
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeBaseGripHandle(BaseGripHandle *a)
    {
        // Frees the grip handle and zeroes its slot.
        IntPtr address = new IntPtr(*(long *)a);
        GCHandle handle = (GCHandle)address;
        handle.Free();
        *(long *)a = 0;
    }
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe BaseGripHandle *AllocEmptyBaseGripHandle(BaseGripHandle *a)
    {
        // Gives the grip slot a valid handle with no target yet.
        IntPtr refAddr = (IntPtr)GCHandle.Alloc(null);
        *(long *)a = refAddr.ToInt64();
        return a;
    }
    [SecuritySafeCritical]
    internal static unsafe WeakReference GetWeakReference(WeakRefHandle *a)
    {
        IntPtr address = new IntPtr(*(long *)a);
        GCHandle handle = (GCHandle)address;
        // Returns the stored WeakReference itself. Its own Target can still be collected, so
        // callers need to check it before use.
        return (WeakReference)handle.Target;
    }
    internal static unsafe Pelvira.BimAccess.McBimAccess WrapBimAccess(IMcBimAccess *v)
    {
        return v != null ? new Pelvira.BimAccess.McBimAccess(v) : null;
    }
    internal static unsafe List<long> ReadLongList(NativeBlock91 *arr)
    {
        int i;
        // Each value is copied out of the native array, so the returned list does not depend on
        // the array afterwards.
        int size = achv(arr);
        List<long> retVal = new List<long>(size);
        for (i = 0; i < size; i++)
        {
            long item;
            long *unnamed0;
            unnamed0 = achu(arr, i);
            item = *unnamed0;
            retVal.Add(item);
        }
        return retVal;
    }
    internal static long PassThroughLong(long v) {
        // Returns its input unchanged.
        return (long)v;
    }
    internal static unsafe void *DisposeCustomDesign(McCustomDesign *a, uint flags)
    {
        {
            // tud cleanup always runs. The 112-byte block is deleted only when bit 1 of flags is
            // set.
            tud(a);
            if ((flags & 1) != 0) { delete(unchecked((void *)a), 112ul); }
        }
        return unchecked((void *)a);
    }
    /// <summary>
    /// The same string cleanup as ClearArchMaterial, followed by a 24-byte delete when bit 1 of flags
    /// is set.
    /// </summary>
    internal static unsafe void *DisposeArchMaterial(McArchMaterial *a, uint flags)
    {
        {
            acdu(unchecked((McsStringW *)a));
            if ((flags & 1) != 0) { delete(unchecked((void *)a), 24ul); }
        }
        return unchecked((void *)a);
    }
    internal static unsafe void *DisposeIfcNode(McIfcNode *a, uint flags)
    {
        {
            twe(a);
            // The same rule with a 240-byte block: twe always runs, and delete only runs when bit
            // 1 of flags is set.
            if ((flags & 1) != 0) { delete(unchecked((void *)a), 240ul); }
        }
        return unchecked((void *)a);
    }
    internal static unsafe void *DisposeVariant(MCSVariant *a, uint flags)
    {
        {
            // acdp cleanup always runs. The 36-byte block is deleted only when bit 1 of flags is
            // set.
            acdp(a);
            if ((flags & 1) != 0) { delete(unchecked((void *)a), 36ul); }
        }
        return unchecked((void *)a);
    }
    /// <summary>
    /// The third placement pair, for PlacementHelperThree, with the same no-op delete and
    /// pass-through new.
    /// </summary>
    internal static unsafe void delete(void *A_0, void *A_1, PlacementHelperThree.__clr_placement_new_t A_2)
    {
    }
    internal static unsafe void *PlacementNew(ulong __unnamed000, void *_Where, PlacementHelperThree.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }
    internal static void LoadTertiaryOptionBit1()
    {
        // The tertiary loaders cache bits 1, 0 and 2 of the options word in ctj, cuv and cux.
        ctj = (_eds_GetArrOptions() >> 1 & 1) != 0;
    }
    internal static unsafe void DisposePolylineArray(mcsPolylineArray *a)
    {
        {
            {
                // Runs the teardown ackr on the array but never releases its memory, which stays
                // with the caller.
                ackr(unchecked((NativeBlock1102 *)a));
            }
        }
    }
    internal static void LoadTertiaryOptionBit0()
    {
        cuv = ((byte)_eds_GetArrOptions() & 1) != 0;
    }
    internal static void LoadTertiaryOptionBit2()
    {
        cux = (_eds_GetArrOptions() >> 2 & 1) != 0;
    }
    internal static unsafe void ReleaseBimTreeView(IMcBimTreeView *a)
    {
        {
            {
                // Unlike the earlier Release helpers, this one reinterprets the pointer as
                // IMcObject* and calls aclc.
                aclc(unchecked((IMcObject *)a));
            }
        }
    }
    internal static unsafe void ReleaseBimDirectoryTool(IMcBimDirectoryTool *a)
    {
    }
    [SecuritySafeCritical]
    internal static unsafe Pelvira.BimControls.INetBimDirectoryTool GetNetBimDirectoryTool(DirectoryToolHandle *a)
    {
        // Reads the directory-tool object from its handle and casts it to INetBimDirectoryTool.
        IntPtr address = new IntPtr(*(long *)a);
        GCHandle handle = (GCHandle)address;
        return (Pelvira.BimControls.INetBimDirectoryTool)handle.Target;
    }
    [SecuritySafeCritical]
    internal static unsafe Pelvira.BimControls.INetBimDirectoryTool GetNetBimDirectoryToolFromHandle(DirectoryToolHandle *a)
    {
        // Has the same body as GetNetBimDirectoryTool.
        IntPtr address = new IntPtr(*(long *)a);
        GCHandle handle = (GCHandle)address;
        return (Pelvira.BimControls.INetBimDirectoryTool)handle.Target;
    }
}
