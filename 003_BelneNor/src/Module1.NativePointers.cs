partial class Module1
{
    /// <summary>
    /// Turns a managed wrapper back into the native pointer it holds. The reference-null test comes
    /// first because reading IsEmptyWrapper through a null reference would raise
    /// NullReferenceException instead of the intended ArgumentNullException. A wrapper whose native
    /// pointer is empty is refused with ArgumentException rather than handing an empty pointer to
    /// native code.
    /// </summary>
    internal unsafe static global::MbOrientedBox* GetOrientedBoxPointer(global::BelneNor.MbOrientedBox wrappedObj)
    {
        // Object.ReferenceEquals is used instead of == so that an equality operator on the wrapper
        // type cannot change the outcome of the null test.
        if (System.Object.ReferenceEquals(wrappedObj, null))
            throw new System.ArgumentNullException();
        if (wrappedObj.IsEmptyWrapper)
            throw new System.ArgumentException("Argument contains null pointer to native object.");
        return wrappedObj.NPtr;
    }
    
    internal unsafe static global::BelneNor.MbOrientedBox CopyOrientedBox(global::MbOrientedBox* nativeObj)
    {
        global::MbOrientedBox* native;
        native = (global::MbOrientedBox*)global::Module1.@new(360ul);
        // constructed is the only signal the finally block has. It stays false only when lvo
        // throws, and in that case the raw block is returned with delete before the exception
        // continues upward.
        bool constructed = false;
        try
        {
            // If @new returned null, lvo is never called. native is set to 0 and constructed is
            // still marked true, so nothing is freed, and the method goes on to wrap IntPtr.Zero
            // rather than throwing.
            if ((global::System.IntPtr)native != (global::System.IntPtr)((global::MbOrientedBox*)null))
                {
                    global::MbOrientedBox* to = native;
                    global::MbOrientedBox* from = nativeObj;
                    // native is overwritten with lvo's return value, so the wrapped pointer is
                    // that result, not necessarily the address @new produced.
                    native = global::Module1.lvo(to, from);
                    constructed = true;
                }
                else
                {
                    native = (global::MbOrientedBox*)0;
                    constructed = true;
                }
        }
        finally
        {
            // Runs on both normal and exceptional exit. On a normal exit constructed is always
            // true at this point, so delete runs only while an exception from lvo is unwinding.
            if (!constructed)
            {
                global::Module1.delete(native, 360ul);
            }
        }
        // The pointer, which may be zero when allocation failed, is converted to IntPtr for the
        // wrapper constructor.
        global::System.IntPtr pointer = new global::System.IntPtr(native);
        return new global::BelneNor.MbOrientedBox(pointer, true);
    }
    
    internal unsafe static global::BelneNor.MbCartPoint3D CopyCartPoint3D(global::MbCartPoint3D* nativeObj)
    {
        global::MbCartPoint3D* native = (global::MbCartPoint3D*)global::Module1.lvi(24ul);
        bool constructed = false;
        try
        {
            if ((global::System.IntPtr)native != (global::System.IntPtr)((global::MbCartPoint3D*)null))
                {
                    global::MbCartPoint3D* to = native;
                    global::MbCartPoint3D* from = nativeObj;
                    // lvh receives the new block first and the source second, and its result
                    // replaces native exactly as lvo's does in CopyOrientedBox.
                    native = global::Module1.lvh(to, from);
                    constructed = true;
                }
                else
                {
                    native = (global::MbCartPoint3D*)0;
                    constructed = true;
                }
        }
        finally
        {
            if (!constructed)
            {
                // On failure the block is not given to delete. Instead ___CxxCallUnwindDelDtor
                // receives a function pointer to lpl together with the block.
                global::Module1.___CxxCallUnwindDelDtor((delegate*<void*, void>)(&global::Module1.lpl), native);
            }
        }
        global::System.IntPtr pointer = new global::System.IntPtr(native);
        return new global::BelneNor.MbCartPoint3D(pointer, true);
    }
    
    /// <summary>
    /// Follows the CopyCartPoint3D pattern for MbVector3D. lsk supplies 24 bytes, lsj receives the
    /// new block and the source, and lsl is the cleanup routine used if lsj throws.
    /// </summary>
    internal unsafe static global::BelneNor.MbVector3D CopyVector3D(global::MbVector3D* nativeObj)
    {
        global::MbVector3D* native = (global::MbVector3D*)global::Module1.lsk(24ul);
        bool constructed = false;
        try
        {
            if ((global::System.IntPtr)native != (global::System.IntPtr)((global::MbVector3D*)null))
                {
                    global::MbVector3D* to = native;
                    global::MbVector3D* from = nativeObj;
                    native = global::Module1.lsj(to, from);
                    constructed = true;
                }
                else
                {
                    native = (global::MbVector3D*)0;
                    constructed = true;
                }
        }
        finally
        {
            if (!constructed)
            {
                global::Module1.___CxxCallUnwindDelDtor((delegate*<void*, void>)(&global::Module1.lsl), native);
            }
        }
        global::System.IntPtr pointer = new global::System.IntPtr(native);
        return new global::BelneNor.MbVector3D(pointer, true);
    }
    
    /// <summary>
    /// Performs exactly the steps of CopyVector3D: 24 bytes from lsk, lsj given the new block and
    /// the MbVector3D source, and lsl on failure. It differs only at the end, where the resulting
    /// pointer goes to the MbCartPoint3D wrapper constructor.
    /// </summary>
    internal unsafe static global::BelneNor.MbCartPoint3D ConvertVector3DToCartPoint3D(global::MbVector3D* nativeObj)
    {
        global::MbVector3D* native = (global::MbVector3D*)global::Module1.lsk(24ul);
        bool constructed = false;
        try
        {
            if ((global::System.IntPtr)native != (global::System.IntPtr)((global::MbVector3D*)null))
                {
                    global::MbVector3D* to = native;
                    global::MbVector3D* from = nativeObj;
                    native = global::Module1.lsj(to, from);
                    constructed = true;
                }
                else
                {
                    native = (global::MbVector3D*)0;
                    constructed = true;
                }
        }
        finally
        {
            if (!constructed)
            {
                global::Module1.___CxxCallUnwindDelDtor((delegate*<void*, void>)(&global::Module1.lsl), native);
            }
        }
        global::System.IntPtr pointer = new global::System.IntPtr(native);
        // The native object was produced by the MbVector3D routines, while the managed side
        // receives it as an MbCartPoint3D, again with true as the second constructor argument.
        return new global::BelneNor.MbCartPoint3D(pointer, true);
    }
    
    /// <summary>
    /// Wraps an existing native point without allocating or copying. The caller's autorelease flag
    /// goes straight through to the wrapper constructor. A null nativeObj yields a null wrapper,
    /// unlike the Get*Pointer methods, which throw on null. The U1 attribute marshals the bool as a
    /// single byte.
    /// </summary>
    internal unsafe static global::BelneNor.MbCartPoint3D WrapCartPoint3D(global::MbCartPoint3D* nativeObj, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool autorelease)
    {
        global::BelneNor.MbCartPoint3D result;
        if ((global::System.IntPtr)nativeObj != (global::System.IntPtr)((global::MbCartPoint3D*)null))
            {
                global::System.IntPtr pointer = new global::System.IntPtr(nativeObj);
                result = new global::BelneNor.MbCartPoint3D(pointer, autorelease);
            }
            else
            {
                result = (global::BelneNor.MbCartPoint3D)null;
            }
        return result;
    }
    
    /// <summary>
    /// Same two checks, in the same order, as GetOrientedBoxPointer. A null wrapper gives
    /// ArgumentNullException and an empty one gives ArgumentException.
    /// </summary>
    internal unsafe static global::MbCartPoint3D* GetCartPoint3DPointer(global::BelneNor.MbCartPoint3D wrappedObj)
    {
        if (System.Object.ReferenceEquals(wrappedObj, null))
            throw new System.ArgumentNullException();
        if (wrappedObj.IsEmptyWrapper)
            throw new System.ArgumentException("Argument contains null pointer to native object.");
        return wrappedObj.NPtr;
    }
    
    /// <summary>
    /// Identical guard pattern for MbCartPoint. The pointer is returned as stored, with no copy
    /// made.
    /// </summary>
    internal unsafe static global::MbCartPoint* GetCartPointPointer(global::BelneNor.MbCartPoint wrappedObj)
    {
        if (System.Object.ReferenceEquals(wrappedObj, null))
            throw new System.ArgumentNullException();
        if (wrappedObj.IsEmptyWrapper)
            throw new System.ArgumentException("Argument contains null pointer to native object.");
        return wrappedObj.NPtr;
    }
    
    /// <summary>
    /// Same guard pattern. The returned pointer stays owned by the wrapper, so the wrapper must
    /// stay alive while native code uses it.
    /// </summary>
    internal unsafe static global::MbShellsDistanceData* GetShellsDistanceDataPointer(global::BelneNor.MbShellsDistanceData wrappedObj)
    {
        if (System.Object.ReferenceEquals(wrappedObj, null))
            throw new System.ArgumentNullException();
        if (wrappedObj.IsEmptyWrapper)
            throw new System.ArgumentException("Argument contains null pointer to native object.");
        return wrappedObj.NPtr;
    }
    
    internal unsafe static global::BelneNor.MbShellsDistanceData CopyShellsDistanceData(global::MbShellsDistanceData* nativeObj)
    {
        global::MbShellsDistanceData* native;
        native = (global::MbShellsDistanceData*)global::Module1.@new(104ul);
        bool constructed = false;
        try
        {
            if ((global::System.IntPtr)native != (global::System.IntPtr)((global::MbShellsDistanceData*)null))
                {
                    global::MbShellsDistanceData* to0 = native;
                    global::MbShellsDistanceData* from0 = nativeObj;
                    native = global::Module1.lws(to0, from0);
                    constructed = true;
                }
                else
                {
                    native = (global::MbShellsDistanceData*)0;
                    constructed = true;
                }
        }
        finally
        {
            if (!constructed)
            {
                global::Module1.delete(native, 104ul);
            }
        }
        global::System.IntPtr pointer = new global::System.IntPtr(native);
        return new global::BelneNor.MbShellsDistanceData(pointer, true);
    }
    
    /// <summary>
    /// The deleter parameter is never read. A null ptr is ignored. Otherwise lwt runs on the object
    /// before its 48 bytes are released, and that order matters because the memory is gone once
    /// delete returns.
    /// </summary>
    internal unsafe static void DeleteSpatialOffsetCurveParams(global::BelneNor.aln* deleter, global::MbSpatialOffsetCurveParams* ptr)
    {
        if ((global::System.IntPtr)ptr != (global::System.IntPtr)((global::MbSpatialOffsetCurveParams*)null))
            {
                global::Module1.lwt(ptr);
                global::Module1.delete(ptr, 48ul);
            }
    }
    
    /// <summary>
    /// lwt always runs. Bit 0 of flags then decides whether the 48 bytes are freed as well: flags 1
    /// or 3 free them, while 0 or 2 leave the storage to the caller. self is returned even after it
    /// was freed, so the result must not be dereferenced when bit 0 was set. Unlike
    /// DeleteSpatialOffsetCurveParams, there is no null test.
    /// </summary>
    internal unsafe static void* ReleaseSpatialOffsetCurveParams(global::MbSpatialOffsetCurveParams* self, uint flags)
    {
        global::Module1.lwt(self);
        if ((flags & 1u) != 0u)
            {
                global::Module1.delete(self, 48ul);
            }
        return self;
    }
    
    /// <summary>
    /// A non-null pointer is handed to ActualTypeObjFactory.wju, and the result is cast to
    /// MbSurface. A result of an unrelated type would make the cast throw InvalidCastException. A
    /// null pointer returns null without calling the factory.
    /// </summary>
    internal unsafe static global::BelneNor.MbSurface WrapSurface(global::MbSurface* nativeObj)
    {
        global::BelneNor.MbSurface result;
        if ((global::System.IntPtr)nativeObj != (global::System.IntPtr)((global::MbSurface*)null))
            {
                result = (global::BelneNor.MbSurface)global::BelneNor.ActualTypeObjFactory.wju(nativeObj);
            }
            else
            {
                result = (global::BelneNor.MbSurface)null;
            }
        return result;
    }
    
    /// <summary>
    /// Reverses the four bytes of x. Shifts bind tighter than &amp;, and &amp; binds tighter than
    /// ^. Example with x = 0x11223344: x&gt;&gt;8 ^ x&lt;&lt;8 gives 0x22226633, masking leaves
    /// 0x00220033, and XOR with x&lt;&lt;8 (0x22334400) gives 0x22114433, which swaps the bytes
    /// inside each 16-bit half.
    /// </summary>
    internal unsafe static uint SwapBytes(uint x)
    {
        x = (x >> 8 ^ x << 8) & 16711935u ^ x << 8;
        // Swaps the two 16-bit halves. Continuing the example, 0x22114433 becomes 0x00002211 |
        // 0x44330000 = 0x44332211, the full byte reversal of 0x11223344.
        return x >> 16 | x << 16;
    }
    
    internal unsafe static ushort SwapBytes(ushort x)
    {
        // x is promoted to int before shifting. x << 8 & 65280 moves the low byte up and discards
        // everything else, and x >> 8 brings the high byte down. Example: 0x1234 gives 0x3400 |
        // 0x12 = 0x3412.
        return (ushort)(x << 8 & 65280 | x >> 8);
    }
    
    internal unsafe static sbyte ToHexDigitChar(ulong i)
    {
        // Values 0–9 map to 48–57, the ASCII characters '0' to '9'. Values 10–15 map to 97–102,
        // lowercase 'a' to 'f'; for example 11 + 87 = 98 = 'b'. Inputs above 15 are not reduced,
        // so they give characters past 'f', and callers must pass a single nibble.
        return (sbyte)(i >= 10 ? i + 87 : i + 48);
    }
    
    /// <summary>
    /// Counterpart of the PlacementNew overload that takes the same df tag. The body is empty, so
    /// nothing is released through it.
    /// </summary>
    internal unsafe static void delete(void* A_0, void* A_1, global::df.__clr_placement_new_t A_2)
    {
    }
    
    /// <summary>
    /// Returns _Where unchanged and ignores both size and the tag argument. The object is built in
    /// storage the caller already holds, so releasing that storage stays the caller's job.
    /// </summary>
    internal unsafe static void* PlacementNew(ulong size, void* _Where, global::df.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }
    
    /// <summary>
    /// The container pointer is reinterpreted, not converted, as alt._Bxty* and passed to lxj.
    /// </summary>
    internal unsafe static void DestroyAltContainer(global::Native.alt* container)
    {
        global::Module1.lxj((global::Native.alt._Bxty*)container);
    }
    
    /// <summary>
    /// Uses the same cast and the same lxj call as DestroyAltContainer, so both container types are
    /// torn down by one routine.
    /// </summary>
    internal unsafe static void DestroyAlvContainer(global::Native.alv* container)
    {
        global::Module1.lxj((global::Native.alt._Bxty*)container);
    }
    
    /// <summary>
    /// Same release pattern as ReleaseSpatialOffsetCurveParams. map always runs, and bit 0 of flags
    /// frees the 32-byte block. The returned self is invalid after a freeing call.
    /// </summary>
    internal unsafe static void* ReleaseJointBendUtils(global::MbJointBendUtils* self, uint flags)
    {
        global::Module1.map(self);
        if ((flags & 1u) != 0u)
            {
                global::Module1.delete(self, 32ul);
            }
        return self;
    }
    
    /// <summary>
    /// Release pattern with loy and a 96-byte block. Clearing bit 0 of flags leaves the memory in
    /// place.
    /// </summary>
    internal unsafe static void* ReleaseClosedCornerValues(global::MbClosedCornerValues* self, uint flags)
    {
        global::Module1.loy(self);
        if ((flags & 1u) != 0u)
            {
                global::Module1.delete(self, 96ul);
            }
        return self;
    }
    
    /// <summary>
    /// Release pattern with lxo and 152 bytes. The size must match the one used when this object's
    /// storage was obtained.
    /// </summary>
    internal unsafe static void* ReleaseSheetMetalValues(global::MbSheetMetalValues* self, uint flags)
    {
        global::Module1.lxo(self);
        if ((flags & 1u) != 0u)
            {
                global::Module1.delete(self, 152ul);
            }
        return self;
    }
    
    /// <summary>
    /// Release pattern with lxp and 32 bytes. Only bit 0 of flags is examined, and any other bits
    /// are ignored.
    /// </summary>
    internal unsafe static void* ReleaseSimplifyFlatPatternValues(global::MbSimplifyFlatPatternValues* self, uint flags)
    {
        global::Module1.lxp(self);
        if ((flags & 1u) != 0u)
            {
                global::Module1.delete(self, 32ul);
            }
        return self;
    }
    
    /// <summary>
    /// Reads the Int64 stored in the first 8 bytes of the block and rebuilds a GCHandle from it
    /// through the explicit IntPtr conversion. It then casts the handle's Target. If the slot holds
    /// 0, because it was never allocated or was already freed, the conversion throws
    /// InvalidOperationException.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal unsafe static global::BelneNor.ConstMbFace_RPArray GetConstMbFaceRPArray(global::HandleBlockA* handleBlock)
    {
        return (global::BelneNor.ConstMbFace_RPArray)((global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)handleBlock)).Target;
    }
    
    /// <summary>
    /// Frees the GCHandle held in the slot and then writes 0 into it. A second Free or a later Get
    /// therefore fails with InvalidOperationException instead of acting on a released handle.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical]
    internal unsafe static void FreeConstMbFaceRPArray(global::HandleBlockA* handleBlock)
    {
        ((global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)handleBlock)).Free();
        *(long*)handleBlock = 0L;
    }
    
    /// <summary>
    /// GCHandle.Alloc(value) creates a Normal handle, which keeps value reachable by the GC without
    /// pinning it. The handle is stored as Int64 in the first 8 bytes of the block. Any handle
    /// already in the slot is overwritten without being freed, so a slot must go through Free
    /// before reuse. The block pointer is returned so the call can be chained.
    /// </summary>
    internal unsafe static global::HandleBlockA* AllocConstMbFaceRPArray(global::HandleBlockA* handleBlock, global::BelneNor.ConstMbFace_RPArray value)
    {
        *(long*)handleBlock = ((global::System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(value)).ToInt64();
        // The same block pointer is returned, not a new one.
        return handleBlock;
    }
    
    /// <summary>
    /// Same read-back as GetConstMbFaceRPArray, using a block type of its own. Only the block's
    /// first 8 bytes are read.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal unsafe static global::BelneNor.MbSheetMetalBend_RPArraysRPArray GetMbSheetMetalBendRPArraysRPArray(global::HandleBlockN* handleBlock)
    {
        return (global::BelneNor.MbSheetMetalBend_RPArraysRPArray)((global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)handleBlock)).Target;
    }
    
    /// <summary>
    /// Frees the handle and zeroes the slot. Each Alloc on this block must be matched by exactly
    /// one Free.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical]
    internal unsafe static void FreeMbSheetMetalBendRPArraysRPArray(global::HandleBlockN* handleBlock)
    {
        ((global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)handleBlock)).Free();
        *(long*)handleBlock = 0L;
    }
    
    /// <summary>
    /// Stores a new Normal handle to value in the slot. Until Free runs, the array cannot be
    /// collected.
    /// </summary>
    internal unsafe static global::HandleBlockN* AllocMbSheetMetalBendRPArraysRPArray(global::HandleBlockN* handleBlock, global::BelneNor.MbSheetMetalBend_RPArraysRPArray value)
    {
        *(long*)handleBlock = ((global::System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(value)).ToInt64();
        return handleBlock;
    }
    
    /// <summary>
    /// Reads back the MbSheetMetalBend_RPArray. A Target of another type makes the cast throw
    /// InvalidCastException.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal unsafe static global::BelneNor.MbSheetMetalBend_RPArray GetMbSheetMetalBendRPArray(global::HandleBlockM* handleBlock)
    {
        return (global::BelneNor.MbSheetMetalBend_RPArray)((global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)handleBlock)).Target;
    }
    
    /// <summary>
    /// Same free-then-zero sequence as FreeConstMbFaceRPArray.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical]
    internal unsafe static void FreeMbSheetMetalBendRPArray(global::HandleBlockM* handleBlock)
    {
        ((global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)handleBlock)).Free();
        *(long*)handleBlock = 0L;
    }
    
    /// <summary>
    /// Alloc for MbSheetMetalBend_RPArray. Allocating twice without Free leaves the first handle
    /// alive and unreachable.
    /// </summary>
    internal unsafe static global::HandleBlockM* AllocMbSheetMetalBendRPArray(global::HandleBlockM* handleBlock, global::BelneNor.MbSheetMetalBend_RPArray value)
    {
        *(long*)handleBlock = ((global::System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(value)).ToInt64();
        return handleBlock;
    }
    
    /// <summary>
    /// Read-back for MbSMBendNames_RPArraysRPArray through the 8-byte slot.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal unsafe static global::BelneNor.MbSMBendNames_RPArraysRPArray GetMbSMBendNamesRPArraysRPArray(global::HandleBlockK* handleBlock)
    {
        return (global::BelneNor.MbSMBendNames_RPArraysRPArray)((global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)handleBlock)).Target;
    }
    
    /// <summary>
    /// Free and zero. The zero write makes repeated frees fail loudly rather than free a stale
    /// handle.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical]
    internal unsafe static void FreeMbSMBendNamesRPArraysRPArray(global::HandleBlockK* handleBlock)
    {
        ((global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)handleBlock)).Free();
        *(long*)handleBlock = 0L;
    }
    
    /// <summary>
    /// Stores the handle as Int64, so the slot holds the full 64-bit handle value.
    /// </summary>
    internal unsafe static global::HandleBlockK* AllocMbSMBendNamesRPArraysRPArray(global::HandleBlockK* handleBlock, global::BelneNor.MbSMBendNames_RPArraysRPArray value)
    {
        *(long*)handleBlock = ((global::System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(value)).ToInt64();
        return handleBlock;
    }
    
    /// <summary>
    /// Read-back for MbCurveEdge_RPArray. This fails with InvalidOperationException if Alloc never
    /// ran on this block.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal unsafe static global::BelneNor.MbCurveEdge_RPArray GetMbCurveEdgeRPArray(global::HandleBlockE* handleBlock)
    {
        return (global::BelneNor.MbCurveEdge_RPArray)((global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)handleBlock)).Target;
    }
    
    /// <summary>
    /// Free and zero for the MbCurveEdge_RPArray slot.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough()]
    internal unsafe static void FreeMbCurveEdgeRPArray(global::HandleBlockE* handleBlock)
    {
        ((global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)handleBlock)).Free();
        *(long*)handleBlock = 0L;
    }
    
    /// <summary>
    /// Alloc for MbCurveEdge_RPArray. The block's earlier content is not read.
    /// </summary>
    internal unsafe static global::HandleBlockE* AllocMbCurveEdgeRPArray(global::HandleBlockE* handleBlock, global::BelneNor.MbCurveEdge_RPArray value)
    {
        *(long*)handleBlock = ((global::System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(value)).ToInt64();
        return handleBlock;
    }
    
    /// <summary>
    /// Read-back for MbSMBendNames_RPArray.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal unsafe static global::BelneNor.MbSMBendNames_RPArray GetMbSMBendNamesRPArray(global::HandleBlockJ* handleBlock)
    {
        return (global::BelneNor.MbSMBendNames_RPArray)((global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)handleBlock)).Target;
    }
    
    /// <summary>
    /// Free and zero for the MbSMBendNames_RPArray slot.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough()]
    internal unsafe static void FreeMbSMBendNamesRPArray(global::HandleBlockJ* handleBlock)
    {
        ((global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)handleBlock)).Free();
        *(long*)handleBlock = 0L;
    }
    
    /// <summary>
    /// Alloc for MbSMBendNames_RPArray.
    /// </summary>
    internal unsafe static global::HandleBlockJ* AllocMbSMBendNamesRPArray(global::HandleBlockJ* handleBlock, global::BelneNor.MbSMBendNames_RPArray value)
    {
        *(long*)handleBlock = ((global::System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(value)).ToInt64();
        return handleBlock;
    }
    
    /// <summary>
    /// Read-back for MbSNameMaker_RPArray.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal unsafe static global::BelneNor.MbSNameMaker_RPArray GetMbSNameMakerRPArray(global::HandleBlockL* handleBlock)
    {
        return (global::BelneNor.MbSNameMaker_RPArray)((global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)handleBlock)).Target;
    }
    
    /// <summary>
    /// Free and zero for the MbSNameMaker_RPArray slot.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical]
    internal unsafe static void FreeMbSNameMakerRPArray(global::HandleBlockL* handleBlock)
    {
        ((global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)handleBlock)).Free();
        *(long*)handleBlock = 0L;
    }
    
    /// <summary>
    /// Alloc for MbSNameMaker_RPArray.
    /// </summary>
    internal unsafe static global::HandleBlockL* AllocMbSNameMakerRPArray(global::HandleBlockL* handleBlock, global::BelneNor.MbSNameMaker_RPArray value)
    {
        *(long*)handleBlock = ((global::System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(value)).ToInt64();
        return handleBlock;
    }
    
    /// <summary>
    /// Read-back for MbContour_RPArray.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal unsafe static global::BelneNor.MbContour_RPArray GetMbContourRPArray(global::HandleBlockC* handleBlock)
    {
        return (global::BelneNor.MbContour_RPArray)((global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)handleBlock)).Target;
    }
    
    /// <summary>
    /// Free and zero for the MbContour_RPArray slot.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough()]
    internal unsafe static void FreeMbContourRPArray(global::HandleBlockC* handleBlock)
    {
        ((global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)handleBlock)).Free();
        *(long*)handleBlock = 0L;
    }
    
    /// <summary>
    /// Alloc for MbContour_RPArray.
    /// </summary>
    internal unsafe static global::HandleBlockC* AllocMbContourRPArray(global::HandleBlockC* handleBlock, global::BelneNor.MbContour_RPArray value)
    {
        *(long*)handleBlock = ((global::System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(value)).ToInt64();
        return handleBlock;
    }
    
    /// <summary>
    /// Read-back for MbContour3D_RPArray.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal unsafe static global::BelneNor.MbContour3D_RPArray GetMbContour3DRPArray(global::HandleBlockB* handleBlock)
    {
        return (global::BelneNor.MbContour3D_RPArray)((global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)handleBlock)).Target;
    }
    
    /// <summary>
    /// Free and zero for the MbContour3D_RPArray slot.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical]
    internal unsafe static void FreeMbContour3DRPArray(global::HandleBlockB* handleBlock)
    {
        ((global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)handleBlock)).Free();
        *(long*)handleBlock = 0L;
    }
    
    /// <summary>
    /// Alloc for MbContour3D_RPArray.
    /// </summary>
    internal unsafe static global::HandleBlockB* AllocMbContour3DRPArray(global::HandleBlockB* handleBlock, global::BelneNor.MbContour3D_RPArray value)
    {
        *(long*)handleBlock = ((global::System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(value)).ToInt64();
        return handleBlock;
    }
    
    /// <summary>
    /// Read-back for MbFace_RPArray.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal unsafe static global::BelneNor.MbFace_RPArray GetMbFaceRPArray(global::HandleBlockG* handleBlock)
    {
        return (global::BelneNor.MbFace_RPArray)((global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)handleBlock)).Target;
    }
    
    /// <summary>
    /// Free and zero for the MbFace_RPArray slot.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical]
    internal unsafe static void FreeMbFaceRPArray(global::HandleBlockG* handleBlock)
    {
        ((global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)handleBlock)).Free();
        *(long*)handleBlock = 0L;
    }
    
    /// <summary>
    /// Alloc for MbFace_RPArray.
    /// </summary>
    internal unsafe static global::HandleBlockG* AllocMbFaceRPArray(global::HandleBlockG* handleBlock, global::BelneNor.MbFace_RPArray value)
    {
        *(long*)handleBlock = ((global::System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(value)).ToInt64();
        return handleBlock;
    }
    
    /// <summary>
    /// There is no null test and no call before release: ptr goes straight to delete with 8 bytes,
    /// and the deleter parameter is unused.
    /// </summary>
    internal unsafe static void DeleteRuledShellGapCalc(global::BelneNor.aoa* deleter, global::MbRuledShellGapCalc* ptr)
    {
        global::Module1.delete(ptr, 8ul);
    }
    
    /// <summary>
    /// A null ptr is skipped. Otherwise lxs runs first and the 248-byte block is freed afterwards.
    /// </summary>
    internal unsafe static void DeleteRuledSolidValues(global::BelneNor.aob* deleter, global::MbRuledSolidValues* ptr)
    {
        if ((global::System.IntPtr)ptr != (global::System.IntPtr)((global::MbRuledSolidValues*)null))
            {
                global::Module1.lxs(ptr);
                global::Module1.delete(ptr, 248ul);
            }
    }
    
    /// <summary>
    /// A null ptr is skipped. Otherwise lxt runs, then 80 bytes are freed.
    /// </summary>
    internal unsafe static void DeleteSweptData(global::BelneNor.aoc* deleter, global::MbSweptData* ptr)
    {
        if ((global::System.IntPtr)ptr != (global::System.IntPtr)((global::MbSweptData*)null))
            {
                global::Module1.lxt(ptr);
                global::Module1.delete(ptr, 80ul);
            }
    }
    
    /// <summary>
    /// Like DeleteRuledShellGapCalc, ptr goes straight to delete, here with 32 bytes.
    /// </summary>
    internal unsafe static void DeleteDisplacementCalculator(global::BelneNor.aof* deleter, global::MbDisplacementCalculator* ptr)
    {
        global::Module1.delete(ptr, 32ul);
    }
    
    /// <summary>
    /// Uses the same lxs call and 248-byte size as DeleteRuledSolidValues, so the two release paths
    /// must be changed together. Bit 0 of flags controls the free.
    /// </summary>
    internal unsafe static void* ReleaseRuledSolidValues(global::MbRuledSolidValues* self, uint flags)
    {
        global::Module1.lxs(self);
        if ((flags & 1u) != 0u)
            {
                global::Module1.delete(self, 248ul);
            }
        return self;
    }
    
    /// <summary>
    /// Paired with DeleteSweptData through the shared lxt call and 80-byte size. The returned self
    /// is invalid once bit 0 was set.
    /// </summary>
    internal unsafe static void* ReleaseSweptData(global::MbSweptData* self, uint flags)
    {
        global::Module1.lxt(self);
        if ((flags & 1u) != 0u)
            {
                global::Module1.delete(self, 80ul);
            }
        return self;
    }
    
    /// <summary>
    /// Same guard pattern as the other getters. The returned pointer is owned by the wrapper.
    /// </summary>
    internal unsafe static global::MbKCalculator* GetKCalculatorPointer(global::BelneNor.MbKCalculator wrappedObj)
    {
        if (System.Object.ReferenceEquals(wrappedObj, null))
            throw new System.ArgumentNullException();
        if (wrappedObj.IsEmptyWrapper)
            throw new System.ArgumentException("Argument contains null pointer to native object.");
        return wrappedObj.NPtr;
    }
    
    /// <summary>
    /// Same guard pattern as the other getters.
    /// </summary>
    internal unsafe static global::MbJalousieValues* GetJalousieValuesPointer(global::BelneNor.MbJalousieValues wrappedObj)
    {
        if (System.Object.ReferenceEquals(wrappedObj, null))
            throw new System.ArgumentNullException();
        if (wrappedObj.IsEmptyWrapper)
            throw new System.ArgumentException("Argument contains null pointer to native object.");
        return wrappedObj.NPtr;
    }
    
    /// <summary>
    /// Same guard pattern, returning the pointer released elsewhere by ReleaseClosedCornerValues.
    /// </summary>
    internal unsafe static global::MbClosedCornerValues* GetClosedCornerValuesPointer(global::BelneNor.MbClosedCornerValues wrappedObj)
    {
        if (System.Object.ReferenceEquals(wrappedObj, null))
            throw new System.ArgumentNullException();
        if (wrappedObj.IsEmptyWrapper)
            throw new System.ArgumentException("Argument contains null pointer to native object.");
        return wrappedObj.NPtr;
    }
    
    /// <summary>
    /// A non-null pointer goes through ActualTypeObjFactory.wjy, and the result is cast to MbSolid.
    /// A null pointer yields null without calling the factory.
    /// </summary>
    internal unsafe static global::BelneNor.MbSolid WrapSolid(global::MbSolid* nativeObj)
    {
        global::BelneNor.MbSolid result;
        if ((global::System.IntPtr)nativeObj != (global::System.IntPtr)((global::MbSolid*)null))
            {
                result = (global::BelneNor.MbSolid)global::BelneNor.ActualTypeObjFactory.wjy(nativeObj);
            }
            else
            {
                result = (global::BelneNor.MbSolid)null;
            }
        return result;
    }
    
    /// <summary>
    /// Same guard pattern, for the type released by ReleaseSheetMetalValues.
    /// </summary>
    internal unsafe static global::MbSheetMetalValues* GetSheetMetalValuesPointer(global::BelneNor.MbSheetMetalValues wrappedObj)
    {
        if (System.Object.ReferenceEquals(wrappedObj, null))
            throw new System.ArgumentNullException();
        if (wrappedObj.IsEmptyWrapper)
            throw new System.ArgumentException("Argument contains null pointer to native object.");
        return wrappedObj.NPtr;
    }
    
    internal unsafe static global::MbStampPartsParams* GetStampPartsParamsPointer(global::BelneNor.MbStampPartsParams wrappedObj)
    {
        if (System.Object.ReferenceEquals(wrappedObj, null))
            throw new System.ArgumentNullException();
        if (wrappedObj.IsEmptyWrapper)
            throw new System.ArgumentException("Argument contains null pointer to native object.");
        // NPtr is cast explicitly. The cast changes only the pointer's type, not its address.
        return (global::MbStampPartsParams*)wrappedObj.NPtr;
    }
    
    /// <summary>
    /// Same guard pattern for a native type from the _C3D namespace.
    /// </summary>
    internal unsafe static _C3D.MbStampPartsResult* GetStampPartsResultPointer(global::BelneNor.MbStampPartsResult wrappedObj)
    {
        if (System.Object.ReferenceEquals(wrappedObj, null))
            throw new System.ArgumentNullException();
        if (wrappedObj.IsEmptyWrapper)
            throw new System.ArgumentException("Argument contains null pointer to native object.");
        return wrappedObj.NPtr;
    }
    
    /// <summary>
    /// Same guard pattern.
    /// </summary>
    internal unsafe static _C3D.MbStampParams* GetStampParamsPointer(global::BelneNor.MbStampParams wrappedObj)
    {
        if (System.Object.ReferenceEquals(wrappedObj, null))
            throw new System.ArgumentNullException();
        if (wrappedObj.IsEmptyWrapper)
            throw new System.ArgumentException("Argument contains null pointer to native object.");
        return wrappedObj.NPtr;
    }
    
    /// <summary>
    /// Same guard pattern.
    /// </summary>
    internal unsafe static _C3D.MbSphericalStampPartsResult* GetSphericalStampPartsResultPointer(global::BelneNor.MbSphericalStampPartsResult wrappedObj)
    {
        if (System.Object.ReferenceEquals(wrappedObj, null))
            throw new System.ArgumentNullException();
        if (wrappedObj.IsEmptyWrapper)
            throw new System.ArgumentException("Argument contains null pointer to native object.");
        return wrappedObj.NPtr;
    }
    
    /// <summary>
    /// Same guard pattern.
    /// </summary>
    internal unsafe static _C3D.MbSphericalStampParams* GetSphericalStampParamsPointer(global::BelneNor.MbSphericalStampParams wrappedObj)
    {
        if (System.Object.ReferenceEquals(wrappedObj, null))
            throw new System.ArgumentNullException();
        if (wrappedObj.IsEmptyWrapper)
            throw new System.ArgumentException("Argument contains null pointer to native object.");
        return wrappedObj.NPtr;
    }
    
    /// <summary>
    /// Same guard pattern.
    /// </summary>
    internal unsafe static global::MbBends3DLinesResult* GetBends3DLinesResultPointer(global::BelneNor.MbBends3DLinesResult wrappedObj)
    {
        if (System.Object.ReferenceEquals(wrappedObj, null))
            throw new System.ArgumentNullException();
        if (wrappedObj.IsEmptyWrapper)
            throw new System.ArgumentException("Argument contains null pointer to native object.");
        return wrappedObj.NPtr;
    }
    
    /// <summary>
    /// Release pattern with mbr and 24 bytes.
    /// </summary>
    internal unsafe static void* ReleaseTempCircle(global::MbTempCircle* self, uint flags)
    {
        global::Module1.mbr(self);
        if ((flags & 1u) != 0u)
            {
                global::Module1.delete(self, 24ul);
            }
        return self;
    }
    
    /// <summary>
    /// Same guard pattern, for the type released by ReleaseTempCircle.
    /// </summary>
    internal unsafe static global::MbTempCircle* GetTempCirclePointer(global::BelneNor.MbTempCircle wrappedObj)
    {
        if (System.Object.ReferenceEquals(wrappedObj, null))
            throw new System.ArgumentNullException();
        if (wrappedObj.IsEmptyWrapper)
            throw new System.ArgumentException("Argument contains null pointer to native object.");
        return wrappedObj.NPtr;
    }
    
    /// <summary>
    /// Same guard pattern.
    /// </summary>
    internal unsafe static global::MbVector* GetVectorPointer(global::BelneNor.MbVector wrappedObj)
    {
        if (System.Object.ReferenceEquals(wrappedObj, null))
            throw new System.ArgumentNullException();
        if (wrappedObj.IsEmptyWrapper)
            throw new System.ArgumentException("Argument contains null pointer to native object.");
        return wrappedObj.NPtr;
    }
    
    /// <summary>
    /// The native type is Arc, while the managed result is MbArc, produced by
    /// ActualTypeObjFactory.wjz. A null pointer gives null.
    /// </summary>
    internal unsafe static global::BelneNor.MbArc WrapArc(global::Arc* nativeObj)
    {
        global::BelneNor.MbArc result;
        if ((global::System.IntPtr)nativeObj != (global::System.IntPtr)((global::Arc*)null))
            {
                result = (global::BelneNor.MbArc)global::BelneNor.ActualTypeObjFactory.wjz(nativeObj);
            }
            else
            {
                result = (global::BelneNor.MbArc)null;
            }
        return result;
    }
    
    /// <summary>
    /// Release pattern with mcd and 56 bytes.
    /// </summary>
    internal unsafe static void* ReleaseCrossPoint(global::MbCrossPoint* self, uint flags)
    {
        global::Module1.mcd(self);
        if ((flags & 1u) != 0u)
            {
                global::Module1.delete(self, 56ul);
            }
        return self;
    }
    
    /// <summary>
    /// Same guard pattern.
    /// </summary>
    internal unsafe static global::MbAttributeContainer* GetAttributeContainerPointer(global::BelneNor.MbAttributeContainer wrappedObj)
    {
        if (System.Object.ReferenceEquals(wrappedObj, null))
            throw new System.ArgumentNullException();
        if (wrappedObj.IsEmptyWrapper)
            throw new System.ArgumentException("Argument contains null pointer to native object.");
        return wrappedObj.NPtr;
    }
    
    /// <summary>
    /// Same guard pattern.
    /// </summary>
    internal unsafe static global::MbMatrix3D* GetMatrix3DPointer(global::BelneNor.MbMatrix3D wrappedObj)
    {
        if (System.Object.ReferenceEquals(wrappedObj, null))
            throw new System.ArgumentNullException();
        if (wrappedObj.IsEmptyWrapper)
            throw new System.ArgumentException("Argument contains null pointer to native object.");
        return wrappedObj.NPtr;
    }
    
    /// <summary>
    /// Same guard pattern, the reverse direction of CopyVector3D. No copy is made here.
    /// </summary>
    internal unsafe static global::MbVector3D* GetVector3DPointer(global::BelneNor.MbVector3D wrappedObj)
    {
        if (System.Object.ReferenceEquals(wrappedObj, null))
            throw new System.ArgumentNullException();
        if (wrappedObj.IsEmptyWrapper)
            throw new System.ArgumentException("Argument contains null pointer to native object.");
        return wrappedObj.NPtr;
    }
    
    /// <summary>
    /// Same guard pattern.
    /// </summary>
    internal unsafe static global::MbAxis3D* GetAxis3DPointer(global::BelneNor.MbAxis3D wrappedObj)
    {
        if (System.Object.ReferenceEquals(wrappedObj, null))
            throw new System.ArgumentNullException();
        if (wrappedObj.IsEmptyWrapper)
            throw new System.ArgumentException("Argument contains null pointer to native object.");
        return wrappedObj.NPtr;
    }
    
    /// <summary>
    /// Wraps without copying, like WrapCartPoint3D. autorelease is passed through unchanged, and a
    /// null pointer yields null.
    /// </summary>
    internal unsafe static global::BelneNor.MbPlacement3D WrapPlacement3D(global::MbPlacement3D* nativeObj, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool autorelease)
    {
        global::BelneNor.MbPlacement3D result;
        if ((global::System.IntPtr)nativeObj != (global::System.IntPtr)((global::MbPlacement3D*)null))
            {
                result = new global::BelneNor.MbPlacement3D(new global::System.IntPtr(nativeObj), autorelease);
            }
            else
            {
                result = (global::BelneNor.MbPlacement3D)null;
            }
        return result;
    }
    
    /// <summary>
    /// Release pattern with mfm and 96 bytes.
    /// </summary>
    internal unsafe static void* ReleaseShellsIntersectionData(global::MbShellsIntersectionData* self, uint flags)
    {
        global::Module1.mfm(self);
        if ((flags & 1u) != 0u)
            {
                global::Module1.delete(self, 96ul);
            }
        return self;
    }
    
    /// <summary>
    /// The factory method wkd builds the managed MbCurveEdge, and the result is cast before it is
    /// returned.
    /// </summary>
    internal unsafe static global::BelneNor.MbCurveEdge WrapCurveEdge(global::MbCurveEdge* nativeObj)
    {
        global::BelneNor.MbCurveEdge result;
        if ((global::System.IntPtr)nativeObj != (global::System.IntPtr)((global::MbCurveEdge*)null))
            {
                result = (global::BelneNor.MbCurveEdge)global::BelneNor.ActualTypeObjFactory.wkd(nativeObj);
            }
            else
            {
                result = (global::BelneNor.MbCurveEdge)null;
            }
        return result;
    }
    
    /// <summary>
    /// Release pattern with mfb and an 8-byte block.
    /// </summary>
    internal unsafe static void* ReleaseSmallNativeRecord(global::NativeBlock8Bytes05* self, uint flags)
    {
        global::Module1.mfb(self);
        if ((flags & 1u) != 0u)
            {
                global::Module1.delete(self, 8ul);
            }
        return self;
    }
    
    /// <summary>
    /// The pointer is reinterpreted as Record16Byte02* and handed to mfp.
    /// </summary>
    internal unsafe static void DestroyAqnContainer(global::Native.aqn* container)
    {
        global::Module1.mfp((global::Native.Record16Byte02*)container);
    }
    
    internal unsafe static void DisposeMpVertex(global::BelneNor.aqv* deleter, global::MpVertex* ptr)
    {
    }
    
    internal unsafe static void DisposeMpEdge(global::BelneNor.aqw* deleter, global::MpEdge* ptr)
    {
    }
    
    internal unsafe static void DisposeMpLoop(global::BelneNor.aqx* deleter, global::MpLoop* ptr)
    {
    }
    
    internal unsafe static void DisposeMpGraph(global::BelneNor.aqy* deleter, global::MpGraph* ptr)
    {
    }
    
    /// <summary>
    /// The pointer is reinterpreted as Native.arg* and handed to mgu.
    /// </summary>
    internal unsafe static void DestroyAriContainer(global::Native.Record16Byte45* container)
    {
        global::Module1.mgu((global::Native.arg*)container);
    }
    
    /// <summary>
    /// Same behaviour as the df-tagged overload: _Where is returned unchanged. Only the tag type
    /// selects this overload.
    /// </summary>
    internal unsafe static void* PlacementNew(ulong size, void* _Where, global::it.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }
    
    /// <summary>
    /// Empty placement delete for the gx tag, so no memory is released.
    /// </summary>
    internal unsafe static void delete(void* A_0, void* A_1, global::gx.__clr_placement_new_t A_2)
    {
    }
    
    /// <summary>
    /// Placement new for the gx tag. It returns _Where, and size is ignored.
    /// </summary>
    internal unsafe static void* PlacementNew(ulong size, void* _Where, global::gx.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }
    
    /// <summary>
    /// A null ptr is skipped. Otherwise mkz runs and then 48 bytes are freed, using the same pair
    /// as ReleaseTraverse.
    /// </summary>
    internal unsafe static void DeleteTraverse(global::BelneNor.asl* deleter, global::MbTraverse* ptr)
    {
        if ((global::System.IntPtr)ptr != (global::System.IntPtr)((global::MbTraverse*)null))
            {
                global::Module1.mkz(ptr);
                global::Module1.delete(ptr, 48ul);
            }
    }
    
    /// <summary>
    /// A null ptr is skipped. Otherwise mkp runs and then 96 bytes are freed, using the same pair
    /// as ReleaseTwoTraverses.
    /// </summary>
    internal unsafe static void DeleteTwoTraverses(global::BelneNor.asm* deleter, global::MbTwoTraverses* ptr)
    {
        if ((global::System.IntPtr)ptr != (global::System.IntPtr)((global::MbTwoTraverses*)null))
            {
                global::Module1.mkp(ptr);
                global::Module1.delete(ptr, 96ul);
            }
    }
    
    /// <summary>
    /// Release pattern with mkz and 48 bytes, matching DeleteTraverse.
    /// </summary>
    internal unsafe static void* ReleaseTraverse(global::MbTraverse* self, uint flags)
    {
        global::Module1.mkz(self);
        if ((flags & 1u) != 0u)
            {
                global::Module1.delete(self, 48ul);
            }
        return self;
    }
    
    /// <summary>
    /// Release pattern with mkp and 96 bytes, matching DeleteTwoTraverses.
    /// </summary>
    internal unsafe static void* ReleaseTwoTraverses(global::MbTwoTraverses* self, uint flags)
    {
        global::Module1.mkp(self);
        if ((flags & 1u) != 0u)
            {
                global::Module1.delete(self, 96ul);
            }
        return self;
    }
    
    /// <summary>
    /// Same guard pattern.
    /// </summary>
    internal unsafe static global::MbPrecision* GetPrecisionPointer(global::BelneNor.MbPrecision wrappedObj)
    {
        if (System.Object.ReferenceEquals(wrappedObj, null))
            throw new System.ArgumentNullException();
        if (wrappedObj.IsEmptyWrapper)
            throw new System.ArgumentException("Argument contains null pointer to native object.");
        return wrappedObj.NPtr;
    }
    
    /// <summary>
    /// Same guard pattern.
    /// </summary>
    internal unsafe static global::MbOperationResults* GetOperationResultsPointer(global::BelneNor.MbOperationResults wrappedObj)
    {
        if (System.Object.ReferenceEquals(wrappedObj, null))
            throw new System.ArgumentNullException();
        if (wrappedObj.IsEmptyWrapper)
            throw new System.ArgumentException("Argument contains null pointer to native object.");
        return wrappedObj.NPtr;
    }
    
    /// <summary>
    /// Uses ActualTypeObjFactory.wkg and a cast to MbBaseHotPointAttribute. A null pointer gives
    /// null.
    /// </summary>
    internal unsafe static global::BelneNor.MbBaseHotPointAttribute WrapBaseHotPointAttribute(global::MbBaseHotPointAttribute* nativeObj)
    {
        global::BelneNor.MbBaseHotPointAttribute result;
        if ((global::System.IntPtr)nativeObj != (global::System.IntPtr)((global::MbBaseHotPointAttribute*)null))
            {
                result = (global::BelneNor.MbBaseHotPointAttribute)global::BelneNor.ActualTypeObjFactory.wkg(nativeObj);
            }
            else
            {
                result = (global::BelneNor.MbBaseHotPointAttribute)null;
            }
        return result;
    }
    
    /// <summary>
    /// Frees 2 bytes directly, with no null test and no prior call.
    /// </summary>
    internal unsafe static void DeleteMergingFlags(global::BelneNor.asq* deleter, global::MbMergingFlags* ptr)
    {
        global::Module1.delete(ptr, 2ul);
    }
    
    /// <summary>
    /// Frees 7 bytes directly, in the same way as DeleteMergingFlags.
    /// </summary>
    internal unsafe static void DeleteBooleanFlags(global::BelneNor.asr* deleter, global::MbBooleanFlags* ptr)
    {
        global::Module1.delete(ptr, 7ul);
    }
    
    /// <summary>
    /// A null ptr is skipped. Otherwise mml runs before the 264-byte block is freed.
    /// </summary>
    internal unsafe static void DeleteDuplicationSolidParams(global::BelneNor.asy* deleter, global::MbDuplicationSolidParams* ptr)
    {
        if ((global::System.IntPtr)ptr != (global::System.IntPtr)((global::MbDuplicationSolidParams*)null))
            {
                global::Module1.mml(ptr);
                global::Module1.delete(ptr, 264ul);
            }
    }
    
    /// <summary>
    /// Shares mml and the 264-byte size with DeleteDuplicationSolidParams. Bit 0 of flags decides
    /// the free.
    /// </summary>
    internal unsafe static void* ReleaseDuplicationSolidParams(global::MbDuplicationSolidParams* self, uint flags)
    {
        global::Module1.mml(self);
        if ((flags & 1u) != 0u)
            {
                global::Module1.delete(self, 264ul);
            }
        return self;
    }
    
    /// <summary>
    /// Release pattern with mmv and a 16-byte block. self is returned whether or not it was freed.
    /// </summary>
    internal unsafe static void* ReleaseOwnerObject(global::NativeBlock16A.Owner* self, uint flags)
    {
        global::Module1.mmv(self);
        if ((flags & 1u) != 0u)
            {
                global::Module1.delete(self, 16ul);
            }
        return self;
    }
}
