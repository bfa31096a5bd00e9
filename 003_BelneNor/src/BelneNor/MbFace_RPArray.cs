/*
 * Wraps a native array of MbFace pointers, reached through m_na, so .NET code can count, index and
 * enumerate it. Property accessors forward to Module1 on m_na and then call GC.KeepAlive. Indexed
 * reads convert a slot's pointer into an MbFace with ActualTypeObjFactory.wjw and cache the result
 * in m_holdWrappers, keyed by that pointer, and Update, DetachAll, RemoveInd and Adjust also
 * modify that map. Enumeration goes position by position through the same indexer.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor {
	public sealed partial class MbFace_RPArray : System.Collections.Generic.IEnumerable<MbFace>, System.IDisposable 
	{
		private unsafe Block40Record21 * m_na;
		private bool m_pointerOwner;
		private readonly TelvoVel.FaceWrapperCache m_holdWrappers;

		unsafe private void DeleteItems()
		{
			for (ulong index = 0; index < global::Module1.nhy(m_na); index++)
			{
				global::Module1.nfw(global::Module1.nhx(m_na, index));
			}
			// Holds this object reachable until the native loop over m_na has returned, so it
			// cannot be collected mid-call; every member here that calls Module1 ends the same
			// way.
			System.GC.KeepAlive(this);
		}

		/// <summary>
		/// Takes the native array as is, without copying it; the wrapper cache starts empty, so
		/// each element's first indexed read builds its wrapper.
		/// </summary>
		unsafe internal MbFace_RPArray([In] Block40Record21 * src, [In, MarshalAs(UnmanagedType.U1)] bool pointerOwner)

		{
			this.m_na = src;
			this.m_pointerOwner = pointerOwner;
			this.m_holdWrappers = new TelvoVel.FaceWrapperCache();
		}
		unsafe internal Block40Record21 * MbFace_RPArrayNPtr() 
		{ 
			return this.m_na; 
		}
		unsafe internal Block40Record21 * MbFace_RPArrayNRef()
		{
			return this.m_na;
		}
		/// <summary>
		/// After AdjustHoldWrappers, each slot whose stored pointer gets zero from Module1.myb has
		/// a wrapper built and added under that pointer.
		/// </summary>
		unsafe internal void Update([In, MarshalAs(UnmanagedType.U1)] bool needWrapElems)
		{
			this.AdjustHoldWrappers();
			for (ulong index =0;index < global::Module1.nhy(this.m_na);index++)
			{
				if (global::Module1.myb(*(long*)global::Module1.nhx(this.m_na, index))==0)
				{
					MbFace wrapper = (MbFace) ActualTypeObjFactory.wjw(*(long*)global::Module1.nhx(this.m_na, index));
					global::MbFace** slot = global::Module1.nhx(this.m_na, index);
					// This is the same key the indexer computes from the slot, so the indexer
					// finds this wrapper instead of creating another.
					IntPtr key = new IntPtr(*slot);
					this.m_holdWrappers.Add(key, wrapper);
				}
			}
			System.GC.KeepAlive(this);
		}
		public System.Collections.Generic.IEnumerator<MbFace> GetEnumerator() { return new MbFace_RPArray.Enumerator(this); }
		internal System.Collections.IEnumerator __GetEnumerator() { return this.GetEnumerator(); }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return this.__GetEnumerator(); }
	public unsafe ushort Delta   { get   {
			ushort delta = global::Module1.nbx(this.m_na);
			System.GC.KeepAlive(this);
			return delta;
			} set {
			global::Module1.nbx(this.m_na, value);
			System.GC.KeepAlive(this);
			return;
			}}
	public unsafe BelneNor.SizeT Upper   { get   {
			BelneNor.SizeT upper = (BelneNor.SizeT) global::Module1.nby(this.m_na);
			System.GC.KeepAlive(this);
			return upper;
			}}
	public unsafe bool Empty   {
			[return: MarshalAs(UnmanagedType.U1)]
			get   {
			bool empty = global::Module1.nbw(this.m_na);
			System.GC.KeepAlive(this);
			return empty;
			}}
	public unsafe BelneNor.SizeT Size   { get   {
			BelneNor.SizeT size = (BelneNor.SizeT) global::Module1.nhs(this.m_na);
			System.GC.KeepAlive(this);
			return size;
			}}
	public unsafe BelneNor.SizeT Reserve   { set   {
			BelneNor.SizeT capacity;
			capacity = value;
			global::Module1.nbv(this.m_na, capacity.Value);
			System.GC.KeepAlive(this);
			return;
			}}
	public unsafe BelneNor.SizeT Capacity   { get   {
			BelneNor.SizeT capacity = (BelneNor.SizeT) global::Module1.nbu(this.m_na);
			System.GC.KeepAlive(this);
			return capacity;
			}}	public unsafe MbFace this[BelneNor.SizeT i] {get   {
			MbFace wrapper;
			IntPtr key;
			ulong index;
			global::MbFace** slot;
			BelneNor.SizeT st1;
			BelneNor.SizeT st2;
			st2 = i;
			slot = global::Module1.nhx(this.m_na, (ulong) st2.Value);
			key = new IntPtr(*slot);
			// A hit returns the wrapper already stored for this native pointer, whichever index it
			// was first read at.
			if (this.m_holdWrappers.ContainsKey(key))
			{
				wrapper = this.m_holdWrappers[key];
			}
			else
			{
				st1 = i;
				index = (ulong) st1.Value;
				wrapper = (MbFace) ActualTypeObjFactory.wjw(*(long*)global::Module1.nhx(this.m_na, index));
				this.m_holdWrappers.Add(key, wrapper);
			}
			System.GC.KeepAlive(this);
			return wrapper;
			}}
		public void PushBack([In] MbFace obj) { this.Add(obj); }
	/// <summary>
	/// The slots are handed to Module1.nfw through DeleteItems before Module1.nhw runs on the
	/// array, and the cache is cleared after both.
	/// </summary>
	public unsafe void DetachAll()
	{
		this.DeleteItems();
		global::Module1.nhw(this.m_na);
		this.m_holdWrappers.DetachAll();
		System.GC.KeepAlive(this);
		return;
	}
	public unsafe void RemoveInd([In] BelneNor.SizeT index)
	{
		IntPtr key;
		BelneNor.SizeT st1;
		st1 = index;
		// Module1.nhv returns the value used as the key for the index; only the cache entry stored
		// under it is detached.
		key = new IntPtr(global::Module1.nhv(this.m_na, (ulong) st1.Value));
		this.m_holdWrappers.Detach(key);
		System.GC.KeepAlive(this);
		return;
	}
	public unsafe void Adjust()
	{
		global::Module1.ndh(this.m_na);
		this.AdjustHoldWrappers();
		System.GC.KeepAlive(this);
		return;
	}
	public sealed class Enumerator : System.Collections.Generic.IEnumerator<MbFace>
	{
		private MbFace_RPArray m_col;
		private bool m_resetState;
		private ulong m_index;

		internal Enumerator([In] MbFace_RPArray col)
		{
			this.m_col = col;
			this.Reset();
		}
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
			// When the index is already at or past Size, no step is taken and m_index stays where
			// it is.
			if ((byte) atEnd != 0)
				return false;
			if (this.m_resetState)
				this.m_resetState = false;
			else
				this.m_index=index + 1;
			// Size is read again after stepping, so the result reflects the array's length at that
			// moment.
			st2 = this.m_col.Size;
			return (byte) (this.m_index  < st2.Value ? 1 : 0) != 0;
		}
		public void Reset()
		{
			this.m_resetState = true;
			this.m_index = 0;
		}
		public MbFace Current {get   {
			BelneNor.SizeT st1 = (BelneNor.SizeT) this.m_index;
			return this.m_col[st1];
			}}
		object System.Collections.IEnumerator.Current { get { return this.Current; } }
		/// <summary>
		/// Holds no native state of its own, so disposing the enumerator releases nothing.
		/// </summary>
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
		[HandleProcessCorruptedStateExceptions]
		protected void Dispose([In, MarshalAs(UnmanagedType.U1)] bool disposing)
		{
 			xhk();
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
