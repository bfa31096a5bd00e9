/*
 * Gives unmanaged container code the small helpers it calls for tree nodes, element vectors and
 * UTF-16 strings: pointer reads, swaps and exchanges, overflow-checked byte sizes, block
 * allocation, and copy and move forwarding. It also bridges a native unit converter to
 * Pelvira.Units and passes two mouse hook callbacks on to managed delegates. The rest runs module
 * startup: a per-thread init depth kept beside a stored handle, at-exit lists of function
 * pointers, option flags read from bits of _eds_GetArrOptions, and startup-state queries and
 * resets. Many container helpers just return or reinterpret their argument, so a wrapper and its
 * first field share one address. IncrementInitDepth and DecrementInitDepth must be called in
 * pairs, since reaching zero clears the object the init lock is taken on.
 */
using System;
using System.Diagnostics;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using McTesting;
using std;

#pragma warning disable 1591
#pragma warning disable 626
#pragma warning disable 649
#pragma warning disable 169
internal unsafe partial class Module1
{
	/// <summary>
	/// Identity helper that returns the pointer unchanged, so the caller keeps working at the
	/// address it passed in.
	/// </summary>
	internal static unsafe TestID* PassThroughTestId(TestID* _Ptr)
	{
		return _Ptr;
	}
	/// <summary>
	/// The NodeRef argument is not read; the element is destroyed through DestructTest with a flags
	/// value of 0.
	/// </summary>
	internal static unsafe void ZeroTestId(NodeRef* __unnamed000, TestID* _Ptr)
	{
		DestructTest(_Ptr, 0U);
	}
	/// <summary>
	/// The allocator argument is not read; the credentials object is destroyed through
	/// DestructCredentials with a flags value of 0.
	/// </summary>
	internal static unsafe void ZeroCredentials(CredentialsAllocator* __unnamed000, McTesting.McTestResultsInDebMonReporter.TestCredentials* _Ptr)
	{
		DestructCredentials((McTesting.McTestResultsInDebMonReporter.TestCredentials*)_Ptr, 0U);
	}
	internal static unsafe void DestroyNode(TreeNode** _Obj)
	{
	}
	/// <summary>
	/// Stores *_New_val into *_Val and returns the value that was there before, so the caller can
	/// still relink or release the old node.
	/// </summary>
	internal static unsafe TreeNode* ExchangePointer(TreeNode** _Val, void** _New_val)
	{
		TreeNode* _Result;
		_Result = *_Val;
		*_Val = (TreeNode*)(*_New_val);
		return _Result;
	}
	internal static unsafe sbyte* PassThroughBytes(sbyte* _Ptr)
	{
		return _Ptr;
	}
	internal static unsafe IMcTest** ReadInterfacePointer(IMcTest*** _It)
	{
		return (IMcTest**)(*_It);
	}
	/// <summary>
	/// Converts a pointer count to bytes at 8 bytes each. The bound is the largest count whose
	/// product still fits in 64 bits, and any larger count goes to ThrowBadArrayLength instead of
	/// wrapping.
	/// </summary>
	internal static ulong ByteSizeForPointers(ulong _Count)
	{
		if(_Count > 2305843009213693951uL) ThrowBadArrayLength();
		return _Count * 8uL;
	}
	/// <summary>
	/// Same check for 88-byte elements: 209622091746699450 × 88 stays below 2^64, and one more
	/// element would overflow.
	/// </summary>
	internal static ulong ByteSizeForTests(ulong _Count)
	{
		if(_Count > 209622091746699450uL) ThrowBadArrayLength();
		return _Count * 88uL;
	}
	internal static unsafe McTesting.McTestResultsInDebMonReporter.TestCredentials* ReadCredentialsPointer(McTesting.McTestResultsInDebMonReporter.TestCredentials** _It)
	{
		return (McTesting.McTestResultsInDebMonReporter.TestCredentials*)(*(McTesting.McTestResultsInDebMonReporter.TestCredentials**)(_It));
	}
	/// <summary>
	/// At 40 bytes per element, the limit is again the largest count whose product fits in a ulong.
	/// </summary>
	internal static ulong ByteSizeForCredentials(ulong _Count)
	{
		if(_Count > 461168601842738790uL) ThrowBadArrayLength();
		return _Count * 40uL;
	}
	/// <summary>
	/// Exchanges two single bytes through a temporary.
	/// </summary>
	internal static unsafe void SwapBytes(sbyte* _Left, sbyte* _Right)
	{
		sbyte _Tmp = *_Left;
		*_Left = *_Right;
		*_Right = _Tmp;
	}
	internal static unsafe void ReleaseBuffer(BufferHolder* self)
	{
	}
	internal static unsafe IteratorBase* GetAllocatorBase(IteratorBase* self)
	{
		return self;
	}
	internal static unsafe IteratorBase* GetAllocatorProxy(IteratorBase* self)
	{
		return self;
	}
	/// <summary>
	/// The iterator's first pointer-sized field holds the element pointer, so assigning the
	/// iterator is a plain store at its own address.
	/// </summary>
	internal static unsafe void AssignInterfacePointer(TestPointerIterator* self, IMcTest** _It)
	{
		*(IMcTest***)self = _It;
	}
	internal static unsafe void AssignStringPointer(TStringConstIterator* self, McTesting.tstring* _It)
	{
		*(McTesting.tstring**)self = (McTesting.tstring*)_It;
	}
	/// <summary>
	/// Ordering predicate for the string tree. The tstring pointers are reinterpreted as StringView
	/// and compared with LessStrings, so a tstring must share StringView's layout.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool CompareStringsLess(AllocatorRef* self, McTesting.tstring* _Left, McTesting.tstring* _Right)
	{
		return LessStrings((StringView*)_Left, (StringView*)_Right);
	}
	internal static unsafe AllocatorRef* CastToNode(ListHolder* self)
	{
		return (AllocatorRef*)self;
	}
	internal static unsafe ListAllocator* GetNodeAllocator(ListAllocator* self)
	{
		return self;
	}
	internal static unsafe void ConstructTestRange(TestIdHolder* self, TestID* first, TestID* last)
	{
	}
	/// <summary>
	/// Copies [_First, _Last) into uninitialized memory at _Dest, passing the holder reinterpreted
	/// as a NodeRef to UninitializedCopyTests.
	/// </summary>
	internal static unsafe void CopyTestRange(TestIdHolder* self, TestID* _First, TestID* _Last, TestID* _Dest)
	{
		UninitializedCopyTests(_First, _Last, _Dest, (NodeRef*)self);
	}
	/// <summary>
	/// Returns the pointer that CopyTestsUnchecked gives back, cast to TestID*, while CopyTestRange
	/// discards it.
	/// </summary>
	internal static unsafe TestID* CopyTestRangeReturningEnd(TestIdHolder* self, TestID* _First, TestID* _Last, TestID* _Dest)
	{
		return (TestID*)CopyTestsUnchecked(_First, _Last, _Dest, (NodeRef*)self);
	}
	/// <summary>
	/// 576460752303423487 is 2^59 − 1, the largest count whose 32-byte slots in AllocateTests fit
	/// in 64 bits; MaxNodeCount returns the same bound.
	/// </summary>
	internal static unsafe ulong MaxTestCount(TestIdHolder* self)
	{
		return 576460752303423487uL;
	}
	internal static unsafe TestID* AllocateTests(NodeRef* self, ulong _Count)
	{
		if(_Count > 576460752303423487uL) ThrowBadArrayLength();
		ulong _Block_size = _Count * 32uL;
		void* _Ptr;
		if(_Block_size >= 4096uL) _Ptr = AllocateLargeBlock(_Block_size);
		else if(_Block_size == 0uL) _Ptr = null;
		else _Ptr = (void*)@new(_Block_size);
		return (TestID*)_Ptr;
	}
	/// <summary>
	/// Appends one UTF-16 unit and returns the same string so that calls can be chained.
	/// </summary>
	internal static unsafe StringView* AppendChar(StringView* self, [MarshalAs(UnmanagedType.U2)] char _Ch)
	{
		PushBackChar(self, _Ch);
		return self;
	}
	internal static unsafe AllocatorRef* CastToStringNode(StringTreeHolder* self)
	{
		return (AllocatorRef*)self;
	}
	internal static unsafe NodeRef* CastToNodeBase(TestIdHolder* self)
	{
		return (NodeRef*)self;
	}
	/// <summary>
	/// The tag parameter only selects this overload; the copy is the same as in CopyTestRange.
	/// </summary>
	internal static unsafe void CopyTestRangeWithArgs(TestIdHolder* self, TestID* _First, TestID* _Last, TestID* _Dest, UnusedTagB __unnamed003)
	{
		UninitializedCopyTests(_First, _Last, _Dest, (NodeRef*)self);
	}
	internal static unsafe ulong MaxNodeCount(NodeRef* unused)
	{
		return 576460752303423487uL;
	}
	internal static unsafe NodeRef* CastToBaseNode(NodeRefHolder* self)
	{
		return (NodeRef*)self;
	}
	/// <summary>
	/// Moves strings through MoveStringsUnchecked with the vector reinterpreted as its allocator,
	/// and returns that function's result.
	/// </summary>
	internal static unsafe McTesting.tstring* MoveStringRange(TStringVector* self, McTesting.tstring* _First, McTesting.tstring* _Last, McTesting.tstring* _Dest)
	{
		return (McTesting.tstring*)MoveStringsUnchecked(_First, _Last, _Dest, (TStringAllocator*)self);
	}
	internal static unsafe TestID* MoveTestRange(TestIdHolder* self, TestID* _First, TestID* _Last, TestID* _Dest)
	{
		return (TestID*)MoveTestsUnchecked(_First, _Last, _Dest, (NodeRef*)self);
	}
	internal static unsafe IMcTest*** PassThroughInterfaceArg(IMcTest*** _Arg)
	{
		return _Arg;
	}
	internal static unsafe McTesting.tstring** PassThroughStringArg(McTesting.tstring** _Arg)
	{
		return (McTesting.tstring**)_Arg;
	}
	internal static unsafe IteratorBase* PassThroughAllocatorArg(IteratorBase* _Arg)
	{
		return _Arg;
	}
	internal static unsafe McTesting.tstring* CastToStringValue(NodeValue* _Val)
	{
		return (McTesting.tstring*)_Val;
	}
	internal static unsafe TreeNode** PassThroughNodeArg(TreeNode** _Arg)
	{
		return _Arg;
	}
	internal static unsafe bool* PassThroughBoolArg(bool* _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// Stores the string pointer in the holder's first field and returns the holder, so the pair
	/// refers to the caller's string by address.
	/// </summary>
	internal static unsafe StringRefHolder* ConstructStringPair(StringRefHolder* self, McTesting.tstring* _This_arg)
	{
		*(McTesting.tstring**)self = (McTesting.tstring*)_This_arg;
		return self;
	}
	internal static unsafe piecewise_construct_t* PassThroughPiecewise(piecewise_construct_t* _Arg)
	{
		return _Arg;
	}
	internal static unsafe StringRefHolder* PassThroughPairArg(StringRefHolder* _Arg)
	{
		return _Arg;
	}
	internal static unsafe NativeOpaqueValue* PassThroughAsbArg(NativeOpaqueValue* _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// Copies the node pointer, not the node it points to.
	/// </summary>
	internal static unsafe void AssignNodePointer(TreeNode** _Obj, TreeNode** _Right)
	{
		*_Obj = *_Right;
	}
	internal static unsafe TreeNode** PassThroughNodeRef(TreeNode** _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// Same exchange as ExchangePointer, but here the new value is already typed as a TreeNode
	/// pointer.
	/// </summary>
	internal static unsafe TreeNode* ExchangeNodePointer(TreeNode** _Val, TreeNode** _New_val)
	{
		TreeNode* _Result;
		_Result = *_Val;
		*_Val = *_New_val;
		return _Result;
	}
	internal static unsafe TreeNode** PassThroughNodeValue(TreeNode** _Val)
	{
		return _Val;
	}
	internal static unsafe void* NodeToVoidPointer(TreeNode** _It)
	{
		return (void*)_It;
	}
	internal static unsafe McTesting.McTestResultsInDebMonReporter.TestCredentials* PassThroughCredentials(McTesting.McTestResultsInDebMonReporter.TestCredentials* _Arg)
	{
		return _Arg;
	}
	internal static unsafe sbyte* PassThroughBytePointer(sbyte* _Arg)
	{
		return _Arg;
	}
	internal static unsafe IMcTest** PassThroughInterfacePointer(IMcTest** _Ptr)
	{
		return _Ptr;
	}
	internal static unsafe McTesting.tstring* PassThroughStringPointer(McTesting.tstring* _Ptr)
	{
		return _Ptr;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool LessStrings(StringView* _Left, StringView* _Right)
	{
		// True only when CompareStrings reports a negative result, that is, when _Left sorts
		// strictly before _Right. Equal strings give false, as a strict ordering predicate needs.
		return (int)(CompareStrings(_Left, _Right) < 0 ? 1 : 0) != 0;
	}
	internal static unsafe TestID* ReadTestIdPointer(TestID** _It)
	{
		return (TestID*)(*(TestID**)(_It));
	}
	/// <summary>
	/// Assigns through AssignString on the StringView view of both strings and returns self for
	/// chaining.
	/// </summary>
	internal static unsafe McTesting.tstring* AssignStringFrom(McTesting.tstring* self, McTesting.tstring* _Right)
	{
		AssignString((StringView*)self, (StringView*)_Right);
		return self;
	}
	internal static unsafe McTesting.tstring* ReadStringPointer(McTesting.tstring** _It)
	{
		return (McTesting.tstring*)(*(McTesting.tstring**)(_It));
	}
	internal static unsafe TestID* ReadTestPointer(TestID** _It)
	{
		return (TestID*)(*(TestID**)(_It));
	}
	internal static unsafe TestID* PassThroughTestPointer(TestID* _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// Makes the same store as ConstructStringPair; the _Exact_args_t tag only picks this overload.
	/// </summary>
	internal static unsafe StringRefHolder* ConstructPairExact(StringRefHolder* self, _Exact_args_t __unnamed000, McTesting.tstring* _This_arg)
	{
		*(McTesting.tstring**)self = (McTesting.tstring*)_This_arg;
		return self;
	}
	internal static unsafe void* StringNodeToVoid(NodeValue* _It)
	{
		return (void*)_It;
	}
	internal static unsafe TreeNode** PassThroughNodeRefAlt(TreeNode** _Arg)
	{
		return _Arg;
	}
	internal static unsafe McTesting.tstring* PassThroughStringPointerAlt(McTesting.tstring* _Arg)
	{
		return _Arg;
	}
	internal static unsafe IMcTest** PassThroughInterfacePointerAlt(IMcTest** _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// Copies the interface pointer value into the slot; the allocator argument is not read.
	/// </summary>
	internal static unsafe void AssignInterfacePointerAlt(PointerVectorAllocator* __unnamed000, IMcTest** _Ptr, IMcTest** _Val)
	{
		*_Ptr = *_Val;
	}
	internal static unsafe McTesting.McTestResultsInDebMonReporter.TestCredentials* PassThroughCredentialsAlt(McTesting.McTestResultsInDebMonReporter.TestCredentials* _Arg)
	{
		return _Arg;
	}
	internal static unsafe McTesting.McTestResultsInDebMonReporter.TestCredentials* PassThroughCredentialsAlt2(McTesting.McTestResultsInDebMonReporter.TestCredentials* _Arg)
	{
		return _Arg;
	}
	internal static unsafe NativeOpaqueValue* PassThroughAsbExact(NativeOpaqueValue* self, _Exact_args_t unused)
	{
		return self;
	}
	internal static unsafe StringArgHolder* ConstructStringPointer(StringArgHolder* self, McTesting.tstring* _Arg)
	{
		*(McTesting.tstring**)self = (McTesting.tstring*)_Arg;
		return self;
	}
	/// <summary>
	/// Reads back the string pointer that ConstructStringPair or ConstructPairExact stored in the
	/// holder's first field.
	/// </summary>
	internal static unsafe McTesting.tstring* ReadPairString(StringRefHolder* _Tuple)
	{
		return *(McTesting.tstring**)_Tuple;
	}
	internal static unsafe TestID* PassThroughTestPointerAlt(TestID* _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// Copy-constructs one element at _Ptr from _Source, whereas AssignTestElement assigns over an
	/// element that already exists.
	/// </summary>
	internal static unsafe void CopyTestElement(NodeRef* __unnamed000, TestID* _Ptr, TestID* _Source)
	{
		CopyConstructTest(_Ptr, _Source);
	}
	internal static unsafe TestID* PassThroughTestPointerAlt2(TestID* _Arg)
	{
		return _Arg;
	}
	internal static unsafe void AssignTestElement(NodeRef* __unnamed000, TestID* _Ptr, TestID* _Source)
	{
		AssignTest(_Ptr, _Source);
	}
	internal static unsafe TestID* PassThroughTestPointerAlt3(TestID* _Arg)
	{
		return _Arg;
	}
	internal static unsafe void AssignTestElementAlt(NodeRef* __unnamed000, TestID* _Ptr, TestID* _Source)
	{
		AssignTest(_Ptr, _Source);
	}
	internal static unsafe StringRefHolder* PassThroughPair(StringRefHolder* _Arg)
	{
		return _Arg;
	}
	internal static unsafe void* TestToVoidPointer(TestID* _It)
	{
		return (void*)_It;
	}
	internal static unsafe StringView* PassThroughStringValue(StringView* _Val)
	{
		return _Val;
	}
	internal static unsafe void ConstructAxm(StringPointer* _Left, StringPointer* _Right)
	{
	}
	/// <summary>
	/// Tidies self, then takes _Right's contents. Unlike AssignString, it does not compare the two
	/// pointers first.
	/// </summary>
	internal static unsafe void AssignStringWithAllocators(StringView* self, StringView* _Right, _Equal_allocators __unnamed001)
	{
		TidyString(self);
		TakeStringContents(self, _Right);
	}
	/// <summary>
	/// Skips the tidy-and-take step when both pointers refer to the same string, so assigning a
	/// string to itself leaves it as it is.
	/// </summary>
	internal static unsafe StringView* AssignString(StringView* self, StringView* _Right)
	{
		if(self != _Right)
		{
			TidyString(self);
			TakeStringContents(self, _Right);
		}
		return self;
	}
	/// <summary>
	/// Reads bit 0 of the option word from _eds_GetArrOptions; unitOptionBit0 and hookOptionBit0
	/// read the same bit. For example, options 5 (binary 101) set both this flag and
	/// secondOptionFlag.
	/// </summary>
	internal static void InitializeFirstOptionFlag()
	{
		firstOptionFlag = ((_eds_GetArrOptions() & 1u) != 0);
	}
	/// <summary>
	/// Shifting right by two and then masking with 1 tests only bit 2, so options 4 give true and
	/// options 3 give false.
	/// </summary>
	internal static void InitializeSecondOptionFlag()
	{
		secondOptionFlag = ((_eds_GetArrOptions() >> 2 & 1u) != 0);
	}
	/// <summary>
	/// Always reports no owning container.
	/// </summary>
	internal static unsafe _Container_base0* NullContainerBase(_Iterator_base0* self)
	{
		return null;
	}
	internal static unsafe CharAllocator* PassThroughAxn(CharAllocator* _Arg)
	{
		return _Arg;
	}
	internal static unsafe StringView* PassThroughStringNode(StringView* _Arg)
	{
		return _Arg;
	}
	internal static unsafe StringPointer* PassThroughAxm(StringPointer* _Arg)
	{
		return _Arg;
	}
	internal static unsafe _Facet_base** PassThroughFacetPointer(_Facet_base** _Arg)
	{
		return _Arg;
	}
	internal static unsafe FacetPair* ConstructFacetPair(FacetPair* self, _Zero_then_variadic_args_t __unnamed000, _Facet_base** _Val)
	{
		*(_Facet_base**)self = *_Val;
		return self;
	}
	internal static unsafe FacetPointer* ConstructFacetPointer(FacetPointer* self, _Facet_base* _Ptr)
	{
		*(_Facet_base**)self = _Ptr;
		return self;
	}
	internal static unsafe FacetNode* CastToFacetNode(FacetPair* self)
	{
		return (FacetNode*)self;
	}
	internal static unsafe _Facet_base* ExchangeFacetPointer(_Facet_base** _Val, void** _New_val)
	{
		_Facet_base* _Result;
		_Result = *_Val;
		*_Val = (_Facet_base*)(*_New_val);
		return _Result;
	}
	internal static unsafe _Facet_base* ReleaseFacetPointer(FacetPointer* self)
	{
		_Facet_base* _Result = *(_Facet_base**)self;
		*(_Facet_base**)self = default;
		return _Result;
	}
	internal static unsafe void DestroyIterator(_Iterator_base0* self, void* unused)
	{
	}
	/// <summary>
	/// Turns a stored 16-bit value back into a char.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U2)]
	internal static unsafe char ReadCharMeta(ushort* _Meta)
	{
		return (char)(*_Meta);
	}
	/// <summary>
	/// Compares two UTF-16 code units by numeric value.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool CharsEqual(ushort* _Left, ushort* _Right)
	{
		return (int)(*_Left == *_Right ? 1 : 0) != 0;
	}
	internal static unsafe ushort ReadCharPointer(char* _Ch)
	{
		return *(ushort*)_Ch;
	}
	/// <summary>
	/// 65535 is the largest value a ushort can hold, the top of the char range.
	/// </summary>
	internal static ushort GetMaxChar()
	{
		return 65535;
	}
	internal static unsafe CharAllocator* PassThroughAxnAlt(CharAllocator* self)
	{
		return self;
	}
	/// <summary>
	/// memmove allows the two ranges to overlap; here the count is in bytes, and the destination is
	/// returned.
	/// </summary>
	internal static unsafe sbyte* MoveBytes(sbyte* _First1, sbyte* _First2, ulong _Count)
	{
		memmove((void*)_First1, (void*)_First2, _Count);
		return _First1;
	}
	/// <summary>
	/// _Count is in chars, so it is doubled to bytes before memmove; for example, 5 chars move 10
	/// bytes. Overlapping ranges are allowed, and the destination is returned.
	/// </summary>
	internal static unsafe char* MoveChars(char* _First1, char* _First2, ulong _Count)
	{
		memmove((void*)_First1, (void*)_First2, _Count * 2uL);
		return _First1;
	}
	/// <summary>
	/// 2^63 − 1 is the largest char count whose doubled byte size still fits in a ulong;
	/// MaxStringLength returns one less.
	/// </summary>
	internal static unsafe ulong MaxStringSize(StringPointer* unused)
	{
		return 9223372036854775807uL;
	}
	internal static unsafe StringPointer* CastToAxm(StringCompressedPair* self)
	{
		return (StringPointer*)self;
	}
	internal static unsafe StringPointer* CastToAxmFromString(StringView* self)
	{
		return (StringPointer*)self;
	}
	internal static unsafe ulong MaxStringLength(StringView* self)
	{
		return 9223372036854775806uL;
	}
	/// <summary>
	/// Uses 2 bytes per char, with the same 2^63 − 1 limit, so the doubling cannot overflow.
	/// </summary>
	internal static ulong ByteSizeForChars(ulong _Count)
	{
		if(_Count > 9223372036854775807uL) ThrowBadArrayLength();
		return _Count * 2uL;
	}
	internal static unsafe char* AllocateChars(StringPointer* self, ulong _Count)
	{
		if(_Count > 9223372036854775807uL) ThrowBadArrayLength();
		ulong _Block_size = _Count * 2uL;
		void* _Ptr;
		if(_Block_size >= 4096uL) _Ptr = AllocateLargeBlock(_Block_size);
		else if(_Block_size == 0uL) _Ptr = null;
		else _Ptr = (void*)@new(_Block_size);
		return (char*)_Ptr;
	}
	internal static unsafe char** PassThroughCharPointer(char** _Arg)
	{
		return _Arg;
	}
	internal static unsafe void AssignCharPointer(char** _Obj, char** _Right)
	{
		*_Obj = *_Right;
	}
	internal static ulong PassThroughLength(ulong _Len)
	{
		return _Len;
	}
	internal static unsafe StringPointer* PassThroughAxmAlt(StringPointer* _Arg)
	{
		return _Arg;
	}
	internal static unsafe StringPointer* PassThroughAxmAlt2(StringPointer* _Arg)
	{
		return _Arg;
	}
	internal static unsafe StringStorage* PassThroughAxi(StringStorage* _Val)
	{
		return _Val;
	}
	internal static unsafe StringStorage* PassThroughAxiAlt(StringStorage* _Val)
	{
		return _Val;
	}
	internal static unsafe void* CharPointerToVoid(char** _It)
	{
		return (void*)_It;
	}
	internal static unsafe char** PassThroughCharPointerAlt(char** _Val)
	{
		return _Val;
	}
	internal static unsafe char** PassThroughCharPointerAlt2(char** _Arg)
	{
		return _Arg;
	}
	internal static unsafe void AssignCharPointerAlt(char** _Obj, char** _Right)
	{
		*_Obj = *_Right;
	}
	internal static unsafe void DestroyStringPair(StringView* self, StringView* _Right)
	{
	}
	/// <summary>
	/// Placement form: no memory is obtained, and the given address is returned for construction in
	/// place.
	/// </summary>
	internal static unsafe void* PlacementNew(ulong __unnamed000, void* _Where, StringPlacementNew.__clr_placement_new_t __unnamed002)
	{
		return _Where;
	}
	internal static unsafe char* PassThroughCharPointerAlt3(char* _Ptr)
	{
		return _Ptr;
	}
	internal static unsafe StringPointer* CastToAxmAlt(StringCompressedPair* self)
	{
		return (StringPointer*)self;
	}
	internal static unsafe StringPointer* CastToAxmFromStringAlt(StringView* self)
	{
		return (StringPointer*)self;
	}
	internal static unsafe void ReleaseCharPointer(char** _Obj)
	{
	}
	internal static unsafe StringPointer* PassThroughAxmAlt3(StringPointer* self)
	{
		return self;
	}
	/// <summary>
	/// Zeroes the first pointer-sized field of the buffer and returns it.
	/// </summary>
	internal static unsafe StringStorage._Bxty* ClearBxty(StringStorage._Bxty* self)
	{
		*(System.IntPtr*)self = default;
		return self;
	}
	internal static unsafe void ReleaseBxty(StringStorage._Bxty* self)
	{
	}
	internal static unsafe void ReleaseAxi(StringStorage* self)
	{
	}
	internal static unsafe void ReleaseAxe(StringCompressedPair* self)
	{
	}
	/// <summary>
	/// Copies one 16-bit unit.
	/// </summary>
	internal static unsafe void CopyChar(char* _Left, char* _Right)
	{
		*(ushort*)_Left = *(ushort*)_Right;
	}
	/// <summary>
	/// Casts both enum arguments to the Pelvira.Units types by numeric value, so McUnits and
	/// Pelvira.Units must number their members alike. The converter pointer is not read.
	/// </summary>
	internal static unsafe double ConvertUnitFactor(CMcUnitConverter* self, McUnits.MeasureCategory aCategory, McUnits.Name aFrom, McUnits.Name aTo)
	{
		return Pelvira.Units.UnitUtils.GetUnitFactor((Pelvira.Units.MeasureCategory)(aCategory), (Pelvira.Units.Name)(aFrom), (Pelvira.Units.Name)(aTo))
		;
	}
	/// <summary>
	/// Converts the native string with PointerToString before checking it against the category.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool HasValidUnitString(CMcUnitConverter* self, McUnits.MeasureCategory aCategory, char* stValue)
	{
		return Pelvira.Units.UnitUtils.HasValidUnitString((Pelvira.Units.MeasureCategory)(aCategory), PointerToString(stValue))
		;
	}
	/// <summary>
	/// *rValue receives whatever Str2Ang left in rAngle even when it returns false, so callers
	/// check the result before using the value.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ParseAngle(CMcUnitConverter* self, char* stValue, double* rValue, double rBaseAngle, int iDirection, McUnits.Name unit, McUnits.Name defunit)
	{
		string st = PointerToString(stValue);
		double rAngle = default;
		bool result = Pelvira.Units.UnitUtils.Str2Ang(st, out rAngle, rBaseAngle, iDirection, (Pelvira.Units.Name)(unit), (Pelvira.Units.Name)(defunit))
		;
		*rValue = rAngle;
		return result;
	}
	/// <summary>
	/// Linear counterpart of ParseAngle, using the same convert, parse and write-back steps, with
	/// the value written back whether or not parsing succeeds.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ParseLinear(CMcUnitConverter* self, char* stValue, double* rValue, McUnits.Name unit, McUnits.Name defunit)
	{
		double rLength = default;
		bool result = Pelvira.Units.UnitUtils.Str2Lin(PointerToString(stValue), out rLength, (Pelvira.Units.Name)(unit), (Pelvira.Units.Name)(defunit))
		;
		*rValue = rLength;
		return result;
	}
	/// <summary>
	/// Area parse; the value is written back regardless of success.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ParseArea(CMcUnitConverter* self, char* stValue, double* rValue, McUnits.Name unit, McUnits.Name defunit)
	{
		string st = PointerToString(stValue);
		double rArea = default;
		bool result = Pelvira.Units.UnitUtils.Str2Area(st, out rArea, (Pelvira.Units.Name)(unit), (Pelvira.Units.Name)(defunit))
		;
		*rValue = rArea;
		return result;
	}
	/// <summary>
	/// Volume parse that follows the same pattern as ParseArea.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ParseVolume(CMcUnitConverter* self, char* stValue, double* rValue, McUnits.Name unit, McUnits.Name defunit)
	{
		string st = PointerToString(stValue);
		double rVolume = default;
		bool result = Pelvira.Units.UnitUtils.Str2Volume(st, out rVolume, (Pelvira.Units.Name)(unit), (Pelvira.Units.Name)(defunit))
		;
		*rValue = rVolume;
		return result;
	}
	/// <summary>
	/// Looks a unit up by its default name. The category and unit ids are written back as ints
	/// through the output pointers even when the lookup fails, carrying whatever values the call
	/// left.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool FindMeasureUnitByName(CMcUnitConverter* self, char* pMatchString, McUnits.MeasureCategory* aGroupID, McUnits.Name* aID)
	{
		string stUnits = PointerToString(pMatchString);
		Pelvira.Units.MeasureCategory catID = default;
		Pelvira.Units.Name unitID = default;
		bool result = Pelvira.Units.UnitUtils.FindMeasureUnitByDefaultName(stUnits, out catID, out unitID)
		;
		*(int*)aGroupID = (int)catID;
		*(int*)aID = (int)unitID;
		return result;
	}
	/// <summary>
	/// Matching delete for the placement form; there is nothing to free.
	/// </summary>
	internal static unsafe void delete(void* pointer, void* place, UnitsPlacementNew.__clr_placement_new_t tag)
	{
	}
	internal static unsafe void* PlacementNew(ulong __unnamed000, void* _Where, UnitsPlacementNew.__clr_placement_new_t __unnamed002)
	{
		return _Where;
	}
	/// <summary>
	/// Reads bit 1 of the option word. For example, options 2 set this flag while unitOptionBit0
	/// and unitOptionBit2 stay false.
	/// </summary>
	internal static void InitializeSuhFlag()
	{
		unitOptionBit1 = ((_eds_GetArrOptions() >> 1 & 1u) != 0);
	}
	internal static void InitializeSukFlag()
	{
		unitOptionBit0 = ((_eds_GetArrOptions() & 1u) != 0);
	}
	internal static void InitializeSumFlag()
	{
		unitOptionBit2 = ((_eds_GetArrOptions() >> 2 & 1u) != 0);
	}
	internal static unsafe void delete(void* pointer, void* place, HooksPlacementNew.__clr_placement_new_t tag)
	{
	}
	internal static unsafe void* PlacementNew(ulong __unnamed000, void* _Where, HooksPlacementNew.__clr_placement_new_t __unnamed002)
	{
		return _Where;
	}
	/// <summary>
	/// The hook flags read the same three option bits as the unit flags, with bit 1 here.
	/// </summary>
	internal static void InitializeTaiFlag()
	{
		hookOptionBit1 = ((_eds_GetArrOptions() >> 1 & 1u) != 0);
	}
	internal static void InitializeTalFlag()
	{
		hookOptionBit0 = ((_eds_GetArrOptions() & 1u) != 0);
	}
	internal static void InitializeTapFlag()
	{
		hookOptionBit2 = ((_eds_GetArrOptions() >> 2 & 1u) != 0);
	}
	/// <summary>
	/// Removes the hook stored for idHook, if one is stored. The stored handle is cleared whether
	/// or not UnhookWindowsHookEx succeeds, and the result is true only when that call returned
	/// exactly 1. With no handle stored, nothing is called and false is returned.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool UnhookMouseHook(int idHook)
	{
		HHOOK__* hook;
		bool result = false;
		hook = GetHookHandle(idHook);
		if(hook != null)
		{
			result = (int)(UnhookWindowsHookEx(hook) == 1 ? 1 : 0) != 0;
			SetHookHandle(idHook, default);
		}
		return result;
	}
	/// <summary>
	/// Hook callback for slot 7. A negative nCode goes straight to the next hook. Otherwise
	/// handlers run from the end of the invocation list to the start, all sharing one
	/// MouseHookInfo. The first handler that sets Handled ends the loop and 1 is returned without
	/// calling the next hook; if none sets it, or none is subscribed, the event passes on through
	/// CallNextHookEx.
	/// </summary>
	internal static unsafe long MouseHookProc(int nCode, ulong wParam, long lParam)
	{
		if(nCode < 0) return CallNextHookEx(GetHookHandle(7), nCode, wParam, lParam);
		Delegate[] invocationList;
		int count;
		Pelvira.MouseHookHandler handler = Pelvira.WindowsHookService.GetHookProc<Pelvira.MouseHookHandler>(7);
		if((MulticastDelegate)handler != null)
		{
			invocationList = ((MulticastDelegate)handler).GetInvocationList();
			count = invocationList.Length;
			if(count > 0)
			{
				Pelvira.MouseHookInfo mhi = new Pelvira.MouseHookInfo((int)wParam, lParam);
				// For example, with handlers A and then B subscribed, B runs first, and A runs
				// only if B left Handled false.
				for(int i = count - 1; i >= 0; i--)
				{
					((Pelvira.MouseHookHandler)invocationList[i])(mhi);
					if(mhi.Handled) return 1;
				}
			}
		}
		return CallNextHookEx(GetHookHandle(7), nCode, wParam, lParam);
	}
	/// <summary>
	/// Dispatches the same way as MouseHookProc, but for slot 14 and with a LowLevelMouseHookInfo.
	/// </summary>
	internal static unsafe long LowLevelMouseHookProc(int nCode, ulong wParam, long lParam)
	{
		if(nCode < 0) return CallNextHookEx(GetHookHandle(14), nCode, wParam, lParam);
		Delegate[] invocationList;
		int count;
		Pelvira.LowLevelMouseHookHandler handler = Pelvira.WindowsHookService.GetHookProc<Pelvira.LowLevelMouseHookHandler>(14);
		if((MulticastDelegate)handler != null)
		{
			invocationList = ((MulticastDelegate)handler).GetInvocationList();
			count = invocationList.Length;
			if(count > 0)
			{
				Pelvira.LowLevelMouseHookInfo hookInfo = new Pelvira.LowLevelMouseHookInfo((int)wParam, lParam);
				for(int i = count - 1; i >= 0; i--)
				{
					((Pelvira.LowLevelMouseHookHandler)invocationList[i])(hookInfo);
					if(hookInfo.Handled) return 1;
				}
			}
		}
		return CallNextHookEx(GetHookHandle(14), nCode, wParam, lParam);
	}
	/// <summary>
	/// Widens the int count to ulong and forwards the call to the ulong overload.
	/// </summary>
	[System.Security.SecurityCritical()]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static unsafe void __ehvec_dtor(void* ptr, ulong size, int count, delegate*<void*, void> destructor)
	{
		__ehvec_dtor(ptr, size, (ulong)count, destructor);
	}
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static unsafe void __ehvec_ctor(void* ptr, ulong size, int count, delegate*<void*, void> constructor, delegate*<void*, void> destructor)
	{
		__ehvec_ctor(ptr, size, (ulong)count, constructor, destructor);
	}
	/// <summary>
	/// Rebuilds a GCHandle from the stored raw handle and returns it boxed; when no handle is
	/// stored, the result is null.
	/// </summary>
	[DebuggerStepThrough()]
	[System.Security.SecurityCritical()]
	internal static unsafe ValueType GetTlsValue()
	{
		if(tlsHandle != null)
		{
			IntPtr intPtrForNonTInterface = new IntPtr(tlsHandle);
			return (ValueType)System.Runtime.InteropServices.GCHandle.FromIntPtr(intPtrForNonTInterface);
		}
		return null;
	}
	/// <summary>
	/// Clears the raw handle first, then stores the new value through StoreTlsValue.
	/// </summary>
	[DebuggerStepThrough()]
	[System.Security.SecurityCritical()]
	internal static unsafe void SetTlsValue(object value)
	{
		tlsHandle = null;
		StoreTlsValue(value);
	}
	/// <summary>
	/// True when GetTlsObject returns an object.
	/// </summary>
	[DebuggerStepThrough()]
	[System.Security.SecurityCritical()]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsTlsInitialized()
	{
		int initialized;
		if(GetTlsObject() == null)
		{
			initialized = 0;
		}
		else
		{
			initialized = 1;
		}
		return (initialized != 0);
	}
	/// <summary>
	/// On first entry, or after the object was cleared, a fresh object is stored and the depth
	/// restarts at 0 before the increment, so the first call leaves the depth at 1.
	/// </summary>
	[System.Security.SecurityCritical()]
	[DebuggerStepThrough()]
	internal static void IncrementInitDepth()
	{
		if(!IsTlsInitialized())
		{
			SetTlsValue(new object());
			initDepth = 0;
		}
		initDepth = initDepth + 1;
	}
	/// <summary>
	/// Each call must match an earlier IncrementInitDepth. When the depth falls to 0 the stored
	/// object is cleared, so two increments and two decrements run through depths 1, 2, 1 and 0,
	/// and clear on the last.
	/// </summary>
	[System.Security.SecurityCritical()]
	[DebuggerStepThrough()]
	internal static void DecrementInitDepth()
	{
		initDepth = initDepth - 1;
		if(initDepth == 0)
		{
			ClearTlsValue();
		}
	}
	/// <summary>
	/// Locks on the object from GetTlsObject. Before initialization that object is null and
	/// Monitor.Enter throws, which is why TryEnterInitLock checks first.
	/// </summary>
	[DebuggerStepThrough()]
	[System.Security.SecurityCritical()]
	internal static void EnterInitLock()
	{
		Monitor.Enter(GetTlsObject());
	}
	/// <summary>
	/// Must follow EnterInitLock on the same thread, because Monitor.Exit requires the caller to
	/// own the lock.
	/// </summary>
	[System.Security.SecurityCritical()]
	[DebuggerStepThrough()]
	internal static void ExitInitLock()
	{
		Monitor.Exit(GetTlsObject());
	}
	/// <summary>
	/// Takes the lock only when the object exists and reports whether it did; the matching release
	/// is TryExitInitLock.
	/// </summary>
	[DebuggerStepThrough()]
	[System.Security.SecurityCritical()]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryEnterInitLock()
	{
		bool result = false;
		if(IsTlsInitialized())
		{
			EnterInitLock();
			result = true;
		}
		return result;
	}
	[DebuggerStepThrough()]
	[System.Security.SecurityCritical()]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryExitInitLock()
	{
		bool result = false;
		if(IsTlsInitialized())
		{
			ExitInitLock();
			result = true;
		}
		return result;
	}
	/// <summary>
	/// Raises the depth, creating the object if needed, and reports whether it now exists.
	/// </summary>
	[DebuggerStepThrough()]
	[System.Security.SecurityCritical()]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool InitializeTls()
	{
		IncrementInitDepth();
		return IsTlsInitialized();
	}
	[System.Security.SecurityCritical()]
	[DebuggerStepThrough()]
	internal static void ReleaseInitDepth()
	{
		DecrementInitDepth();
	}
	/// <summary>
	/// Sets up the module's at-exit list. The 256 bytes from AllocHGlobal hold 32 eight-byte
	/// function pointers, the start is stored encoded through EncodePointer, and an end equal to
	/// the begin marks the list as empty. Returns 1 only if InitializeTls reported success;
	/// otherwise it returns 0 with nothing allocated.
	/// </summary>
	[System.Security.SecurityCritical()]
	[DebuggerStepThrough()]
	internal static unsafe int _initatexit_m()
	{
		bool flag = true;
		int result = 0;
		if(InitializeTls() == flag)
		{
			IntPtr src = System.Runtime.InteropServices.Marshal.AllocHGlobal(256);
			onExitBegin = (delegate*<void>*)EncodePointer(src.ToPointer());
			onExitEnd = onExitBegin;
			onExitListSize = 32uL;
			result = 1;
		}
		return result;
	}
	/// <summary>
	/// Same setup for the app-domain list, but it returns 1 even when initialization failed and
	/// nothing was allocated.
	/// </summary>
	[System.Security.SecurityCritical()]
	[DebuggerStepThrough()]
	internal static unsafe int _initatexit_app_domain()
	{
		bool flag = true;
		if(InitializeTls() == flag)
		{
			IntPtr src = System.Runtime.InteropServices.Marshal.AllocHGlobal(256);
			__onexitbegin_app_domain = (delegate*<void>*)EncodePointer(src.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32uL;
		}
		return 1;
	}
	/// <summary>
	/// The exception carries both the original failure and the one raised while handling it.
	/// </summary>
	internal static void ThrowNestedLoadException(System.Exception innerException, System.Exception nestedException)
	{
		throw new CrtImplementationDetails.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}
	internal static void ThrowModuleLoadException(string errorMessage)
	{
		throw new CrtImplementationDetails.ModuleLoadException(errorMessage);
	}
	internal static void ThrowModuleLoadExceptionWithInner(string errorMessage, System.Exception innerException)
	{
		throw new CrtImplementationDetails.ModuleLoadException(errorMessage, innerException);
	}
	/// <summary>
	/// Adds the handler to the list that runs when the module is uninitialized.
	/// </summary>
	internal static void RegisterUnloadHandler(System.EventHandler handler)
	{
		CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}
	/// <summary>
	/// Returns false while the recorded native entry reason is 0 or 1, and true for every other
	/// value.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool __scrt_is_safe_for_managed_code()
	{
		uint dllmainReason = __scrt_native_dllmain_reason;
		switch(dllmainReason)
		{
			case 0:
			case 1:
			return(false);
		}
		return(true);
	}
	/// <summary>
	/// Returns 0 without reading the cookie.
	/// </summary>
	[SecuritySafeCritical()]
	internal static unsafe int KeepAliveCookie(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}
	/// <summary>
	/// True while the default domain is starting and not yet marked initialized, or while native
	/// startup runs with native code not yet initialized and the native startup state still at 0.
	/// </summary>
	[SecuritySafeCritical()]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsStartupInProgress()
	{
		int inProgress;
		if ((IsDefaultDomainStartup() && !defaultDomainInitialized) || (IsNativeStartup() && !nativeInitialized && (int) __scrt_current_native_startup_state == 0))
		{
			inProgress = 1;
		}
		else
		{
			inProgress = 0;
		}
		return(inProgress != 0);
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool GetTdhFlag()
	{
		return(moduleInitialized);
	}
	/// <summary>
	/// These reset helpers return startup bookkeeping to its first values: counters to 0, flags to
	/// false and progress markers to NotStarted.
	/// </summary>
	internal static void ResetTdl()
	{
		initializedVtables = 0;
	}
	internal static void ResetTdc()
	{
		initializedNative = 0;
	}
	internal static void ResetTdn()
	{
		initializedPerProcess = false;
	}
	internal static void ResetTdoProgress()
	{
		perProcessProgress = CrtImplementationDetails.Progress.NotStarted;
	}
	internal static void ResetTdeProgress()
	{
		nativeProgress = CrtImplementationDetails.Progress.NotStarted;
	}
	internal static void ResetTdqProgress()
	{
		perAppDomainProgress = CrtImplementationDetails.Progress.NotStarted;
	}
	internal static void ResetTdgProgress()
	{
		vtablesProgress = CrtImplementationDetails.Progress.NotStarted;
	}
	/// <summary>
	/// The failure message is stored before InitializeDefaultDomain runs, so it is already set
	/// while that step executes.
	/// </summary>
	[SecuritySafeCritical()]
	internal static unsafe void HandleDefaultDomainLoadFailure(CrtImplementationDetails.LanguageSupport* self)
	{
		SetFailureMessage((FailureMessageHolder*)self, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		InitializeDefaultDomain();
	}
	/// <summary>
	/// Follows the same pattern: it records the stage message, then registers DomainUnload for the
	/// unload events.
	/// </summary>
	[SecurityCritical()]
	[DebuggerStepThrough()]
	internal static unsafe void HandleUnloadRegistrationFailure(CrtImplementationDetails.LanguageSupport* self)
	{
		SetFailureMessage((FailureMessageHolder*)self, "The C++ module failed to load during registration for the unload events.\n");
		RegisterUnloadHandler(new EventHandler(DomainUnload));
	}
	/// <summary>
	/// Forwards the call to _app_exit_callback.
	/// </summary>
	[SecurityCritical()]
	internal static void ExitCallback()
	{
		_app_exit_callback();
	}
}
#pragma warning restore 1591
#pragma warning restore 626
#pragma warning restore 649
#pragma warning restore 169
