/*
 * Gives .NET code an enumerable view of a native array of MbLineSegment pointers held through
 * m_na, together with LineSegmentWrapperMap, which remembers one managed MbLineSegment per native
 * pointer. Properties pass straight to Module1 calls on m_na. Indexed reads consult the map by the
 * pointer found in the slot and, when none is cached, create a wrapper with
 * ActualTypeObjFactory.wka and store it. Update, DetachAll, RemoveInd and Adjust also act on the
 * map, and the nested Enumerator reads position by position through the indexer.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace TelvoVel {
	internal class LineSegmentWrapperMap {
	/// <summary>
	/// Indexing a pointer that is not present throws KeyNotFoundException; ContainsKey is the check
	/// that does not throw.
	/// </summary>
	public BelneNor.MbLineSegment this[IntPtr key] {get   {
			return this.entries[key];
			}}
		public LineSegmentWrapperMap([In, Out] LineSegmentWrapperMap other) { this.entries = new System.Collections.Generic.Dictionary<IntPtr, BelneNor.MbLineSegment>(other.entries); }
		/// <summary>
		/// size is only the dictionary's starting capacity, not a limit; a negative value throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public LineSegmentWrapperMap([In] int size) { this.entries = new System.Collections.Generic.Dictionary<IntPtr, BelneNor.MbLineSegment>(size); }
		public readonly System.Collections.Generic.Dictionary<IntPtr, BelneNor.MbLineSegment> entries = new System.Collections.Generic.Dictionary<IntPtr, BelneNor.MbLineSegment>();
		public LineSegmentWrapperMap() { }
		/// <summary>
		/// Duplicate keys are ignored, so the wrapper stored first for a pointer remains the one
		/// returned.
		/// </summary>
		public void Add([In] IntPtr key, [In] BelneNor.MbLineSegment mObj) { if (!this.entries.ContainsKey(key)) this.entries.Add(key, mObj); }
		public System.Collections.Generic.Dictionary<IntPtr, BelneNor.MbLineSegment>.KeyCollection GetKeys() { return this.entries.Keys; }
		[return: MarshalAs(UnmanagedType.U1)]
		public bool ContainsKey([In] IntPtr key) { return this.entries.ContainsKey(key); }
		/// <summary>
		/// Remove on an absent key returns false without throwing, so detaching an uncached pointer
		/// does nothing.
		/// </summary>
		public void Detach([In] IntPtr key) { this.entries.Remove(key); }
		/// <summary>
		/// Wrappers already returned to callers are not affected, but lookups no longer find them.
		/// </summary>
		public void DetachAll() { this.entries.Clear(); }
	}
}
namespace BelneNor {
using TelvoVel;
	public sealed partial class MbLineSegment_RPArray : System.Collections.Generic.IEnumerable<MbLineSegment>, System.IDisposable 
	{
		private unsafe Block40Record29 * m_na;
		private bool m_pointerOwner;
		/// <summary>
		/// Wrapper cache keyed by the native element pointer rather than the index, so a reordered
		/// element keeps its wrapper.
		/// </summary>
		private readonly TelvoVel.LineSegmentWrapperMap m_holdWrappers;
		unsafe private void DeleteItems()
		{
			for (ulong index = 0; index < global::Module1.mzx(m_na); index++)
			{
			global::Module1.nfy(global::Module1.ney(m_na, index));
			}
		System.GC.KeepAlive(this);
		}
		unsafe internal MbLineSegment_RPArray([In] Block40Record29 * src, [In, MarshalAs(UnmanagedType.U1)] bool pointerOwner)
		{
			this.m_na = src;
			this.m_pointerOwner = pointerOwner;
			this.m_holdWrappers = new TelvoVel.LineSegmentWrapperMap();
		}
		unsafe internal Block40Record29 * MbLineSegment_RPArrayNPtr() { return this.m_na; }
		unsafe internal Block40Record29 * MbLineSegment_RPArrayNRef()
		{
			return this.m_na;
		}
		/// <summary>
		/// Two phases: AdjustHoldWrappers, then one pass over the slots up to the Module1.mzx bound
		/// that adds a wrapper for each element whose Module1.myb result is zero. Pointers already
		/// in the map keep their existing wrapper because Add skips them.
		/// </summary>
		unsafe internal void Update([In, MarshalAs(UnmanagedType.U1)] bool needWrapElems)
		{
						this.AdjustHoldWrappers();
		for (ulong index =0;index < global::Module1.mzx(this.m_na);index++)
			{
			if (global::Module1.myb(*(System.Int64*)global::Module1.ney(this.m_na, index) + 24)==0)
				{
					MbLineSegment wrapper = (MbLineSegment) ActualTypeObjFactory.wka(*(System.Int64*)global::Module1.ney(this.m_na, index));
					global::MbLineSegment* * slot = global::Module1.ney(this.m_na, index);
					IntPtr key = new IntPtr(*slot);
					this.m_holdWrappers.Add(key, wrapper);
				}
			}
		System.GC.KeepAlive(this);
		}
		public System.Collections.Generic.IEnumerator<MbLineSegment> GetEnumerator() { return new MbLineSegment_RPArray.Enumerator(this); }
		internal System.Collections.IEnumerator __GetEnumerator() { return this.GetEnumerator(); }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return this.__GetEnumerator(); }
	public unsafe ushort Delta   { get   {
		ushort delta = global::Module1.mzy(this.m_na);
		System.GC.KeepAlive(this);
		return delta;
		} set {
		 global::Module1.mzy(this.m_na, value);
		System.GC.KeepAlive(this);
		return;
		}}
	public unsafe SizeT Upper   { get   {
		SizeT upper = (SizeT) global::Module1.mzz(this.m_na);
		System.GC.KeepAlive(this);
		return upper;
		}}
	public unsafe bool Empty   {
		[return: MarshalAs(UnmanagedType.U1)]
		get   {
		bool empty = global::Module1.mzw(this.m_na);
		System.GC.KeepAlive(this);
		return empty;
		}}
	public unsafe SizeT Size   { get   {
		SizeT size = (SizeT) global::Module1.mzv(this.m_na);
		System.GC.KeepAlive(this);
		return size;
		}}
	public unsafe SizeT Reserve   { set   {
		SizeT capacity;
		capacity = value;
		global::Module1.mzu(this.m_na, capacity.Value);
		System.GC.KeepAlive(this);
		return ;
		}}
	public unsafe SizeT Capacity   { get   {
		SizeT capacity = (SizeT) global::Module1.mzt(this.m_na);
		System.GC.KeepAlive(this);
		return capacity;
		}}	public unsafe MbLineSegment this[SizeT i] {get   {
		// Example: once Update has cached the element in slot 0, reading index 0 takes the hit
		// branch and returns that wrapper without calling the factory.
		MbLineSegment wrapper;
		IntPtr key;
		ulong index;
		global::MbLineSegment** slot;
		SizeT st1;
		SizeT st2;
		st2 = i;
		slot = global::Module1.ney(this.m_na, (ulong) st2.Value);
		key = new IntPtr(*slot);
		if (this.m_holdWrappers.ContainsKey(key))
			{
			wrapper = this.m_holdWrappers[key];
			}
		else 
			{
			st1 = i;
			index = (ulong) st1.Value;
			wrapper = (MbLineSegment) ActualTypeObjFactory.wka(*(System.Int64*)global::Module1.ney(this.m_na, index));
			this.m_holdWrappers.Add(key, wrapper);
			}
		System.GC.KeepAlive(this);
		return wrapper;
		}}
	public void PushBack([In] MbLineSegment obj) { this.Add(obj); }
		/// <summary>
		/// DeleteItems hands each slot to Module1.nfy while the count is still intact; Module1.nhk
		/// then runs on the array, and clearing the map last stops the indexer from returning
		/// wrappers for earlier pointers.
		/// </summary>
		public unsafe void DetachAll()
		{
		this.DeleteItems();
		global::Module1.nhk(this.m_na);
		this.m_holdWrappers.DetachAll();
		System.GC.KeepAlive(this);
		return;
		}
		public unsafe void RemoveInd([In] SizeT index)
		{
		IntPtr key;
		SizeT st1;
		st1 = index;
		key = new IntPtr(global::Module1.nhj(this.m_na, (ulong) st1.Value));
		this.m_holdWrappers.Detach(key);
		System.GC.KeepAlive(this);
		return;
		}
		/// <summary>
		/// Module1.nex acts on the array before AdjustHoldWrappers runs, the reverse of the order
		/// in Update.
		/// </summary>
		public unsafe void Adjust()
		{
		global::Module1.nex(this.m_na);
		this.AdjustHoldWrappers();
		System.GC.KeepAlive(this);
		return;
		}
	public sealed class Enumerator : System.Collections.Generic.IEnumerator<MbLineSegment>
		{
		private MbLineSegment_RPArray m_col;
		/// <summary>
		/// Set by Reset so the next MoveNext reports index 0 without advancing; that call clears
		/// it.
		/// </summary>
		private bool m_resetState;
		private ulong m_index;
		internal Enumerator([In] MbLineSegment_RPArray col)
			{
			this.m_col = col;
			this.Reset();
			}
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe public bool MoveNext()
			{
			 SizeT size;
			SizeT st2;
			ulong index;
			int atEnd;
			size= this.m_col.Size;
			 index= this.m_index;
			atEnd = index < size.Value ? 0 : 1;
			if ((byte) atEnd != 0)
				{return false;}
				if (this.m_resetState)
				{
					this.m_resetState = false;
				}
			else {
					this.m_index=index + 1; ;
				}
			 st2 =this.m_col.Size;
			return (byte) (this.m_index < st2.Value ? 1 : 0) != 0;
			}
			public void Reset()
		{
		this.m_resetState = true;
		this.m_index = 0;
		}
	/// <summary>
	/// Delegates to the collection's indexer, so it returns the cached wrapper for the element at
	/// m_index; calling it before MoveNext reads index 0.
	/// </summary>
	public MbLineSegment Current {get   {
		SizeT st1 = (SizeT) this.m_index;
		return this.m_col[st1];
		}}
	object System.Collections.IEnumerator.Current { get { return this.Current; } }
		[HandleProcessCorruptedStateExceptions]
		protected void Dispose([In, MarshalAs(UnmanagedType.U1)] bool disposing)
		{
		}
		public void Dispose() 
		{ 
			this.Dispose(true); 
			System.GC.SuppressFinalize(this);
		}
		}
		#region Lifetime control
		/// <summary>
		/// Calls xho whatever the disposing flag holds.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected void Dispose([In, MarshalAs(UnmanagedType.U1)] bool disposing)
		{
				xho();
		return;
		}
		public void Dispose() 
		{ 
			this.Dispose(true); 
			System.GC.SuppressFinalize(this);
		}
		#endregion
	}
}
