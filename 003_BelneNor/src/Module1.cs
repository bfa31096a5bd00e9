/*
 * Provides the low-level native helpers the managed wrapper layer calls: placement and sized
 * allocation, a vector of 64-bit elements reached through raw pointers, destroy-and-maybe-free
 * routines for many native types, deleter callbacks, and conversions between managed wrappers and
 * native pointers. The vector helpers treat the first 8-byte field of a vector or iterator block
 * as the element pointer and move it in 8-byte steps. AllocateArray and AllocateStorage choose
 * AllocateAligned from 4096 bytes up, @new below that, and null for zero bytes. Every Destroy* or
 * Dispose* routine with a flags argument runs its cleanup call first and releases memory only when
 * bit 1 of flags is set, so the object must not be touched after a freeing call. Unwrap* methods
 * reject null or empty wrappers before returning NPtr, Wrap* methods map a null native pointer to
 * null, and collision callbacks are routed through the shared CdetPriv.obj_dlg_dict keyed by query
 * pointer.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System;
using System.Collections.Generic;




internal partial class Module1
{
     /// <summary>
     /// Returns _Where unchanged and allocates nothing; _Size and tag are ignored, so the memory at
     /// _Where must already be large enough and owned by the caller.
     /// </summary>
     internal static unsafe void* PlacementNew(ulong _Size, void* _Where, CrtGlobals.__clr_placement_new_t tag)
    {
        return _Where;
    }
    
     /// <summary>
     /// Returns 2^63−1, the largest signed 64-bit value.
     /// </summary>
     internal static long LongMaxValue()
    {
        return long.MaxValue;
    }
    
     /// <summary>
     /// Returns a size of zero.
     /// </summary>
     internal static ulong ZeroSize()
    {
        return 0;
    }
    
     /// <summary>
     /// Returns 2^64−1, the largest unsigned 64-bit value.
     /// </summary>
     internal static ulong MaxSize()
    {
        return ulong.MaxValue;
    }
    
     /// <summary>
     /// Behaves like the tagged overload: the address comes back as passed and no memory is
     /// reserved.
     /// </summary>
     internal static unsafe void* PlacementNew(ulong _Size, void* _Where)
    {
        return _Where;
    }
    
     /// <summary>
     /// Hands self to __ExceptionPtrDestroy; the storage that holds self is not freed here.
     /// </summary>
     internal static unsafe void DestroyExceptionPtr(Native.exception_ptr* self)
    {
        __ExceptionPtrDestroy(self);
    }
    
    /// <summary>
    /// Copies _Rhs into self through __ExceptionPtrCopy and returns self, so assignments can be
    /// chained as in a = b = c.
    /// </summary>
    [SpecialName]
     internal static unsafe Native.exception_ptr* AssignExceptionPtr(Native.exception_ptr* self, Native.exception_ptr* _Rhs)
    {
        __ExceptionPtrCopy(self, _Rhs);
        return self;
    }
    
     internal static unsafe void* AllocateBytes(ulong _Bytes)
    {
        return @new(_Bytes);
    }
    
     /// <summary>
     /// The body is empty, so the call leaves self unchanged.
     /// </summary>
     internal static unsafe void ResetContainerBase(Native._Container_base0* self)
    {
    }
    
     /// <summary>
     /// Empty body: neither self nor allocator is read or written.
     /// </summary>
     internal static unsafe void InitContainerBase(Native._Container_base0* self, Native._Fake_allocator* allocator)
    {
    }
    
     /// <summary>
     /// Empty body: container is not stored in self.
     /// </summary>
     internal static unsafe void InitIteratorBase(Native._Iterator_base0* self, void* container)
    {
    }
    
     /// <summary>
     /// Copies only the first 8 bytes of _Right into self, which is the single field the
     /// pointer-style iterator code in this class reads; returns self for chaining.
     /// </summary>
     internal static unsafe Native._Iterator_base12* CopyIteratorBase(Native._Iterator_base12* self, Native._Iterator_base12* _Right)
    {
        (*(long*)self) = (*(long*)_Right);
        return self;
    }
    
     /// <summary>
     /// Returns self without reading allocator or container.
     /// </summary>
     internal static unsafe Native._Fake_proxy_ptr_impl* InitFakeProxyPtr(Native._Fake_proxy_ptr_impl* self, Native._Fake_allocator* allocator, Native._Container_base0* container)
    {
        return self;
    }
    
     /// <summary>
     /// Empty body: no field of self is cleared.
     /// </summary>
     internal static unsafe void ResetFakeProxyPtr(Native._Fake_proxy_ptr_impl* self)
    {
    }
    
     /// <summary>
     /// Calls TidyVector on the vector, then frees the 24-byte vector block only when bit 1 of
     /// flags is set. For example, flags 0 keeps the block for reuse, and flags 1 deletes it.
     /// Returns the same address in both cases.
     /// </summary>
     internal static unsafe void* DestroyVector(Native.LayoutRecord133* vector, uint flags)
    {
        TidyVector(vector);
        if ((flags & 1) != 0)
        {
            delete(vector, 24);
        }
        
        return vector;
    }
    
     /// <summary>
     /// Reads the first 8-byte field of the vector block, which every element-access helper here
     /// uses as the address of element 0.
     /// </summary>
     internal static unsafe ulong* GetVectorBegin(Native.LayoutRecord133* vector)
    {
        return (*(ulong**)vector);
    }
    
     /// <summary>
     /// The element address is begin + _Pos elements, that is begin + 8*_Pos bytes. For example,
     /// with begin at address A and _Pos 2 the result is A+16. No bounds check is made, so _Pos
     /// must be below the element count.
     /// </summary>
     internal static unsafe ulong* VectorAt(Native.LayoutRecord133* vector, ulong _Pos)
    {
        return (*(ulong**)vector) + _Pos;
    }
    
     /// <summary>
     /// 2305843009213693951 is 2^61−1, which is ulong.MaxValue/8 rounded down: the largest element
     /// count whose byte size count*8 still fits in 64 bits.
     /// </summary>
     internal static unsafe ulong VectorMaxSize(Native.LayoutRecord133* vector)
    {
        return 2305843009213693951;
    }
    
     /// <summary>
     /// Copies the vector's begin pointer into result, so the iterator starts at element 0. Returns
     /// result so the call can be used as an expression.
     /// </summary>
     internal static unsafe Native.VectorIterator* VectorBeginIterator(Native.LayoutRecord133* vector, Native.VectorIterator* result)
    {
        (*(long*)result) = (*(long*)vector);
        return result;
    }
    
     /// <summary>
     /// Passes all arguments on to ResizeVectorCore unchanged.
     /// </summary>
     internal static unsafe void VectorResize(Native.LayoutRecord133* vector, ulong _Newsize, ulong* _Val)
    {
        ResizeVectorCore(vector, _Newsize, _Val);
    }
    
     /// <summary>
     /// Lets EmplaceVectorCore write the iterator into result, then returns that same pointer.
     /// </summary>
     internal static unsafe Native.VectorIterator* VectorEmplace(Native.LayoutRecord133* vector, Native.VectorIterator* result, Native.Block8_126 _Where, ulong* _Val)
    {
        EmplaceVectorCore(vector, result, _Where, _Val);
        return result;
    }
    
     /// <summary>
     /// Passes both arguments on to FillVectorCore.
     /// </summary>
     internal static unsafe void VectorFill(Native.LayoutRecord133* vector, ulong* _Val)
    {
        FillVectorCore(vector, _Val);
    }
    
     /// <summary>
     /// Same call as the cleanup step of DestroyVector, but the vector block itself is never freed.
     /// </summary>
     internal static unsafe void VectorTidy(Native.LayoutRecord133* vector)
    {
        TidyVector(vector);
    }
    
     /// <summary>
     /// Identity: returns the allocator pointer it is given.
     /// </summary>
     internal static unsafe Native.Allocator* AllocatorSelf(Native.Allocator* allocator)
    {
        return allocator;
    }
    
     /// <summary>
     /// Stores pointer as the iterator's only field; container is ignored, so no link between
     /// iterator and vector is recorded.
     /// </summary>
     internal static unsafe Native.VectorIterator* InitVectorIterator(Native.VectorIterator* iterator, ulong* pointer, Native._Container_base0* container)
    {
        (*(ulong**)iterator) = pointer;
        return iterator;
    }
    
     /// <summary>
     /// Reads the buffer's first 8-byte field as an address value. A zero field means no buffer is
     /// held, so TidyVector is skipped.
     /// </summary>
     internal static unsafe void FreeVectorBuffer(Native.Record8Byte32* buffer)
    {
        ulong _Myptr = (ulong)(*(long*)buffer);
        if (_Myptr != 0)
        {
            TidyVector(_Myptr);
        }
    }
    
     /// <summary>
     /// Same as InitVectorIterator for the pointer-iterator layout: _Parg becomes the sole field
     /// and _Pvector is not read.
     /// </summary>
     internal static unsafe Native.Block8_126* InitPointerIterator(Native.Block8_126* iterator, ulong* _Parg, Native._Container_base0* _Pvector)
    {
        (*(ulong**)iterator) = _Parg;
        return iterator;
    }
    
     /// <summary>
     /// Reinterprets the vector block's own address as an Allocator pointer with no offset, so the
     /// allocator view starts at the vector's first byte.
     /// </summary>
     internal static unsafe Native.Allocator* VectorAsAllocator(Native.LayoutRecord133* vector)
    {
        return (Native.Allocator*)vector;
    }
    
     /// <summary>
     /// Same cast as VectorAsAllocator.
     /// </summary>
     internal static unsafe Native.Allocator* VectorAsAllocatorView(Native.LayoutRecord133* vector)
    {
        return (Native.Allocator*)vector;
    }
    
     /// <summary>
     /// Empty body: the range is neither read nor written.
     /// </summary>
     internal static unsafe void VectorNoopRange(Native.LayoutRecord133* vector, ulong* first, ulong* last)
    {
    }
    
     /// <summary>
     /// Empty body: the range is not checked, so callers get no error for a reversed or foreign
     /// range.
     /// </summary>
     internal static unsafe void ValidateVectorRange(Native.LayoutRecord133* vector, ulong* _First, ulong* _Last)
    {
    }
    
     /// <summary>
     /// Returns allocator unchanged; _Al is never read, so nothing is copied between the two.
     /// </summary>
     internal static unsafe Native.Allocator* AllocatorCopyAssign(Native.Allocator* allocator, Native.Allocator* _Al)
    {
        return allocator;
    }
    
     /// <summary>
     /// Same element-count ceiling as VectorMaxSize, 2^61−1, so count*8 cannot overflow.
     /// </summary>
     internal static unsafe ulong AllocatorMaxSize(Native.Allocator* allocator)
    {
        return 2305843009213693951;
    }
    
     /// <summary>
     /// Reinterprets the wrapper's address as the allocator, with no offset.
     /// </summary>
     internal static unsafe Native.Allocator* WrappedAllocator(Native.AllocatorWrapper* wrapper)
    {
        return (Native.Allocator*)wrapper;
    }
    
     /// <summary>
     /// Same cast as WrappedAllocator.
     /// </summary>
     internal static unsafe Native.Allocator* WrappedAllocatorView(Native.AllocatorWrapper* wrapper)
    {
        return (Native.Allocator*)wrapper;
    }
    
     /// <summary>
     /// Copies [_First,_Last) into raw storage at _Dest through UninitializedCopy, passing the
     /// vector as allocator. The end pointer that UninitializedCopy returns is dropped here;
     /// CopyRangeToStorage returns it.
     /// </summary>
     internal static unsafe void CopyRangeToAllocator(Native.LayoutRecord133* vector, ulong* _First, ulong* _Last, ulong* _Dest)
    {
        UninitializedCopy(_First, _Last, _Dest, (Native.Allocator*)vector);
    }
    
     internal static unsafe ulong* AllocateArray(Native.Allocator* allocator, ulong _Count)
    {
        // Rejecting counts above 2^61−1 keeps _Count*8 from wrapping around to a small byte size.
        if (_Count > 2305843009213693951)
        {
            ThrowBadArrayNewLength();
        }
        
        // Cannot overflow once the check above has passed.
        ulong _Bytes = _Count * 8;
        void* _Ptr;
        // Requests of 4096 bytes or more take the AllocateAligned path, so memory obtained here
        // must be released by the matching path for its size.
        if (_Bytes >= 4096)
        {
            _Ptr = AllocateAligned(_Bytes);
        }
        else if (_Bytes != 0)
        {
            _Ptr = @new(_Bytes);
        }
        else
        {
            // A zero-byte request yields null instead of a call to an allocator.
            _Ptr = null;
        }
        
        return (ulong*)_Ptr;
    }
    
     /// <summary>
     /// Does the same work as CopyRangeToAllocator; tag only selects this overload.
     /// </summary>
     internal static unsafe void CopyRangeWithTag(Native.LayoutRecord133* vector, ulong* _First, ulong* _Last, ulong* _Dest, Native.StringAllocator tag)
    {
        UninitializedCopy(_First, _Last, _Dest, (Native.Allocator*)vector);
    }
    
     /// <summary>
     /// Compares the values pointed to, not the addresses, and returns the pointer to the smaller
     /// value. Ties go to _Left: with *_Left 5 and *_Right 5, _Left is returned; with *_Left 7 and
     /// *_Right 4, _Right is returned.
     /// </summary>
     internal static unsafe ulong* MinPointer(ulong* _Left, ulong* _Right)
    {
        ulong* _Result;
        if ((*_Right) >= (*_Left))
        {
            _Result = _Left;
        }
        else
        {
            _Result = _Right;
        }
        
        return _Result;
    }
    
     /// <summary>
     /// This and the forwarding helpers that follow are identities that return their argument
     /// unchanged.
     /// </summary>
     internal static unsafe Native.ForwardRef* ForwardRef(Native.ForwardRef* _Val)
    {
        return _Val;
    }
    
     internal static unsafe ulong* ForwardPointer(ulong* _Ptr)
    {
        return _Ptr;
    }
    
     /// <summary>
     /// Empty body: the slot at _Ptr is left as it is.
     /// </summary>
     internal static unsafe void ReleaseElementSlot(Native.Allocator* allocator, ulong* _Ptr)
    {
    }
    
     internal static unsafe ulong* ForwardPointerArgument(ulong* _Arg)
    {
        return _Arg;
    }
    
     /// <summary>
     /// Copies the 8-byte value at value into _Ptr as a plain bit copy; allocator is not used.
     /// </summary>
     internal static unsafe void ConstructElementCopy(Native.Allocator* allocator, ulong* _Ptr, ulong* value)
    {
        (*(long*)_Ptr) = (*(long*)value);
    }
    
     /// <summary>
     /// Copies [_First,_Last) to _Dest through CopyRangeCore and returns the end pointer it
     /// reports.
     /// </summary>
     internal static unsafe ulong* CopyRangeReturningEnd(Native.LayoutRecord133* vector, ulong* _First, ulong* _Last, ulong* _Dest)
    {
        return CopyRangeCore(_First, _Last, _Dest, (Native.Allocator*)vector);
    }
    
     /// <summary>
     /// Empty body: no element in [_First,_Last) is touched and _Al is not used.
     /// </summary>
     internal static unsafe void DestroyRange(ulong* _First, ulong* _Last, Native.Allocator* _Al)
    {
    }
    
     /// <summary>
     /// Same count ceiling as AllocateArray, then converts elements to bytes; for example, a count
     /// of 5 gives 40.
     /// </summary>
     internal static unsafe ulong ElementsToBytes(ulong _Count)
    {
        if (_Count > 2305843009213693951)
        {
            ThrowBadArrayNewLength();
        }
        
        return _Count * 8;
    }
    
     internal static unsafe void* AllocateStorage(ulong _Bytes)
    {
        if (_Bytes >= 4096)
        {
            return AllocateAligned(_Bytes);
        }
        
        if (_Bytes != 0)
        {
            return @new(_Bytes);
        }
        
        return null;
    }
    
     /// <summary>
     /// Dereferences once to get the element pointer stored in the iterator slot.
     /// </summary>
     internal static unsafe ulong* GetIteratorPointer(ulong** _It)
    {
        return (*_It);
    }
    

     /// <summary>
     /// Empty body: the iterator is not reset in any field.
     /// </summary>
     internal static unsafe void ResetOuterIterator(Native.Block24_94* iterator)
    {
    }
    
     /// <summary>
     /// Empty body, like ResetOuterIterator.
     /// </summary>
     internal static unsafe void ResetInnerIterator(Native.InnerIteratorProxy* iterator)
    {
    }
    
     /// <summary>
     /// Writes _Ptr as the iterator's sole field and returns result; vector is not read.
     /// </summary>
     internal static unsafe Native.VectorIterator* InitIteratorFromPointer(Native.LayoutRecord133* vector, Native.VectorIterator* result, ulong* _Ptr)
    {
        (*(ulong**)result) = _Ptr;
        return result;
    }
    
     /// <summary>
     /// Throws through ThrowVectorTooLong before any reallocation when the requested capacity
     /// exceeds 2^61−1. Only an accepted capacity reaches ReallocateVector.
     /// </summary>
     internal static unsafe void ReserveVector(Native.LayoutRecord133* vector, ulong _Newcapacity)
    {
        if (_Newcapacity > 2305843009213693951)
        {
            ThrowVectorTooLong();
        }
        
        ReallocateVector(vector, _Newcapacity);
    }
    
     /// <summary>
     /// Returns the end of the copied range in the destination, as reported by UninitializedCopy.
     /// </summary>
     internal static unsafe ulong* CopyRangeToStorage(Native.LayoutRecord133* vector, ulong* _First, ulong* _Last, ulong* _Dest)
    {
        return UninitializedCopy(_First, _Last, _Dest, (Native.Allocator*)vector);
    }
    
     /// <summary>
     /// Value-initialises _Count elements from _Dest through UninitializedValueConstruct and
     /// returns the pointer it gives back; tag only picks the overload.
     /// </summary>
     internal static unsafe ulong* FillValueInit(Native.LayoutRecord133* vector, ulong* _Dest, ulong _Count, Native._Value_init_tag tag)
    {
        return UninitializedValueConstruct(_Dest, _Count, (Native.Allocator*)vector);
    }
    
     /// <summary>
     /// Writes _Count copies of *_Val from _Dest through UninitializedFill and returns its result.
     /// </summary>
     internal static unsafe ulong* FillRange(Native.LayoutRecord133* vector, ulong* _Dest, ulong _Count, ulong* _Val)
    {
        return UninitializedFill(_Dest, _Count, _Val, (Native.Allocator*)vector);
    }
    
     /// <summary>
     /// Moves the stored pointer by _Off elements, that is _Off*8 bytes; for example, _Off 3 adds
     /// 24, and _Off −1 steps back 8. Nothing stops it from moving outside the buffer.
     /// </summary>
     internal static unsafe void AdvanceIterator(Native.VectorIterator* _Where, long _Off)
    {
        (*(long*)_Where) = (*(long*)_Where) + (_Off * 8);
    }
    
     /// <summary>
     /// Dereferences the iterator slot to get the element pointer.
     /// </summary>
     internal static unsafe ulong* GetIteratorElement(ulong** _Val)
    {
        return (*_Val);
    }
    
     internal static unsafe ulong* ForwardIteratorArgument(ulong* _Arg)
    {
        return _Arg;
    }
    
     internal static unsafe ulong* ForwardPointerValue(ulong* _Val)
    {
        return _Val;
    }
    
     /// <summary>
     /// Bit copy of one 8-byte element, like ConstructElementCopy.
     /// </summary>
     internal static unsafe void CopyElement(Native.Allocator* allocator, ulong* _Ptr, ulong* value)
    {
        (*(long*)_Ptr) = (*(long*)value);
    }
    
     /// <summary>
     /// Returns the element address as an untyped pointer; the value is not changed.
     /// </summary>
     internal static unsafe void* ToRawAddress(ulong* _It)
    {
        return _It;
    }
    
     internal static unsafe Native.Allocator* ForwardAllocatorArgument(Native.Allocator* _Arg)
    {
        return _Arg;
    }
    
     internal static unsafe Native.Allocator* ForwardAllocatorValue(Native.Allocator* _Arg)
    {
        return _Arg;
    }
    
     /// <summary>
     /// Same 8-byte-per-element step as AdvanceIterator, but returns the iterator so it can be
     /// chained.
     /// </summary>
     internal static unsafe Native.VectorIterator* AdvanceIteratorReturn(Native.VectorIterator* iterator, long _Off)
    {
        (*(long*)iterator) = (*(long*)iterator) + (_Off * 8);
        return iterator;
    }
    
     /// <summary>
     /// Same step for the pointer-iterator layout: _Off 2 moves the stored address forward 16
     /// bytes.
     /// </summary>
     internal static unsafe Native.Block8_126* AdvancePointerIterator(Native.Block8_126* iterator, long _Off)
    {
        (*(long*)iterator) = (*(long*)iterator) + (_Off * 8);
        return iterator;
    }
    
     /// <summary>
     /// Empty body: the iterator does not move, whatever _Off is.
     /// </summary>
     internal static unsafe void AdvancePointerNoop(Native.Block8_126* iterator, long _Off)
    {
    }
    
     internal static unsafe ulong* ForwardPointerCopy(ulong* _Arg)
    {
        return _Arg;
    }
    
     internal static unsafe ulong* ForwardPointerRef(ulong* _Arg)
    {
        return _Arg;
    }
    
     /// <summary>
     /// Third copy of the same 8-byte element assignment.
     /// </summary>
     internal static unsafe void CopyAllocatedElement(Native.Allocator* allocator, ulong* _Ptr, ulong* value)
    {
        (*(long*)_Ptr) = (*(long*)value);
    }
    
     /// <summary>
     /// Runs TidyHandle, then deletes the 24-byte block only when bit 1 of flags is set.
     /// </summary>
     internal static unsafe void* DestroyHandle(Native.LayoutRecord33* self, uint flags)
    {
        TidyHandle(self);
        if ((flags & 1) != 0)
        {
            delete(self, 24);
        }
        
        return self;
    }
    
     /// <summary>
     /// Frees 128 bytes at ptr with no destructor call and no null test beforehand; deleter is not
     /// used.
     /// </summary>
     internal static unsafe void FreeCurvature(BelneNor.CurvatureDeleter* deleter, MbCurvature* ptr)
    {
        delete(ptr, 128);
    }
    
     /// <summary>
     /// Releases the 32-byte block directly, with no destructor call and no null test.
     /// </summary>
     internal static unsafe void FreeMeshProcessorValues(BelneNor.MeshProcessorValuesDeleter* deleter, MbMeshProcessorValues* ptr)
    {
        delete(ptr, 32);
    }
    
    /// <summary>
    /// Treats both facets as ResourceHandle and copy-assigns through CopyAssignResourceHandle;
    /// returns self for chaining.
    /// </summary>
    [SpecialName]
     internal static unsafe MeshInfo.Facet* AssignFacet(MeshInfo.Facet* self, MeshInfo.Facet* other)
    {
        CopyAssignResourceHandle((Native.ResourceHandle*)self, (Native.ResourceHandle*)other);
        return self;
    }
    
     /// <summary>
     /// A null ptr is a no-op. Otherwise the destructor runs before the 96-byte block is deleted,
     /// because freeing first would leave the destructor working on released memory.
     /// </summary>
     internal static unsafe void FreeMeshInfo(BelneNor.MeshInfoDeleter* deleter, MeshInfo* ptr)
    {
        if (!(ptr == null))
        {
            MeshInfoDestructor(ptr);
            delete(ptr, 96);
        }
    }
    
     /// <summary>
     /// Null is ignored. After the destructor, memory goes back through FreeStorage rather than a
     /// sized delete, which matches the bit-4-clear path of DestroyPrecision.
     /// </summary>
     internal static unsafe void FreePrecision(BelneNor.PrecisionDeleter* deleter, MbPrecision* ptr)
    {
        if (!(ptr == null))
        {
            PrecisionDestructor(ptr);
            FreeStorage(ptr);
        }
    }
    
     /// <summary>
     /// Sized delete of 32 bytes with no destructor call and no null test.
     /// </summary>
     internal static unsafe void FreeBendValues(BelneNor.BendValuesDeleter* deleter, MbBendValues* ptr)
    {
        delete(ptr, 32);
    }
    
     /// <summary>
     /// Null-guarded: runs the destructor, then deletes 160 bytes.
     /// </summary>
     internal static unsafe void FreeSolidToSheetMetalValues(BelneNor.SolidToSheetMetalValuesDeleter* deleter, MbSolidToSheetMetalValues* ptr)
    {
        if (!(ptr == null))
        {
            SolidToSheetMetalValuesDestructor(ptr);
            delete(ptr, 160);
        }
    }
    
     /// <summary>
     /// Null-guarded: runs the destructor, then releases through FreeStorage.
     /// </summary>
     internal static unsafe void FreeCutSolidArrayByBordersParams(BelneNor.CutSolidArrayByBordersDeleter* deleter, MbCutSolidArrayByBordersParams* ptr)
    {
        if (!(ptr == null))
        {
            CutSolidArrayByBordersParamsDestructor(ptr);
            FreeStorage(ptr);
        }
    }
    
     /// <summary>
     /// Same pattern as FreeCutSolidArrayByBordersParams: destructor, then FreeStorage.
     /// </summary>
     internal static unsafe void FreeRemoveOperationResultParams(BelneNor.RemoveOperationResultDeleter* deleter, MbRemoveOperationResultParams* ptr)
    {
        if (!(ptr == null))
        {
            RemoveOperationResultParamsDestructor(ptr);
            FreeStorage(ptr);
        }
    }
    
     /// <summary>
     /// Null-guarded destructor followed by a 16-byte delete.
     /// </summary>
     internal static unsafe void FreeStampPartsResult(BelneNor.StampPartsResultDeleter* deleter, MbStampPartsResult* ptr)
    {
        if (!(ptr == null))
        {
            StampPartsResultDestructor(ptr);
            delete(ptr, 16);
        }
    }
    
     /// <summary>
     /// Same as FreeStampPartsResult, with its own destructor.
     /// </summary>
     internal static unsafe void FreeSphericalStampPartsResult(BelneNor.SphericalStampPartsResultDeleter* deleter, MbSphericalStampPartsResult* ptr)
    {
        if (!(ptr == null))
        {
            SphericalStampPartsResultDestructor(ptr);
            delete(ptr, 16);
        }
    }
    
     /// <summary>
     /// Null-guarded destructor, then a 24-byte delete.
     /// </summary>
     internal static unsafe void FreeBends3DLinesParams(BelneNor.Bends3DLinesParamsDeleter* deleter, MbBends3DLinesParams* ptr)
    {
        if (!(ptr == null))
        {
            Bends3DLinesParamsDestructor(ptr);
            delete(ptr, 24);
        }
    }
    
     /// <summary>
     /// Same 24-byte pattern as FreeBends3DLinesParams.
     /// </summary>
     internal static unsafe void FreeBends3DLinesResult(BelneNor.Bends3DLinesResultDeleter* deleter, MbBends3DLinesResult* ptr)
    {
        if (!(ptr == null))
        {
            Bends3DLinesResultDestructor(ptr);
            delete(ptr, 24);
        }
    }
    
     /// <summary>
     /// Null-guarded destructor, then a 112-byte delete.
     /// </summary>
     internal static unsafe void FreeCloseCornerResults(BelneNor.CloseCornerResultsDeleter* deleter, MbCloseCornerResults* ptr)
    {
        if (!(ptr == null))
        {
            CloseCornerResultsDestructor(ptr);
            delete(ptr, 112);
        }
    }
    
     /// <summary>
     /// Null-guarded destructor, then a 40-byte delete.
     /// </summary>
     internal static unsafe void FreeConvexHullParams(BelneNor.ConvexHullParamsDeleter* deleter, MbConvexHullParams* ptr)
    {
        if (!(ptr == null))
        {
            ConvexHullParamsDestructor(ptr);
            delete(ptr, 40);
        }
    }
    
     /// <summary>
     /// Null-guarded destructor, then a 32-byte delete.
     /// </summary>
     internal static unsafe void FreeConvexHullParams3D(BelneNor.ConvexHullParams3DDeleter* deleter, MbConvexHullParams3D* ptr)
    {
        if (!(ptr == null))
        {
            ConvexHullParams3DDestructor(ptr);
            delete(ptr, 32);
        }
    }
    
     /// <summary>
     /// Null-guarded destructor, then a 64-byte delete.
     /// </summary>
     internal static unsafe void FreeConvexHullResults(BelneNor.ConvexHullResultsDeleter* deleter, MbConvexHullResults* ptr)
    {
        if (!(ptr == null))
        {
            ConvexHullResultsDestructor(ptr);
            delete(ptr, 64);
        }
    }
    
     /// <summary>
     /// Null-guarded destructor, then a 56-byte delete.
     /// </summary>
     internal static unsafe void FreeMeshSimplificationParams(BelneNor.MeshSimplificationParamsDeleter* deleter, MbMeshSimplificationParams* ptr)
    {
        if (!(ptr == null))
        {
            MeshSimplificationParamsDestructor(ptr);
            delete(ptr, 56);
        }
    }
    
     /// <summary>
     /// Null-guarded destructor, then a 32-byte delete.
     /// </summary>
     internal static unsafe void FreeMeshToInstanceResults(BelneNor.MeshToInstanceResultsDeleter* deleter, MbMeshToInstanceResults* ptr)
    {
        if (!(ptr == null))
        {
            MeshToInstanceResultsDestructor(ptr);
            delete(ptr, 32);
        }
    }
    
     /// <summary>
     /// Null-guarded destructor, then a delete with size 1.
     /// </summary>
     internal static unsafe void FreeRepairInconsistentMeshParams(BelneNor.RepairInconsistentMeshParamsDeleter* deleter, MbRepairInconsistentMeshParams* ptr)
    {
        if (!(ptr == null))
        {
            RepairInconsistentMeshParamsDestructor(ptr);
            delete(ptr, 1);
        }
    }
    
     /// <summary>
     /// The destructor always runs; the 96-byte block is freed only when bit 1 of flags is set. The
     /// same size is used by FreeMeshInfo.
     /// </summary>
     internal static unsafe void* DestroyMeshInfo(MeshInfo* self, uint flags)
    {
        MeshInfoDestructor(self);
        if ((flags & 1) != 0)
        {
            delete(self, 96);
        }
        
        return self;
    }
    
     /// <summary>
     /// Bit 1 of flags decides whether memory is released; bit 4 then picks the release path. With
     /// flags 0 only the destructor runs, with flags 1 the block goes through FreeStorage, and with
     /// flags 5 it goes through delete(self, 16).
     /// </summary>
     internal static unsafe void* DestroyPrecision(MbPrecision* self, uint flags)
    {
        PrecisionDestructor(self);
        if ((flags & 1) != 0)
        {
            if ((flags & 4) == 0)
            {
                FreeStorage(self);
            }
            else
            {
                delete(self, 16);
            }
        }
        
        return self;
    }
    
     /// <summary>
     /// Destructor, then a 160-byte delete when bit 1 is set, matching FreeSolidToSheetMetalValues.
     /// </summary>
     internal static unsafe void* DestroySolidToSheetMetalValues(MbSolidToSheetMetalValues* self, uint flags)
    {
        SolidToSheetMetalValuesDestructor(self);
        if ((flags & 1) != 0)
        {
            delete(self, 160);
        }
        
        return self;
    }
    
     /// <summary>
     /// Same two-bit scheme as DestroyPrecision, with a sized delete of 264 bytes when bit 4 is
     /// also set.
     /// </summary>
     internal static unsafe void* DestroyCutSolidArrayByBordersParams(MbCutSolidArrayByBordersParams* self, uint flags)
    {
        CutSolidArrayByBordersParamsDestructor(self);
        if ((flags & 1) != 0)
        {
            if ((flags & 4) == 0)
            {
                FreeStorage(self);
            }
            else
            {
                delete(self, 264);
            }
        }
        
        return self;
    }
    
     /// <summary>
     /// Same two-bit scheme, with a sized delete of 232 bytes when bit 4 is also set.
     /// </summary>
     internal static unsafe void* DestroyRemoveOperationResultParams(MbRemoveOperationResultParams* self, uint flags)
    {
        RemoveOperationResultParamsDestructor(self);
        if ((flags & 1) != 0)
        {
            if ((flags & 4) == 0)
            {
                FreeStorage(self);
            }
            else
            {
                delete(self, 232);
            }
        }
        
        return self;
    }
    
     /// <summary>
     /// Destructor, then a 16-byte delete when bit 1 is set.
     /// </summary>
     internal static unsafe void* DestroyStampPartsResult(MbStampPartsResult* self, uint flags)
    {
        StampPartsResultDestructor(self);
        if ((flags & 1) != 0)
        {
            delete(self, 16);
        }
        
        return self;
    }
    
     /// <summary>
     /// Same as DestroyStampPartsResult for the spherical variant.
     /// </summary>
     internal static unsafe void* DestroySphericalStampPartsResult(MbSphericalStampPartsResult* self, uint flags)
    {
        SphericalStampPartsResultDestructor(self);
        if ((flags & 1) != 0)
        {
            delete(self, 16);
        }
        
        return self;
    }
    
     /// <summary>
     /// Destructor, then a 24-byte delete when bit 1 is set.
     /// </summary>
     internal static unsafe void* DestroyBends3DLinesParams(MbBends3DLinesParams* self, uint flags)
    {
        Bends3DLinesParamsDestructor(self);
        if ((flags & 1) != 0)
        {
            delete(self, 24);
        }
        
        return self;
    }
    
     /// <summary>
     /// Destructor, then a 24-byte delete when bit 1 is set.
     /// </summary>
     internal static unsafe void* DestroyBends3DLinesResult(MbBends3DLinesResult* self, uint flags)
    {
        Bends3DLinesResultDestructor(self);
        if ((flags & 1) != 0)
        {
            delete(self, 24);
        }
        
        return self;
    }
    
     /// <summary>
     /// Destructor, then a 112-byte delete when bit 1 is set.
     /// </summary>
     internal static unsafe void* DestroyCloseCornerResults(MbCloseCornerResults* self, uint flags)
    {
        CloseCornerResultsDestructor(self);
        if ((flags & 1) != 0)
        {
            delete(self, 112);
        }
        
        return self;
    }
    
     /// <summary>
     /// Destructor, then a 40-byte delete when bit 1 is set.
     /// </summary>
     internal static unsafe void* DestroyConvexHullParams(MbConvexHullParams* self, uint flags)
    {
        ConvexHullParamsDestructor(self);
        if ((flags & 1) != 0)
        {
            delete(self, 40);
        }
        
        return self;
    }
    
     /// <summary>
     /// Destructor, then a 32-byte delete when bit 1 is set.
     /// </summary>
     internal static unsafe void* DestroyConvexHullParams3D(MbConvexHullParams3D* self, uint flags)
    {
        ConvexHullParams3DDestructor(self);
        if ((flags & 1) != 0)
        {
            delete(self, 32);
        }
        
        return self;
    }
    
     /// <summary>
     /// Destructor, then a 64-byte delete when bit 1 is set.
     /// </summary>
     internal static unsafe void* DestroyConvexHullResults(MbConvexHullResults* self, uint flags)
    {
        ConvexHullResultsDestructor(self);
        if ((flags & 1) != 0)
        {
            delete(self, 64);
        }
        
        return self;
    }
    
     /// <summary>
     /// Destructor, then a 56-byte delete when bit 1 is set.
     /// </summary>
     internal static unsafe void* DestroyMeshSimplificationParams(MbMeshSimplificationParams* self, uint flags)
    {
        MeshSimplificationParamsDestructor(self);
        if ((flags & 1) != 0)
        {
            delete(self, 56);
        }
        
        return self;
    }
    
     /// <summary>
     /// Destructor, then a 32-byte delete when bit 1 is set.
     /// </summary>
     internal static unsafe void* DestroyMeshToInstanceResults(MbMeshToInstanceResults* self, uint flags)
    {
        MeshToInstanceResultsDestructor(self);
        if ((flags & 1) != 0)
        {
            delete(self, 32);
        }
        
        return self;
    }
    
     /// <summary>
     /// Destructor, then a delete with size 1 when bit 1 is set, the same size
     /// FreeRepairInconsistentMeshParams uses.
     /// </summary>
     internal static unsafe void* DestroyRepairInconsistentMeshParams(MbRepairInconsistentMeshParams* self, uint flags)
    {
        RepairInconsistentMeshParamsDestructor(self);
        if ((flags & 1) != 0)
        {
            delete(self, 1);
        }
        
        return self;
    }
    
     /// <summary>
     /// A null reference throws ArgumentNullException, and a wrapper that reports IsEmptyWrapper
     /// throws ArgumentException. Only a wrapper holding a native object yields NPtr, so callers
     /// never receive null from here. The other Unwrap* methods follow the same order.
     /// </summary>
     internal static unsafe MbRepairInconsistentMeshParams* UnwrapRepairInconsistentMeshParams(BelneNor.MbRepairInconsistentMeshParams wrappedObj)
    {
        if ((ReferenceEquals(wrappedObj, null)))
        {
            throw new ArgumentNullException();
        }
        
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new ArgumentException("Argument contains null pointer to native object.");
        }
        
        return wrappedObj.NPtr;
    }
    
     /// <summary>
     /// A null native pointer gives null. Otherwise ActualTypeObjFactory builds the wrapper, and
     /// its result is cast to MbMesh, so a factory object of another type would throw
     /// InvalidCastException.
     /// </summary>
     internal static unsafe BelneNor.MbMesh WrapMeshObject(MbMesh* nativeObj)
    {
        BelneNor.MbMesh result;
        if (!(nativeObj == null))
        {
            result = (BelneNor.MbMesh)BelneNor.ActualTypeObjFactory.CreateMesh(nativeObj);
        }
        else
        {
            result = null;
        }
        
        return result;
    }
    
     /// <summary>
     /// Same null and empty-wrapper checks as UnwrapRepairInconsistentMeshParams.
     /// </summary>
     internal static unsafe MbMeshToInstanceParams* UnwrapMeshToInstanceParams(BelneNor.MbMeshToInstanceParams wrappedObj)
    {
        if ((ReferenceEquals(wrappedObj, null)))
        {
            throw new ArgumentNullException();
        }
        
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new ArgumentException("Argument contains null pointer to native object.");
        }
        
        return wrappedObj.NPtr;
    }
    
     /// <summary>
     /// Same checks; the result is the wrapper's NPtr.
     /// </summary>
     internal static unsafe MbMeshToInstanceResults* UnwrapMeshToInstanceResults(BelneNor.MbMeshToInstanceResults wrappedObj)
    {
        if ((ReferenceEquals(wrappedObj, null)))
        {
            throw new ArgumentNullException();
        }
        
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new ArgumentException("Argument contains null pointer to native object.");
        }
        
        return wrappedObj.NPtr;
    }
    
     /// <summary>
     /// Same checks before NPtr is returned.
     /// </summary>
     internal static unsafe MbConvexHullParams* UnwrapConvexHullParams(BelneNor.MbConvexHullParams wrappedObj)
    {
        if ((ReferenceEquals(wrappedObj, null)))
        {
            throw new ArgumentNullException();
        }
        
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new ArgumentException("Argument contains null pointer to native object.");
        }
        
        return wrappedObj.NPtr;
    }
    
     /// <summary>
     /// Same checks before NPtr is returned.
     /// </summary>
     internal static unsafe MbConvexHullResults* UnwrapConvexHullResults(BelneNor.MbConvexHullResults wrappedObj)
    {
        if ((ReferenceEquals(wrappedObj, null)))
        {
            throw new ArgumentNullException();
        }
        
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new ArgumentException("Argument contains null pointer to native object.");
        }
        
        return wrappedObj.NPtr;
    }
    
     /// <summary>
     /// Same checks before NPtr is returned.
     /// </summary>
     internal static unsafe MbMeshSimplificationParams* UnwrapMeshSimplificationParams(BelneNor.MbMeshSimplificationParams wrappedObj)
    {
        if ((ReferenceEquals(wrappedObj, null)))
        {
            throw new ArgumentNullException();
        }
        
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new ArgumentException("Argument contains null pointer to native object.");
        }
        
        return wrappedObj.NPtr;
    }
    
     /// <summary>
     /// Same checks before NPtr is returned.
     /// </summary>
     internal static unsafe MeshInfo* UnwrapMeshInfo(BelneNor.MeshInfo wrappedObj)
    {
        if ((ReferenceEquals(wrappedObj, null)))
        {
            throw new ArgumentNullException();
        }
        
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new ArgumentException("Argument contains null pointer to native object.");
        }
        
        return wrappedObj.NPtr;
    }
    
     /// <summary>
     /// Runs CStringDestructor, then deletes the 8-byte block when bit 1 of flags is set.
     /// </summary>
     internal static unsafe void* DestroyHandleObject(NativeBlock8Bytes18* self, uint flags)
    {
        CStringDestructor(self);
        if ((flags & 1) != 0)
        {
            delete(self, 8);
        }
        
        return self;
    }
    
     /// <summary>
     /// Same as DestroyHandleObject, but cleanup goes through StringDestructor.
     /// </summary>
     internal static unsafe void* DestroyObjectHandle(NativeBlock8Bytes20* self, uint flags)
    {
        StringDestructor(self);
        if ((flags & 1) != 0)
        {
            delete(self, 8);
        }
        
        return self;
    }
    
     /// <summary>
     /// Destructor, then a 184-byte delete when bit 1 is set.
     /// </summary>
     internal static unsafe void* DestroyBendEdgeValues(MbSolidToSheetMetalValues.MbBendEdgeValues* self, uint flags)
    {
        BendEdgeValuesDestructor(self);
        if ((flags & 1) != 0)
        {
            delete(self, 184);
        }
        
        return self;
    }
    
     /// <summary>
     /// Cleans the facet through TidyResource by treating it as a ResourceHandle; the facet's own
     /// storage stays allocated.
     /// </summary>
     internal static unsafe void DestroyFacet(MeshInfo.Facet* self)
    {
        TidyResource((Native.ResourceHandle*)self);
    }
    
     /// <summary>
     /// Same cleanup as DestroyFacet, followed by a 24-byte delete when bit 1 is set.
     /// </summary>
     internal static unsafe void* DisposeFacet(MeshInfo.Facet* self, uint flags)
    {
        TidyResource((Native.ResourceHandle*)self);
        if ((flags & 1) != 0)
        {
            delete(self, 24);
        }
        
        return self;
    }
    
     /// <summary>
     /// Dereferences once: a null inner pointer gives a null string, not an empty one. Otherwise
     /// Marshal.PtrToStringAnsi reads ANSI bytes up to the first zero byte.
     /// </summary>
     internal static unsafe string ReadStringFromPointer(char** _from_object)
    {
        string _to_object;
        if (((*_from_object) == null))
        {
            _to_object = null;
        }
        else
        {
            _to_object = Marshal.PtrToStringAnsi(new IntPtr(*_from_object));
        }
        
        
        return _to_object;
    }
    
     /// <summary>
     /// A null pointer gives null; otherwise the bytes up to the terminating zero are read as ANSI
     /// text. allocator only selects this overload.
     /// </summary>
     internal static unsafe string ReadStringFromChars(Native.StringAllocator allocator, char* _from_object)
    {
        if ((_from_object == null))
        {
            return null;
        }
        
        return Marshal.PtrToStringAnsi(new IntPtr(_from_object));
    }
    
    
     /// <summary>
     /// Runs ListDestructor, then deletes 32 bytes when bit 1 of flags is set.
     /// </summary>
     internal static unsafe void* DestroyList(NativeBlock40A.List* self, uint flags)
    {
        ListDestructor(self);
        if ((flags & 1) != 0)
        {
            delete(self, 32);
        }
        
        return self;
    }
    
     /// <summary>
     /// Reinterprets the storage as its element base and passes it to TidyListStorage.
     /// </summary>
     internal static unsafe void ClearListStorage(Native.ListStorage* self)
    {
        TidyListStorage((Native.ListStorage.ListElementBase*)self);
    }
    
     /// <summary>
     /// Same call as ClearListStorage, reached from the ListView layout.
     /// </summary>
     internal static unsafe void ClearListView(Native.ListView* self)
    {
        TidyListStorage((Native.ListStorage.ListElementBase*)self);
    }
    
     /// <summary>
     /// Runs CommonMutexDestructor, then deletes 8 bytes when bit 1 is set.
     /// </summary>
     internal static unsafe void* DestroyCommonMutex(CommonMutex* self, uint flags)
    {
        CommonMutexDestructor(self);
        if ((flags & 1) != 0)
        {
            delete(self, 8);
        }
        
        return self;
    }
    
     /// <summary>
     /// Runs FirstCollidedDestructor, then deletes 24 bytes when bit 1 is set.
     /// </summary>
     internal static unsafe void* DestroyFirstCollided(cdet_first_collided* self, uint flags)
    {
        FirstCollidedDestructor(self);
        if ((flags & 1) != 0)
        {
            delete(self, 24);
        }
        
        return self;
    }
    
     /// <summary>
     /// A null pointer gives null. Otherwise a new wrapper is built around the address on every
     /// call, with autorelease passed through to it; the U1 attribute marshals that bool as a
     /// single byte.
     /// </summary>
     internal static unsafe BelneNor.MbMatrix3D WrapMatrix3D(MbMatrix3D* nativeObj, [MarshalAs(UnmanagedType.U1)] bool autorelease)
    {
        BelneNor.MbMatrix3D result;
        if (!(nativeObj == null))
        {
            IntPtr pointer = new IntPtr(nativeObj);
            result = new BelneNor.MbMatrix3D(pointer, autorelease);
        }
        else
        {
            result = null;
        }
        
        return result;
    }
    
     /// <summary>
     /// Same construction as WrapMatrix3D for geometry elements: null stays null, and autorelease
     /// is passed to the new wrapper.
     /// </summary>
     internal static unsafe BelneNor.cdet_query.geom_element WrapGeomElement(cdet_query.geom_element* nativeObj, [MarshalAs(UnmanagedType.U1)] bool autorelease)
    {
        BelneNor.cdet_query.geom_element result;
        if (!(nativeObj == null))
        {
            IntPtr pointer = new IntPtr(nativeObj);
            result = new BelneNor.cdet_query.geom_element(pointer, autorelease);
        }
        else
        {
            result = null;
        }
        
        return result;
    }
    
     /// <summary>
     /// Same null and empty-wrapper checks as the other Unwrap* methods, for callback data.
     /// </summary>
     internal static unsafe cdet_query.cback_data* UnwrapCallbackData(BelneNor.cdet_query.cback_data wrappedObj)
    {
        if ((ReferenceEquals(wrappedObj, null)))
        {
            throw new ArgumentNullException();
        }
        
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new ArgumentException("Argument contains null pointer to native object.");
        }
        
        return wrappedObj.NPtr;
    }
    
     /// <summary>
     /// Treats the wrapper as a cdet_query for QueryDestructor, then deletes 8 bytes when bit 1 of
     /// flags is set.
     /// </summary>
     internal static unsafe void* DestroyQueryWrapper(cdet_query_wrapper* self, uint flags)
    {
        QueryDestructor((cdet_query*)self);
        if ((flags & 1) != 0)
        {
            delete(self, 8);
        }
        
        return self;
    }
    
     /// <summary>
     /// Runs QueryDestructor only; the wrapper's storage is not freed.
     /// </summary>
     internal static unsafe void ResetQueryWrapper(cdet_query_wrapper* self)
    {
        QueryDestructor((cdet_query*)self);
    }

     /// <summary>
     /// Routes a native collision callback to the managed delegate registered for query pointer qu.
     /// The delegate receives the stored key object, not qu, together with message and data
     /// unchanged.
     /// </summary>
     internal static BelneNor.cdet_query.cback_res DispatchCollisionCallback(IntPtr qu, int message, IntPtr data)
    {
        KeyValuePair<object, BelneNor.cs_delegate> delegateItem;
        // The lookup reads the shared CdetPriv.obj_dlg_dict, so a query must be registered there
        // before its callbacks can reach managed code.
        if ((BelneNor.CdetPriv.obj_dlg_dict.TryGetValue(qu, out delegateItem)))
        {
            return delegateItem.Value.Invoke(delegateItem.Key, message, data);
        }
        
        // An unregistered qu is answered with cback_res value 255 and no delegate runs.
        return (BelneNor.cdet_query.cback_res)255;
    }
    

     /// <summary>
     /// Runs QueryResultDestructor, then deletes 16 bytes when bit 1 is set.
     /// </summary>
     internal static unsafe void* DestroyQueryResult(cdet_query_result* self, uint flags)
    {
        QueryResultDestructor(self);
        if ((flags & 1) != 0)
        {
            delete(self, 16);
        }
        
        return self;
    }
    
     /// <summary>
     /// Destructor, then an 8-byte delete when bit 1 is set.
     /// </summary>
     internal static unsafe void* DestroyCollisionDetection(CdCollisionDetection* self, uint flags)
    {
        CollisionDetectionDestructor(self);
        if ((flags & 1) != 0)
        {
            delete(self, 8);
        }
        
        return self;
    }
    
     /// <summary>
     /// Destructor, then a 144-byte delete when bit 1 is set.
     /// </summary>
     internal static unsafe void* DestroyProximityParameters(CdProximityParameters* self, uint flags)
    {
        ProximityParametersDestructor(self);
        if ((flags & 1) != 0)
        {
            delete(self, 144);
        }
        
        return self;
    }
    
     /// <summary>
     /// Same null and empty-wrapper checks before NPtr is returned.
     /// </summary>
     internal static unsafe MbPlacement3D* UnwrapPlacement3D(BelneNor.MbPlacement3D wrappedObj)
    {
        if ((ReferenceEquals(wrappedObj, null)))
        {
            throw new ArgumentNullException();
        }
        
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new ArgumentException("Argument contains null pointer to native object.");
        }
        
        return wrappedObj.NPtr;
    }
    
     /// <summary>
     /// Same checks before NPtr is returned.
     /// </summary>
     internal static unsafe cdet_query* UnwrapQuery(BelneNor.cdet_query wrappedObj)
    {
        if ((ReferenceEquals(wrappedObj, null)))
        {
            throw new ArgumentNullException();
        }
        
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new ArgumentException("Argument contains null pointer to native object.");
        }
        
        return wrappedObj.NPtr;
    }
    
     /// <summary>
     /// Same checks; the managed MbProximityParameters maps to a native CdProximityParameters
     /// pointer.
     /// </summary>
     internal static unsafe CdProximityParameters* UnwrapProximityParameters(BelneNor.MbProximityParameters wrappedObj)
    {
        if ((ReferenceEquals(wrappedObj, null)))
        {
            throw new ArgumentNullException();
        }
        
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new ArgumentException("Argument contains null pointer to native object.");
        }
        
        return wrappedObj.NPtr;
    }
    
     /// <summary>
     /// Null-guarded destructor, then a 32-byte delete.
     /// </summary>
     internal static unsafe void FreeIntCurveParams(BelneNor.IntCurveParamsDeleter* deleter, MbIntCurveParams* ptr)
    {
        if (!(ptr == null))
        {
            IntCurveParamsDestructor(ptr);
            delete(ptr, 32);
        }
    }
    
     /// <summary>
     /// Null-guarded destructor, then a 32-byte delete.
     /// </summary>
     internal static unsafe void FreeIntCurveResults(BelneNor.IntCurveResultsDeleter* deleter, MbIntCurveResults* ptr)
    {
        if (!(ptr == null))
        {
            IntCurveResultsDestructor(ptr);
            delete(ptr, 32);
        }
    }
    
     /// <summary>
     /// Passes ptr to DeleteCartPointMemory; deleter is not used.
     /// </summary>
     internal static unsafe void FreeCartPoint(BelneNor.CartPointDeleter* deleter, MbCartPoint* ptr)
    {
        DeleteCartPointMemory(ptr);
    }
    
     /// <summary>
     /// Destructor, then a 32-byte delete when bit 1 is set.
     /// </summary>
     internal static unsafe void* DestroyIntCurveParams(MbIntCurveParams* self, uint flags)
    {
        IntCurveParamsDestructor(self);
        if ((flags & 1) != 0)
        {
            delete(self, 32);
        }
        
        return self;
    }
    
     /// <summary>
     /// Destructor, then a 32-byte delete when bit 1 is set.
     /// </summary>
     internal static unsafe void* DestroyIntCurveResults(MbIntCurveResults* self, uint flags)
    {
        IntCurveResultsDestructor(self);
        if ((flags & 1) != 0)
        {
            delete(self, 32);
        }
        
        return self;
    }
    
     /// <summary>
     /// Null stays null; otherwise ActualTypeObjFactory builds the wrapper, and its result is cast
     /// to MbSNameMaker.
     /// </summary>
     internal static unsafe BelneNor.MbSNameMaker WrapSNameMaker(MbSNameMaker* nativeObj)
    {
        BelneNor.MbSNameMaker result;
        if (!(nativeObj == null))
        {
            result = (BelneNor.MbSNameMaker)BelneNor.ActualTypeObjFactory.CreateSNameMaker(nativeObj);
        }
        else
        {
            result = null;
        }
        
        return result;
    }
    
     /// <summary>
     /// Destructor, then a 96-byte delete when bit 1 is set.
     /// </summary>
     internal static unsafe void* DestroyControlData(MbControlData* self, uint flags)
    {
        ControlDataDestructor(self);
        if ((flags & 1) != 0)
        {
            delete(self, 96);
        }
        
        return self;
    }
    
     /// <summary>
     /// Deletes 16 bytes with no destructor call and no null test.
     /// </summary>
     internal static unsafe void FreeMLTipParams(BelneNor.MLTipParamsDeleter* deleter, StMLTipParams* ptr)
    {
        delete(ptr, 16);
    }
    
     /// <summary>
     /// Deletes 24 bytes with no destructor call and no null test.
     /// </summary>
     internal static unsafe void FreeVertexOfMultilineInfo(BelneNor.VertexOfMultilineInfoDeleter* deleter, StVertexOfMultilineInfo* ptr)
    {
        delete(ptr, 24);
    }
    
     /// <summary>
     /// Null-guarded destructor, then a 40-byte delete.
     /// </summary>
     internal static unsafe void FreeBreaksRebuild(BelneNor.BreaksRebuildDeleter* deleter, MbBreaksRebuild* ptr)
    {
        if (!(ptr == null))
        {
            BreaksRebuildDestructor(ptr);
            delete(ptr, 40);
        }
    }
    
     /// <summary>
     /// Empty body: ptr is neither destroyed nor freed by this deleter.
     /// </summary>
     internal static unsafe void FreeRegTransform(BelneNor.RegTransformDeleter* deleter, MbRegTransform* ptr)
    {
    }
    
     /// <summary>
     /// Null-guarded destructor, then an 8-byte delete.
     /// </summary>
     internal static unsafe void FreeAutoRegTransform(BelneNor.AutoRegTransformDeleter* deleter, MbAutoRegTransform* ptr)
    {
        if (!(ptr == null))
        {
            AutoRegTransformDestructor(ptr);
            delete(ptr, 8);
        }
    }
    
     /// <summary>
     /// Passes ptr to DeleteDirectionMemory.
     /// </summary>
     internal static unsafe void FreeDirection(BelneNor.DirectionDeleter* deleter, MbDirection* ptr)
    {
        DeleteDirectionMemory(ptr);
    }
    
     /// <summary>
     /// Empty body, like FreeRegTransform.
     /// </summary>
     internal static unsafe void FreeRegDuplicate(BelneNor.RegDuplicateDeleter* deleter, MbRegDuplicate* ptr)
    {
    }
    
     /// <summary>
     /// Null-guarded destructor, then an 8-byte delete.
     /// </summary>
     internal static unsafe void FreeAutoRegDuplicate(BelneNor.AutoRegDuplicateDeleter* deleter, MbAutoRegDuplicate* ptr)
    {
        if (!(ptr == null))
        {
            AutoRegDuplicateDestructor(ptr);
            delete(ptr, 8);
        }
    }
    
     /// <summary>
     /// Destructor, then a 40-byte delete when bit 1 is set.
     /// </summary>
     internal static unsafe void* DestroyBreaksRebuild(MbBreaksRebuild* self, uint flags)
    {
        BreaksRebuildDestructor(self);
        if ((flags & 1) != 0)
        {
            delete(self, 40);
        }
        
        return self;
    }
    
     /// <summary>
     /// Destructor, then an 8-byte delete when bit 1 is set.
     /// </summary>
     internal static unsafe void* DestroyAutoRegTransform(MbAutoRegTransform* self, uint flags)
    {
        AutoRegTransformDestructor(self);
        if ((flags & 1) != 0)
        {
            delete(self, 8);
        }
        
        return self;
    }
    
     /// <summary>
     /// Destructor, then an 8-byte delete when bit 1 is set.
     /// </summary>
     internal static unsafe void* DestroyAutoRegDuplicate(MbAutoRegDuplicate* self, uint flags)
    {
        AutoRegDuplicateDestructor(self);
        if ((flags & 1) != 0)
        {
            delete(self, 8);
        }
        
        return self;
    }
    
     /// <summary>
     /// Null stays null; otherwise ActualTypeObjFactory builds the wrapper, and its result is cast
     /// to MbPlaneItem.
     /// </summary>
     internal static unsafe BelneNor.MbPlaneItem WrapPlaneItem(MbPlaneItem* nativeObj)
    {
        BelneNor.MbPlaneItem result;
        if (!(nativeObj == null))
        {
            result = (BelneNor.MbPlaneItem)BelneNor.ActualTypeObjFactory.CreatePlaneItem(nativeObj);
        }
        else
        {
            result = null;
        }
        
        return result;
    }
    
     /// <summary>
     /// Same null and empty-wrapper checks before NPtr is returned.
     /// </summary>
     internal static unsafe MbControlData* UnwrapControlData(BelneNor.MbControlData wrappedObj)
    {
        if ((ReferenceEquals(wrappedObj, null)))
        {
            throw new ArgumentNullException();
        }
        
        if (wrappedObj.IsEmptyWrapper)
        {
            throw new ArgumentException("Argument contains null pointer to native object.");
        }
        
        return wrappedObj.NPtr;
    }
    
     /// <summary>
     /// Null stays null; otherwise ActualTypeObjFactory builds the wrapper, and its result is cast
     /// to MbContourWithBreaks.
     /// </summary>
     internal static unsafe BelneNor.MbContourWithBreaks WrapContourWithBreaks(MbContourWithBreaks* nativeObj)
    {
        BelneNor.MbContourWithBreaks result;
        if (!(nativeObj == null))
        {
            result = (BelneNor.MbContourWithBreaks)BelneNor.ActualTypeObjFactory.CreateContourWithBreaks(nativeObj);
        }
        else
        {
            result = null;
        }
        
        return result;
    }
    
     /// <summary>
     /// Null stays null; otherwise ActualTypeObjFactory builds the wrapper, and its result is cast
     /// to MbContour.
     /// </summary>
     internal static unsafe BelneNor.MbContour WrapContour(MbContour* nativeObj)
    {
        BelneNor.MbContour result;
        if (!(nativeObj == null))
        {
            result = (BelneNor.MbContour)BelneNor.ActualTypeObjFactory.CreateContour(nativeObj);
        }
        else
        {
            result = null;
        }
        
        return result;
    }
    
     /// <summary>
     /// Same two-bit scheme as DestroyPrecision: bit 1 asks for release, and bit 4 chooses
     /// delete(self, 80) over FreeMatrixStorage. For example, flags 1 goes to FreeMatrixStorage and
     /// flags 5 to the sized delete.
     /// </summary>
     internal static unsafe void* DestroyMatrix(MbMatrix* self, uint flags)
    {
        MatrixDestructor(self);
        if ((flags & 1) != 0)
        {
            if ((flags & 4) == 0)
            {
                FreeMatrixStorage(self);
            }
            else
            {
                delete(self, 80);
            }
        }
        return self;
        
    }
}
