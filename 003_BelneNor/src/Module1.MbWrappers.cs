internal partial class Module1
{
    /// <summary>
    /// Wraps a native MbVector3D pointer by constructing BelneNor.MbVector3D directly instead of
    /// going through ActualTypeObjFactory, so the managed type is always exactly MbVector3D. The
    /// autorelease flag is passed to the wrapper constructor unchanged, and each call creates a
    /// separate wrapper object.
    /// </summary>
    internal static unsafe global::BelneNor.MbVector3D WrapMbVector3D(global::MbVector3D* nativeObj, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool autorelease)
    {
        global::BelneNor.MbVector3D result;
        // A null pointer yields a null reference rather than a wrapper. Callers therefore have to
        // test the result for null, not for IsEmptyWrapper.
        if (nativeObj != (void*)null)
        {
            global::System.IntPtr ptr = ((global::System.IntPtr)((void*)nativeObj));
            result = new global::BelneNor.MbVector3D(ptr, autorelease);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Frees ptr through delete with a byte count of 5. The owner argument is never read, and ptr
    /// is passed on without any null test.
    /// </summary>
    internal static unsafe void ReleaseMbMapVisibilityMode(global::BelneNor.bfz* owner, global::MbMapVisibilityMode* ptr)
    {
        global::Module1.delete(ptr, 5);
        return;
    }

    /// <summary>
    /// Lets ActualTypeObjFactory.wki choose the managed object for the pointer. The cast then
    /// requires that object to be an MbLineSegment3D or derived from it, otherwise it throws
    /// InvalidCastException; a null from wki passes through the cast as null.
    /// </summary>
    internal static unsafe global::BelneNor.MbLineSegment3D WrapMbLineSegment3D(global::MbLineSegment3D* nativeObj)
    {
        global::BelneNor.MbLineSegment3D result;
        if (nativeObj != (void*)null)
        {
            result = (global::BelneNor.MbLineSegment3D)global::BelneNor.ActualTypeObjFactory.wki(nativeObj);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Always runs ofq on the object. When bit 1 of flags is set, it also releases the object's 8
    /// bytes with delete, and it returns the incoming address in either case. Example: flags 0 runs
    /// only ofq and leaves the storage in place, while flags 1 runs ofq and then delete(nativeObj,
    /// 8).
    /// </summary>
    internal static unsafe void* DestroyNativeBlock8Bytes23(global::NativeBlock8Bytes23* nativeObj, uint flags)
    {
        // The address is captured before ofq and delete run, so the returned value is the original
        // address even after its storage has been released. With an odd flags value it must not be
        // dereferenced afterwards.
        global::NativeBlock8Bytes23* ptr = nativeObj;
        global::Module1.ofq(nativeObj);
        if ((flags & 1) != 0)
        {
            global::Module1.delete(nativeObj, 8);
        }
        return ptr;
    }

    /// <summary>
    /// MaCompositeText, MaTextLiteral, MaTextLiteralExtent and MaSpecificSymbol all take the same
    /// MaTextItem* and call the same factory method, wkt; only the final cast differs. For a given
    /// pointer, the managed type that wkt produces decides which of these four succeed and which
    /// throw.
    /// </summary>
    internal static unsafe global::BelneNor.MaCompositeText WrapMaCompositeText(global::MaTextItem* nativeObj)
    {
        global::BelneNor.MaCompositeText result;
        if (nativeObj != (void*)null)
        {
            // If wkt returns an object that is not an MaCompositeText, this cast throws
            // InvalidCastException instead of yielding null.
            result = (global::BelneNor.MaCompositeText)global::BelneNor.ActualTypeObjFactory.wkt(nativeObj);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Follows the same path as WrapMaCompositeText, with MaTextLiteral as the cast target. A
    /// pointer that wkt maps to another text item type throws here rather than returning null.
    /// </summary>
    internal static unsafe global::BelneNor.MaTextLiteral WrapMaTextLiteral(global::MaTextItem* nativeObj)
    {
        global::BelneNor.MaTextLiteral result;
        if (nativeObj != (void*)null)
        {
            result = (global::BelneNor.MaTextLiteral)global::BelneNor.ActualTypeObjFactory.wkt(nativeObj);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Narrows the wkt result to MaTextLiteralExtent. A null pointer returns null without calling
    /// the factory.
    /// </summary>
    internal static unsafe global::BelneNor.MaTextLiteralExtent WrapMaTextLiteralExtent(global::MaTextItem* nativeObj)
    {
        global::BelneNor.MaTextLiteralExtent result;
        if (nativeObj != (void*)null)
        {
            result = (global::BelneNor.MaTextLiteralExtent)global::BelneNor.ActualTypeObjFactory.wkt(nativeObj);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Narrows the wkt result to MaSpecificSymbol, under the same null and cast rules as the other
    /// MaTextItem wrappers.
    /// </summary>
    internal static unsafe global::BelneNor.MaSpecificSymbol WrapMaSpecificSymbol(global::MaTextItem* nativeObj)
    {
        global::BelneNor.MaSpecificSymbol result;
        if (nativeObj != (void*)null)
        {
            result = (global::BelneNor.MaSpecificSymbol)global::BelneNor.ActualTypeObjFactory.wkt(nativeObj);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Appends one factory-built MbLump per element of the native sequence to dest_items, in index
    /// order. ohp supplies the element count and oho the address of the slot at a given index.
    /// Entries already in dest_items are kept, so calling this twice on the same collection adds
    /// every element twice.
    /// </summary>
    internal static unsafe void CopyLumps(global::Block40Record31* src_items_n, global::System.Collections.Generic.ICollection<global::BelneNor.MbLump> dest_items)
    {
        ulong index = ((ulong)0);
        // The count is tested before the do-while starts. An empty source therefore adds nothing,
        // and oho is never called with index 0 on it.
        if ((ulong)0 < global::Module1.ohp(src_items_n))
        {
            do
            {
                // item is the address of a slot that holds an MbLump pointer. Reading it as a long
                // passes the 8-byte value stored in the slot, not the slot's own address, to wku.
                global::MbLump** item = global::Module1.oho(src_items_n, index);
                dest_items.Add((global::BelneNor.MbLump)global::BelneNor.ActualTypeObjFactory.wku(*(long*)item));
                // ohp is called again after every step, so the loop ends as soon as index reaches
                // the count ohp reports at that moment. Example: with a count of 3 the loop visits
                // indices 0, 1 and 2 and stops when index becomes 3.
                index += 1;
            }
            while (index < global::Module1.ohp(src_items_n));
        }
    }

    /// <summary>
    /// Always runs olc. It releases 120 bytes with delete only when bit 1 of flags is set, and
    /// returns the original address either way.
    /// </summary>
    internal static unsafe void* DestroyMbMapViewInfo(global::MbMapViewInfo* nativeObj, uint flags)
    {
        global::MbMapViewInfo* ptr = nativeObj;
        global::Module1.olc(nativeObj);
        if ((flags & 1) != 0)
        {
            global::Module1.delete(nativeObj, 120);
        }
        return ptr;
    }

    /// <summary>
    /// olb always runs; delete with 16 bytes follows only for an odd flags value. Example: flags 2
    /// runs olb alone, while flags 3 runs olb and then delete(nativeObj, 16).
    /// </summary>
    internal static unsafe void* DestroyMbPolygon3DSolid(global::MbPolygon3DSolid* nativeObj, uint flags)
    {
        global::MbPolygon3DSolid* ptr = nativeObj;
        global::Module1.olb(nativeObj);
        if ((flags & 1) != 0)
        {
            global::Module1.delete(nativeObj, 16);
        }
        return ptr;
    }

    /// <summary>
    /// Performs the same two calls as DestroyMbProjectionsObjects with flags 1, okf and then delete
    /// of 48 bytes. Unlike that method, it returns nothing, ignores owner, and skips both calls
    /// when ptr is null.
    /// </summary>
    internal static unsafe void ReleaseMbProjectionsObjects(global::BelneNor.bho* owner, global::MbProjectionsObjects* ptr)
    {
        if (ptr != null)
        {
            global::Module1.okf(ptr);
            global::Module1.delete(ptr, 48);
        }
        return;
    }

    /// <summary>
    /// Hands ptr straight to delete with a byte count of 128. No other routine runs first, there is
    /// no null test, and owner is never read.
    /// </summary>
    internal static unsafe void ReleaseMbMapSettings(global::BelneNor.bhq* owner, global::MbMapSettings* ptr)
    {
        global::Module1.delete(ptr, 128);
        return;
    }

    /// <summary>
    /// okf always runs, and delete of 48 bytes follows only when bit 1 of flags is set. The return
    /// value is the address that came in, even when its storage has just been released.
    /// </summary>
    internal static unsafe void* DestroyMbProjectionsObjects(global::MbProjectionsObjects* nativeObj, uint flags)
    {
        global::MbProjectionsObjects* ptr = nativeObj;
        global::Module1.okf(nativeObj);
        if ((flags & 1) != 0)
        {
            global::Module1.delete(nativeObj, 48);
        }
        return ptr;
    }

    /// <summary>
    /// Returns the native pointer held by an MbMapViewInfo wrapper after two checks. A null
    /// reference throws ArgumentNullException, and a wrapper reporting IsEmptyWrapper throws
    /// ArgumentException, so NPtr is read only from a non-null wrapper that does not report itself
    /// empty.
    /// </summary>
    internal static unsafe global::MbMapViewInfo* UnwrapMbMapViewInfo(global::BelneNor.MbMapViewInfo wrappedObj)
    {
        // ReferenceEquals compares references directly, so any == operator declared on the wrapper
        // type plays no part in this null test.
        if (object.ReferenceEquals(wrappedObj, null))
        {
            throw new global::System.ArgumentNullException();
        }
        // This check runs second, so a null reference always produces ArgumentNullException and
        // never ArgumentException.
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new global::System.ArgumentException("Argument contains null pointer to native object.");
        }
        return wrappedObj.NPtr;
    }

    /// <summary>
    /// ojt always runs; an odd flags value adds delete of 8 bytes. The original address is returned
    /// in both cases.
    /// </summary>
    internal static unsafe void* DestroyNativeBlock8Bytes19(global::NativeBlock8Bytes19* nativeObj, uint flags)
    {
        global::NativeBlock8Bytes19* ptr = nativeObj;
        global::Module1.ojt(nativeObj);
        if ((flags & 1) != 0)
        {
            global::Module1.delete(nativeObj, 8);
        }
        return ptr;
    }

    /// <summary>
    /// This delete overload is paired with the PlacementNew below that takes the same tag type. It
    /// takes no action, so the storage at where is not released here and stays with whoever
    /// supplied it.
    /// </summary>
    internal static unsafe void delete(void* memory, void* where, nk.__clr_placement_new_t tag)
    {
        return;
    }

    /// <summary>
    /// Returns where unchanged and never reads size, so no memory is obtained. The buffer the
    /// caller passes must already be large enough for the object built in it.
    /// </summary>
    internal static unsafe void* PlacementNew(ulong size, void* where, nk.__clr_placement_new_t tag)
    {
        return where;
    }

    /// <summary>
    /// Always runs olo. When bit 1 of flags is set, bit value 4 chooses how storage is released: if
    /// it is clear oln runs, if it is set delete with 56 bytes runs. Example: flags 1 calls oln,
    /// flags 5 calls delete(nativeObj, 56), and flags 0 or 4 release nothing beyond olo.
    /// </summary>
    internal static unsafe void* DestroyMbPlacement(global::MbPlacement* nativeObj, uint flags)
    {
        global::MbPlacement* ptr = nativeObj;
        global::Module1.olo(nativeObj);
        if ((flags & 1) != 0)
        {
            // Bit value 4 is read only inside the bit-1 branch, so on its own it changes nothing.
            if ((flags & 4) == 0)
            {
                global::Module1.oln(nativeObj);
            }
            else
            {
                global::Module1.delete(nativeObj, 56);
            }
        }
        return ptr;
    }

    /// <summary>
    /// Uses direct construction like WrapMbVector3D. A non-null MbPlacement pointer always gets a
    /// new BelneNor.MbPlacement carrying the given autorelease flag, and a null pointer gives null.
    /// </summary>
    internal static unsafe global::BelneNor.MbPlacement WrapMbPlacement(global::MbPlacement* nativeObj, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool autorelease)
    {
        global::BelneNor.MbPlacement result;
        if (nativeObj != (void*)null)
        {
            global::System.IntPtr ptr = ((global::System.IntPtr)((void*)nativeObj));
            result = new global::BelneNor.MbPlacement(ptr, autorelease);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Wraps a VersionContainer pointer by direct construction, passing autorelease through. A null
    /// pointer in gives a null reference out.
    /// </summary>
    internal static unsafe global::BelneNor.VersionContainer WrapVersionContainer(global::VersionContainer* nativeObj, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool autorelease)
    {
        global::BelneNor.VersionContainer result;
        if (nativeObj != (void*)null)
        {
            global::System.IntPtr ptr = ((global::System.IntPtr)((void*)nativeObj));
            result = new global::BelneNor.VersionContainer(ptr, autorelease);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Passes target, reinterpreted as Block8_119*, to omm together with chars and container. It
    /// then returns target itself, so the caller gets back the same address it passed in.
    /// </summary>
    internal static unsafe global::Native.bjh* ConstructFromChars(global::Native.bjh* target, sbyte* chars, global::Native._Container_base0* container)
    {
        global::Module1.omm((global::Native.Block8_119*)target, chars, container);
        return target;
    }

    /// <summary>
    /// ong always runs, and an odd flags value adds delete of 16 bytes.
    /// </summary>
    internal static unsafe void* DestroyMatrixNN(global::MatrixNN* nativeObj, uint flags)
    {
        global::MatrixNN* ptr = nativeObj;
        global::Module1.ong(nativeObj);
        if ((flags & 1) != 0)
        {
            global::Module1.delete(nativeObj, 16);
        }
        return ptr;
    }

    /// <summary>
    /// Applies the same null-reference and IsEmptyWrapper checks as UnwrapMbMapViewInfo, in the
    /// same order, and then yields the MatrixNN pointer.
    /// </summary>
    internal static unsafe global::MatrixNN* UnwrapMatrixNN(global::BelneNor.MatrixNN wrappedObj)
    {
        if (object.ReferenceEquals(wrappedObj, null))
        {
            throw new global::System.ArgumentNullException();
        }
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new global::System.ArgumentException("Argument contains null pointer to native object.");
        }
        return wrappedObj.NPtr;
    }

    /// <summary>
    /// Builds the MatrixNN wrapper directly from the pointer cast to IntPtr. A null pointer returns
    /// null rather than an empty wrapper.
    /// </summary>
    internal static unsafe global::BelneNor.MatrixNN WrapMatrixNN(global::MatrixNN* nativeObj, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool autorelease)
    {
        global::BelneNor.MatrixNN result;
        if (nativeObj != (void*)null)
        {
            result = new global::BelneNor.MatrixNN((global::System.IntPtr)((void*)nativeObj), autorelease);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Takes the factory path through wkv and narrows the result to MbAnnCurves. An object of any
    /// other type from wkv causes InvalidCastException.
    /// </summary>
    internal static unsafe global::BelneNor.MbAnnCurves WrapMbAnnCurves(global::MbAnnCurves* nativeObj)
    {
        global::BelneNor.MbAnnCurves result;
        if (nativeObj != (void*)null)
        {
            result = (global::BelneNor.MbAnnCurves)global::BelneNor.ActualTypeObjFactory.wkv(nativeObj);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Takes the factory path through wkw and narrows the result to CurveWType. A null pointer
    /// skips the factory call entirely.
    /// </summary>
    internal static unsafe global::BelneNor.CurveWType WrapCurveWType(global::CurveWType* nativeObj)
    {
        global::BelneNor.CurveWType result;
        if (nativeObj != (void*)null)
        {
            result = (global::BelneNor.CurveWType)global::BelneNor.ActualTypeObjFactory.wkw(nativeObj);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Constructs MbCurveVestige directly, with autorelease passed through unchanged.
    /// </summary>
    internal static unsafe global::BelneNor.MbCurveVestige WrapMbCurveVestige(global::MbCurveVestige* nativeObj, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool autorelease)
    {
        global::BelneNor.MbCurveVestige result;
        if (nativeObj != (void*)null)
        {
            result = new global::BelneNor.MbCurveVestige((global::System.IntPtr)((void*)nativeObj), autorelease);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Rejects a null reference with ArgumentNullException and an empty wrapper with
    /// ArgumentException, then returns the MbCurveVestige pointer.
    /// </summary>
    internal static unsafe global::MbCurveVestige* UnwrapMbCurveVestige(global::BelneNor.MbCurveVestige wrappedObj)
    {
        if (object.ReferenceEquals(wrappedObj, null))
        {
            throw new global::System.ArgumentNullException();
        }
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new global::System.ArgumentException("Argument contains null pointer to native object.");
        }
        return wrappedObj.NPtr;
    }

    /// <summary>
    /// Applies the same two checks before returning the MbAnyBend pointer. The argument's type
    /// fixes the pointer type, so no cast is involved.
    /// </summary>
    internal static unsafe global::MbAnyBend* UnwrapMbAnyBend(global::BelneNor.MbAnyBend wrappedObj)
    {
        if (object.ReferenceEquals(wrappedObj, null))
        {
            throw new global::System.ArgumentNullException();
        }
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new global::System.ArgumentException("Argument contains null pointer to native object.");
        }
        return wrappedObj.NPtr;
    }

    /// <summary>
    /// Constructs MbVector directly. CloneMbVector calls this same constructor with autorelease set
    /// to true for the copy it allocates.
    /// </summary>
    internal static unsafe global::BelneNor.MbVector WrapMbVector(global::MbVector* nativeObj, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool autorelease)
    {
        global::BelneNor.MbVector result;
        if (nativeObj != (void*)null)
        {
            result = new global::BelneNor.MbVector((global::System.IntPtr)((void*)nativeObj), autorelease);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Runs the shared null and empty checks and then returns the MbFloatPoint3D pointer.
    /// </summary>
    internal static unsafe global::MbFloatPoint3D* UnwrapMbFloatPoint3D(global::BelneNor.MbFloatPoint3D wrappedObj)
    {
        if (object.ReferenceEquals(wrappedObj, null))
        {
            throw new global::System.ArgumentNullException();
        }
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new global::System.ArgumentException("Argument contains null pointer to native object.");
        }
        return wrappedObj.NPtr;
    }

    /// <summary>
    /// Unwraps MbPlacement; the counterpart of WrapMbPlacement above, with the same two exceptions
    /// as every other unwrap here.
    /// </summary>
    internal static unsafe global::MbPlacement* UnwrapMbPlacement(global::BelneNor.MbPlacement wrappedObj)
    {
        if (object.ReferenceEquals(wrappedObj, null))
        {
            throw new global::System.ArgumentNullException();
        }
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new global::System.ArgumentException("Argument contains null pointer to native object.");
        }
        return wrappedObj.NPtr;
    }

    /// <summary>
    /// Runs the shared checks and then returns the MbDirection pointer held by the wrapper.
    /// </summary>
    internal static unsafe global::MbDirection* UnwrapMbDirection(global::BelneNor.MbDirection wrappedObj)
    {
        if (object.ReferenceEquals(wrappedObj, null))
        {
            throw new global::System.ArgumentNullException();
        }
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new global::System.ArgumentException("Argument contains null pointer to native object.");
        }
        return wrappedObj.NPtr;
    }

    /// <summary>
    /// Runs the shared checks and then returns the MbMatrix pointer; WrapMbMatrix further down
    /// performs the reverse direction.
    /// </summary>
    internal static unsafe global::MbMatrix* UnwrapMbMatrix(global::BelneNor.MbMatrix wrappedObj)
    {
        if (object.ReferenceEquals(wrappedObj, null))
        {
            throw new global::System.ArgumentNullException();
        }
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new global::System.ArgumentException("Argument contains null pointer to native object.");
        }
        return wrappedObj.NPtr;
    }

    /// <summary>
    /// Same do-nothing delete as the earlier overload, selected by its own tag type.
    /// </summary>
    internal static unsafe void delete(void* memory, void* where, bc.__clr_placement_new_t tag)
    {
        return;
    }

    /// <summary>
    /// Same pass-through PlacementNew: where comes back unchanged and size is ignored.
    /// </summary>
    internal static unsafe void* PlacementNew(ulong size, void* where, bc.__clr_placement_new_t tag)
    {
        return where;
    }

    /// <summary>
    /// Another empty delete overload paired with the PlacementNew that follows it.
    /// </summary>
    internal static unsafe void delete(void* memory, void* where, ar.__clr_placement_new_t tag)
    {
        return;
    }

    /// <summary>
    /// Returns where as given; nothing is allocated for this tag either.
    /// </summary>
    internal static unsafe void* PlacementNew(ulong size, void* where, ar.__clr_placement_new_t tag)
    {
        return where;
    }

    /// <summary>
    /// osz always runs, and an odd flags value adds delete of 32 bytes.
    /// </summary>
    internal static unsafe void* DestroyMtGeomArgument(global::MtGeomArgument* nativeObj, uint flags)
    {
        global::MtGeomArgument* ptr = nativeObj;
        global::Module1.osz(nativeObj);
        if ((flags & 1) != 0)
        {
            global::Module1.delete(nativeObj, 32);
        }
        return ptr;
    }

    internal static unsafe void* DestroyMtGeomConstraint(global::MtGeomConstraint* nativeObj, uint flags)
    {
        global::MtGeomConstraint* ptr = nativeObj;
        global::Module1.osy(nativeObj);
        if ((flags & 1) != 0)
        {
            global::Module1.delete(nativeObj, 40);
        }
        return ptr;
    }

    /// <summary>
    /// Copies MbItem objects into dest_items in index order, after any entries already there. orv
    /// gives the count, orw gives each slot's address, and wke builds each managed object. The
    /// empty-source guard and the re-read of the count work as in CopyLumps.
    /// </summary>
    internal static unsafe void CopyItems(global::Block40Record27* src_items_n, global::System.Collections.Generic.ICollection<global::BelneNor.MbItem> dest_items)
    {
        ulong index = ((ulong)0);
        if ((ulong)0 < global::Module1.orv(src_items_n))
        {
            do
            {
                global::MbItem** item = global::Module1.orw(src_items_n, index);
                // The pointer value read from the slot goes to wke, and the cast requires the
                // result to be an MbItem; any other type throws InvalidCastException partway
                // through the copy, leaving the earlier items already added.
                dest_items.Add((global::BelneNor.MbItem)global::BelneNor.ActualTypeObjFactory.wke(*(long*)item));
                index += 1;
            }
            while (index < global::Module1.orv(src_items_n));
        }
    }

    /// <summary>
    /// Runs the shared checks and then returns the MtGeomArgument pointer.
    /// </summary>
    internal static unsafe global::MtGeomArgument* UnwrapMtGeomArgument(global::BelneNor.MtGeomArgument wrappedObj)
    {
        if (object.ReferenceEquals(wrappedObj, null))
        {
            throw new global::System.ArgumentNullException();
        }
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new global::System.ArgumentException("Argument contains null pointer to native object.");
        }
        return wrappedObj.NPtr;
    }

    /// <summary>
    /// Runs the shared checks and then returns the MtParVariant pointer.
    /// </summary>
    internal static unsafe global::MtParVariant* UnwrapMtParVariant(global::BelneNor.MtParVariant wrappedObj)
    {
        if (object.ReferenceEquals(wrappedObj, null))
        {
            throw new global::System.ArgumentNullException();
        }
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new global::System.ArgumentException("Argument contains null pointer to native object.");
        }
        return wrappedObj.NPtr;
    }

    internal static unsafe global::BelneNor.MtGeomConstraint CloneMtGeomConstraint(global::MtGeomConstraint* nativeObj)
    {
        global::MtGeomConstraint* memory = (global::MtGeomConstraint*)global::Module1.@new(((ulong)40));
        // constructed stays false only when orx throws. In that case the finally block returns the
        // 40 bytes through delete, and the exception continues to the caller.
        bool constructed = false;
        global::MtGeomConstraint* result;
        try
        {
            if (memory != null)
            {
                result = global::Module1.orx(memory, nativeObj);
                constructed = true;
            }
            else
            {
                // When @new gives null, orx is skipped, and constructed is still set so the
                // finally block does not call delete on a null block.
                result = null;
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                global::Module1.delete(memory, 40);
            }
        }
        global::System.IntPtr ptr = ((global::System.IntPtr)((void*)result));
        return new global::BelneNor.MtGeomConstraint(ptr, true);
    }

    /// <summary>
    /// Runs the shared checks and then returns the MtGeomConstraint pointer; this is the reverse
    /// direction of the wrapper that CloneMtGeomConstraint builds.
    /// </summary>
    internal static unsafe global::MtGeomConstraint* UnwrapMtGeomConstraint(global::BelneNor.MtGeomConstraint wrappedObj)
    {
        if (object.ReferenceEquals(wrappedObj, null))
        {
            throw new global::System.ArgumentNullException();
        }
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new global::System.ArgumentException("Argument contains null pointer to native object.");
        }
        return wrappedObj.NPtr;
    }

    /// <summary>
    /// Copies MbAttribute objects in index order. oti gives the count, oth gives each slot's
    /// address, and wkb builds each managed object; items are appended after whatever dest_items
    /// already holds.
    /// </summary>
    internal static unsafe void CopyAttributes(global::Native.LayoutRecord28* src_items_n, global::System.Collections.Generic.ICollection<global::BelneNor.MbAttribute> dest_items)
    {
        ulong index = ((ulong)0);
        // An empty source adds nothing, because the count is checked before the first call to oth.
        if ((ulong)0 < global::Module1.oti(src_items_n))
        {
            do
            {
                global::MbAttribute** item = global::Module1.oth(src_items_n, index);
                // The stored pointer value, not the slot address, goes to wkb, and the result must
                // be an MbAttribute for the cast to succeed.
                dest_items.Add((global::BelneNor.MbAttribute)global::BelneNor.ActualTypeObjFactory.wkb(*(long*)item));
                index += 1;
            }
            while (index < global::Module1.oti(src_items_n));
        }
    }

    /// <summary>
    /// Constructs MbAxis3D directly from the pointer, passing autorelease through; a null pointer
    /// gives null.
    /// </summary>
    internal static unsafe global::BelneNor.MbAxis3D WrapMbAxis3D(global::MbAxis3D* nativeObj, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool autorelease)
    {
        global::BelneNor.MbAxis3D result;
        if (nativeObj != (void*)null)
        {
            global::System.IntPtr ptr = ((global::System.IntPtr)((void*)nativeObj));
            result = new global::BelneNor.MbAxis3D(ptr, autorelease);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Constructs MbBaseVestige directly with the given autorelease flag.
    /// </summary>
    internal static unsafe global::BelneNor.MbBaseVestige WrapMbBaseVestige(global::MbBaseVestige* nativeObj, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool autorelease)
    {
        global::BelneNor.MbBaseVestige result;
        if (nativeObj != (void*)null)
        {
            result = new global::BelneNor.MbBaseVestige((global::System.IntPtr)((void*)nativeObj), autorelease);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Runs the shared checks and then returns the MbBaseVestige pointer.
    /// </summary>
    internal static unsafe global::MbBaseVestige* UnwrapMbBaseVestige(global::BelneNor.MbBaseVestige wrappedObj)
    {
        if (object.ReferenceEquals(wrappedObj, null))
        {
            throw new global::System.ArgumentNullException();
        }
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new global::System.ArgumentException("Argument contains null pointer to native object.");
        }
        return wrappedObj.NPtr;
    }

    /// <summary>
    /// Constructs MbAttributeContainer directly; a null pointer returns null without creating a
    /// wrapper.
    /// </summary>
    internal static unsafe global::BelneNor.MbAttributeContainer WrapMbAttributeContainer(global::MbAttributeContainer* nativeObj, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool autorelease)
    {
        global::BelneNor.MbAttributeContainer result;
        if (nativeObj != (void*)null)
        {
            result = new global::BelneNor.MbAttributeContainer((global::System.IntPtr)((void*)nativeObj), autorelease);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// MbVertex, MbEdge, MbCurveEdge, MbFace and MbTopologyItem are all wrapped from an
    /// MbTopologyItem* through wkx. The factory decides the managed type, and each method only
    /// confirms by cast that the result is the type it promises.
    /// </summary>
    internal static unsafe global::BelneNor.MbVertex WrapMbVertex(global::MbTopologyItem* nativeObj)
    {
        global::BelneNor.MbVertex result;
        if (nativeObj != (void*)null)
        {
            // Throws InvalidCastException when wkx's object is not an MbVertex, for example when
            // the pointer refers to an item the factory maps to a face.
            result = (global::BelneNor.MbVertex)global::BelneNor.ActualTypeObjFactory.wkx(nativeObj);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Narrows the wkx result to MbEdge under the same null and cast rules.
    /// </summary>
    internal static unsafe global::BelneNor.MbEdge WrapMbEdge(global::MbTopologyItem* nativeObj)
    {
        global::BelneNor.MbEdge result;
        if (nativeObj != (void*)null)
        {
            result = (global::BelneNor.MbEdge)global::BelneNor.ActualTypeObjFactory.wkx(nativeObj);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Narrows the wkx result to MbCurveEdge under the same null and cast rules.
    /// </summary>
    internal static unsafe global::BelneNor.MbCurveEdge WrapMbCurveEdge(global::MbTopologyItem* nativeObj)
    {
        global::BelneNor.MbCurveEdge result;
        if (nativeObj != (void*)null)
        {
            result = (global::BelneNor.MbCurveEdge)global::BelneNor.ActualTypeObjFactory.wkx(nativeObj);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Narrows the wkx result to MbFace under the same null and cast rules.
    /// </summary>
    internal static unsafe global::BelneNor.MbFace WrapMbFace(global::MbTopologyItem* nativeObj)
    {
        global::BelneNor.MbFace result;
        if (nativeObj != (void*)null)
        {
            result = (global::BelneNor.MbFace)global::BelneNor.ActualTypeObjFactory.wkx(nativeObj);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Accepts any object from wkx that is an MbTopologyItem or derived from it, so this is the one
    /// topology wrapper whose cast succeeds for every subtype.
    /// </summary>
    internal static unsafe global::BelneNor.MbTopologyItem WrapMbTopologyItem(global::MbTopologyItem* nativeObj)
    {
        global::BelneNor.MbTopologyItem result;
        if (nativeObj != (void*)null)
        {
            result = (global::BelneNor.MbTopologyItem)global::BelneNor.ActualTypeObjFactory.wkx(nativeObj);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Runs the shared checks and then returns the MbBeadValues pointer.
    /// </summary>
    internal static unsafe global::MbBeadValues* UnwrapMbBeadValues(global::BelneNor.MbBeadValues wrappedObj)
    {
        if (object.ReferenceEquals(wrappedObj, null))
        {
            throw new global::System.ArgumentNullException();
        }
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new global::System.ArgumentException("Argument contains null pointer to native object.");
        }
        return wrappedObj.NPtr;
    }

    /// <summary>
    /// Always runs owo. With bit 1 of flags set, bit value 4 clear calls owp and bit value 4 set
    /// calls delete with 40 bytes. Example: flags 1 runs owo then owp, and flags 5 runs owo then
    /// delete(nativeObj, 40).
    /// </summary>
    internal static unsafe void* DestroyMbItemIndex(global::MbItemIndex* nativeObj, uint flags)
    {
        global::MbItemIndex* ptr = nativeObj;
        global::Module1.owo(nativeObj);
        if ((flags & 1) != 0)
        {
            if ((flags & 4) == 0)
            {
                global::Module1.owp(nativeObj);
            }
            else
            {
                global::Module1.delete(nativeObj, 40);
            }
        }
        return ptr;
    }

    /// <summary>
    /// Takes the factory path through wkz and narrows the result to MbNurbs3D.
    /// </summary>
    internal static unsafe global::BelneNor.MbNurbs3D WrapMbNurbs3D(global::MbNurbs3D* nativeObj)
    {
        global::BelneNor.MbNurbs3D result;
        if (nativeObj != (void*)null)
        {
            result = (global::BelneNor.MbNurbs3D)global::BelneNor.ActualTypeObjFactory.wkz(nativeObj);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// oyr always runs, and an odd flags value adds delete of 40 bytes.
    /// </summary>
    internal static unsafe void* DestroyMbBreak(global::MbBreak* nativeObj, uint flags)
    {
        global::MbBreak* ptr = nativeObj;
        global::Module1.oyr(nativeObj);
        if ((flags & 1) != 0)
        {
            global::Module1.delete(nativeObj, 40);
        }
        return ptr;
    }

    /// <summary>
    /// oyp always runs, and an odd flags value adds delete of 40 bytes. The original address is
    /// returned either way.
    /// </summary>
    internal static unsafe void* DestroyMbBreaksPart(global::MbBreaksPart* nativeObj, uint flags)
    {
        global::MbBreaksPart* ptr = nativeObj;
        global::Module1.oyp(nativeObj);
        if ((flags & 1) != 0)
        {
            global::Module1.delete(nativeObj, 40);
        }
        return ptr;
    }

    /// <summary>
    /// Runs the shared checks and then returns the MbBreak pointer.
    /// </summary>
    internal static unsafe global::MbBreak* UnwrapMbBreak(global::BelneNor.MbBreak wrappedObj)
    {
        if (object.ReferenceEquals(wrappedObj, null))
        {
            throw new global::System.ArgumentNullException();
        }
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new global::System.ArgumentException("Argument contains null pointer to native object.");
        }
        return wrappedObj.NPtr;
    }

    /// <summary>
    /// Constructs MbBreaksPart directly, with autorelease passed through.
    /// </summary>
    internal static unsafe global::BelneNor.MbBreaksPart WrapMbBreaksPart(global::MbBreaksPart* nativeObj, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool autorelease)
    {
        global::BelneNor.MbBreaksPart result;
        if (nativeObj != (void*)null)
        {
            result = new global::BelneNor.MbBreaksPart((global::System.IntPtr)((void*)nativeObj), autorelease);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Runs the shared checks and then returns the MbBreaksPart pointer.
    /// </summary>
    internal static unsafe global::MbBreaksPart* UnwrapMbBreaksPart(global::BelneNor.MbBreaksPart wrappedObj)
    {
        if (object.ReferenceEquals(wrappedObj, null))
        {
            throw new global::System.ArgumentNullException();
        }
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new global::System.ArgumentException("Argument contains null pointer to native object.");
        }
        return wrappedObj.NPtr;
    }

    /// <summary>
    /// A fourth empty delete overload, paired with the PlacementNew below for its own tag type.
    /// </summary>
    internal static unsafe void delete(void* memory, void* where, ib.__clr_placement_new_t tag)
    {
        return;
    }

    /// <summary>
    /// where comes back unchanged and size is unused, as in the other PlacementNew overloads.
    /// </summary>
    internal static unsafe void* PlacementNew(ulong size, void* where, ib.__clr_placement_new_t tag)
    {
        return where;
    }

    /// <summary>
    /// Constructs MbCube directly from the pointer; null in gives null out.
    /// </summary>
    internal static unsafe global::BelneNor.MbCube WrapMbCube(global::MbCube* nativeObj, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool autorelease)
    {
        global::BelneNor.MbCube result;
        if (nativeObj != (void*)null)
        {
            result = new global::BelneNor.MbCube((global::System.IntPtr)((void*)nativeObj), autorelease);
        }
        else
        {
            result = null;
        }
        return result;
    }

    internal static unsafe global::BelneNor.MbVector CloneMbVector(global::MbVector* nativeObj)
    {
        global::MbVector* memory = (global::MbVector*)global::Module1.ozp(((ulong)16));
        bool constructed = false;
        global::MbVector* result;
        try
        {
            if (memory != null)
            {
                result = global::Module1.ozo(memory, nativeObj);
                constructed = true;
            }
            else
            {
                result = null;
                constructed = true;
            }
        }
        finally
        {
            // constructed is false here only when ozo threw; after this call the exception
            // continues to the caller.
            if (!constructed)
            {
                global::Module1.___CxxCallUnwindDelDtor((delegate*<void*, void>)&global::Module1.lue, memory);
            }
        }
        global::System.IntPtr ptr = ((global::System.IntPtr)((void*)result));
        return new global::BelneNor.MbVector(ptr, true);
    }

    /// <summary>
    /// Takes the factory path through wkf and narrows the result to MbFunction.
    /// </summary>
    internal static unsafe global::BelneNor.MbFunction WrapMbFunction(global::MbFunction* nativeObj)
    {
        global::BelneNor.MbFunction result;
        if (nativeObj != (void*)null)
        {
            result = (global::BelneNor.MbFunction)global::BelneNor.ActualTypeObjFactory.wkf(nativeObj);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Constructs MbMatrix directly; this is the reverse of UnwrapMbMatrix.
    /// </summary>
    internal static unsafe global::BelneNor.MbMatrix WrapMbMatrix(global::MbMatrix* nativeObj, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool autorelease)
    {
        global::BelneNor.MbMatrix result;
        if (nativeObj != (void*)null)
        {
            global::System.IntPtr ptr = ((global::System.IntPtr)((void*)nativeObj));
            result = new global::BelneNor.MbMatrix(ptr, autorelease);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Always runs pdq. When bit 1 of flags is set, bit value 4 clear calls lpf and bit value 4 set
    /// calls delete with 88 bytes. Example: flags 1 selects lpf, and flags 5 selects
    /// delete(nativeObj, 88).
    /// </summary>
    internal static unsafe void* DestroyMbCheckTopologyParams(global::MbCheckTopologyParams* nativeObj, uint flags)
    {
        global::MbCheckTopologyParams* ptr = nativeObj;
        global::Module1.pdq(nativeObj);
        if ((flags & 1) != 0)
        {
            if ((flags & 4) == 0)
            {
                global::Module1.lpf(nativeObj);
            }
            else
            {
                global::Module1.delete(nativeObj, 88);
            }
        }
        return ptr;
    }

    /// <summary>
    /// MbTriangle, MbQuadrangle, MbElement and MbGridSegment each have an unwrap, a direct wrap and
    /// a destroy routine in this class. All of them follow the shared patterns, differing only in
    /// the routine that always runs and the byte count passed to delete.
    /// </summary>
    internal static unsafe global::MbTriangle* UnwrapMbTriangle(global::BelneNor.MbTriangle wrappedObj)
    {
        if (object.ReferenceEquals(wrappedObj, null))
        {
            throw new global::System.ArgumentNullException();
        }
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new global::System.ArgumentException("Argument contains null pointer to native object.");
        }
        return wrappedObj.NPtr;
    }

    /// <summary>
    /// Runs the shared checks and then returns the MbQuadrangle pointer.
    /// </summary>
    internal static unsafe global::MbQuadrangle* UnwrapMbQuadrangle(global::BelneNor.MbQuadrangle wrappedObj)
    {
        if (object.ReferenceEquals(wrappedObj, null))
        {
            throw new global::System.ArgumentNullException();
        }
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new global::System.ArgumentException("Argument contains null pointer to native object.");
        }
        return wrappedObj.NPtr;
    }

    /// <summary>
    /// Runs the shared checks and then returns the MbElement pointer.
    /// </summary>
    internal static unsafe global::MbElement* UnwrapMbElement(global::BelneNor.MbElement wrappedObj)
    {
        if (object.ReferenceEquals(wrappedObj, null))
        {
            throw new global::System.ArgumentNullException();
        }
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new global::System.ArgumentException("Argument contains null pointer to native object.");
        }
        return wrappedObj.NPtr;
    }

    /// <summary>
    /// Runs the shared checks and then returns the MbGridSegment pointer.
    /// </summary>
    internal static unsafe global::MbGridSegment* UnwrapMbGridSegment(global::BelneNor.MbGridSegment wrappedObj)
    {
        if (object.ReferenceEquals(wrappedObj, null))
        {
            throw new global::System.ArgumentNullException();
        }
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new global::System.ArgumentException("Argument contains null pointer to native object.");
        }
        return wrappedObj.NPtr;
    }

    /// <summary>
    /// Constructs MbTriangle directly with the given autorelease flag.
    /// </summary>
    internal static unsafe global::BelneNor.MbTriangle WrapMbTriangle(global::MbTriangle* nativeObj, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool autorelease)
    {
        global::BelneNor.MbTriangle result;
        if (nativeObj != (void*)null)
        {
            global::System.IntPtr ptr = ((global::System.IntPtr)((void*)nativeObj));
            result = new global::BelneNor.MbTriangle(ptr, autorelease);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Constructs MbQuadrangle directly with the given autorelease flag.
    /// </summary>
    internal static unsafe global::BelneNor.MbQuadrangle WrapMbQuadrangle(global::MbQuadrangle* nativeObj, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool autorelease)
    {
        global::BelneNor.MbQuadrangle result;
        if (nativeObj != (void*)null)
        {
            global::System.IntPtr ptr = ((global::System.IntPtr)((void*)nativeObj));
            result = new global::BelneNor.MbQuadrangle(ptr, autorelease);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Constructs MbElement directly with the given autorelease flag.
    /// </summary>
    internal static unsafe global::BelneNor.MbElement WrapMbElement(global::MbElement* nativeObj, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool autorelease)
    {
        global::BelneNor.MbElement result;
        if (nativeObj != (void*)null)
        {
            global::System.IntPtr ptr = ((global::System.IntPtr)((void*)nativeObj));
            result = new global::BelneNor.MbElement(ptr, autorelease);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Constructs MbGridSegment directly with the given autorelease flag.
    /// </summary>
    internal static unsafe global::BelneNor.MbGridSegment WrapMbGridSegment(global::MbGridSegment* nativeObj, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool autorelease)
    {
        global::BelneNor.MbGridSegment result;
        if (nativeObj != (void*)null)
        {
            global::System.IntPtr ptr = ((global::System.IntPtr)((void*)nativeObj));
            result = new global::BelneNor.MbGridSegment(ptr, autorelease);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// pgy always runs, and an odd flags value adds delete of 12 bytes.
    /// </summary>
    internal static unsafe void* DestroyMbTriangle(global::MbTriangle* nativeObj, uint flags)
    {
        global::MbTriangle* ptr = nativeObj;
        global::Module1.pgy(nativeObj);
        if ((flags & 1) != 0)
        {
            global::Module1.delete(nativeObj, 12);
        }
        return ptr;
    }

    /// <summary>
    /// pgz always runs, and an odd flags value adds delete of 16 bytes.
    /// </summary>
    internal static unsafe void* DestroyMbQuadrangle(global::MbQuadrangle* nativeObj, uint flags)
    {
        global::MbQuadrangle* ptr = nativeObj;
        global::Module1.pgz(nativeObj);
        if ((flags & 1) != 0)
        {
            global::Module1.delete(nativeObj, 16);
        }
        return ptr;
    }

    /// <summary>
    /// pha always runs, and an odd flags value adds delete of 24 bytes.
    /// </summary>
    internal static unsafe void* DestroyMbGridSegment(global::MbGridSegment* nativeObj, uint flags)
    {
        global::MbGridSegment* ptr = nativeObj;
        global::Module1.pha(nativeObj);
        if ((flags & 1) != 0)
        {
            global::Module1.delete(nativeObj, 24);
        }
        return ptr;
    }

    /// <summary>
    /// Always runs phb. With bit 1 of flags set, bit value 4 clear calls phc and bit value 4 set
    /// calls delete with 12 bytes; without bit 1 no release step runs.
    /// </summary>
    internal static unsafe void* DestroyMbFloatVector3D(global::MbFloatVector3D* nativeObj, uint flags)
    {
        global::MbFloatVector3D* ptr = nativeObj;
        global::Module1.phb(nativeObj);
        if ((flags & 1) != 0)
        {
            if ((flags & 4) == 0)
            {
                global::Module1.phc(nativeObj);
            }
            else
            {
                global::Module1.delete(nativeObj, 12);
            }
        }
        return ptr;
    }

    /// <summary>
    /// phd always runs, and an odd flags value adds delete of 48 bytes.
    /// </summary>
    internal static unsafe void* DestroyMbElement(global::MbElement* nativeObj, uint flags)
    {
        global::MbElement* ptr = nativeObj;
        global::Module1.phd(nativeObj);
        if ((flags & 1) != 0)
        {
            global::Module1.delete(nativeObj, 48);
        }
        return ptr;
    }

    /// <summary>
    /// Constructs MbRect directly from the pointer; null in gives null out.
    /// </summary>
    internal static unsafe global::BelneNor.MbRect WrapMbRect(global::MbRect* nativeObj, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool autorelease)
    {
        global::BelneNor.MbRect result;
        if (nativeObj != (void*)null)
        {
            result = new global::BelneNor.MbRect((global::System.IntPtr)((void*)nativeObj), autorelease);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Takes the factory path through wla and narrows the result to MbPlane.
    /// </summary>
    internal static unsafe global::BelneNor.MbPlane WrapMbPlane(global::MbPlane* nativeObj)
    {
        global::BelneNor.MbPlane result;
        if (nativeObj != (void*)null)
        {
            result = (global::BelneNor.MbPlane)global::BelneNor.ActualTypeObjFactory.wla(nativeObj);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Takes an MbContourOnSurface* and shares wlb with WrapMbContourOnSurface. A pointer whose wlb
    /// object is not an MbContourOnPlane throws InvalidCastException here, while the surface
    /// wrapper's own cast may still accept it.
    /// </summary>
    internal static unsafe global::BelneNor.MbContourOnPlane WrapMbContourOnPlane(global::MbContourOnSurface* nativeObj)
    {
        global::BelneNor.MbContourOnPlane result;
        if (nativeObj != (void*)null)
        {
            result = (global::BelneNor.MbContourOnPlane)global::BelneNor.ActualTypeObjFactory.wlb(nativeObj);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Narrows the wlb result to MbContourOnSurface; a null pointer returns null without calling
    /// wlb.
    /// </summary>
    internal static unsafe global::BelneNor.MbContourOnSurface WrapMbContourOnSurface(global::MbContourOnSurface* nativeObj)
    {
        global::BelneNor.MbContourOnSurface result;
        if (nativeObj != (void*)null)
        {
            result = (global::BelneNor.MbContourOnSurface)global::BelneNor.ActualTypeObjFactory.wlb(nativeObj);
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Constructs MbBreak directly; this is the reverse of UnwrapMbBreak.
    /// </summary>
    internal static unsafe global::BelneNor.MbBreak WrapMbBreak(global::MbBreak* nativeObj, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool autorelease)
    {
        global::BelneNor.MbBreak result;
        if (nativeObj != (void*)null)
        {
            result = new global::BelneNor.MbBreak((global::System.IntPtr)((void*)nativeObj), autorelease);
        }
        else
        {
            result = null;
        }
        return result;
    }

    internal static unsafe global::BelneNor.MbRect1D CloneMbRect1D(global::MbRect1D* nativeObj)
    {
        global::MbRect1D* memory = (global::MbRect1D*)global::Module1.@new(((ulong)16));
        bool constructed = false;
        global::MbRect1D* result;
        try
        {
            if (memory != null)
            {
                result = global::Module1.poc(memory, nativeObj);
                constructed = true;
            }
            else
            {
                // When @new gives null, poc is skipped, and constructed is set so the finally
                // block does not call delete.
                result = null;
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                global::Module1.delete(memory, 16);
            }
        }
        global::System.IntPtr ptr = ((global::System.IntPtr)((void*)result));
        return new global::BelneNor.MbRect1D(ptr, true);
    }

    /// <summary>
    /// Runs the shared checks and then returns the MbRect1D pointer.
    /// </summary>
    internal static unsafe global::MbRect1D* UnwrapMbRect1D(global::BelneNor.MbRect1D wrappedObj)
    {
        if (object.ReferenceEquals(wrappedObj, null))
        {
            throw new global::System.ArgumentNullException();
        }
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new global::System.ArgumentException("Argument contains null pointer to native object.");
        }
        return wrappedObj.NPtr;
    }

    /// <summary>
    /// prg always runs, and an odd flags value adds delete of 96 bytes.
    /// </summary>
    internal static unsafe void* DestroyMbControlData3D(global::MbControlData3D* nativeObj, uint flags)
    {
        global::MbControlData3D* ptr = nativeObj;
        global::Module1.prg(nativeObj);
        if ((flags & 1) != 0)
        {
            global::Module1.delete(nativeObj, 96);
        }
        return ptr;
    }

    /// <summary>
    /// Runs the shared null and IsEmptyWrapper checks and then returns the MbControlData3D pointer.
    /// </summary>
    internal static unsafe global::MbControlData3D* UnwrapMbControlData3D(global::BelneNor.MbControlData3D wrappedObj)
    {
        if (object.ReferenceEquals(wrappedObj, null))
        {
            throw new global::System.ArgumentNullException();
        }
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new global::System.ArgumentException("Argument contains null pointer to native object.");
        }
        return wrappedObj.NPtr;
    }
}
