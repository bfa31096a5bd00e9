/*
 * Presents a native array of MbCurveEdge pointers, held through m_na, as an enumerable .NET
 * collection. Size, capacity and the other properties are direct Module1 calls on m_na. The
 * indexer turns the pointer in a slot into a managed MbCurveEdge through ActualTypeObjFactory.wkd
 * and files it in m_holdWrappers under that pointer. Update, DetachAll, RemoveInd and Adjust also
 * act on that map, and the nested Enumerator walks the slots by position through the indexer.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor {
	public sealed partial class MbCurveEdge_RPArray : System.Collections.Generic.IEnumerable<MbCurveEdge>, System.IDisposable 
	{
		private unsafe Block40Record16 * m_na;
		private bool m_pointerOwner;
		/// <summary>
		/// Keyed by the element pointer stored in a slot, not by slot position, so a wrapper
		/// follows its native element if the element moves to another index.
		/// </summary>
		private readonly TelvoVel.CurveEdgeWrapperMap m_holdWrappers;

		/// <summary>
		/// Passes each slot address below the Module1.nbi bound to Module1.nfv; the wrapper map is
		/// not touched here.
		/// </summary>
		unsafe private void DeleteItems()
		{
			for (ulong index = 0; index < global::Module1.nbi(m_na); index++)
			{
				global::Module1.nfv(global::Module1.mew(m_na, index));
			}
			System.GC.KeepAlive(this);
		}

		unsafe internal MbCurveEdge_RPArray([In] Block40Record16 * src, [In, MarshalAs(UnmanagedType.U1)] bool pointerOwner)

		{
			this.m_na = src;
			this.m_pointerOwner = pointerOwner;
			this.m_holdWrappers = new TelvoVel.CurveEdgeWrapperMap();
		}
		unsafe internal Block40Record16 * MbCurveEdge_RPArrayNPtr() 
		{ 
			return this.m_na; 
		}
		unsafe internal Block40Record16 * MbCurveEdge_RPArrayNRef()
		{
			return this.m_na;
		}
		/// <summary>
		/// Calls AdjustHoldWrappers first, then registers a wrapper for each slot whose stored
		/// pointer gets a zero result from Module1.myb.
		/// </summary>
		unsafe internal void Update([In, MarshalAs(UnmanagedType.U1)] bool needWrapElems)
		{
			this.AdjustHoldWrappers();
			for (ulong index =0;index < global::Module1.nbi(this.m_na);index++)
			{
				if (global::Module1.myb(*(long*)global::Module1.mew(this.m_na, index))==0)
				{
					MbCurveEdge wrapper = (MbCurveEdge) ActualTypeObjFactory.wkd(*(long*)global::Module1.mew(this.m_na, index));
					global::MbCurveEdge** slot = global::Module1.mew(this.m_na, index);
					IntPtr key = new IntPtr(*slot);
					this.m_holdWrappers.Add(key, wrapper);
				}
			}
			System.GC.KeepAlive(this);
		}
		public System.Collections.Generic.IEnumerator<MbCurveEdge> GetEnumerator() { return new MbCurveEdge_RPArray.Enumerator(this); }
		internal System.Collections.IEnumerator __GetEnumerator() { return this.GetEnumerator(); }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return this.__GetEnumerator(); }
	public unsafe ushort Delta   { get   {
			ushort delta = global::Module1.nbj(this.m_na);
			System.GC.KeepAlive(this);
			return delta;
			} set {
			global::Module1.nbj(this.m_na, value);
			System.GC.KeepAlive(this);
			return;
			}}
	public unsafe BelneNor.SizeT Upper   { get   {
			BelneNor.SizeT upper = (BelneNor.SizeT) global::Module1.nbk(this.m_na);
			System.GC.KeepAlive(this);
			return upper;
			}}
	public unsafe bool Empty   {
			[return: MarshalAs(UnmanagedType.U1)]
			get   {
			bool empty = global::Module1.nbh(this.m_na);
			System.GC.KeepAlive(this);
			return empty;
			}}
	public unsafe BelneNor.SizeT Size   { get   {
			BelneNor.SizeT size = (BelneNor.SizeT) global::Module1.met(this.m_na);
			System.GC.KeepAlive(this);
			return size;
			}}
	public unsafe BelneNor.SizeT Reserve   { set   {
			BelneNor.SizeT capacity;
			capacity = value;
			global::Module1.nbg(this.m_na, capacity.Value);
			System.GC.KeepAlive(this);
			return;
			}}
	public unsafe BelneNor.SizeT Capacity   { get   {
			BelneNor.SizeT capacity = (BelneNor.SizeT) global::Module1.nbf(this.m_na);
			System.GC.KeepAlive(this);
			return capacity;
			}}	public unsafe MbCurveEdge this[BelneNor.SizeT i] {get   {
			// The lookup uses the pointer in slot i, not i itself. Reading index 2 twice gives one
			// object: the first read builds it and adds it under that pointer, and the second
			// finds it in m_holdWrappers.
			MbCurveEdge wrapper;
			IntPtr key;
			ulong index;
			global::MbCurveEdge** slot;
			BelneNor.SizeT st1;
			BelneNor.SizeT st2;
			st2 = i;
			slot = global::Module1.mew(this.m_na, (ulong) st2.Value);
			key = new IntPtr(*slot);
			if (this.m_holdWrappers.ContainsKey(key))
			{
				wrapper = this.m_holdWrappers[key];
			}
			else
			{
				st1 = i;
				index = (ulong) st1.Value;
				wrapper = (MbCurveEdge) ActualTypeObjFactory.wkd(*(long*)global::Module1.mew(this.m_na, index));
				this.m_holdWrappers.Add(key, wrapper);
			}
			System.GC.KeepAlive(this);
			return wrapper;
			}}
		public void PushBack([In] MbCurveEdge obj) { this.Add(obj); }
	/// <summary>
	/// Order matters: the slots are visited while the array still reports its count, Module1.nia
	/// runs on the array afterwards, and the map is cleared last so that later reads build new
	/// wrappers.
	/// </summary>
	public unsafe void DetachAll()
	{
		this.DeleteItems();
		global::Module1.nia(this.m_na);
		this.m_holdWrappers.DetachAll();
		System.GC.KeepAlive(this);
		return;
	}
	/// <summary>
	/// The key to drop is Module1.nhz's return value for the index, not a read of the slot here;
	/// only that one cache entry is detached.
	/// </summary>
	public unsafe void RemoveInd([In] BelneNor.SizeT index)
	{
		IntPtr key;
		BelneNor.SizeT st1;
		st1 = index;
		key = new IntPtr(global::Module1.nhz(this.m_na, (ulong) st1.Value));
		this.m_holdWrappers.Detach(key);
		System.GC.KeepAlive(this);
		return;
	}
	public unsafe void Adjust()
	{
		global::Module1.ncq(this.m_na);
		this.AdjustHoldWrappers();
		System.GC.KeepAlive(this);
		return;
	}
	public sealed class Enumerator : System.Collections.Generic.IEnumerator<MbCurveEdge>
	{
		private MbCurveEdge_RPArray m_col;
		/// <summary>
		/// True from Reset until the first MoveNext that passes the end check, which then stays on
		/// index 0 instead of advancing.
		/// </summary>
		private bool m_resetState;
		private ulong m_index;

		internal Enumerator([In] MbCurveEdge_RPArray col)
		{
			this.m_col = col;
			this.Reset();
		}
		/// <summary>
		/// Trace for Size 3: the first three calls leave m_index at 0, 1 and 2 and return true; the
		/// fourth moves it to 3 and returns false; later calls fail the start check. With Size 0
		/// the first call returns false.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe public bool MoveNext()
		{
			BelneNor.SizeT size;
			BelneNor.SizeT st2;
			ulong index;
			int atEnd;
			size = this.m_col.Size;
			index = this.m_index;
			atEnd = index < size.Value ? 0 : 1;
			if ((byte) atEnd != 0)
				return false;
			if (this.m_resetState)
				this.m_resetState = false;
			else
				this.m_index=index + 1;
			st2 = this.m_col.Size;
			return (byte) (this.m_index  < st2.Value ? 1 : 0) != 0;
		}
		public void Reset()
		{
			this.m_resetState = true;
			this.m_index = 0;
		}
		public MbCurveEdge Current {get   {
			BelneNor.SizeT st1 = (BelneNor.SizeT) this.m_index;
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
		/// Calls xhg whatever the disposing flag holds.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected void Dispose([In, MarshalAs(UnmanagedType.U1)] bool disposing)
		{
 			xhg();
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
