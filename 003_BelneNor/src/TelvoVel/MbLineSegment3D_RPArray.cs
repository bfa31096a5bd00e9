/*
 * Exposes a native array of MbLineSegment3D pointers, reached through m_na, as an enumerable
 * collection, and supplies LineSegment3DWrapperMap, a dictionary that caches one managed wrapper
 * per native element pointer. The array's properties forward to Module1 on m_na. Its indexer
 * checks the map by the pointer stored in a slot and, on a miss, builds a wrapper with
 * ActualTypeObjFactory.wki and adds it. Update, DetachAll, RemoveInd and Adjust change the map
 * alongside the array, and the nested Enumerator reads the slots in order through the indexer.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace TelvoVel {
	internal class LineSegment3DWrapperMap {
	/// <summary>
	/// Throws KeyNotFoundException for a pointer that was never added, so callers check ContainsKey
	/// first, as the array indexer does.
	/// </summary>
	public NetMELROZO.MbLineSegment3D this[IntPtr key] {get   {
			return this.entries[key];
			}}
		/// <summary>
		/// Copies the entries of other into a new dictionary; the wrapper objects themselves are
		/// shared, not cloned.
		/// </summary>
		public LineSegment3DWrapperMap([In, Out] LineSegment3DWrapperMap other) { this.entries = new System.Collections.Generic.Dictionary<IntPtr, NetMELROZO.MbLineSegment3D>(other.entries); }
		public LineSegment3DWrapperMap([In] int size) { this.entries = new System.Collections.Generic.Dictionary<IntPtr, NetMELROZO.MbLineSegment3D>(size); }
		public readonly System.Collections.Generic.Dictionary<IntPtr, NetMELROZO.MbLineSegment3D> entries = new System.Collections.Generic.Dictionary<IntPtr, NetMELROZO.MbLineSegment3D>();
		public LineSegment3DWrapperMap() { }
		/// <summary>
		/// Keeps the first wrapper for a key: adding a second wrapper under a pointer already
		/// present is ignored and raises no error.
		/// </summary>
		public void Add([In] IntPtr key, [In] NetMELROZO.MbLineSegment3D mObj) { if (!this.entries.ContainsKey(key)) this.entries.Add(key, mObj); }
		/// <summary>
		/// Returns the dictionary's live key view, which tracks later changes; changing the map
		/// while enumerating the view makes the enumeration throw.
		/// </summary>
		public System.Collections.Generic.Dictionary<IntPtr, NetMELROZO.MbLineSegment3D>.KeyCollection GetKeys() { return this.entries.Keys; }
		[return: MarshalAs(UnmanagedType.U1)]
		public bool ContainsKey([In] IntPtr key) { return this.entries.ContainsKey(key); }
		public void Detach([In] IntPtr key) { this.entries.Remove(key); }
		public void DetachAll() { this.entries.Clear(); }
	}
}
namespace NetMELROZO {
using TelvoVel;
	public sealed partial class MbLineSegment3D_RPArray : System.Collections.Generic.IEnumerable<MbLineSegment3D>, System.IDisposable 
	{
		private unsafe Block40Record28 * m_na;
		private bool m_pointerOwner;
		private readonly TelvoVel.LineSegment3DWrapperMap m_holdWrappers;
		/// <summary>
		/// Passes every slot address below the Module1.mzj bound to Module1.ngi; DetachAll clears
		/// the map after this returns.
		/// </summary>
		unsafe private void DeleteItems()
		{
			for (ulong index = 0; index < global::Module1.mzj(m_na); index++)
			{
			global::Module1.ngi(global::Module1.ngh(m_na, index));
			}
		System.GC.KeepAlive(this);
		}
		unsafe internal MbLineSegment3D_RPArray([In] Block40Record28 * src, [In, MarshalAs(UnmanagedType.U1)] bool pointerOwner)
		{
			this.m_na = src;
			this.m_pointerOwner = pointerOwner;
			this.m_holdWrappers = new TelvoVel.LineSegment3DWrapperMap();
		}
		unsafe internal Block40Record28 * MbLineSegment3D_RPArrayNPtr() { return this.m_na; }
		unsafe internal Block40Record28 * MbLineSegment3D_RPArrayNRef()
		{
			return this.m_na;
		}
		/// <summary>
		/// After AdjustHoldWrappers, registers a wrapper for each slot whose Module1.myb test
		/// returns zero; the map's Add skips pointers already present, so existing wrappers are
		/// kept.
		/// </summary>
		unsafe internal void Update([In, MarshalAs(UnmanagedType.U1)] bool needWrapElems)
		{
						this.AdjustHoldWrappers();
		for (ulong index =0;index < global::Module1.mzj(this.m_na);index++)
			{
			if (global::Module1.myb(*(System.Int64*)global::Module1.ngh(this.m_na, index) + 24)==0)
				{
					MbLineSegment3D em1 = (MbLineSegment3D) ActualTypeObjFactory.wki(*(System.Int64*)global::Module1.ngh(this.m_na, index));
					global::MbLineSegment3D* * ptr1 = global::Module1.ngh(this.m_na, index);
					IntPtr ptr2 = new IntPtr((void *) *ptr1);
					this.m_holdWrappers.Add(ptr2, em1);
				}
			}
		System.GC.KeepAlive(this);
		}
		public System.Collections.Generic.IEnumerator<MbLineSegment3D> GetEnumerator() { return new MbLineSegment3D_RPArray.Enumerator(this); }
		internal System.Collections.IEnumerator __GetEnumerator() { return this.GetEnumerator(); }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return this.__GetEnumerator(); }
	public unsafe ushort Delta   { get   {
		ushort num1 = global::Module1.mzk(this.m_na);
		System.GC.KeepAlive(this);
		return num1;
		} set {
		 global::Module1.mzk(this.m_na, value);
		System.GC.KeepAlive(this);
		return;
		}}
	public unsafe SizeT Upper   { get   {
		SizeT st1 = (SizeT) global::Module1.mzl(this.m_na);
		System.GC.KeepAlive(this);
		return st1;
		}}
	public unsafe bool Empty   {
		[return: MarshalAs(UnmanagedType.U1)]
		get   {
		bool flag1 = global::Module1.mzi(this.m_na);
		System.GC.KeepAlive(this);
		return flag1;
		}}
	public unsafe SizeT Size   { get   {
		SizeT st1 = (SizeT) global::Module1.mzh(this.m_na);
		System.GC.KeepAlive(this);
		return st1;
		}}
	public unsafe SizeT Reserve   { set   {
		SizeT st1;
		st1 = value;
		global::Module1.mzg(this.m_na, st1.Value);
		System.GC.KeepAlive(this);
		return ;
		}}
	public unsafe SizeT Capacity   { get   {
		SizeT st1 = (SizeT) global::Module1.mzf(this.m_na);
		System.GC.KeepAlive(this);
		return st1;
		}}	public unsafe MbLineSegment3D this[SizeT i] {get   {
		// Looks up by the pointer in slot i rather than by i, so two indices holding the same
		// pointer share one wrapper, and an element read at index 1 and later moved to index 4
		// returns the same object.
		MbLineSegment3D em1;
		IntPtr ptr2;
		ulong num1;
		global::MbLineSegment3D** ptr3;
		SizeT st1;
		SizeT st2;
		st2 = i;
		ptr3 = global::Module1.ngh(this.m_na, (ulong) st2.Value);
		ptr2 = new IntPtr((void *) *ptr3);
		if (this.m_holdWrappers.ContainsKey(ptr2))
			{
			em1 = this.m_holdWrappers[ptr2];
			}
		else 
			{
			st1 = i;
			num1 = (ulong) st1.Value;
			em1 = (MbLineSegment3D) ActualTypeObjFactory.wki(*(System.Int64*)global::Module1.ngh(this.m_na, num1));
			this.m_holdWrappers.Add(ptr2, em1);
			}
		System.GC.KeepAlive(this);
		return em1;
		}}
	public void PushBack([In] MbLineSegment3D obj) { this.Add(obj); }
		/// <summary>
		/// Order: the slots go to Module1.ngi through DeleteItems, then Module1.nge runs on the
		/// array, then the map is cleared so no earlier wrapper is handed out again.
		/// </summary>
		public unsafe void DetachAll()
		{
		this.DeleteItems();
		global::Module1.nge(this.m_na);
		this.m_holdWrappers.DetachAll();
		System.GC.KeepAlive(this);
		return;
		}
		public unsafe void RemoveInd([In] SizeT index)
		{
		IntPtr ptr1;
		SizeT st1;
		st1 = index;
		// The key comes from Module1.ngg's return value for the index; Detach does nothing if no
		// wrapper was cached under it.
		ptr1 = new IntPtr((void *) global::Module1.ngg(this.m_na, (ulong) st1.Value));
		this.m_holdWrappers.Detach(ptr1);
		System.GC.KeepAlive(this);
		return;
		}
		public unsafe void Adjust()
		{
		global::Module1.ngf(this.m_na);
		this.AdjustHoldWrappers();
		System.GC.KeepAlive(this);
		return;
		}
	public sealed class Enumerator : System.Collections.Generic.IEnumerator<MbLineSegment3D>
		{
		private MbLineSegment3D_RPArray m_col;
		private bool m_resetState;
		private ulong m_index;
		internal Enumerator([In] MbLineSegment3D_RPArray col)
			{
			this.m_col = col;
			this.Reset();
			}
		/// <summary>
		/// Reset leaves m_index at 0 with m_resetState set, so the first call reports index 0
		/// without stepping. Trace with Size 2: true at 0, true at 1, then false at 2, and false on
		/// every call after that.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe public bool MoveNext()
			{
			 SizeT st1;
			SizeT st2;
			ulong num1;
			int num2;
			st1= this.m_col.Size;
			 num1= this.m_index;
			num2 = num1 < st1.Value ? 0 : 1;
			if ((byte) num2 != 0)
				{return false;}
				if (this.m_resetState)
				{
					this.m_resetState = false;
				}
			else {
					this.m_index=num1 + 1; ;
				}
			 st2 =this.m_col.Size;
			return (byte) (this.m_index < st2.Value ? 1 : 0) != 0;
			}
			public void Reset()
		{
		this.m_resetState = true;
		this.m_index = 0;
		}
	public MbLineSegment3D Current {get   {
		SizeT st1 = (SizeT) this.m_index;
		return this.m_col[st1];
		}}
	object System.Collections.IEnumerator.Current { get { return this.Current; } }
		[HandleProcessCorruptedStateExceptions]
		protected void Dispose([In, MarshalAs(UnmanagedType.U1)] bool A_0)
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
		/// Calls xhs whatever the flag holds.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected void Dispose([In, MarshalAs(UnmanagedType.U1)] bool A_0)
		{
				xhs();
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
