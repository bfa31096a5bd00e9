internal partial class Module1
{
    /// <summary>
    /// Wraps a native planar grid pointer in a new managed MbPlanarGrid. A null pointer gives null,
    /// so callers never get a wrapper around a zero pointer. The grid wrapper is built directly
    /// instead of through ActualTypeObjFactory, and autorelease is passed through unchanged as the
    /// second constructor argument.
    /// </summary>
    internal static unsafe BelneNor.MbPlanarGrid WrapPlanarGrid(MbPlanarGrid* nativeObj, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool autorelease) {
        if (nativeObj != null) {
            return new BelneNor.MbPlanarGrid(new System.IntPtr(nativeObj), autorelease);
        }
        else {
            return null;
        }
    }

    #region <class MbCurve3D>
    /// <summary>
    /// A null native curve maps to null; any other pointer goes through
    /// ActualTypeObjFactory.ConstructObject. The result is cast to MbCurve3D, so a factory result
    /// of an unrelated type throws InvalidCastException instead of returning a wrong wrapper.
    /// </summary>
    internal static unsafe BelneNor.MbCurve3D WrapCurve3D(MbCurve3D* nativeObj) {
        if (nativeObj != null) {
            return (BelneNor.MbCurve3D)BelneNor.ActualTypeObjFactory.ConstructObject(nativeObj);
        }
        else {
            return null;
        }
    }
    #endregion<class MbCurve3D>

    #region <class MbContour3D>
    /// <summary>
    /// Follows the same null check and factory-then-cast steps as WrapCurve3D, here for contours.
    /// </summary>
    internal static unsafe BelneNor.MbContour3D WrapContour3D(MbContour3D* nativeObj) {
        if (nativeObj != null) {
            return (BelneNor.MbContour3D)BelneNor.ActualTypeObjFactory.ConstructObject(nativeObj);
        }
        else {
            return null;
        }
    }
    #endregion<class MbContour3D>

    /// <summary>
    /// Runs the native destructor every time; the storage is released only when bit 0 of flags is
    /// set. With flags 0 the object is torn down in place and its memory stays with the caller;
    /// with flags 1 both steps happen. Each Destroy method below works the same way, with its own
    /// destructor and the byte count shown at its delete call.
    /// </summary>
    internal static unsafe void* DestroyMiterValues(MbMiterValues* obj, uint flags) {
        MiterValuesDestructor(obj);
        if ((flags & 1u) != 0u) {
            delete(obj, 104ul);
        }
        // The same pointer value is returned in both cases; once bit 0 has caused the delete, it
        // must not be dereferenced.
        return obj;
    }
    /// <summary>
    /// Converts a managed SheetRibValues wrapper back to its native pointer for a native call. A
    /// null reference throws ArgumentNullException, and a wrapper whose native pointer is empty
    /// throws ArgumentException, so a non-null return is the only success path.
    /// </summary>
    internal static unsafe SheetRibValues* UnwrapSheetRibValues(BelneNor.SheetRibValues wrappedObj) {
        // object.ReferenceEquals is used so that any overloaded equality operator on the wrapper
        // type plays no part in the null test.
        if (object.ReferenceEquals(wrappedObj, null)) {
            throw new System.ArgumentNullException();
        }
        // A wrapper object can exist without a native object behind it; this check stops such an
        // empty wrapper from reaching native code as a zero pointer.
        if (wrappedObj.IsEmptyWrapper) {
            throw new System.ArgumentException("Argument contains null pointer to native object.");
        }
        return wrappedObj.NPtr;
    }
    /// <summary>
    /// Makes an owned managed copy of a native placement. It allocates a block, copy-constructs
    /// nativeObj into it and wraps the copy with true as the second constructor argument. This is
    /// the argument position that WrapPlanarGrid fills from its autorelease flag.
    /// </summary>
    internal static unsafe BelneNor.MbPlacement3D CopyPlacement3D(MbPlacement3D* nativeObj) {
        MbPlacement3D* memory = (MbPlacement3D*)AllocateBlock(104ul);
        MbPlacement3D* copy = null;
        try {
            // If AllocateBlock returns null, the copy constructor is skipped, copy stays null and
            // the wrapper is built around a zero pointer.
            if (memory != null) {
                copy = CopyConstructPlacement3D(memory, nativeObj);
            }
        }
        catch {
            FreePlacementBlock(memory);
            throw;
        }
        return new BelneNor.MbPlacement3D(new System.IntPtr(copy), true);
    }
    /// <summary>
    /// Resolves the managed wrapper through the factory and returns null for a null pointer, as
    /// WrapCurve3D does.
    /// </summary>
    internal static unsafe BelneNor.SheetRibValues WrapSheetRibValues(SheetRibValues* nativeObj) {
        if (nativeObj != null) {
            return (BelneNor.SheetRibValues)BelneNor.ActualTypeObjFactory.ConstructObject(nativeObj);
        }
        else {
            return null;
        }
    }
    /// <summary>
    /// Performs the same two checks as UnwrapSheetRibValues: a null reference throws
    /// ArgumentNullException, an empty wrapper throws ArgumentException, and otherwise NPtr is
    /// returned.
    /// </summary>
    internal static unsafe MbStampingValues* UnwrapStampingValues(BelneNor.MbStampingValues wrappedObj) {
        if (object.ReferenceEquals(wrappedObj, null)) {
            throw new System.ArgumentNullException();
        }
        if (wrappedObj.IsEmptyWrapper) {
            throw new System.ArgumentException("Argument contains null pointer to native object.");
        }
        return wrappedObj.NPtr;
    }
    /// <summary>
    /// Faces are wrapped through the factory; a null face pointer gives null instead of an
    /// exception.
    /// </summary>
    internal static unsafe BelneNor.MbFace WrapFace(MbFace* nativeObj) {
        if (nativeObj != null) {
            return (BelneNor.MbFace)BelneNor.ActualTypeObjFactory.ConstructObject(nativeObj);
        }
        else {
            return null;
        }
    }
    internal static unsafe BelneNor.MbStampingValues CopyStampingValues(MbStampingValues* nativeObj) {
        MbStampingValues* memory = (MbStampingValues*)@new(48ul);
        MbStampingValues* copy = null;
        try {
            if (memory != null) {
                copy = CopyConstructStampingValues(memory, nativeObj);
            }
        }
        catch {
            delete(memory, 48ul);
            throw;
        }
        return new BelneNor.MbStampingValues(new System.IntPtr(copy), true);
    }
    /// <summary>
    /// Uses the same null and empty-wrapper checks as the other Unwrap methods; only the native
    /// type differs.
    /// </summary>
    internal static unsafe _C3D.MbSolidToSheetMetalValues* UnwrapSolidToSheetMetalValues(BelneNor.MbSolidToSheetMetalValues wrappedObj) {
        if (object.ReferenceEquals(wrappedObj, null)) {
            throw new System.ArgumentNullException();
        }
        if (wrappedObj.IsEmptyWrapper) {
            throw new System.ArgumentException("Argument contains null pointer to native object.");
        }
        return wrappedObj.NPtr;
    }
    /// <summary>
    /// Appends one factory-built MbFace wrapper per element of the native face vector, in index
    /// order. dest_items is not cleared first, so existing entries stay ahead of the new ones. For
    /// example, a collection holding 2 faces ends with 5 after a 3-element vector is copied.
    /// </summary>
    internal static unsafe void CopyFacesTo(Native.LayoutRecord94* src_items_n, System.Collections.Generic.ICollection<BelneNor.MbFace> dest_items) {
        // FaceVectorSize is called again on every pass rather than cached. An empty vector adds
        // nothing and never touches dest_items.
        for (ulong index = 0ul; index < FaceVectorSize(src_items_n); index++) {
            // Each element is read with FaceVectorAt, turned into a face pointer by
            // GetFacePointer, then built and cast by the factory.
            dest_items.Add((BelneNor.MbFace)BelneNor.ActualTypeObjFactory.ConstructObject(GetFacePointer(FaceVectorAt(src_items_n, index))));
        }
    }
    internal static unsafe BelneNor.MbClosedCornerValues CopyClosedCornerValues(MbClosedCornerValues* nativeObj) {
        MbClosedCornerValues* memory = (MbClosedCornerValues*)@new(96ul);
        MbClosedCornerValues* copy = null;
        try {
            if (memory != null) {
                copy = CopyConstructClosedCornerValues(memory, nativeObj);
            }
        }
        catch {
            delete(memory, 96ul);
            throw;
        }
        return new BelneNor.MbClosedCornerValues(new System.IntPtr(copy), true);
    }
    /// <summary>
    /// Handle destroyer with the flags rule of DestroyMiterValues: the destructor always runs, and
    /// bit 0 adds a delete with the byte count shown.
    /// </summary>
    internal static unsafe void* DestroyAtvHandle(NativeBlock8Bytes12* obj, uint flags) {
        NativeBlock8Bytes12Destructor(obj);
        if ((flags & 1u) != 0u) {
            delete(obj, 8ul);
        }
        return obj;
    }
    internal static unsafe void* DestroyAfnHandle(NativeBlock8Bytes11* obj, uint flags) {
        NativeBlock8Bytes11Destructor(obj);
        if ((flags & 1u) != 0u) {
            delete(obj, 8ul);
        }
        return obj;
    }
    internal static unsafe void* DestroyAbpHandle(NativeBlock8Bytes02* obj, uint flags) {
        NativeBlock8Bytes02Destructor(obj);
        if ((flags & 1u) != 0u) {
            delete(obj, 8ul);
        }
        return obj;
    }
    /// <summary>
    /// The destructor runs first; the block is freed only if flags has bit 0 set.
    /// </summary>
    internal static unsafe void* DestroyStepData(MbStepData* obj, uint flags) {
        StepDataDestructor(obj);
        if ((flags & 1u) != 0u) {
            delete(obj, 48ul);
        }
        return obj;
    }
    /// <summary>
    /// Follows the same flags rule; the destructor must run before delete, because the object is
    /// unusable after its memory is released.
    /// </summary>
    internal static unsafe void* DestroyAvcHandle(Native.LayoutRecord72* obj, uint flags) {
        LayoutRecord72Destructor(obj);
        if ((flags & 1u) != 0u) {
            delete(obj, 24ul);
        }
        return obj;
    }
    internal static unsafe void* DestroyAvfHandle(Native.LayoutRecord71* obj, uint flags) {
        LayoutRecord71Destructor(obj);
        if ((flags & 1u) != 0u) {
            delete(obj, 24ul);
        }
        return obj;
    }
    /// <summary>
    /// Builds a native range object in place over caller-owned memory. obj is reinterpreted as the
    /// block type that ConstructBlock8_113 fills from surfaces and container. obj is returned so
    /// the call can be chained like a constructor.
    /// </summary>
    internal static unsafe Native.SurfaceRangeA* ConstructAvdFromSurfaces(Native.SurfaceRangeA* obj, MbSurface** surfaces, Native._Container_base0* container) {
        ConstructBlock8_113((Native.Block8_113*)obj, surfaces, container);
        return obj;
    }
    /// <summary>
    /// Does the same in-place construction as ConstructAvdFromSurfaces, but through
    /// ConstructBlock8_112.
    /// </summary>
    internal static unsafe Native.SurfaceRangeB* ConstructAvgFromSurfaces(Native.SurfaceRangeB* obj, MbSurface** surfaces, Native._Container_base0* container) {
        ConstructBlock8_112((Native.Block8_112*)obj, surfaces, container);
        return obj;
    }
    /// <summary>
    /// The destructor always runs; bit 0 of flags decides whether the storage is released as well.
    /// </summary>
    internal static unsafe void* DestroyEdgeFunction(MbEdgeFunction* obj, uint flags) {
        EdgeFunctionDestructor(obj);
        if ((flags & 1u) != 0u) {
            delete(obj, 24ul);
        }
        return obj;
    }
    internal static unsafe void* DestroyAgjHandle(Native.LayoutRecord89* obj, uint flags) {
        LayoutRecord89Destructor(obj);
        if ((flags & 1u) != 0u) {
            delete(obj, 24ul);
        }
        return obj;
    }
    internal static unsafe void* DestroyAwkHandle(Native.LayoutRecord101* obj, uint flags) {
        LayoutRecord101Destructor(obj);
        if ((flags & 1u) != 0u) {
            delete(obj, 24ul);
        }
        return obj;
    }
    /// <summary>
    /// Constructs the range in the memory at obj by reinterpreting it for ConstructBlock8_116; no
    /// memory is allocated here.
    /// </summary>
    internal static unsafe Native.NativeBlock8Bytes02Range* ConstructAwiFromAbp(Native.NativeBlock8Bytes02Range* obj, NativeBlock8Bytes02* items, Native._Container_base0* container) {
        ConstructBlock8_116((Native.Block8_116*)obj, items, container);
        return obj;
    }
    /// <summary>
    /// Performs in-place construction through ConstructBlock8_118 and returns obj for chaining.
    /// </summary>
    internal static unsafe Native.NativeBlock8Bytes31Range* ConstructAwlFromAfs(Native.NativeBlock8Bytes31Range* obj, NativeBlock8Bytes31* items, Native._Container_base0* container) {
        ConstructBlock8_118((Native.Block8_118*)obj, items, container);
        return obj;
    }
    internal static unsafe void* DestroyAfsHandle(NativeBlock8Bytes31* obj, uint flags) {
        NativeBlock8Bytes31Destructor(obj);
        if ((flags & 1u) != 0u) {
            delete(obj, 8ul);
        }
        return obj;
    }
    internal static unsafe void* DestroyYsHandle(Native.LayoutRecord48* obj, uint flags) {
        LayoutRecord48Destructor(obj);
        if ((flags & 1u) != 0u) {
            delete(obj, 24ul);
        }
        return obj;
    }
    internal static unsafe void* DestroyYpHandle(Native.LayoutRecord56* obj, uint flags) {
        LayoutRecord56Destructor(obj);
        if ((flags & 1u) != 0u) {
            delete(obj, 24ul);
        }
        return obj;
    }
    /// <summary>
    /// Reinterprets obj for ConstructBlock8_106 and returns the same pointer; the caller owns the
    /// memory.
    /// </summary>
    internal static unsafe Native.Block8_132* ConstructAchFromCurvature(Native.Block8_132* obj, MbCurvature* items, Native._Container_base0* container) {
        ConstructBlock8_106((Native.Block8_106*)obj, items, container);
        return obj;
    }
    /// <summary>
    /// Builds the matrix range in place through ConstructBlock8_110.
    /// </summary>
    internal static unsafe Native.MatrixRange* ConstructAtdFromMatrix(Native.MatrixRange* obj, MbMatrix3D* items, Native._Container_base0* container) {
        ConstructBlock8_110((Native.Block8_110*)obj, items, container);
        return obj;
    }
    /// <summary>
    /// Builds the point range in place through ConstructBlock8_109.
    /// </summary>
    internal static unsafe Native.FloatPointRange* ConstructAwzFromPoints(Native.FloatPointRange* obj, MbFloatPoint3D* items, Native._Container_base0* container) {
        ConstructBlock8_109((Native.Block8_109*)obj, items, container);
        return obj;
    }
    /// <summary>
    /// Builds the point range in place through ConstructBlock8_105.
    /// </summary>
    internal static unsafe Native.Block8_131* ConstructAwxFromPoints(Native.Block8_131* obj, MbCartPoint3D* items, Native._Container_base0* container) {
        ConstructBlock8_105((Native.Block8_105*)obj, items, container);
        return obj;
    }
    internal static unsafe void* DestroyYuHandle(Native.LayoutRecord31* obj, uint flags) {
        LayoutRecord31Destructor(obj);
        if ((flags & 1u) != 0u) {
            delete(obj, 24ul);
        }
        return obj;
    }
    /// <summary>
    /// Default initialization: the composite is set up through its CompositeBase view, and the same
    /// pointer is returned.
    /// </summary>
    internal static unsafe Native.CompositeA* InitializeAxt(Native.CompositeA* obj) {
        InitializeCompositeBase((Native.CompositeBase*)obj);
        return obj;
    }
    internal static unsafe Native.CompositeB* InitializeAxu(Native.CompositeB* obj) {
        InitializeCompositeBase((Native.CompositeBase*)obj);
        return obj;
    }
    /// <summary>
    /// Overload that passes both parts on to the two-part InitializeCompositeBase, so the composite
    /// starts from first and second instead of defaults.
    /// </summary>
    internal static unsafe Native.CompositeA* InitializeAxt(Native.CompositeA* obj, Native.CompositePartA* first, Native.CompositePartB* second) {
        InitializeCompositeBase((Native.CompositeBase*)obj, first, second);
        return obj;
    }
    internal static unsafe Native.CompositeB* InitializeAxu(Native.CompositeB* obj, Native.CompositePartA* first, Native.CompositePartB* second) {
        InitializeCompositeBase((Native.CompositeBase*)obj, first, second);
        return obj;
    }
    /// <summary>
    /// Deleter callback: a null pointer is ignored. Otherwise the destructor runs and the block is
    /// freed, so this must be the only release of a given pointer. The deleter argument is not
    /// read.
    /// </summary>
    internal static unsafe void ReleaseAxr(BelneNor.Record16Deleter* deleter, Native.Record16* ptr) {
        if (ptr != null) {
            Record16Destructor(ptr);
            delete(ptr, 16ul);
        }
    }
    /// <summary>
    /// The destructor always runs; bit 0 of flags decides whether the 16-byte delete follows.
    /// </summary>
    internal static unsafe void* DestroyAxr(Native.Record16* obj, uint flags) {
        Record16Destructor(obj);
        if ((flags & 1u) != 0u) {
            delete(obj, 16ul);
        }
        return obj;
    }
    /// <summary>
    /// Returns long.MinValue.
    /// </summary>
    internal static long MinimumInt64() {
        return long.MinValue;
    }
    /// <summary>
    /// Checks whether sizeOfType times count stays below 2^63. The product is formed in double, so
    /// even huge operands cannot wrap around as a ulong multiplication would. For example, 8 and
    /// 1000 give 8000, which returns true, while 8 and 2^61 give exactly 2^63, which returns false.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool TestNewSize(ulong sizeOfType, ulong count) {
        // The comparison is strict, so a product equal to the limit counts as too large. Very
        // large products are only accurate to double precision.
        return (double)sizeOfType * (double)count < 9.223372036854776e+18;
    }
    /// <summary>
    /// Passes n to ResizeApzCore with false fixed as the third argument.
    /// </summary>
    internal static unsafe void ResizeApz(Block40Record108* vector, ulong n) {
        ResizeApzCore(vector, n, false);
    }
    /// <summary>
    /// Returns whichever pointer addresses the larger value. On a tie the left pointer wins, so
    /// _Left = 5 and _Right = 5 returns _Left. Both pointers must be dereferenceable.
    /// </summary>
    internal static unsafe ulong* GreaterUInt64Pointer(ulong* _Left, ulong* _Right) {
        if (*_Left >= *_Right) {
            return _Left;
        }
        else {
            return _Right;
        }
    }
    /// <summary>
    /// Thin forwarder to FillApzCore that returns its result unchanged.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool FillApz(Block40Record108* vector, ulong fillCount, long* fillData) {
        return FillApzCore(vector, fillCount, fillData);
    }
    /// <summary>
    /// Forwards to FillApzAtCore with the count and start index as given; no range check happens
    /// here.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool FillApzAt(Block40Record108* vector, ulong fillCount, ulong startIndex) {
        return FillApzAtCore(vector, fillCount, startIndex);
    }
    /// <summary>
    /// Returns FindApz's index unchanged; ContainsApz treats ulong.MaxValue from it as not found.
    /// </summary>
    internal static unsafe ulong IndexOfApz(Block40Record108* vector, long* item) {
        return FindApz(vector, item);
    }
    /// <summary>
    /// True unless FindApz returns ulong.MaxValue. The same call as IndexOfApz backs this answer,
    /// so the two cannot disagree.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ContainsApz(Block40Record108* vector, long* item) {
        return FindApz(vector, item) != ulong.MaxValue;
    }
    /// <summary>
    /// Forwards to EmplaceApzCore and returns its element pointer.
    /// </summary>
    internal static unsafe long* EmplaceApz(Block40Record108* vector, ulong n) {
        return EmplaceApzCore(vector, n);
    }
    /// <summary>
    /// Compares the pointed-to values, not the addresses: two separate slots both holding 7 count
    /// as equal.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool EqualInt64Pointers(long* item1, long* item2) {
        return *item1 == *item2;
    }
    /// <summary>
    /// The ulong counterpart of ResizeApz; it also passes false as the third argument.
    /// </summary>
    internal static unsafe void ResizeAkw(Block40Record114* vector, ulong n) {
        ResizeAkwCore(vector, n, false);
    }
    /// <summary>
    /// Forwards to FillAkwCore and returns its result.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool FillAkw(Block40Record114* vector, ulong fillCount, ulong* fillData) {
        return FillAkwCore(vector, fillCount, fillData);
    }
    /// <summary>
    /// Forwards to FillAkwAtCore, leaving the range check to that function.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool FillAkwAt(Block40Record114* vector, ulong fillCount, ulong startIndex) {
        return FillAkwAtCore(vector, fillCount, startIndex);
    }
    /// <summary>
    /// Returns FindAkw's index; ulong.MaxValue there is read as absent by ContainsAkw.
    /// </summary>
    internal static unsafe ulong IndexOfAkw(Block40Record114* vector, ulong* item) {
        return FindAkw(vector, item);
    }
    /// <summary>
    /// True when FindAkw returns anything other than ulong.MaxValue.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ContainsAkw(Block40Record114* vector, ulong* item) {
        return FindAkw(vector, item) != ulong.MaxValue;
    }
    /// <summary>
    /// Forwards to EmplaceAkwCore and returns the element pointer it gives.
    /// </summary>
    internal static unsafe ulong* EmplaceAkw(Block40Record114* vector, ulong n) {
        return EmplaceAkwCore(vector, n);
    }
    /// <summary>
    /// Compares the values behind the pointers; identical addresses are not required.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool EqualUInt64Pointers(ulong* item1, ulong* item2) {
        return *item1 == *item2;
    }
    /// <summary>
    /// The destructor always runs; bit 0 of flags also frees the 328-byte block.
    /// </summary>
    internal static unsafe void* DestroyMeshSurfaceValues(MeshSurfaceValues* obj, uint flags) {
        MeshSurfaceValuesDestructor(obj);
        if ((flags & 1u) != 0u) {
            delete(obj, 328ul);
        }
        return obj;
    }
    /// <summary>
    /// Follows the same flags rule as DestroyMeshSurfaceValues, with its own destructor and byte
    /// count.
    /// </summary>
    internal static unsafe void* DestroyNurbsSurfaceValues(NurbsSurfaceValues* obj, uint flags) {
        NurbsSurfaceValuesDestructor(obj);
        if ((flags & 1u) != 0u) {
            delete(obj, 200ul);
        }
        return obj;
    }

    #region <class MbShellsIntersectionData_RPArray>
    /// <summary>
    /// Reads the GCHandle stored as a 64-bit value in the first 8 bytes of the native block and
    /// returns the managed array it refers to. The slot must hold a handle from
    /// SetShellsIntersectionData that has not yet been freed.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe BelneNor.MbShellsIntersectionData_RPArray GetShellsIntersectionData(HandleBlockO* wrappedObj) {
        // The stored integer is rebuilt into an IntPtr before GCHandle.FromIntPtr, because the
        // block keeps the handle as a plain long, not as a handle type.
        return (BelneNor.MbShellsIntersectionData_RPArray)System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(*(long*)wrappedObj)).Target;
    }
    /// <summary>
    /// Frees the GCHandle held in the block, which releases the handle's hold on the managed array.
    /// The slot is then zeroed, so the block no longer holds the freed handle value.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeShellsIntersectionHandle(HandleBlockO* wrappedObj) {
        System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(*(long*)wrappedObj)).Free();
        *(long*)wrappedObj = 0;
    }
    /// <summary>
    /// Allocates a normal GCHandle for t and writes its 64-bit value into the block. This keeps t
    /// reachable for as long as the native side holds the block. Any handle already in the slot is
    /// overwritten without being freed, so release it with FreeShellsIntersectionHandle first.
    /// </summary>
    internal static unsafe HandleBlockO* SetShellsIntersectionData(HandleBlockO* wrappedObj, BelneNor.MbShellsIntersectionData_RPArray t) {
        *(long*)wrappedObj = System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(t)).ToInt64();
        // Returns the block pointer so the call can be used where a constructed object is
        // expected.
        return wrappedObj;
    }
    #endregion<class MbShellsIntersectionData_RPArray>

    /// <summary>
    /// Deleter for stitch parameters: nothing happens on null. Otherwise the destructor runs and
    /// then the block is deleted, in that order, because the object cannot be destroyed after its
    /// memory is gone.
    /// </summary>
    internal static unsafe void ReleaseShellStitchParams(BelneNor.ShellStitchParamsDeleter* deleter, MbShellStitchParams* ptr) {
        if (ptr != null) {
            ShellStitchParamsDestructor(ptr);
            delete(ptr, 32ul);
        }
    }
    /// <summary>
    /// Follows the null-check, destroy, delete pattern of ReleaseShellStitchParams with the cutting
    /// parameters' own destructor and size.
    /// </summary>
    internal static unsafe void ReleaseShellCuttingParams(BelneNor.ShellCuttingParamsDeleter* deleter, MbShellCuttingParams* ptr) {
        if (ptr != null) {
            ShellCuttingParamsDestructor(ptr);
            delete(ptr, 312ul);
        }
    }
    /// <summary>
    /// Calls delete directly, with no null check and no destructor call, unlike the Release methods
    /// around it.
    /// </summary>
    internal static unsafe void DeleteProlongState(BelneNor.ProlongStateDeleter* deleter, MbShellCuttingParams.ProlongState* ptr) {
        delete(ptr, 2ul);
    }
    /// <summary>
    /// A null pointer is ignored; otherwise the destructor runs before delete.
    /// </summary>
    internal static unsafe void ReleaseRectifyValues(BelneNor.RectifyValuesDeleter* deleter, RectifyValues* ptr) {
        if (ptr != null) {
            RectifyValuesDestructor(ptr);
            delete(ptr, 184ul);
        }
    }
    /// <summary>
    /// Like DeleteProlongState, this goes straight to delete without a null test or destructor.
    /// </summary>
    internal static unsafe void DeleteMedianShellValues(BelneNor.MedianShellValuesDeleter* deleter, MedianShellValues* ptr) {
        delete(ptr, 48ul);
    }
    /// <summary>
    /// After the destructor, the memory goes back through FreeMemory rather than delete. This
    /// matches the branch DestroyMedianShellParams takes when flags bit 2 is clear.
    /// </summary>
    internal static unsafe void ReleaseMedianShellParams(BelneNor.MedianShellParamsDeleter* deleter, MbMedianShellParams* ptr) {
        if (ptr != null) {
            MedianShellParamsDestructor(ptr);
            FreeMemory(ptr);
        }
    }
    /// <summary>
    /// Null is ignored; the destructor runs, then FreeMemory releases the block, as in
    /// ReleaseMedianShellParams.
    /// </summary>
    internal static unsafe void ReleasePatchShellParams(BelneNor.PatchShellParamsDeleter* deleter, MbPatchShellParams* ptr) {
        if (ptr != null) {
            PatchShellParamsDestructor(ptr);
            FreeMemory(ptr);
        }
    }
    /// <summary>
    /// Destroys, then releases the block with FreeMemory; a null pointer does nothing.
    /// </summary>
    internal static unsafe void ReleaseLoftedCurvesShellParams(BelneNor.LoftedCurvesShellParamsDeleter* deleter, MbLoftedCurvesShellParams* ptr) {
        if (ptr != null) {
            LoftedCurvesShellParamsDestructor(ptr);
            FreeMemory(ptr);
        }
    }
    internal static unsafe void ReleaseLoftedPointsShellParams(BelneNor.LoftedPointsShellParamsDeleter* deleter, MbLoftedPointsShellParams* ptr) {
        if (ptr != null) {
            LoftedPointsShellParamsDestructor(ptr);
            FreeMemory(ptr);
        }
    }
    /// <summary>
    /// Destroys, then releases with FreeMemory, matching the bit-2-clear branch of
    /// DestroyEvolutionShellParams.
    /// </summary>
    internal static unsafe void ReleaseEvolutionShellParams(BelneNor.EvolutionShellParamsDeleter* deleter, MbEvolutionShellParams* ptr) {
        if (ptr != null) {
            EvolutionShellParamsDestructor(ptr);
            FreeMemory(ptr);
        }
    }
    /// <summary>
    /// Returns to the delete-based release: after the destructor, the block is freed with delete
    /// and the byte count shown.
    /// </summary>
    internal static unsafe void ReleaseGridShellParams(BelneNor.GridShellParamsDeleter* deleter, MbGridShellParams* ptr) {
        if (ptr != null) {
            GridShellParamsDestructor(ptr);
            delete(ptr, 24ul);
        }
    }
    internal static unsafe void ReleaseElementarySolidParams(BelneNor.ElementarySolidParamsDeleter* deleter, MbElementarySolidParams* ptr) {
        if (ptr != null) {
            ElementarySolidParamsDestructor(ptr);
            delete(ptr, 64ul);
        }
    }
    /// <summary>
    /// Null is ignored; otherwise the destructor runs, then delete.
    /// </summary>
    internal static unsafe void ReleaseBooleanOperationParams(BelneNor.BooleanOperationParamsDeleter* deleter, MbBooleanOperationParams* ptr) {
        if (ptr != null) {
            BooleanOperationParamsDestructor(ptr);
            delete(ptr, 32ul);
        }
    }
    internal static unsafe void ReleaseShellFilletValues(BelneNor.ShellFilletValuesDeleter* deleter, MbShellFilletValues* ptr) {
        if (ptr != null) {
            ShellFilletValuesDestructor(ptr);
            delete(ptr, 272ul);
        }
    }
    internal static unsafe void ReleaseSymmetrySolidParams(BelneNor.SymmetrySolidParamsDeleter* deleter, MbSymmetrySolidParams* ptr) {
        if (ptr != null) {
            SymmetrySolidParamsDestructor(ptr);
            delete(ptr, 320ul);
        }
    }
    /// <summary>
    /// Null is ignored; otherwise the destructor runs before the block is deleted.
    /// </summary>
    internal static unsafe void ReleaseShellFullFilletParams(BelneNor.ShellFullFilletParamsDeleter* deleter, MbShellFullFilletParams* ptr) {
        if (ptr != null) {
            ShellFullFilletParamsDestructor(ptr);
            delete(ptr, 88ul);
        }
    }
    internal static unsafe void ReleaseShellChamferParams(BelneNor.ShellChamferParamsDeleter* deleter, MbShellChamferParams* ptr) {
        if (ptr != null) {
            ShellChamferParamsDestructor(ptr);
            delete(ptr, 152ul);
        }
    }
    internal static unsafe void ReleaseHoleSolidParams(BelneNor.HoleSolidParamsDeleter* deleter, MbHoleSolidParams* ptr) {
        if (ptr != null) {
            HoleSolidParamsDestructor(ptr);
            delete(ptr, 120ul);
        }
    }
    internal static unsafe void ReleaseLocalCubePhantomParams(BelneNor.LocalCubePhantomParamsDeleter* deleter, MbLocalCubePhantomParams* ptr) {
        if (ptr != null) {
            LocalCubePhantomParamsDestructor(ptr);
            delete(ptr, 320ul);
        }
    }
    /// <summary>
    /// Follows the same null check, destructor, delete sequence as the other Release methods.
    /// </summary>
    internal static unsafe void ReleaseSmoothPhantomParams(BelneNor.SmoothPhantomParamsDeleter* deleter, MbSmoothPhantomParams* ptr) {
        if (ptr != null) {
            SmoothPhantomParamsDestructor(ptr);
            delete(ptr, 176ul);
        }
    }
    internal static unsafe void ReleaseSmoothPhantomResult(BelneNor.SmoothPhantomResultDeleter* deleter, MbSmoothPhantomResult* ptr) {
        if (ptr != null) {
            SmoothPhantomResultDestructor(ptr);
            delete(ptr, 24ul);
        }
    }
    internal static unsafe void ReleaseSmoothPositionDataResults(BelneNor.SmoothPositionDataResultsDeleter* deleter, MbSmoothPositionDataResults* ptr) {
        if (ptr != null) {
            SmoothPositionDataResultsDestructor(ptr);
            delete(ptr, 24ul);
        }
    }
    /// <summary>
    /// Destroys the bundle, then deletes it; a null pointer does nothing.
    /// </summary>
    internal static unsafe void ReleaseFilletBundle(BelneNor.FilletBundleDeleter* deleter, MbFilletBundle* ptr) {
        if (ptr != null) {
            FilletBundleDestructor(ptr);
            delete(ptr, 96ul);
        }
    }
    internal static unsafe void ReleaseSectionRail(BelneNor.SectionRailDeleter* deleter, MbSectionRail* ptr) {
        if (ptr != null) {
            SectionRailDestructor(ptr);
            delete(ptr, 232ul);
        }
    }
    internal static unsafe void ReleaseSectionRule(BelneNor.SectionRuleDeleter* deleter, MbSectionRule* ptr) {
        if (ptr != null) {
            SectionRuleDestructor(ptr);
            delete(ptr, 48ul);
        }
    }
    internal static unsafe void ReleaseCutShellSilhouetteResult(BelneNor.CutShellSilhouetteResultDeleter* deleter, MbCutShellSilhouetteResult* ptr) {
        if (ptr != null) {
            CutShellSilhouetteResultDestructor(ptr);
            delete(ptr, 48ul);
        }
    }
    /// <summary>
    /// Destroys, then deletes; the deleter argument is not read, as in the other Release methods.
    /// </summary>
    internal static unsafe void ReleaseExtensionShellParams(BelneNor.ExtensionShellParamsDeleter* deleter, MbExtensionShellParams* ptr) {
        if (ptr != null) {
            ExtensionShellParamsDestructor(ptr);
            delete(ptr, 376ul);
        }
    }
    internal static unsafe void ReleaseRuledShellParams(BelneNor.RuledShellParamsDeleter* deleter, MbRuledShellParams* ptr) {
        if (ptr != null) {
            RuledShellParamsDestructor(ptr);
            delete(ptr, 336ul);
        }
    }
    internal static unsafe void ReleaseRuledShellResult(BelneNor.RuledShellResultDeleter* deleter, MbRuledShellResult* ptr) {
        if (ptr != null) {
            RuledShellResultDestructor(ptr);
            delete(ptr, 128ul);
        }
    }
    /// <summary>
    /// Null is ignored; otherwise the destructor runs, then delete with the byte count shown.
    /// </summary>
    internal static unsafe void ReleaseJoinShellParams(BelneNor.JoinShellParamsDeleter* deleter, MbJoinShellParams* ptr) {
        if (ptr != null) {
            JoinShellParamsDestructor(ptr);
            delete(ptr, 568ul);
        }
    }
    internal static unsafe void ReleaseJoinShellResults(BelneNor.JoinShellResultsDeleter* deleter, MbJoinShellResults* ptr) {
        if (ptr != null) {
            JoinShellResultsDestructor(ptr);
            delete(ptr, 56ul);
        }
    }
    internal static unsafe void ReleaseDivideShellParams(BelneNor.DivideShellParamsDeleter* deleter, MbDivideShellParams* ptr) {
        if (ptr != null) {
            DivideShellParamsDestructor(ptr);
            delete(ptr, 232ul);
        }
    }
    /// <summary>
    /// Follows the same release sequence, for the lathe result.
    /// </summary>
    internal static unsafe void ReleaseLatheCurvesResult(BelneNor.LatheCurvesResultDeleter* deleter, MbLatheCurvesResult* ptr) {
        if (ptr != null) {
            LatheCurvesResultDestructor(ptr);
            delete(ptr, 128ul);
        }
    }
    internal static unsafe void ReleaseLoftedSolidParams(BelneNor.LoftedSolidParamsDeleter* deleter, MbLoftedSolidParams* ptr) {
        if (ptr != null) {
            LoftedSolidParamsDestructor(ptr);
            delete(ptr, 288ul);
        }
    }
    internal static unsafe void ReleaseRibSolidParameters(BelneNor.RibSolidParametersDeleter* deleter, MbRibSolidParameters* ptr) {
        if (ptr != null) {
            RibSolidParametersDestructor(ptr);
            delete(ptr, 184ul);
        }
    }
    /// <summary>
    /// Follows the same release sequence, for the lattice parameters.
    /// </summary>
    internal static unsafe void ReleaseOctaLatticeParams(BelneNor.OctaLatticeParamsDeleter* deleter, MbOctaLatticeParams* ptr) {
        if (ptr != null) {
            OctaLatticeParamsDestructor(ptr);
            delete(ptr, 128ul);
        }
    }
    /// <summary>
    /// The destructor always runs; bit 0 of flags adds delete with the same byte count that
    /// ReleaseShellStitchParams uses, so both release paths free the same amount.
    /// </summary>
    internal static unsafe void* DestroyShellStitchParams(MbShellStitchParams* a, uint flags) {
        ShellStitchParamsDestructor(a);
        if ((flags & 1u) != 0u) {
            delete(a, 32ul);
        }
        return a;
    }
    internal static unsafe void* DestroyShellCuttingParams(MbShellCuttingParams* a, uint flags) {
        ShellCuttingParamsDestructor(a);
        if ((flags & 1u) != 0u) {
            delete(a, 312ul);
        }
        return a;
    }
    internal static unsafe void* DestroyRectifyValues(RectifyValues* a, uint flags) {
        RectifyValuesDestructor(a);
        if ((flags & 1u) != 0u) {
            delete(a, 184ul);
        }
        return a;
    }
    /// <summary>
    /// The destructor always runs. When bit 0 asks for release, bit 2 picks the method: with bit 2
    /// clear the block goes to FreeMemory, and with it set it goes to delete with a byte count. So
    /// flags 1 uses FreeMemory and flags 5 uses delete.
    /// </summary>
    internal static unsafe void* DestroyMedianShellParams(MbMedianShellParams* a, uint flags) {
        MedianShellParamsDestructor(a);
        if ((flags & 1u) != 0u) {
            // The branch must match how the block was obtained, so callers need to set bit 2
            // consistently with the allocation.
            if ((flags & 4u) == 0u) {
                FreeMemory(a);
            }
            else {
                delete(a, 96ul);
            }
        }
        return a;
    }
    /// <summary>
    /// Uses the same two-bit rule as DestroyMedianShellParams: bit 0 enables release, and bit 2
    /// chooses delete over FreeMemory.
    /// </summary>
    internal static unsafe void* DestroyPatchShellParams(MbPatchShellParams* a, uint flags) {
        PatchShellParamsDestructor(a);
        if ((flags & 1u) != 0u) {
            if ((flags & 4u) == 0u) {
                FreeMemory(a);
            }
            else {
                delete(a, 64ul);
            }
        }
        return a;
    }
    /// <summary>
    /// Bit 0 releases the block; with bit 2 also set it is deleted, otherwise FreeMemory is used.
    /// </summary>
    internal static unsafe void* DestroyLoftedCurvesShellParams(MbLoftedCurvesShellParams* a, uint flags) {
        LoftedCurvesShellParamsDestructor(a);
        if ((flags & 1u) != 0u) {
            if ((flags & 4u) == 0u) {
                FreeMemory(a);
            }
            else {
                delete(a, 256ul);
            }
        }
        return a;
    }
    internal static unsafe void* DestroyLoftedPointsShellParams(MbLoftedPointsShellParams* a, uint flags) {
        LoftedPointsShellParamsDestructor(a);
        if ((flags & 1u) != 0u) {
            if ((flags & 4u) == 0u) {
                FreeMemory(a);
            }
            else {
                delete(a, 256ul);
            }
        }
        return a;
    }
    /// <summary>
    /// Follows the same bit 0 and bit 2 choice between FreeMemory and delete after the destructor.
    /// </summary>
    internal static unsafe void* DestroyEvolutionShellParams(MbEvolutionShellParams* a, uint flags) {
        EvolutionShellParamsDestructor(a);
        if ((flags & 1u) != 0u) {
            if ((flags & 4u) == 0u) {
                FreeMemory(a);
            }
            else {
                delete(a, 136ul);
            }
        }
        return a;
    }
    /// <summary>
    /// Only bit 0 is tested here, so any release always goes through delete, as in
    /// ReleaseGridShellParams.
    /// </summary>
    internal static unsafe void* DestroyGridShellParams(MbGridShellParams* a, uint flags) {
        GridShellParamsDestructor(a);
        if ((flags & 1u) != 0u) {
            delete(a, 24ul);
        }
        return a;
    }
    internal static unsafe void* DestroyElementarySolidParams(MbElementarySolidParams* a, uint flags) {
        ElementarySolidParamsDestructor(a);
        if ((flags & 1u) != 0u) {
            delete(a, 64ul);
        }
        return a;
    }
    internal static unsafe void* DestroyBooleanOperationParams(MbBooleanOperationParams* a, uint flags) {
        BooleanOperationParamsDestructor(a);
        if ((flags & 1u) != 0u) {
            delete(a, 32ul);
        }
        return a;
    }
    internal static unsafe void* DestroyShellFilletValues(MbShellFilletValues* a, uint flags) {
        ShellFilletValuesDestructor(a);
        if ((flags & 1u) != 0u) {
            delete(a, 272ul);
        }
        return a;
    }
    /// <summary>
    /// The destructor always runs; bit 0 of flags also deletes the block.
    /// </summary>
    internal static unsafe void* DestroySymmetrySolidParams(MbSymmetrySolidParams* a, uint flags) {
        SymmetrySolidParamsDestructor(a);
        if ((flags & 1u) != 0u) {
            delete(a, 320ul);
        }
        return a;
    }
    internal static unsafe void* DestroyShellFullFilletParams(MbShellFullFilletParams* a, uint flags) {
        ShellFullFilletParamsDestructor(a);
        if ((flags & 1u) != 0u) {
            delete(a, 88ul);
        }
        return a;
    }
    internal static unsafe void* DestroyShellChamferParams(MbShellChamferParams* a, uint flags) {
        ShellChamferParamsDestructor(a);
        if ((flags & 1u) != 0u) {
            delete(a, 152ul);
        }
        return a;
    }
    internal static unsafe void* DestroyHoleSolidParams(MbHoleSolidParams* a, uint flags) {
        HoleSolidParamsDestructor(a);
        if ((flags & 1u) != 0u) {
            delete(a, 120ul);
        }
        return a;
    }
    internal static unsafe void* DestroyLocalCubePhantomParams(MbLocalCubePhantomParams* a, uint flags) {
        LocalCubePhantomParamsDestructor(a);
        if ((flags & 1u) != 0u) {
            delete(a, 320ul);
        }
        return a;
    }
    internal static unsafe void* DestroySmoothPhantomParams(MbSmoothPhantomParams* a, uint flags) {
        SmoothPhantomParamsDestructor(a);
        if ((flags & 1u) != 0u) {
            delete(a, 176ul);
        }
        return a;
    }
    /// <summary>
    /// Follows the same flags rule; the returned pointer is invalid once bit 0 has caused the
    /// delete.
    /// </summary>
    internal static unsafe void* DestroySmoothPhantomResult(MbSmoothPhantomResult* a, uint flags) {
        SmoothPhantomResultDestructor(a);
        if ((flags & 1u) != 0u) {
            delete(a, 24ul);
        }
        return a;
    }
    internal static unsafe void* DestroySmoothPositionDataResults(MbSmoothPositionDataResults* a, uint flags) {
        SmoothPositionDataResultsDestructor(a);
        if ((flags & 1u) != 0u) {
            delete(a, 24ul);
        }
        return a;
    }
    internal static unsafe void* DestroyFilletBundle(MbFilletBundle* a, uint flags) {
        FilletBundleDestructor(a);
        if ((flags & 1u) != 0u) {
            delete(a, 96ul);
        }
        return a;
    }
    internal static unsafe void* DestroySectionRail(MbSectionRail* a, uint flags) {
        SectionRailDestructor(a);
        if ((flags & 1u) != 0u) {
            delete(a, 232ul);
        }
        return a;
    }
    internal static unsafe void* DestroySectionRule(MbSectionRule* a, uint flags) {
        SectionRuleDestructor(a);
        if ((flags & 1u) != 0u) {
            delete(a, 48ul);
        }
        return a;
    }
    internal static unsafe void* DestroyCutShellSilhouetteResult(MbCutShellSilhouetteResult* a, uint flags) {
        CutShellSilhouetteResultDestructor(a);
        if ((flags & 1u) != 0u) {
            delete(a, 48ul);
        }
        return a;
    }
    /// <summary>
    /// The destructor always runs, and the block is deleted only when bit 0 of flags is set.
    /// </summary>
    internal static unsafe void* DestroyExtensionShellParams(MbExtensionShellParams* a, uint flags) {
        ExtensionShellParamsDestructor(a);
        if ((flags & 1u) != 0u) {
            delete(a, 376ul);
        }
        return a;
    }
    internal static unsafe void* DestroyRuledShellParams(MbRuledShellParams* a, uint flags) {
        RuledShellParamsDestructor(a);
        if ((flags & 1u) != 0u) {
            delete(a, 336ul);
        }
        return a;
    }
    internal static unsafe void* DestroyRuledShellResult(MbRuledShellResult* a, uint flags) {
        RuledShellResultDestructor(a);
        if ((flags & 1u) != 0u) {
            delete(a, 128ul);
        }
        return a;
    }
    /// <summary>
    /// Follows the same single-bit rule, with the byte count that ReleaseJoinShellParams also uses.
    /// </summary>
    internal static unsafe void* DestroyJoinShellParams(MbJoinShellParams* a, uint flags) {
        JoinShellParamsDestructor(a);
        if ((flags & 1u) != 0u) {
            delete(a, 568ul);
        }
        return a;
    }
    internal static unsafe void* DestroyJoinShellResults(MbJoinShellResults* a, uint flags) {
        JoinShellResultsDestructor(a);
        if ((flags & 1u) != 0u) {
            delete(a, 56ul);
        }
        return a;
    }
    internal static unsafe void* DestroyDivideShellParams(MbDivideShellParams* a, uint flags) {
        DivideShellParamsDestructor(a);
        if ((flags & 1u) != 0u) {
            delete(a, 232ul);
        }
        return a;
    }
    internal static unsafe void* DestroyLatheCurvesResult(MbLatheCurvesResult* a, uint flags) {
        LatheCurvesResultDestructor(a);
        if ((flags & 1u) != 0u) {
            delete(a, 128ul);
        }
        return a;
    }
    /// <summary>
    /// The destructor always runs; bit 0 of flags adds the delete.
    /// </summary>
    internal static unsafe void* DestroyLoftedSolidParams(MbLoftedSolidParams* a, uint flags) {
        LoftedSolidParamsDestructor(a);
        if ((flags & 1u) != 0u) {
            delete(a, 288ul);
        }
        return a;
    }
    internal static unsafe void* DestroyRibSolidParameters(MbRibSolidParameters* a, uint flags) {
        RibSolidParametersDestructor(a);
        if ((flags & 1u) != 0u) {
            delete(a, 184ul);
        }
        return a;
    }
    /// <summary>
    /// Follows the same flags rule: the destructor always runs, bit 0 adds the delete, and obj is
    /// returned either way.
    /// </summary>
    internal static unsafe void* DestroyOctaLatticeParams(MbOctaLatticeParams* a, uint flags) {
        OctaLatticeParamsDestructor(a);
        if ((flags & 1u) != 0u) {
            delete(a, 128ul);
        }
        return a;
    }
}
