/*
 * Converts between managed BelneNor wrapper objects and the native pointers they hold, and manages
 * the lifetime of those native objects. ToNative methods check a wrapper and return its NPtr.
 * FromNative methods go the other way, either through BelneNor.ActualTypeObjFactory or by wrapping
 * the pointer with a caller-chosen autorelease flag. Clone methods allocate native storage,
 * copy-construct into it and wrap the copy with autorelease true. Free methods run a destructor
 * and then release memory according to flag bits, and Copy…To methods walk a native sequence by
 * index into a managed collection.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
    /// <summary>
    /// Unwraps a DiskreteLengthData wrapper for a native call. A null reference raises
    /// ArgumentNullException and a wrapper whose IsEmptyWrapper is true raises ArgumentException,
    /// so the NPtr is returned only for a non-null, non-empty wrapper; each ToNative method below
    /// repeats these two checks for its own type.
    /// </summary>
    internal unsafe static DiskreteLengthData* ToNativeDiskreteLength(BelneNor.DiskreteLengthData wrappedObj)
    {
        // ReferenceEquals is used instead of == so that any equality operator overloaded on the
        // wrapper type cannot change the outcome of the null test.
        if (ReferenceEquals(wrappedObj, null))
            throw new ArgumentNullException();
        else
        {
            // This test runs only after the null test, because reading IsEmptyWrapper through a
            // null reference would throw NullReferenceException instead of the
            // ArgumentNullException that callers get here.
            if (wrappedObj.IsEmptyWrapper)
                throw new ArgumentException("Argument contains null pointer to native object.");
            else
                return wrappedObj.NPtr;
        }
    }

    /// <summary>
    /// A null native pointer yields null. Otherwise the factory builds the wrapper and the result
    /// is cast to MbCreator; the cast throws InvalidCastException if the factory returns an object
    /// of another type.
    /// </summary>
    internal unsafe static BelneNor.MbCreator FromNativeCreator(MbCreator* nativeObj)
    {
        if (nativeObj != null)
            return (BelneNor.MbCreator)BelneNor.ActualTypeObjFactory.CreateCreator(nativeObj);
        else
            return null;
    }

    /// <summary>
    /// Same null-to-null rule as FromNativeCreator, with the CreatePointFrame result cast to
    /// MbPointFrame.
    /// </summary>
    internal unsafe static BelneNor.MbPointFrame FromNativePointFrame(MbPointFrame* nativeObj)
    {
        if (nativeObj != null)
            return (BelneNor.MbPointFrame)BelneNor.ActualTypeObjFactory.CreatePointFrame(nativeObj);
        else
            return null;
    }

    /// <summary>
    /// Destroys the PointHandle and then frees its 16 bytes; a null ptr does nothing at all. The
    /// destroy call has to come first, because the object's storage no longer exists once delete
    /// has run.
    /// </summary>
    internal unsafe static void ReleaseNativeBuffer(BelneNor.PointHandleOwner* owner, PointHandle* ptr)
    {
        if (ptr != null)
        {
            DestroyPointHandle(ptr);
            delete(ptr, 16UL);
        }
        return;
    }

    /// <summary>
    /// Always runs the destructor, then frees the 16 bytes only when bit 0 of flags is set. For
    /// example, flags 1 destroys and deletes, while flags 0 or 2 destroys in place and leaves the
    /// memory allocated. The incoming pointer is returned in every case, so after a freeing call it
    /// no longer refers to live memory.
    /// </summary>
    internal unsafe static void* FreeNativeBuffer(PointHandle* handle, uint flags)
    {
        DestroyPointHandle(handle);
        // Only bit 0 is tested here; any other bits in flags have no effect in this method.
        if ((flags & 1U) != 0U)
        {
            delete(handle, 16UL);
        }

        return handle;
    }

    /// <summary>
    /// Returns the NPtr of a point-on-curve wrapper after the same null and empty-wrapper checks as
    /// ToNativeDiskreteLength.
    /// </summary>
    internal unsafe static PointHandle* ToNativePointOnCurve(BelneNor.MbPointOnCurve_MbCurve wrappedObj)
    {
        if (ReferenceEquals(wrappedObj, null))
            throw new ArgumentNullException();
        else
        {
            if (wrappedObj.IsEmptyWrapper)
                throw new ArgumentException("Argument contains null pointer to native object.");
            else
                return wrappedObj.NPtr;
        }
    }

    /// <summary>
    /// Placement-form delete with an empty body. It releases nothing, since storage used by
    /// placement new is owned by whoever supplied the where pointer.
    /// </summary>
    internal unsafe static void delete(void* memory, void* where, CrtInterop.__clr_placement_new_t tag) { }

    /// <summary>
    /// Placement new ignores size and returns where unchanged, so the object is constructed in
    /// storage the caller already owns.
    /// </summary>
    internal unsafe static void* PlacementNew(ulong size, void* where, CrtInterop.__clr_placement_new_t tag) { return where; }

    /// <summary>
    /// Returns the wrapped MbRect2D pointer. Null throws ArgumentNullException and an empty wrapper
    /// throws ArgumentException.
    /// </summary>
    internal unsafe static MbRect2D* ToNativeRect2D(BelneNor.MbRect2D wrappedObj)
    {
        if (ReferenceEquals(wrappedObj, null))
            throw new ArgumentNullException();
        else
        {
            if (wrappedObj.IsEmptyWrapper)
                throw new ArgumentException("Argument contains null pointer to native object.");
            else
                return wrappedObj.NPtr;
        }
    }

    /// <summary>
    /// Null gives null; otherwise CreateCurveBoundedSurface builds the wrapper, and the result is
    /// cast to MbCurveBoundedSurface.
    /// </summary>
    internal unsafe static BelneNor.MbCurveBoundedSurface FromNativeCurveBoundedSurface(MbCurveBoundedSurface* nativeObj)
    {
        if (nativeObj != null)
            return (BelneNor.MbCurveBoundedSurface)BelneNor.ActualTypeObjFactory.CreateCurveBoundedSurface(nativeObj);
        else
            return null;
    }

    /// <summary>
    /// Reinterprets the pointer as Block40Record110 and forwards it to ReleaseSpineHandleCore. The
    /// cast changes only the pointer type, not the address.
    /// </summary>
    internal unsafe static void ReleaseNativeSpineHandle(NativeBlock40Bytes03* handle)
    {
        ReleaseSpineHandleCore((Block40Record110*)handle);
        return;
    }

    /// <summary>
    /// Null-to-null factory conversion for surface intersection curves, cast to
    /// MbSurfaceIntersectionCurve.
    /// </summary>
    internal unsafe static BelneNor.MbSurfaceIntersectionCurve FromNativeSurfaceIntersectionCurve(MbSurfaceIntersectionCurve* nativeObj)
    {
        if (nativeObj != null)
            return (BelneNor.MbSurfaceIntersectionCurve)BelneNor.ActualTypeObjFactory.CreateSurfaceIntersectionCurve(nativeObj);
        else
            return null;
    }

    /// <summary>
    /// Null-to-null factory conversion for loops via CreateLoop.
    /// </summary>
    internal unsafe static BelneNor.MbLoop FromNativeLoop(MbLoop* nativeObj)
    {
        if (nativeObj != null)
            return (BelneNor.MbLoop)BelneNor.ActualTypeObjFactory.CreateLoop(nativeObj);
        else
            return null;
    }

    /// <summary>
    /// Appends one MbFunction wrapper per native element to dest_items, in index order, and keeps
    /// anything already in dest_items because only Add is called. The count is re-read after each
    /// element. For example, a count of 3 reads indices 0, 1 and 2 and stops when index reaches 3.
    /// </summary>
    internal unsafe static void CopyFunctionsTo(Block40Record25* src_items_n, System.Collections.Generic.ICollection<BelneNor.MbFunction> dest_items)
    {
        ulong index = 0UL;

        // The count is checked before the do-while so that an empty source adds nothing; a bare
        // do-while would otherwise read index 0 of an empty sequence.
        if (0UL < GetFunctionCount(src_items_n))
        {
            do
            {
                // GetFunctionAt returns the address of the element slot, so the slot is
                // dereferenced to get the MbFunction pointer that CreateFunction receives.
                MbFunction** item = GetFunctionAt(src_items_n, index);
                dest_items.Add(
                               (BelneNor.MbFunction)(BelneNor.ActualTypeObjFactory.CreateFunction(*item)));
                index = index + 1;
            } while (index < GetFunctionCount(src_items_n));
        }
    }

    /// <summary>
    /// Null-to-null factory conversion for edges, cast to MbEdge.
    /// </summary>
    internal unsafe static BelneNor.MbEdge FromNativeEdge(MbEdge* nativeObj)
    {
        if (nativeObj != null)
            return (BelneNor.MbEdge)BelneNor.ActualTypeObjFactory.CreateEdge(nativeObj);
        else
            return null;
    }

    /// <summary>
    /// Takes an MbEdge pointer and makes the same CreateEdge call as FromNativeEdge, but casts the
    /// result to MbCurveEdge. That cast throws InvalidCastException when the factory's object is
    /// not an MbCurveEdge.
    /// </summary>
    internal unsafe static BelneNor.MbCurveEdge FromNativeCurveEdge(MbEdge* nativeObj)
    {
        if (nativeObj != null)
            return (BelneNor.MbCurveEdge)BelneNor.ActualTypeObjFactory.CreateEdge(nativeObj);
        else
            return null;
    }

    /// <summary>
    /// Null-to-null factory conversion for vertices via CreateVertex.
    /// </summary>
    internal unsafe static BelneNor.MbVertex FromNativeVertex(MbVertex* nativeObj)
    {
        if (nativeObj != null)
            return (BelneNor.MbVertex)BelneNor.ActualTypeObjFactory.CreateVertex(nativeObj);
        else
            return null;
    }

    /// <summary>
    /// Returns the MbEdgeFacesIndexes pointer held by a non-null, non-empty wrapper.
    /// </summary>
    internal unsafe static MbEdgeFacesIndexes* ToNativeEdgeFacesIndexes(BelneNor.MbEdgeFacesIndexes wrappedObj)
    {
        if (ReferenceEquals(wrappedObj, null))
            throw new ArgumentNullException();
        else
        {
            if (wrappedObj.IsEmptyWrapper)
                throw new ArgumentException("Argument contains null pointer to native object.");
            else
                return wrappedObj.NPtr;
        }
    }

    /// <summary>
    /// Returns the MbEdgeFunction pointer held by a non-null, non-empty wrapper.
    /// </summary>
    internal unsafe static MbEdgeFunction* ToNativeEdgeFunction(BelneNor.MbEdgeFunction wrappedObj)
    {
        if (ReferenceEquals(wrappedObj, null))
            throw new ArgumentNullException();
        else
        {
            if (wrappedObj.IsEmptyWrapper)
                throw new ArgumentException("Argument contains null pointer to native object.");
            else
                return wrappedObj.NPtr;
        }
    }

    /// <summary>
    /// Returns the MbEdgeSequence pointer held by a non-null, non-empty wrapper.
    /// </summary>
    internal unsafe static MbEdgeSequence* ToNativeEdgeSequence(BelneNor.MbEdgeSequence wrappedObj)
    {
        if (ReferenceEquals(wrappedObj, null))
            throw new ArgumentNullException();
        else
        {
            if (wrappedObj.IsEmptyWrapper)
                throw new ArgumentException("Argument contains null pointer to native object.");
            else
                return wrappedObj.NPtr;
        }
    }

    /// <summary>
    /// Null-to-null factory conversion for spines via CreateSpine.
    /// </summary>
    internal unsafe static BelneNor.MbSpine FromNativeSpine(MbSpine* nativeObj)
    {
        if (nativeObj != null)
            return (BelneNor.MbSpine)BelneNor.ActualTypeObjFactory.CreateSpine(nativeObj);
        else
            return null;
    }

    /// <summary>
    /// Null-to-null factory conversion for offset surfaces.
    /// </summary>
    internal unsafe static BelneNor.MbOffsetSurface FromNativeOffsetSurface(MbOffsetSurface* nativeObj)
    {
        if (nativeObj != null)
            return (BelneNor.MbOffsetSurface)BelneNor.ActualTypeObjFactory.CreateOffsetSurface(nativeObj);
        else
            return null;
    }

    /// <summary>
    /// Null-to-null factory conversion for oriented edges.
    /// </summary>
    internal unsafe static BelneNor.MbOrientedEdge FromNativeOrientedEdge(MbOrientedEdge* nativeObj)
    {
        if (nativeObj != null)
            return (BelneNor.MbOrientedEdge)BelneNor.ActualTypeObjFactory.CreateOrientedEdge(nativeObj);
        else
            return null;
    }

    /// <summary>
    /// Copies a native cube into a new 48-byte allocation and wraps the copy with autorelease true.
    /// If CopyConstructCube throws, the finally block hands the half-built allocation to the unwind
    /// deleter before the exception propagates. If AllocateCube returns null, no copy is attempted
    /// and the wrapper is built over a zero pointer.
    /// </summary>
    internal unsafe static BelneNor.MbCube CloneCube(MbCube* nativeObj)
    {
        MbCube* cube = (MbCube*)(AllocateCube(48UL));
        // This starts false and is set to true right after the copy constructor returns. It
        // therefore stays false only when construction throws, and that is the sole case in which
        // the finally block frees the allocation.
        bool release = false;
        MbCube* copy;

        try
        {
            if (cube != null)
            {
                // The copy constructor returns the address it constructed into, and that address
                // becomes the wrapped pointer.
                copy = CopyConstructCube(cube, nativeObj);
                release = true;
            }
            else
            {
                copy = null;
                release = true;
            }
        }
        finally
        {
            // release is false here only when an exception left the try block before either branch
            // set it. On a normal path the allocation is kept for the wrapper.
            if (!release)
            {
                ___CxxCallUnwindDelDtor(
                                        &DeleteCube, cube);
            }
        }

        // When allocation failed, copy is null here, and new IntPtr(null) is IntPtr.Zero.
        IntPtr wrappedPtr = new IntPtr(copy);
        return new BelneNor.MbCube(wrappedPtr, true);
    }

    /// <summary>
    /// Uses the same allocate, copy-construct and free-on-throw sequence as CloneCube, with a
    /// 32-byte allocation and DeleteRect as the unwind deleter.
    /// </summary>
    internal unsafe static BelneNor.MbRect CloneRect(MbRect* nativeObj)
    {
        MbRect* rect = (MbRect*)(AllocateRect(32UL));
        bool release = false;
        MbRect* copy;

        try
        {
            if (rect != null)
            {
                copy = CopyConstructRect(rect, nativeObj);
                release = true;
            }
            else
            {
                copy = null;
                release = true;
            }
        }
        finally
        {
            if (!release)
            {
                ___CxxCallUnwindDelDtor(
                                        &DeleteRect, rect);
            }
        }

        IntPtr wrappedPtr = new IntPtr(copy);
        return new BelneNor.MbRect(wrappedPtr, true);
    }

    /// <summary>
    /// Reinterprets the container as Record16Byte03 and forwards it to ReleaseStdContainerCore.
    /// </summary>
    internal unsafe static void ReleaseStdContainer(Native.StdContainerRecord* container)
    {
        ReleaseStdContainerCore((Native.Record16Byte03*)container);
        return;
    }

    /// <summary>
    /// Reinterprets container as Block8_02 for the shared core and returns the original pointer so
    /// calls can be chained. ResetStdTypeB does the same for a different record type, so both
    /// record types go through one core routine.
    /// </summary>
    internal unsafe static Native.Record8Byte48* ResetStdTypeA(Native.Record8Byte48* container)
    {
        ResetStdTypeCore((Native.Block8_02*)container);
        return container;
    }

    internal unsafe static Native.Record8Byte42* ResetStdTypeB(Native.Record8Byte42* container)
    {
        ResetStdTypeCore((Native.Block8_02*)container);
        return container;
    }

    /// <summary>
    /// Two-argument overload that passes first and second unchanged to the core routine and returns
    /// container.
    /// </summary>
    internal unsafe static Native.Record8Byte48* ResetStdTypeA(Native.Record8Byte48* container, Native.Record48Byte02* first, Native.Block16_16* second)
    {
        ResetStdTypeCore((Native.Block8_02*)container, first, second);
        return container;
    }

    internal unsafe static Native.Record8Byte42* ResetStdTypeB(Native.Record8Byte42* container, Native.Record48Byte02* first, Native.Block16_16* second)
    {
        ResetStdTypeCore((Native.Block8_02*)container, first, second);
        return container;
    }

    internal unsafe static void ReleaseStdNode(Native.Record16Byte46* node)
    {
        ReleaseStdNodeCore((Native.StdNodeBlock*)node);
        return;
    }

    /// <summary>
    /// Destroys values, then frees its memory only if bit 0 of flags is set. Bit 2 (value 4)
    /// chooses how: when clear, DeleteItemThinValuesStorage is called; when set, the sized delete
    /// with 56 bytes is used. For example, flags 1 uses DeleteItemThinValuesStorage, flags 5 uses
    /// delete(values, 56), and flags 4 frees nothing because bit 0 is clear. The pointer is
    /// returned either way.
    /// </summary>
    internal unsafe static void* FreeItemThinValues(MbItemThinValues* values, uint flags)
    {
        DestroyItemThinValues(values);
        if ((flags & 1U) != 0U)
        {
            if ((flags & 4U) == 0U)
            {
                DeleteItemThinValuesStorage(values);
            }
            else
            {
                delete(values, 56UL);
            }
        }

        return values;
    }

    /// <summary>
    /// Destroys the shell history and frees its 80 bytes only when bit 0 of flags is set, then
    /// returns the same pointer.
    /// </summary>
    internal unsafe static void* FreeShellHistory(MbShellHistory* history, uint flags)
    {
        DestroyShellHistory(history);
        if ((flags & 1U) != 0U)
        {
            delete(history, 80UL);
        }

        return history;
    }

    /// <summary>
    /// Reinterprets the sequence as Block8_111, forwards it to the core routine and returns it for
    /// chaining.
    /// </summary>
    internal unsafe static Native.ShellsSequenceRecord* ResetStdShellsSequence(Native.ShellsSequenceRecord* sequence)
    {
        ResetStdShellsSequenceCore((Native.Block8_111*)sequence);
        return sequence;
    }

    /// <summary>
    /// Overload that also forwards first and second to ResetStdShellsSequenceCore.
    /// </summary>
    internal unsafe static Native.ShellsSequenceRecord* ResetStdShellsSequence(Native.ShellsSequenceRecord* sequence, MbShellsDistanceData* first, Native._Container_base0* second)
    {
        ResetStdShellsSequenceCore((Native.Block8_111*)sequence, first, second);
        return sequence;
    }

    /// <summary>
    /// Reads the GCHandle that SetHandleTarget stored as a 64-bit integer in the block's first
    /// eight bytes, and returns its target as MbFunction_RPArray. The slot must hold a live handle:
    /// after FreeHandle has written zero there, converting that zero back to a GCHandle throws
    /// InvalidOperationException.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static BelneNor.MbFunction_RPArray GetHandleTarget(HandleBlockH* handle)
    {
       // The first eight bytes are read as a long, matching the width of the value that
       // SetHandleTarget writes.
       IntPtr pi = new IntPtr(*(long*)handle);
       System.Runtime.InteropServices.GCHandle h = (System.Runtime.InteropServices.GCHandle)pi;

       // The cast throws InvalidCastException if the handle's target is some other type, and
       // yields null if the target is null.
       return (BelneNor.MbFunction_RPArray)h.Target;
    }

    /// <summary>
    /// Frees the GCHandle in the slot, so this handle no longer keeps its target reachable, and
    /// then zeroes the slot. Call it once for each SetHandleTarget: a second call converts the zero
    /// slot to a handle and throws before reaching Free.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()][SecurityCritical]
    internal unsafe static void FreeHandle(HandleBlockH* handle)
    {
       IntPtr pi = new IntPtr(*(long*)handle);
       System.Runtime.InteropServices.GCHandle h = (System.Runtime.InteropServices.GCHandle)pi;
       h.Free();

       *(long*)handle = 0L;
    }

    /// <summary>
    /// Allocates a normal GCHandle for t, which keeps t reachable until FreeHandle runs, and writes
    /// the handle's IntPtr into the block's first eight bytes. Any earlier value in the slot is
    /// overwritten rather than freed. The block pointer is returned for chaining.
    /// </summary>
    internal unsafe static HandleBlockH* SetHandleTarget(HandleBlockH* handle, BelneNor.MbFunction_RPArray t)
    {
      *(long*)handle = (long)GCHandle.ToIntPtr(GCHandle.Alloc(t)).ToPointer();

      return handle;
    }

    /// <summary>
    /// Walks the native topology items the same way CopyFunctionsTo walks functions. Nothing is
    /// added when the count is zero; otherwise one factory-built MbTopologyItem is added per index,
    /// from 0 up to the count minus 1.
    /// </summary>
    internal unsafe static void CopyTopologyItemsTo(Block40Record63* src_items_n, System.Collections.Generic.ICollection<BelneNor.MbTopologyItem> dest_items)
    {
        ulong index = 0UL;

        if (0UL < GetTopologyItemCount(src_items_n))
        {
            do
            {
                // The returned slot holds the element pointer, which is dereferenced before it is
                // passed to CreateTopologyItem.
                MbTopologyItem** item = GetTopologyItemAt(src_items_n, index);
                dest_items.Add(
                               (BelneNor.MbTopologyItem)(BelneNor.ActualTypeObjFactory.CreateTopologyItem(*item)));
                index = index + 1;
            } while (index < GetTopologyItemCount(src_items_n));
        }
    }

    /// <summary>
    /// Returns the MbPntLoc pointer after the usual null and empty-wrapper checks.
    /// </summary>
    internal unsafe static MbPntLoc* ToNativePntLoc(BelneNor.MbPntLoc wrappedObj)
    {
        if (ReferenceEquals(wrappedObj, null))
            throw new ArgumentNullException();
        else
        {
            if (wrappedObj.IsEmptyWrapper)
                throw new ArgumentException("Argument contains null pointer to native object.");
            else
                return wrappedObj.NPtr;
        }
    }

    /// <summary>
    /// Returns the MbFormNote pointer after the usual null and empty-wrapper checks.
    /// </summary>
    internal unsafe static MbFormNote* ToNativeFormNote(BelneNor.MbFormNote wrappedObj)
    {
        if (ReferenceEquals(wrappedObj, null))
            throw new ArgumentNullException();
        else
        {
            if (wrappedObj.IsEmptyWrapper)
                throw new ArgumentException("Argument contains null pointer to native object.");
            else
                return wrappedObj.NPtr;
        }
    }

    /// <summary>
    /// Returns the native topology-check parameters held by a non-null, non-empty wrapper.
    /// </summary>
    internal unsafe static MbCheckTopologyParams* ToNativeCheckTopologyParams(BelneNor.MbCheckTopologyParams wrappedObj)
    {
        if (ReferenceEquals(wrappedObj, null))
            throw new ArgumentNullException();
        else
        {
            if (wrappedObj.IsEmptyWrapper)
                throw new ArgumentException("Argument contains null pointer to native object.");
            else
                return wrappedObj.NPtr;
        }
    }

    /// <summary>
    /// Returns the MbItemIndex pointer held by a non-null, non-empty wrapper.
    /// </summary>
    internal unsafe static MbItemIndex* ToNativeItemIndex(BelneNor.MbItemIndex wrappedObj)
    {
        if (ReferenceEquals(wrappedObj, null))
            throw new ArgumentNullException();
        else
        {
            if (wrappedObj.IsEmptyWrapper)
                throw new ArgumentException("Argument contains null pointer to native object.");
            else
                return wrappedObj.NPtr;
        }
    }

    /// <summary>
    /// Reinterprets the list as Record16Byte04 and forwards it to ReleaseStdListCore.
    /// </summary>
    internal unsafe static void ReleaseStdList(Native.StdListRecord* list)
    {
        ReleaseStdListCore((Native.Record16Byte04*)list);
        return;
    }

    /// <summary>
    /// Forwards to ConstructStdListCore with first and second unchanged and returns list.
    /// ConstructStdListB is identical apart from its record type.
    /// </summary>
    internal unsafe static Native.Record8Byte49* ConstructStdListA(Native.Record8Byte49* list, Native.Record48Byte03* first, Native.Block16_17* second)
    {
        ConstructStdListCore((Native.Block8_03*)list, first, second);
        return list;
    }

    internal unsafe static Native.Record8Byte43* ConstructStdListB(Native.Record8Byte43* list, Native.Record48Byte03* first, Native.Block16_17* second)
    {
        ConstructStdListCore((Native.Block8_03*)list, first, second);
        return list;
    }

    /// <summary>
    /// Reinterprets the list as StdPairListBlock for ReleaseStdPairListCore.
    /// </summary>
    internal unsafe static void ReleaseStdPairList(Native.Record16Byte47* list)
    {
        ReleaseStdPairListCore((Native.StdPairListBlock*)list);
        return;
    }

    /// <summary>
    /// Passes the vertex-pointer argument and the container base to InitStdVertexListCore and
    /// returns list for chaining.
    /// </summary>
    internal unsafe static Native.StdVertexListRecord* InitStdVertexList(Native.StdVertexListRecord* list, MbVertex** first, Native._Container_base0* second)
    {
        InitStdVertexListCore((Native.Block8_115*)list, first, second);
        return list;
    }

    /// <summary>
    /// Uses the same flag logic as FreeItemThinValues: the object is always destroyed, bit 0
    /// enables freeing, and bit 2 chooses the sized delete of 24 bytes over
    /// DeleteFloatAxis3DStorage.
    /// </summary>
    internal unsafe static void* FreeFloatAxis3D(MbFloatAxis3D* axis, uint flags)
    {
        DestroyFloatAxis3D(axis);
        if ((flags & 1U) != 0U)
        {
            if ((flags & 4U) == 0U)
            {
                DeleteFloatAxis3DStorage(axis);
            }
            else
            {
                delete(axis, 24UL);
            }
        }

        return axis;
    }

    /// <summary>
    /// Returns the MbFloatVector3D pointer held by a non-null, non-empty wrapper.
    /// </summary>
    internal unsafe static MbFloatVector3D* ToNativeFloatVector3D(BelneNor.MbFloatVector3D wrappedObj)
    {
        if (ReferenceEquals(wrappedObj, null))
            throw new ArgumentNullException();
        else
        {
            if (wrappedObj.IsEmptyWrapper)
                throw new ArgumentException("Argument contains null pointer to native object.");
            else
                return wrappedObj.NPtr;
        }
    }

    /// <summary>
    /// Returns the MbFloatAxis3D pointer held by a non-null, non-empty wrapper.
    /// </summary>
    internal unsafe static MbFloatAxis3D* ToNativeFloatAxis3D(BelneNor.MbFloatAxis3D wrappedObj)
    {
        if (ReferenceEquals(wrappedObj, null))
            throw new ArgumentNullException();
        else
        {
            if (wrappedObj.IsEmptyWrapper)
                throw new ArgumentException("Argument contains null pointer to native object.");
            else
                return wrappedObj.NPtr;
        }
    }

    /// <summary>
    /// Wraps the pointer directly instead of going through the factory, and passes autorelease
    /// through to the wrapper's constructor; null gives null. MarshalAs U1 makes the flag cross the
    /// boundary as a single byte.
    /// </summary>
    internal unsafe static BelneNor.MbFloatAxis3D FromNativeFloatAxis3D(MbFloatAxis3D* nativeObj, [MarshalAs(UnmanagedType.U1)] bool autorelease)
    {
        if (nativeObj != null)
        {
            IntPtr wrappedPtr = new IntPtr(nativeObj);
            return new BelneNor.MbFloatAxis3D(wrappedPtr, autorelease);
        }
        else
            return null;
    }

    /// <summary>
    /// Direct wrapping with a caller-chosen autorelease flag, as in FromNativeFloatAxis3D, for
    /// float points.
    /// </summary>
    internal unsafe static BelneNor.MbFloatPoint3D FromNativeFloatPoint3D(MbFloatPoint3D* nativeObj, [MarshalAs(UnmanagedType.U1)] bool autorelease)
    {
        if (nativeObj != null)
        {
            IntPtr wrappedPtr = new IntPtr(nativeObj);
            return new BelneNor.MbFloatPoint3D(wrappedPtr, autorelease);
        }
        else
            return null;
    }

    /// <summary>
    /// Direct wrapping with a caller-chosen autorelease flag for float vectors.
    /// </summary>
    internal unsafe static BelneNor.MbFloatVector3D FromNativeFloatVector3D(MbFloatVector3D* nativeObj, [MarshalAs(UnmanagedType.U1)] bool autorelease)
    {
        if (nativeObj != null)
        {
            IntPtr wrappedPtr = new IntPtr(nativeObj);
            return new BelneNor.MbFloatVector3D(wrappedPtr, autorelease);
        }
        else
            return null;
    }

    /// <summary>
    /// Returns the MbFloatPoint pointer held by a non-null, non-empty wrapper.
    /// </summary>
    internal unsafe static MbFloatPoint* ToNativeFloatPoint(BelneNor.MbFloatPoint wrappedObj)
    {
        if (ReferenceEquals(wrappedObj, null))
            throw new ArgumentNullException();
        else
        {
            if (wrappedObj.IsEmptyWrapper)
                throw new ArgumentException("Argument contains null pointer to native object.");
            else
                return wrappedObj.NPtr;
        }
    }

    /// <summary>
    /// Clones into a 12-byte allocation from AllocateFloatPoint3D, using the CloneCube sequence
    /// with DeleteFloatPoint3D as the unwind deleter.
    /// </summary>
    internal unsafe static BelneNor.MbFloatPoint3D CloneFloatPoint3D(MbFloatPoint3D* nativeObj)
    {
        MbFloatPoint3D* point = (MbFloatPoint3D*)(AllocateFloatPoint3D(12UL));
        bool release = false;
        MbFloatPoint3D* copy;

        try
        {
            if (point != null)
            {
                copy = CopyConstructFloatPoint3D(point, nativeObj);
                release = true;
            }
            else
            {
                copy = null;
                release = true;
            }
        }
        finally
        {
            if (!release)
            {
                ___CxxCallUnwindDelDtor(
                                        &DeleteFloatPoint3D, point);
            }
        }

        IntPtr wrappedPtr = new IntPtr(copy);
        return new BelneNor.MbFloatPoint3D(wrappedPtr, true);
    }

    /// <summary>
    /// Clones into a 12-byte allocation from AllocateFloatVector3D, using the CloneCube sequence
    /// with DeleteFloatVector3D on a throw.
    /// </summary>
    internal unsafe static BelneNor.MbFloatVector3D CloneFloatVector3D(MbFloatVector3D* nativeObj)
    {
        MbFloatVector3D* vector = (MbFloatVector3D*)(AllocateFloatVector3D(12UL));
        bool release = false;
        MbFloatVector3D* copy;

        try
        {
            if (vector != null)
            {
                copy = CopyConstructFloatVector3D(vector, nativeObj);
                release = true;
            }
            else
            {
                copy = null;
                release = true;
            }
        }
        finally
        {
            if (!release)
            {
                ___CxxCallUnwindDelDtor(
                                        &DeleteFloatVector3D, vector);
            }
        }

        IntPtr wrappedPtr = new IntPtr(copy);
        return new BelneNor.MbFloatVector3D(wrappedPtr, true);
    }

    /// <summary>
    /// Destroys the grid loop and frees its 24 bytes only when bit 0 of flags is set, then returns
    /// the pointer.
    /// </summary>
    internal unsafe static void* FreeGridLoop(MbGridLoop* loop, uint flags)
    {
        DestroyGridLoop(loop);
        if ((flags & 1U) != 0U)
        {
            delete(loop, 24UL);
        }

        return loop;
    }

    /// <summary>
    /// Returns the MbGridLoop pointer held by a non-null, non-empty wrapper.
    /// </summary>
    internal unsafe static MbGridLoop* ToNativeGridLoop(BelneNor.MbGridLoop wrappedObj)
    {
        if (ReferenceEquals(wrappedObj, null))
            throw new ArgumentNullException();
        else
        {
            if (wrappedObj.IsEmptyWrapper)
                throw new ArgumentException("Argument contains null pointer to native object.");
            else
                return wrappedObj.NPtr;
        }
    }

    /// <summary>
    /// Direct wrapping of a grid loop with a caller-chosen autorelease flag.
    /// </summary>
    internal unsafe static BelneNor.MbGridLoop FromNativeGridLoop(MbGridLoop* nativeObj, [MarshalAs(UnmanagedType.U1)] bool autorelease)
    {
        if (nativeObj != null)
        {
            IntPtr wrappedPtr = new IntPtr(nativeObj);
            return new BelneNor.MbGridLoop(wrappedPtr, autorelease);
        }
        else
            return null;
    }

    internal unsafe static BelneNor.MbFloatPoint CloneFloatPoint(MbFloatPoint* nativeObj)
    {
        MbFloatPoint* point = (MbFloatPoint*)(@new(8UL));
        bool release = false;
        MbFloatPoint* copy;

        try
        {
            if (point != null)
            {
                copy = CopyConstructFloatPoint(point, nativeObj);
                release = true;
            }
            else
            {
                copy = null;
                release = true;
            }
        }
        finally
        {
            if (!release)
            {
                delete(point, 8UL);
            }
        }

        IntPtr wrappedPtr = new IntPtr(copy);
        return new BelneNor.MbFloatPoint(wrappedPtr, true);
    }

    /// <summary>
    /// Direct wrapping of step data with a caller-chosen autorelease flag; null gives null.
    /// </summary>
    internal unsafe static BelneNor.MbStepData FromNativeStepData(MbStepData* nativeObj, [MarshalAs(UnmanagedType.U1)] bool autorelease)
    {
        if (nativeObj != null)
        {
            IntPtr wrappedPtr = new IntPtr(nativeObj);
            return new BelneNor.MbStepData(wrappedPtr, autorelease);
        }
        else
            return null;
    }

    /// <summary>
    /// Returns the MbHomogeneous pointer held by a non-null, non-empty wrapper.
    /// </summary>
    internal unsafe static MbHomogeneous* ToNativeHomogeneous(BelneNor.MbHomogeneous wrappedObj)
    {
        if (ReferenceEquals(wrappedObj, null))
            throw new ArgumentNullException();
        else
        {
            if (wrappedObj.IsEmptyWrapper)
                throw new ArgumentException("Argument contains null pointer to native object.");
            else
                return wrappedObj.NPtr;
        }
    }

    internal unsafe static BelneNor.MbHomogeneous CloneHomogeneous(MbHomogeneous* nativeObj)
    {
        MbHomogeneous* homogen = (MbHomogeneous*)(@new(24UL));
        bool release = false;
        MbHomogeneous* copy;

        try
        {
            if (homogen != null)
            {
                copy = CopyConstructHomogeneous(homogen, nativeObj);
                release = true;
            }
            else
            {
                copy = null;
                release = true;
            }
        }
        finally
        {
            if (!release)
            {
                // The 24 here must equal the size given to @new above.
                delete(homogen, 24UL);
            }
        }

        IntPtr wrappedPtr = new IntPtr(copy);
        return new BelneNor.MbHomogeneous(wrappedPtr, true);
    }

    /// <summary>
    /// Returns the MbHomogeneous3D pointer held by a non-null, non-empty wrapper.
    /// </summary>
    internal unsafe static MbHomogeneous3D* ToNativeHomogeneous3D(BelneNor.MbHomogeneous3D wrappedObj)
    {
        if (ReferenceEquals(wrappedObj, null))
            throw new ArgumentNullException();
        else
        {
            if (wrappedObj.IsEmptyWrapper)
                throw new ArgumentException("Argument contains null pointer to native object.");
            else
                return wrappedObj.NPtr;
        }
    }

    internal unsafe static BelneNor.MbHomogeneous3D FromNativeHomogeneous3D(MbHomogeneous3D* nativeObj, [MarshalAs(UnmanagedType.U1)] bool autorelease)
    {
        if (nativeObj != null)
        {
            IntPtr wrappedPtr = new IntPtr(nativeObj);
            return new BelneNor.MbHomogeneous3D(wrappedPtr, autorelease);
        }
        else
            return null;
    }

    internal unsafe static BelneNor.MbHomogeneous3D CloneHomogeneous3D(MbHomogeneous3D* nativeObj)
    {
        MbHomogeneous3D* homogen = (MbHomogeneous3D*)(@new(32UL));
        bool release = false;
        MbHomogeneous3D* copy;

        try
        {
            if (homogen != null)
            {
                copy = CopyConstructHomogeneous3D(homogen, nativeObj);
                release = true;
            }
            else
            {
                copy = null;
                release = true;
            }
        }
        finally
        {
            if (!release)
            {
                delete(homogen, 32UL);
            }
        }

        IntPtr wrappedPtr = new IntPtr(copy);
        return new BelneNor.MbHomogeneous3D(wrappedPtr, true);
    }

    /// <summary>
    /// Returns the MbIdArr pointer held by a non-null, non-empty wrapper.
    /// </summary>
    internal unsafe static MbIdArr* ToNativeIdArr(BelneNor.MbIdArr wrappedObj)
    {
        if (ReferenceEquals(wrappedObj, null))
            throw new ArgumentNullException();
        else
        {
            if (wrappedObj.IsEmptyWrapper)
                throw new ArgumentException("Argument contains null pointer to native object.");
            else
                return wrappedObj.NPtr;
        }
    }

    /// <summary>
    /// Reinterprets the vector as Block40Record94 for the shared release routine. ReleaseStdVectorB
    /// sends a different pointer type to that same routine.
    /// </summary>
    internal unsafe static void ReleaseStdVectorA(NativeVectorBlockA* vector)
    {
        ReleaseStdVectorCore((Block40Record94*)vector);
        return;
    }

    internal unsafe static void ReleaseStdVectorB(NativeBlock40Bytes01* vector)
    {
        ReleaseStdVectorCore((Block40Record94*)vector);
        return;
    }

    /// <summary>
    /// Returns the MbTransactions pointer held by a non-null, non-empty wrapper.
    /// </summary>
    internal unsafe static MbTransactions* ToNativeTransactions(BelneNor.MbTransactions wrappedObj)
    {
        if (ReferenceEquals(wrappedObj, null))
            throw new ArgumentNullException();
        else
        {
            if (wrappedObj.IsEmptyWrapper)
                throw new ArgumentException("Argument contains null pointer to native object.");
            else
                return wrappedObj.NPtr;
        }
    }

    /// <summary>
    /// Uses the index walk of CopyFunctionsTo for creators. The count is re-read after every Add,
    /// and an empty source adds nothing.
    /// </summary>
    internal unsafe static void CopyCreatorsTo(Block40Record11* src_items_n, System.Collections.Generic.ICollection<BelneNor.MbCreator> dest_items)
    {
        ulong index = 0UL;

        if (0UL < GetCreatorCount(src_items_n))
        {
            do
            {
                MbCreator** item = GetCreatorAt(src_items_n, index);
                dest_items.Add(
                               (BelneNor.MbCreator)(BelneNor.ActualTypeObjFactory.CreateCreator(*item)));
                index = index + 1;
            } while (index < GetCreatorCount(src_items_n));
        }
    }

    /// <summary>
    /// Returns the MbItemThinValues pointer held by a non-null, non-empty wrapper.
    /// </summary>
    internal unsafe static MbItemThinValues* ToNativeItemThinValues(BelneNor.MbItemThinValues wrappedObj)
    {
        if (ReferenceEquals(wrappedObj, null))
            throw new ArgumentNullException();
        else
        {
            if (wrappedObj.IsEmptyWrapper)
                throw new ArgumentException("Argument contains null pointer to native object.");
            else
                return wrappedObj.NPtr;
        }
    }

    /// <summary>
    /// Null-to-null factory conversion for lumps.
    /// </summary>
    internal unsafe static BelneNor.MbLump FromNativeLump(MbLump* nativeObj)
    {
        if (nativeObj != null)
            return (BelneNor.MbLump)BelneNor.ActualTypeObjFactory.CreateLump(nativeObj);
        else
            return null;
    }

    /// <summary>
    /// Null-to-null factory conversion for contours on a plane.
    /// </summary>
    internal unsafe static BelneNor.MbContourOnPlane FromNativeContourOnPlane(MbContourOnPlane* nativeObj)
    {
        if (nativeObj != null)
            return (BelneNor.MbContourOnPlane)BelneNor.ActualTypeObjFactory.CreateContourOnPlane(nativeObj);
        else
            return null;
    }

    /// <summary>
    /// Null-to-null factory conversion for markers.
    /// </summary>
    internal unsafe static BelneNor.MbMarker FromNativeMarker(MbMarker* nativeObj)
    {
        if (nativeObj != null)
            return (BelneNor.MbMarker)BelneNor.ActualTypeObjFactory.CreateMarker(nativeObj);
        else
            return null;
    }

    /// <summary>
    /// Clones into an 80-byte allocation from AllocateMatrix, using the CloneCube sequence with
    /// DeleteMatrix on a throw.
    /// </summary>
    internal unsafe static BelneNor.MbMatrix CloneMatrix(MbMatrix* nativeObj)
    {
        MbMatrix* matrix = (MbMatrix*)(AllocateMatrix(80UL));
        bool release = false;
        MbMatrix* copy;

        try
        {
            if (matrix != null)
            {
                copy = CopyConstructMatrix(matrix, nativeObj);
                release = true;
            }
            else
            {
                copy = null;
                release = true;
            }
        }
        finally
        {
            if (!release)
            {
                ___CxxCallUnwindDelDtor(
                                        &DeleteMatrix, matrix);
            }
        }

        IntPtr wrappedPtr = new IntPtr(copy);
        return new BelneNor.MbMatrix(wrappedPtr, true);
    }

    /// <summary>
    /// Clones into a 136-byte allocation from AllocateMatrix3D, using the CloneCube sequence with
    /// DeleteMatrix3D on a throw.
    /// </summary>
    internal unsafe static BelneNor.MbMatrix3D CloneMatrix3D(MbMatrix3D* nativeObj)
    {
        MbMatrix3D* matrix = (MbMatrix3D*)(AllocateMatrix3D(136UL));
        bool release = false;
        MbMatrix3D* copy;

        try
        {
            if (matrix != null)
            {
                copy = CopyConstructMatrix3D(matrix, nativeObj);
                release = true;
            }
            else
            {
                copy = null;
                release = true;
            }
        }
        finally
        {
            if (!release)
            {
                ___CxxCallUnwindDelDtor(
                                        &DeleteMatrix3D, matrix);
            }
        }

        IntPtr wrappedPtr = new IntPtr(copy);
        return new BelneNor.MbMatrix3D(wrappedPtr, true);
    }

    /// <summary>
    /// Null-to-null factory conversion for 3D polygons.
    /// </summary>
    internal unsafe static BelneNor.MbPolygon3D FromNativePolygon3D(MbPolygon3D* nativeObj)
    {
        if (nativeObj != null)
            return (BelneNor.MbPolygon3D)BelneNor.ActualTypeObjFactory.CreatePolygon3D(nativeObj);
        else
            return null;
    }

    /// <summary>
    /// Null-to-null factory conversion for 3D apexes.
    /// </summary>
    internal unsafe static BelneNor.MbApex3D FromNativeApex3D(MbApex3D* nativeObj)
    {
        if (nativeObj != null)
            return (BelneNor.MbApex3D)BelneNor.ActualTypeObjFactory.CreateApex3D(nativeObj);
        else
            return null;
    }

    /// <summary>
    /// Returns the MbMiterValues pointer held by a non-null, non-empty wrapper.
    /// </summary>
    internal unsafe static MbMiterValues* ToNativeMiterValues(BelneNor.MbMiterValues wrappedObj)
    {
        if (ReferenceEquals(wrappedObj, null))
            throw new ArgumentNullException();
        else
        {
            if (wrappedObj.IsEmptyWrapper)
                throw new ArgumentException("Argument contains null pointer to native object.");
            else
                return wrappedObj.NPtr;
        }
    }

    /// <summary>
    /// Null-to-null factory conversion for models via CreateModel.
    /// </summary>
    internal unsafe static BelneNor.MbModel FromNativeModel(MbModel* nativeObj)
    {
        if (nativeObj != null)
            return (BelneNor.MbModel)BelneNor.ActualTypeObjFactory.CreateModel(nativeObj);
        else
            return null;
    }

    /// <summary>
    /// Forwards to ConstructStdStringCore and returns text. The B variant shares this core with
    /// another record type.
    /// </summary>
    internal unsafe static Native.Record8Byte51* ConstructStdStringA(Native.Record8Byte51* text, Native.Record48Byte04* first, Native.Block16_20* second)
    {
        ConstructStdStringCore((Native.Block8_05*)text, first, second);
        return text;
    }

    internal unsafe static Native.Record8Byte45* ConstructStdStringB(Native.Record8Byte45* text, Native.Record48Byte04* first, Native.Block16_20* second)
    {
        ConstructStdStringCore((Native.Block8_05*)text, first, second);
        return text;
    }

    /// <summary>
    /// Destroys the name pair and frees its 24 bytes only when bit 0 of flags is set.
    /// </summary>
    internal unsafe static void* FreeNamePair(MbNamePair* pair, uint flags)
    {
        DestroyNamePair(pair);
        if ((flags & 1U) != 0U)
        {
            delete(pair, 24UL);
        }

        return pair;
    }

    /// <summary>
    /// Returns the MbNamePair pointer held by a non-null, non-empty wrapper.
    /// </summary>
    internal unsafe static MbNamePair* ToNativeNamePair(BelneNor.MbNamePair wrappedObj)
    {
        if (ReferenceEquals(wrappedObj, null))
            throw new ArgumentNullException();
        else
        {
            if (wrappedObj.IsEmptyWrapper)
                throw new ArgumentException("Argument contains null pointer to native object.");
            else
                return wrappedObj.NPtr;
        }
    }

    /// <summary>
    /// Destroys the list and frees its 48 bytes only when bit 0 of flags is set.
    /// </summary>
    internal unsafe static void* FreeNamePairList(MbNamePairList* list, uint flags)
    {
        DestroyNamePairList(list);
        if ((flags & 1U) != 0U)
        {
            delete(list, 48UL);
        }

        return list;
    }

    /// <summary>
    /// Destroys the name version and frees its 48 bytes only when bit 0 of flags is set.
    /// </summary>
    internal unsafe static void* FreeNameVersion(MbNameVersion* version, uint flags)
    {
        DestroyNameVersion(version);
        if ((flags & 1U) != 0U)
        {
            delete(version, 48UL);
        }

        return version;
    }

    /// <summary>
    /// Returns the VersionContainer pointer held by a non-null, non-empty wrapper.
    /// </summary>
    internal unsafe static VersionContainer* ToNativeVersionContainer(BelneNor.VersionContainer wrappedObj)
    {
        if (ReferenceEquals(wrappedObj, null))
            throw new ArgumentNullException();
        else
        {
            if (wrappedObj.IsEmptyWrapper)
                throw new ArgumentException("Argument contains null pointer to native object.");
            else
                return wrappedObj.NPtr;
        }
    }

    /// <summary>
    /// Returns the MbNameVersion pointer held by a non-null, non-empty wrapper.
    /// </summary>
    internal unsafe static MbNameVersion* ToNativeNameVersion(BelneNor.MbNameVersion wrappedObj)
    {
        if (ReferenceEquals(wrappedObj, null))
            throw new ArgumentNullException();
        else
        {
            if (wrappedObj.IsEmptyWrapper)
                throw new ArgumentException("Argument contains null pointer to native object.");
            else
                return wrappedObj.NPtr;
        }
    }

    /// <summary>
    /// Null-to-null factory conversion for NURBS objects.
    /// </summary>
    internal unsafe static BelneNor.MbNurbs FromNativeNurbs(MbNurbs* nativeObj)
    {
        if (nativeObj != null)
            return (BelneNor.MbNurbs)BelneNor.ActualTypeObjFactory.CreateNurbs(nativeObj);
        else
            return null;
    }

    /// <summary>
    /// Unlike the other Copy…To methods, the element returned by GetCurveAt goes through
    /// DereferenceCurve rather than a plain pointer dereference before it reaches CreateCurve. An
    /// empty source adds nothing, and indices run from 0 up to the count minus 1.
    /// </summary>
    internal unsafe static void CopyCurvesTo(Native.LayoutRecord90* src_items_n, System.Collections.Generic.ICollection<BelneNor.MbCurve> dest_items)
    {
        ulong index = 0UL;

        if (0UL < GetCurveCount(src_items_n))
        {
            do
            {
                dest_items.Add(
                               (BelneNor.MbCurve)(BelneNor.ActualTypeObjFactory.CreateCurve(DereferenceCurve(GetCurveAt(src_items_n, index)))));
                index = index + 1;
            } while (index < GetCurveCount(src_items_n));
        }
    }

    /// <summary>
    /// Destroys the 8-byte block and frees it only when bit 0 of flags is set, then returns the
    /// pointer.
    /// </summary>
    internal unsafe static void* FreeNativeBlock(NativeBlock8Bytes03* block, uint flags)
    {
        DestroyNativeBlock8Bytes03(block);
        if ((flags & 1U) != 0U)
        {
            delete(block, 8UL);
        }

        return block;
    }
}
