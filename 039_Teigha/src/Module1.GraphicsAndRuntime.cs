/*
 * Glue between managed wrapper objects and native memory and objects, as static helpers on
 * Module1. It does four kinds of work: it sizes and allocates element arrays, and it decodes
 * packed color and transparency words. It tears down or releases native objects by passing them,
 * cast to a base type, to per-kind helpers, and it stores managed objects behind GCHandle slots
 * that native structures hold as 8-byte values. For a slot, the Alloc… method must run first and
 * leaves an empty handle. Set… and Get… then write and read its target, and Free… releases the
 * handle and zeroes the slot, after which the slot must be allocated again before any further use.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1 {
    /// <summary>
    /// Returns raw storage for _Count 48-byte elements without constructing them; a is not read,
    /// and the caller owns the returned block.
    /// </summary>
    internal static unsafe std.aeq* AllocateElements48(std.aes* a, ulong _Count) {
        // The bound is the largest count whose product with 48 still fits in 64 bits, so larger
        // counts go to jnw before the multiplication below can wrap.
        if (_Count > 384307168202282325UL) {
            jnw();
        }

        ulong byteSize = _Count * 48U;
        void* result;
        // Sizes of 4096 bytes or more go to jnu and smaller nonzero sizes go to @new, so a release
        // must use the matching path. For example, 85 elements give 4080 bytes through @new, while
        // 86 give 4128 bytes through jnu. A count of zero allocates nothing and returns null.
        if (byteSize >= 4096U) {
            result = jnu(byteSize);
        } else if (byteSize != 0U) {
            result = @new(byteSize);
        } else {
            result = null;
        }

        return (std.aeq*)result;
    }

    internal static unsafe void DisposeBuffer(std.aex* a) {
        lih((std.aew*)a);
    }

    internal static unsafe void SetColorIndex(OdCmEntityColor* a, short colorIndex) {
        lir((uint*)a, colorIndex);
    }

    internal static unsafe short GetColorIndex(OdCmEntityColor* a) {
        return lis((uint*)a);
    }

    /// <summary>
    /// Reads the 4-byte word at a. Only when its top byte is 2 does the low byte count as alpha;
    /// any other top byte reports 255. For example, 0x02000040 yields 64 and 0x01000040 yields 255.
    /// The two middle bytes are never looked at.
    /// </summary>
    internal static unsafe byte GetTransparencyAlpha(OdCmTransparency* a) {
        uint rawValue = (uint)(*(int*)a);
        return (byte)(rawValue >> 24) != 2 ? byte.MaxValue : (byte)rawValue;
    }

    /// <summary>
    /// True only for a word whose top byte is 2 and whose low byte is 0, such as 0x02000000. Any
    /// other top byte gives false even though GetTransparencyAlpha reports 255 for it.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsFullyTransparent(OdCmTransparency* a) {
        uint rawValue = (uint)(*(int*)a);
        return (byte)(rawValue >> 24) == 2 && (byte)rawValue == 0;
    }

    /// <summary>
    /// True only for a word whose top byte is 2 and whose low byte is 255, such as 0x020000FF. A
    /// word with another top byte gives false here although GetTransparencyAlpha also returns 255
    /// for it, so the two answers are not interchangeable.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsFullyOpaque(OdCmTransparency* a) {
        uint rawValue = (uint)(*(int*)a);
        return (byte)(rawValue >> 24) == 2 && (byte)rawValue == byte.MaxValue;
    }

    /// <summary>
    /// The 8-byte value at a is taken as an address, moved back 16 bytes and handed to the release
    /// routine. a itself keeps the old value afterwards, unlike the handle Free… methods, which
    /// zero their slot.
    /// </summary>
    internal static unsafe void FreeVectorBlock(NativeRecord68* a) {
        ljh(*(long*)a - 16);
    }

    internal static unsafe void* DeleteCurve2d(OdGeCurve2d* a, uint flags) {
        // The entity is always torn down first. Bit 1 of flags then also releases its memory, and
        // bit 4 chooses delete with size 8 over odrxFree. With flags == 0 only the teardown runs
        // and the caller keeps the memory. The returned address is dangling once bit 1 was set.
        qhh((OdGeEntity2d*)a);
        if ((flags & 1U) != 0U) {
            if ((flags & 4U) == 0U) {
                odrxFree(a);
            } else {
                delete(a, 8UL);
            }
        }

        return a;
    }

    internal static unsafe NativeObjectBase* CreateNativeWrapper(oe* ptr) {
        // The block is obtained before construction, so if ljv throws the finally block returns
        // the 32 bytes. constructed is set only after ljv returns, so on success the block belongs
        // to the result and is kept. If @new yields null, ljv is skipped and null is returned.
        of* block = (of*)@new(32UL);
        bool constructed = false;
        of* result;
        try {
            result = block != null ? ljv(block, ptr) : null;
            constructed = true;
        } finally {
            if (!constructed) {
                delete(block, 32UL);
            }
        }

        return (NativeObjectBase*)result;
    }

    internal static unsafe void FreeSequenceBlock(NativeRecord69* a) {
        lkc(*(long*)a - 16);
    }

    /// <summary>
    /// Uses the same flag scheme as DeleteCurve2d, with qfw as the 3D teardown.
    /// </summary>
    internal static unsafe void* DeleteCurve3d(OdGeCurve3d* a, uint flags) {
        qfw((OdGeEntity3d*)a);
        if ((flags & 1U) != 0U) {
            if ((flags & 4U) == 0U) {
                odrxFree(a);
            } else {
                delete(a, 8UL);
            }
        }

        return a;
    }

    internal static unsafe NativeObjectBase* CreateSecondaryWrapper(fz* ptr) {
        ga* block = (ga*)@new(32UL);
        bool constructed = false;
        ga* result;
        try {
            result = block != null ? lku(block, ptr) : null;
            constructed = true;
        } finally {
            if (!constructed) {
                delete(block, 32UL);
            }
        }

        return (NativeObjectBase*)result;
    }

    /// <summary>
    /// The 8 bytes at a hold a GCHandle made by AllocContextHandle. The cast to GCHandle fails if
    /// the slot was zeroed by FreeContextHandle, and the cast of Target fails with
    /// InvalidCastException if another type was stored. A target never set comes back as null.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe Teigha.GraphicsInterface.Context GetGraphicsContext(afj* a) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        return (Teigha.GraphicsInterface.Context)gchandle.Target;
    }

    /// <summary>
    /// Replaces the object behind the existing handle in place, so the slot value at a stays the
    /// same and native code holding it sees the new target. It returns a so calls can be chained.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe afj* SetGraphicsContext(afj* a, Teigha.GraphicsInterface.Context t) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        gchandle.Target = t;
        return a;
    }

    /// <summary>
    /// Passes p straight to odrxFree. The many FreeRaw… helpers below do the same, so memory freed
    /// here must come from the allocator that odrxFree pairs with.
    /// </summary>
    internal static unsafe void FreeRawMemory(void* p) {
        odrxFree(p);
    }

    /// <summary>
    /// A pointer cast in C# reinterprets the address without adjusting it, so the object at a must
    /// begin with its OdRxObject part for qgv to work on it.
    /// </summary>
    internal static unsafe void ReleaseRxContext(OdGiContext* a) {
        qgv((OdRxObject*)a);
    }

    /// <summary>
    /// Ends the slot's life: the handle is released so the target can be collected, and the slot is
    /// set to 0. From then on GetGraphicsContext and SetGraphicsContext cannot be used until
    /// AllocContextHandle runs again.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeContextHandle(afj* a) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        // The slot is zeroed only after Free has succeeded, so a slot that still holds a value has
        // not yet been freed through this method.
        gchandle.Free();
        *(long*)a = 0L;
    }

    /// <summary>
    /// Must run before SetGraphicsContext or GetGraphicsContext. It creates a Normal handle with no
    /// target and writes its address into the 8 bytes at a, replacing any earlier value without
    /// freeing it.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe afj* AllocContextHandle(afj* a) {
        // GCHandle.Alloc accepts null, so the handle exists before any context is assigned; the
        // Set… methods fill it later.
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(long*)a = (long)handlePtr.ToPointer();
        return a;
    }

    internal static unsafe void FreeLinkBlock(NativeRecord57* a) {
        lme(*(long*)a - 16);
    }

    /// <summary>
    /// Forwards a native database-constructed notification to the static managed delegate; nothing
    /// happens when no handler is attached.
    /// </summary>
    internal static unsafe void OnDatabaseConstructed(Teigha.DatabaseServices.CUnMgdDatabaseEventImpl* a, OdDbDatabase* pDb) {
        // Invoking a null delegate would throw NullReferenceException, so the event fires only
        // while the static field holds a handler.
        if (Teigha.DatabaseServices.CMgdDatabaseEventImpl.m_pDatabaseConstructedEvent != null) {
            IntPtr databasePtr = new IntPtr(pDb);
            // Each call builds a fresh Database wrapper around pDb, passing false as the second
            // constructor argument, together with a new EventArgs. Two notifications for the same
            // database therefore deliver two distinct wrapper instances.
            Teigha.DatabaseServices.CMgdDatabaseEventImpl.m_pDatabaseConstructedEvent(new Teigha.DatabaseServices.Database(databasePtr, false), new EventArgs());
        }
    }

    /// <summary>
    /// Works like OnDatabaseConstructed, but for the xref-attach-aborted delegate and the source
    /// database pFromDb.
    /// </summary>
    internal static unsafe void OnXrefAttachAborted(Teigha.DatabaseServices.CUnMgdDatabaseEventImpl* a, OdDbDatabase* pFromDb) {
        if (Teigha.DatabaseServices.CMgdDatabaseEventImpl.m_pXrefAttachAbortedEvent != null) {
            IntPtr databasePtr = new IntPtr(pFromDb);
            Teigha.DatabaseServices.CMgdDatabaseEventImpl.m_pXrefAttachAbortedEvent(new Teigha.DatabaseServices.Database(databasePtr, false), new EventArgs());
        }
    }

    /// <summary>
    /// Reads the GCHandle stored in the 8 bytes at a and casts its target, with the same failure
    /// cases as GetGraphicsContext.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe Teigha.DatabaseServices.CMgdDatabaseEventImpl GetDatabaseEventImpl(aep* a) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        return (Teigha.DatabaseServices.CMgdDatabaseEventImpl)gchandle.Target;
    }

    /// <summary>
    /// The first 8 bytes of a are returned as the spline address without any check, so a slot
    /// holding 0 yields null.
    /// </summary>
    internal static unsafe OdDbSpline* GetSplineHandle(NativeBlock047* a) {
        return (OdDbSpline*)*(long*)a;
    }

    /// <summary>
    /// Runs only the 2D teardown qhh and releases no memory; the caller still owns the storage of
    /// a.
    /// </summary>
    internal static unsafe void DeleteLine2d(OdGeLine2d* a) {
        qhh((OdGeEntity2d*)a);
    }

    internal static unsafe void DeletePointOnCurve2d(OdGePointOnCurve2d* a) {
        qhh((OdGeEntity2d*)a);
    }

    /// <summary>
    /// Applies the DeleteCurve2d flag scheme, calling qfw directly because a is already an
    /// OdGeEntity3d pointer.
    /// </summary>
    internal static unsafe void* DeleteEntity3d(OdGeEntity3d* a, uint flags) {
        qfw(a);
        if ((flags & 1U) != 0U) {
            if ((flags & 4U) == 0U) {
                odrxFree(a);
            } else {
                delete(a, 8UL);
            }
        }

        return a;
    }

    internal static unsafe void DeletePosition3d(OdGePosition3d* a) {
        qfw((OdGeEntity3d*)a);
    }

    /// <summary>
    /// Teardown runs through sst. Bit 1 alone decides the release and always uses delete with size
    /// 48; bit 4 has no effect here.
    /// </summary>
    internal static unsafe void* DeleteCurveBoundary(OdGeCurveBoundary* a, uint flags) {
        sst(a);
        if ((flags & 1U) != 0U) {
            delete(a, 48UL);
        }

        return a;
    }

    /// <summary>
    /// Passes the same address twice, reinterpreted as two different std types, so lug sees a as
    /// both the list and the allocator-side view.
    /// </summary>
    internal static unsafe void ClearNodeList(std.ahg* a) {
        lug((std.aho*)a, (std.ahq*)a);
    }

    /// <summary>
    /// Stores the node address in the first 8 bytes of the iterator at a and returns a.
    /// </summary>
    internal static unsafe std.ahp* InitializeListIterator(std.ahp* a, std.ahn* _Pnode, std.aho* _Plist) {
        *(long*)a = (long)_Pnode;
        return a;
    }

    /// <summary>
    /// Uses the same scheme as AllocateElements48 with 40-byte nodes. The bound is the largest
    /// count whose product with 40 fits in 64 bits.
    /// </summary>
    internal static unsafe std.ahn* AllocateNodes40(std.ahq* a, ulong _Count) {
        if (_Count > 461168601842738790UL) {
            jnw();
        }

        ulong byteSize = _Count * 40U;
        void* result;
        // For example, 102 nodes give 4080 bytes through @new, while 103 give 4120 bytes through
        // jnu. Zero nodes give null.
        if (byteSize >= 4096U) {
            result = jnu(byteSize);
        } else if (byteSize != 0U) {
            result = @new(byteSize);
        } else {
            result = null;
        }

        return (std.ahn*)result;
    }

    /// <summary>
    /// FreeTreeHeader and ReleaseTreeRoot both hand their argument, cast to the same type, to luo,
    /// so the two only differ in the parameter type they accept.
    /// </summary>
    internal static unsafe void FreeTreeHeader(std.aht* a) {
        luo((std.ahu*)a);
    }

    internal static unsafe void ReleaseTreeRoot(std.ahv* a) {
        luo((std.ahu*)a);
    }

    /// <summary>
    /// char and ushort are both 16-bit units, so the cast passes the same UTF-16 buffer to luu
    /// unchanged. The result is whatever luu returns for the OdString at a.
    /// </summary>
    internal static unsafe OdString* ConvertToOdString(OdString* a, char* source) {
        return luu(a, (ushort*)source);
    }

    /// <summary>
    /// Follows the same pattern as FreeVectorBlock: the stored address minus 16 goes to luy, and a
    /// keeps its old value.
    /// </summary>
    internal static unsafe void FreeDequeBlock(NativeToken* a) {
        luy(*(long*)a - 16);
    }

    internal static unsafe void* DeleteBlockWithFlags(NativeRecord72* a, uint flags) {
        // The offset release runs for any flags; bit 1 then also deletes the 8-byte holder a.
        lvp(*(long*)a - 16);
        if ((flags & 1U) != 0U) {
            delete(a, 8UL);
        }

        return a;
    }

    /// <summary>
    /// Reinterprets the first 8 bytes of a as an OdDbDataColumn pointer without any check.
    /// </summary>
    internal static unsafe OdDbDataColumn* GetDataColumn(EightByteRecord044* a) {
        return (OdDbDataColumn*)*(long*)a;
    }

    /// <summary>
    /// lwb receives the raw 8-byte value stored at pObject, not pObject itself. Returning a allows
    /// assignment chaining.
    /// </summary>
    internal static unsafe EightByteRecord043* AssignNativeHandle(EightByteRecord043* a, EightByteRecord043* pObject) {
        lwb(a, *(long*)pObject);
        return a;
    }

    internal static unsafe void FreeStringBlock(NativeRecord78* a) {
        lwx(*(long*)a - 16);
    }

    internal static unsafe void ReleaseObjectReactor(OdDbObjectReactor* a) {
        qgv((OdRxObject*)a);
    }

    internal static unsafe void FreeRawBuffer(void* p) {
        odrxFree(p);
    }

    /// <summary>
    /// Follows the same free-and-zero pattern as FreeContextHandle, for the handle slot held in a
    /// DbObjectEventExtenderHandleRef.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeCounterHandle(DbObjectEventExtenderHandleRef* a) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        gchandle.Free();
        *(long*)a = 0L;
    }

    /// <summary>
    /// Writes a fresh handle with no target into the slot, overwriting any previous value without
    /// freeing it.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe DbObjectEventExtenderHandleRef* AllocCounterHandle(DbObjectEventExtenderHandleRef* a) {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(long*)a = (long)handlePtr.ToPointer();
        return a;
    }

    /// <summary>
    /// This group, FreeTableBlock through FreeListBlock, each passes the stored address minus 16 to
    /// a different release routine. Which helper is used follows only from the record type of a.
    /// </summary>
    internal static unsafe void FreeTableBlock(NativeRecord41* a) {
        lyt(*(long*)a - 16);
    }

    internal static unsafe void FreeSetBlock(NativeRecord49* a) {
        lys(*(long*)a - 16);
    }

    internal static unsafe void FreeHashBlock(NativeRecord77* a) {
        lyr(*(long*)a - 16);
    }

    internal static unsafe void FreeTreeBlock(NativeRecord48* a) {
        lyq(*(long*)a - 16);
    }

    internal static unsafe void FreeListBlock(NativeRecord74* a) {
        lyp(*(long*)a - 16);
    }

    internal static unsafe void SetDeviceRect(Teigha.GraphicsSystem.OdMgDevice* a, NativeBlock097* A_0, OdGsDCRect* A_1) { }

    /// <summary>
    /// Casts the handle's target to Device, with the same failure cases as GetGraphicsContext.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe Teigha.GraphicsSystem.Device GetDevice(aip* a) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        return (Teigha.GraphicsSystem.Device)gchandle.Target;
    }

    internal static unsafe void FreeRawChunk(void* p) {
        odrxFree(p);
    }

    /// <summary>
    /// Reinterprets a as an OdMgDevice pointer for mcd without adjusting the address.
    /// </summary>
    internal static unsafe void DeleteMgDevice(aio* a) {
        mcd((Teigha.GraphicsSystem.OdMgDevice*)a);
    }

    internal static unsafe void ReleaseGsDevice(OdGsDevice* a) {
        qgv((OdRxObject*)a);
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeDeviceHandle(aip* a) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        gchandle.Free();
        *(long*)a = 0L;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe aip* AllocDeviceHandle(aip* a) {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(long*)a = (long)handlePtr.ToPointer();
        return a;
    }

    internal static unsafe void FreeRawBlock(void* p) {
        odrxFree(p);
    }

    internal static unsafe void DeleteDimStyleRecord(OdDbDimStyleTableRecord* a) {
        tdl((OdDbObject*)a);
    }

    /// <summary>
    /// Returns false whatever a points to.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsNullDrawable(Teigha.GraphicsInterface.OdMgGiDrawable* a) {
        return false;
    }

    /// <summary>
    /// Returns null whatever a points to.
    /// </summary>
    internal static unsafe OdDbStub* GetNullDrawableStub(Teigha.GraphicsInterface.OdMgGiDrawable* a) {
        return null;
    }

    /// <summary>
    /// Reads the drawable stored behind the slot that AllocDrawableHandle created.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe Teigha.GraphicsInterface.Drawable GetDrawable(aiw* a) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        return (Teigha.GraphicsInterface.Drawable)gchandle.Target;
    }

    /// <summary>
    /// Swaps the target of the existing drawable handle; the slot value is unchanged.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe aiw* SetDrawable(aiw* a, Teigha.GraphicsInterface.Drawable t) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        gchandle.Target = t;
        return a;
    }

    internal static unsafe void FreeRawPointer2(void* p) {
        odrxFree(p);
    }

    internal static unsafe void ReleaseGiDrawable(OdGiDrawable* a) {
        qgv((OdRxObject*)a);
    }

    /// <summary>
    /// Releases the drawable handle and zeroes the slot, so GetDrawable and SetDrawable need a new
    /// AllocDrawableHandle first.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeDrawableHandle(aiw* a) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        gchandle.Free();
        *(long*)a = 0L;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe aiw* AllocDrawableHandle(aiw* a) {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(long*)a = (long)handlePtr.ToPointer();
        return a;
    }

    [SecuritySafeCritical]
    internal static unsafe Teigha.GraphicsInterface.DrawableOverrule GetOverrule(aja* a) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        return (Teigha.GraphicsInterface.DrawableOverrule)gchandle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe aja* SetOverrule(aja* a, Teigha.GraphicsInterface.DrawableOverrule t) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        gchandle.Target = t;
        return a;
    }

    internal static unsafe void FreeRawSlot(void* p) {
        odrxFree(p);
    }

    /// <summary>
    /// Both overrule release helpers funnel into mfh with the same cast, so their effect depends
    /// only on the object at the address.
    /// </summary>
    internal static unsafe void ReleaseDrawableOverruleBase(aiz* a) {
        mfh((NativeDrawableOverrule*)a);
    }

    internal static unsafe void ReleaseMgDrawableOverrule(Teigha.GraphicsInterface.MgDrawableOverrule* a) {
        mfh((NativeDrawableOverrule*)a);
    }

    /// <summary>
    /// Passes the overrule to tel as its OdRxOverrule base; a pointer cast in C# keeps the same
    /// address.
    /// </summary>
    internal static unsafe void DeleteDrawableOverrule(OdGiDrawableOverrule* a) {
        tel((OdRxOverrule*)a);
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeOverruleHandle(aja* a) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        gchandle.Free();
        *(long*)a = 0L;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe aja* AllocOverruleHandle(aja* a) {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(long*)a = (long)handlePtr.ToPointer();
        return a;
    }

    /// <summary>
    /// Sets the target on a handle that AllocTraitsHandle must already have placed in the slot.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe ajf* SetDrawableTraits(ajf* a, Teigha.GraphicsInterface.DrawableTraits t) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        gchandle.Target = t;
        return a;
    }

    internal static unsafe void FreeRawStorage(void* p) {
        odrxFree(p);
    }

    /// <summary>
    /// Releases through qgv, following the same base-cast rule as ReleaseRxContext.
    /// </summary>
    internal static unsafe void ReleaseDrawableTraits(OdGiDrawableTraits* a) {
        qgv((OdRxObject*)a);
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeTraitsHandle(ajf* a) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        gchandle.Free();
        *(long*)a = 0L;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe ajf* AllocTraitsHandle(ajf* a) {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(long*)a = (long)handlePtr.ToPointer();
        return a;
    }

    /// <summary>
    /// Both filer release helpers rely on the filer starting with its OdRxObject part, since the
    /// cast does not shift the address.
    /// </summary>
    internal static unsafe void ReleaseFiler(OdDbFiler* a) {
        qgv((OdRxObject*)a);
    }

    internal static unsafe void ReleaseDwgFiler(OdDbDwgFiler* a) {
        qgv((OdRxObject*)a);
    }

    /// <summary>
    /// Reads the DwgFiler behind the handle slot; a zeroed slot fails in the GCHandle cast.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe Teigha.DatabaseServices.DwgFiler GetDwgFiler(ajj* a) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        return (Teigha.DatabaseServices.DwgFiler)gchandle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe ajj* SetDwgFiler(ajj* a, Teigha.DatabaseServices.DwgFiler t) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        gchandle.Target = t;
        return a;
    }

    internal static unsafe void FreeRawAllocation(void* p) {
        odrxFree(p);
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeDwgFilerHandle(ajj* a) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        gchandle.Free();
        *(long*)a = 0L;
    }

    /// <summary>
    /// Creates the handle with no target, so GetDwgFiler returns null until SetDwgFiler runs.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe ajj* AllocDwgFilerHandle(ajj* a) {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(long*)a = (long)handlePtr.ToPointer();
        return a;
    }

    internal static unsafe void ReleaseDxfFiler(OdDbDxfFiler* a) {
        qgv((OdRxObject*)a);
    }

    /// <summary>
    /// Works like GetDwgFiler, for the DxfFiler slot.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe Teigha.DatabaseServices.DxfFiler GetDxfFiler(ajm* a) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        return (Teigha.DatabaseServices.DxfFiler)gchandle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe ajm* SetDxfFiler(ajm* a, Teigha.DatabaseServices.DxfFiler t) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        gchandle.Target = t;
        return a;
    }

    internal static unsafe void FreeRawRegion(void* p) {
        odrxFree(p);
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeDxfFilerHandle(ajm* a) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        gchandle.Free();
        *(long*)a = 0L;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe ajm* AllocDxfFilerHandle(ajm* a) {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(long*)a = (long)handlePtr.ToPointer();
        return a;
    }

    /// <summary>
    /// Passes the stored address minus 16 to mmb and leaves the record unchanged.
    /// </summary>
    internal static unsafe void FreeQueueBlock(NativeRecord80* a) {
        mmb(*(long*)a - 16);
    }

    internal static unsafe void ReleaseLinkerReactor(OdRxDLinkerReactor* a) {
        qgv((OdRxObject*)a);
    }

    /// <summary>
    /// Reads the DynamicLinker target from the slot made by AllocLinkerHandle.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe Teigha.Runtime.DynamicLinker GetDynamicLinker(ajr* a) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        return (Teigha.Runtime.DynamicLinker)gchandle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe ajr* SetDynamicLinker(ajr* a, Teigha.Runtime.DynamicLinker t) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        gchandle.Target = t;
        return a;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeLinkerHandle(ajr* a) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        gchandle.Free();
        *(long*)a = 0L;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe ajr* AllocLinkerHandle(ajr* a) {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(long*)a = (long)handlePtr.ToPointer();
        return a;
    }

    /// <summary>
    /// Reads the Module target; it is null until SetRuntimeModule has assigned one.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe Teigha.Runtime.Module GetRuntimeModule(aju* a) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        return (Teigha.Runtime.Module)gchandle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe aju* SetRuntimeModule(aju* a, Teigha.Runtime.Module t) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        gchandle.Target = t;
        return a;
    }

    internal static unsafe void FreeRawCells(void* p) {
        odrxFree(p);
    }

    internal static unsafe void FreeRawSegment(void* p) {
        odrxFree(p);
    }

    /// <summary>
    /// Releases the module handle and zeroes the slot; a second call before a new AllocModuleHandle
    /// would fail on the zeroed value.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeModuleHandle(aju* a) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        gchandle.Free();
        *(long*)a = 0L;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe aju* AllocModuleHandle(aju* a) {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(long*)a = (long)handlePtr.ToPointer();
        return a;
    }

    internal static unsafe void DeleteEllipArc3d(OdGeEllipArc3d* a) {
        qfw((OdGeEntity3d*)a);
    }

    internal static unsafe void DeleteExternalSurface(OdGeExternalSurface* a) {
        qfw((OdGeEntity3d*)a);
    }

    /// <summary>
    /// Uses the DeleteCurve2d flag scheme with the 3D teardown qfw.
    /// </summary>
    internal static unsafe void* DeleteExternalBoundedSurface(OdGeExternalBoundedSurface* a, uint flags) {
        qfw((OdGeEntity3d*)a);
        if ((flags & 1U) != 0U) {
            if ((flags & 4U) == 0U) {
                odrxFree(a);
            } else {
                delete(a, 8UL);
            }
        }

        return a;
    }

    /// <summary>
    /// Teardown only; unlike DeleteNurbCurve2d below, this never frees the storage.
    /// </summary>
    internal static unsafe void ReleaseNurbCurve2d(OdGeNurbCurve2d* a) {
        qhh((OdGeEntity2d*)a);
    }

    /// <summary>
    /// With flags 0 this behaves like ReleaseNurbCurve2d. Flags 1 also frees through odrxFree, and
    /// flags 5 frees with delete of size 8.
    /// </summary>
    internal static unsafe void* DeleteNurbCurve2d(OdGeNurbCurve2d* a, uint flags) {
        qhh((OdGeEntity2d*)a);
        if ((flags & 1U) != 0U) {
            if ((flags & 4U) == 0U) {
                odrxFree(a);
            } else {
                delete(a, 8UL);
            }
        }

        return a;
    }

    /// <summary>
    /// Hands the field value to sil as its OdValue base without shifting the address.
    /// </summary>
    internal static unsafe void DeleteFieldValue(OdFieldValue* a) {
        sil((OdValue*)a);
    }

    /// <summary>
    /// Reads the FieldEvaluatorLoader behind the handle slot, with the same failure cases as
    /// GetGraphicsContext.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe Teigha.DatabaseServices.FieldEvaluatorLoader GetFieldEvaluatorLoader(aki* a) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        return (Teigha.DatabaseServices.FieldEvaluatorLoader)gchandle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe aki* SetFieldEvaluatorLoader(aki* a, Teigha.DatabaseServices.FieldEvaluatorLoader t) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        gchandle.Target = t;
        return a;
    }

    /// <summary>
    /// Reads the FieldEvaluator target; a slot allocated but never set returns null.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe Teigha.DatabaseServices.FieldEvaluator GetFieldEvaluator(akl* a) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        return (Teigha.DatabaseServices.FieldEvaluator)gchandle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe akl* SetFieldEvaluator(akl* a, Teigha.DatabaseServices.FieldEvaluator t) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        gchandle.Target = t;
        return a;
    }

    internal static unsafe void FreeStackBlock(NativeRecord76* a) {
        mtj(*(long*)a - 16);
    }

    internal static unsafe void FreeRawArea(void* p) {
        odrxFree(p);
    }

    internal static unsafe void FreeRawPage(void* p) {
        odrxFree(p);
    }

    internal static unsafe void ReleaseFieldEvaluator(OdFdFieldEvaluator* a) {
        qgv((OdRxObject*)a);
    }

    internal static unsafe void ReleaseFieldEvaluatorLoader(OdFdFieldEvaluatorLoader* a) {
        qgv((OdRxObject*)a);
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeFieldLoaderHandle(aki* a) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        gchandle.Free();
        *(long*)a = 0L;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe aki* AllocFieldLoaderHandle(aki* a) {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(long*)a = (long)handlePtr.ToPointer();
        return a;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeFieldEvaluatorHandle(akl* a) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        gchandle.Free();
        *(long*)a = 0L;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe akl* AllocFieldEvaluatorHandle(akl* a) {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(long*)a = (long)handlePtr.ToPointer();
        return a;
    }

    /// <summary>
    /// Reads the wrapper behind the handle in the slot; a target of another type throws
    /// InvalidCastException.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe Teigha.Runtime.DisposableWrapper GetDisposableWrapper(SpecialNameHandleRef* a) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        return (Teigha.Runtime.DisposableWrapper)gchandle.Target;
    }

    /// <summary>
    /// Returns the current value of the static field ffd.
    /// </summary>
    internal static unsafe OdRxClass* GetRxClass() {
        return ffd;
    }

    /// <summary>
    /// Reads the GripData target from the handle slot at a.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe Teigha.DatabaseServices.GripData GetGripData(aka* a) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        return (Teigha.DatabaseServices.GripData)gchandle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe aka* SetGripData(aka* a, Teigha.DatabaseServices.GripData t) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        gchandle.Target = t;
        return a;
    }

    /// <summary>
    /// Uses the same guarded construction as CreateNativeWrapper, with mwm as the constructor, but
    /// returns the result as an IntPtr.
    /// </summary>
    internal static unsafe IntPtr CreateWrapperHandle(ajv* ptr) {
        ajw* block = (ajw*)@new(32UL);
        bool constructed = false;
        ajw* wrapper;
        try {
            wrapper = block != null ? mwm(block, ptr) : null;
            constructed = true;
        } finally {
            if (!constructed) {
                delete(block, 32UL);
            }
        }

        // A null wrapper, when @new returned null, becomes IntPtr.Zero.
        return new IntPtr(wrapper);
    }

    /// <summary>
    /// Passes the stored address minus 16 to mwu; the record keeps its value.
    /// </summary>
    internal static unsafe void FreeBitsetBlock(NativeRecord67* a) {
        mwu(*(long*)a - 16);
    }

    internal static unsafe void ReleaseGsReactor(OdGsReactor* a) {
        qgv((OdRxObject*)a);
    }

    /// <summary>
    /// Reads the GsModule target from the handle slot.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe Teigha.GraphicsSystem.GsModule GetGsModule(NativeHandleRef* a) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        return (Teigha.GraphicsSystem.GsModule)gchandle.Target;
    }

    /// <summary>
    /// Replaces the GsModule target in place and returns a.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe NativeHandleRef* SetGsModule(NativeHandleRef* a, Teigha.GraphicsSystem.GsModule t) {
        IntPtr handlePtr = new IntPtr(*(long*)a);
        GCHandle gchandle = (GCHandle)handlePtr;
        gchandle.Target = t;
        return a;
    }
}
