/*
 * Exposes three native vectors, of MbSolid, MbCartPoint3D and MbFloatPoint3D, as .NET collections.
 * Each wrapper either allocates its own 24-byte native block, runs a Module1 initializer on it and
 * owns it, or borrows a pointer passed to its internal constructor. Queries and edits pass the
 * pointer to Module1 calls and then call GC.KeepAlive, so the wrapper stays reachable until each
 * call returns. Disposing an owner destroys and frees the block, while a borrower frees nothing.
 * Each nested Enumerator walks by index against Size. The point enumerators repoint one shared
 * item wrapper, while the solid enumerator builds a new MbSolid on each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelvoVel;
namespace BelneNor {
	public sealed partial class MbSolidSPtr_StdVector :  global::System.Collections.Generic.IEnumerable<MbSolid>, IDisposable {
		/// <summary>
		/// Native vector handle; it is null if allocation failed or after an owning wrapper has
		/// been disposed.
		/// </summary>
		private unsafe global::Native.LayoutRecord101* m_nv;
		private bool m_pointerOwner;
		public unsafe MbSolidSPtr_StdVector() {
			global::Native.LayoutRecord101* vector;
			// The 24 bytes requested here must match the size passed to delete in ReleaseNative.
			global::Native.LayoutRecord101* memory = (global::Native.LayoutRecord101*) global::Module1.@new(24);
			if (memory != null) {
				// The initializer runs only on non-null memory. When allocation returns null, m_nv
				// stays null while m_pointerOwner is still set, and ReleaseNative then skips the
				// free.
				vector = ((global::Native.LayoutRecord101*)global::Module1.nsc(memory));
			} else {
				vector = ((global::Native.LayoutRecord101*) 0L);
			}
			m_nv = vector ;
			m_pointerOwner = true;
			
			global::System.GC.KeepAlive(this );
		}
		
		/// <summary>The ownership of the pointer cannot be transferred.</summary>
		internal unsafe MbSolidSPtr_StdVector(global::Native.LayoutRecord101* src) {
			// A borrowing wrapper never frees the vector, so the vector's real owner must keep it
			// alive for as long as this wrapper is used.
			m_nv = src;
			m_pointerOwner = false;
		}
		internal unsafe global::Native.LayoutRecord101* MbSolidSPtr_StdVectorNPtr() { return m_nv; }
		internal unsafe global::Native.LayoutRecord101* MbSolidSPtr_StdVectorNRef() { return m_nv; }
		
		private unsafe void ReleaseNative() {
			if (m_pointerOwner) {
				global::Native.LayoutRecord101* nativePtr;
				nativePtr = m_nv;
				// nsu destroys the contents before the block is freed; freeing first would leave
				// that call acting on released memory.
				if (nativePtr != null) {
					Module1.nsu(nativePtr);
					Module1.delete(nativePtr, 24);
				}
				m_nv = null;
				// Resetting ownership makes a second Dispose a no-op. For a borrowing wrapper none
				// of this runs, and m_nv keeps its value.
				m_pointerOwner = false;
			}
			
			global::System.GC.KeepAlive(this);
		}
		
		public global::System.Collections.Generic.IEnumerator<MbSolid> GetEnumerator() {
			return new MbSolidSPtr_StdVector.Enumerator(this);
		}
		
		/// <summary>
		/// Returns the concrete Enumerator so callers can reach MoveTo, which the IEnumerator
		/// interface lacks.
		/// </summary>
		public MbSolidSPtr_StdVector.Enumerator GetEnumeratorEx() {
			return new MbSolidSPtr_StdVector.Enumerator(this);
		}
		internal global::System.Collections.IEnumerator __GetEnumerator() {
			return GetEnumerator();
		}
		global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator() {
			return this.__GetEnumerator();
		}
		public unsafe bool Empty {
			[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			get {bool _ret_val_ = Module1.nrt(m_nv);
				global::System.GC.KeepAlive(this);
				return _ret_val_; }
		}
		public unsafe SizeT Size {
			// Both the enumerators' bounds checks come from this value, read afresh on each call.
			get {SizeT _ret_val_ = ((SizeT)Module1.nsr(m_nv));
				global::System.GC.KeepAlive(this);
				return _ret_val_; }
		}
		public unsafe SizeT MaxSize {
			get {SizeT _ret_val_ = ((SizeT)Module1.nsq(m_nv));
				global::System.GC.KeepAlive(this);
				return _ret_val_; }
		}
		/// <summary>
		/// Write-only: assigning passes the count to nry, and Capacity is the way to read the
		/// result back.
		/// </summary>
		public unsafe SizeT Reserve {
			set { SizeT _1_reference_to_temp = value;
				Module1.nry(m_nv, (_1_reference_to_temp.Value));
				global::System.GC.KeepAlive(this);
				}
		}
		public unsafe SizeT Capacity {
			get {SizeT _ret_val_ = ((SizeT)Module1.nsp(m_nv));
				global::System.GC.KeepAlive(this);
				return _ret_val_; }
		}
		public unsafe void ShrinkToFit() {
			Module1.nrx(m_nv);
			global::System.GC.KeepAlive(this);
		}
		public unsafe void Clear() {
			Module1.nso(m_nv);
			global::System.GC.KeepAlive(this);
		}
		public void Add(MbSolid v) {
			// Add together with IEnumerable lets collection initializer syntax fill the vector
			// through PushBack.
			this.PushBack(v);
		}
		public unsafe void PopBack() {
			Module1.nrw(m_nv);
			global::System.GC.KeepAlive(this);
		}
		public unsafe void Resize(SizeT newSize) { SizeT _1_reference_to_temp = newSize;		Module1.nrz(m_nv, (_1_reference_to_temp.Value));	global::System.GC.KeepAlive(this); }
		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
			ReleaseNative();
		}
		public void Dispose() {
			Dispose(true );
			 global::System.GC.SuppressFinalize(this);
		}
		
		
		/// <summary>
		/// Index-based enumerator that holds a reference to its vector, so the vector object stays
		/// reachable while enumeration runs. It owns no native memory, which is why its Dispose
		/// body is empty.
		/// </summary>
		public sealed class Enumerator : global::System.Collections.Generic.IEnumerator<MbSolid> {
			
			private MbSolidSPtr_StdVector m_v;
			private MbSolid m_item;
			
			/// <summary>
			/// True after Reset: the next MoveNext yields index 0 instead of advancing past it.
			/// </summary>
			private bool m_resetState;
			private ulong m_index;
			
			// No copy constructing allowed (it cannot be guaranteed
			// that the original object will not change or be deleted).
			//
			// Constructible by an enclosing object only.
			internal unsafe Enumerator(MbSolidSPtr_StdVector v) {
				m_v = v;
				m_item = new MbSolid(unchecked((global::System.IntPtr) 0));
				Reset();
			}
			
			/// <summary>
			/// With Size 3, the first call after Reset stays at 0 and returns true, the next two
			/// move to 1 and 2, and the fourth moves to 3 and returns false. Once m_index reaches
			/// Size, the early check returns false without moving further.
			/// </summary>
			[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			public bool MoveNext() {
				ulong index;
				SizeT size;
				
				size = m_v.Size;
				index = m_index;
				if (!(index < (size.Value))) {
					return false;
				}
				
				if (m_resetState) {
					m_resetState = false;
				} else {
					m_index = (index + 1uL);
				}
				size = m_v.Size;
				return (m_index < (size.Value));
			}
			
			/// <summary>
			/// Jumps straight to an index and throws IndexOutOfRangeException when the index is not
			/// below Size, so on an empty vector it always throws. Clearing m_resetState means
			/// Current reads that index at once and the next MoveNext moves one past it. For
			/// example, MoveTo(2) on Size 4 reads element 2, and MoveNext then yields 3.
			/// </summary>
			public void MoveTo(SizeT index) {
				SizeT size;
				SizeT _0_index;
				
				size = m_v.Size;
				_0_index = index;
				if (_0_index.Value >= size.Value) { throw new global::System.IndexOutOfRangeException(); } 
				
				_0_index = index;
				m_index = (_0_index.Value);
				m_resetState = false;
			}
			
			
			/// <summary>
			/// Also run by the constructor, so a fresh enumerator starts in this state.
			/// </summary>
			public void Reset() {
				m_resetState = true;
				m_index = 0uL;
			}
			
			
			public unsafe MbSolid Current {
				// Reads at m_index as it stands, so the value is only meaningful after MoveNext
				// returned true or after MoveTo. The slot found by nss passes through nst and the
				// factory wjy, giving a distinct MbSolid on each read.
				get {MbSolid _ret_val_ = ((MbSolid)(global::ActualTypeObjFactory.wjy(Module1.nst(Module1.nss(m_v.MbSolidSPtr_StdVectorNRef(), m_index)))));
					global::System.GC.KeepAlive(this);
					return _ret_val_; }
			}
			
			object global::System.Collections.IEnumerator.Current {
				get {
					return this.Current;
				}
			}
			[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
			protected void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
			}
			public void Dispose() {
				Dispose(true );
				 global::System.GC.SuppressFinalize(this);
			}
		}
	}
	/// <summary>
	/// Owning or borrowing wrapper of a native MbCartPoint3D vector, with the same lifetime rules
	/// as MbSolidSPtr_StdVector plus a constructor that copies a managed collection.
	/// </summary>
	public sealed class MbCartPoint3D_StdVector :  global::System.Collections.Generic.IEnumerable<MbCartPoint3D>, IDisposable {
		private unsafe global::Native.LayoutRecord31* m_nv;
		private bool m_pointerOwner;
		/// <summary>
		/// Copies each element of c, in enumeration order, into a new owned vector. For example, a
		/// collection of 3 points gives one reserve of 3 and three appends through lpi. A null c
		/// throws NullReferenceException at c.Count.
		/// </summary>
		public unsafe MbCartPoint3D_StdVector(global::System.Collections.Generic.ICollection<MbCartPoint3D> c) {
			global::System.Collections.Generic.IEnumerator<MbCartPoint3D> enumerator;
			global::Native.LayoutRecord31* vector;
			global::Native.LayoutRecord31* memory = (global::Native.LayoutRecord31*) global::Module1.@new(24);
			if (memory != null) {
				vector = ((global::Native.LayoutRecord31*)global::Module1.lnz(memory));
			} else {
				vector = ((global::Native.LayoutRecord31*) 0L);
			}
			m_nv = vector ;
			m_pointerOwner = true;
			
			// nvq is the same call the Reserve setter uses, so room for c.Count elements is
			// requested before any append.
			Module1.nvq(m_nv, (ulong)c.Count);
			enumerator = c.GetEnumerator();
			// Testing MoveNext before the do-while skips the loop entirely for an empty
			// collection.
			if (enumerator.MoveNext()) {
				do {
					// Each point goes to lpi by its native pointer; the managed MbCartPoint3D
					// objects themselves are not stored by this wrapper.
					global::MbCartPoint3D* n = enumerator.Current.NPtr;
					Module1.lpi(m_nv, n);
				} while ((enumerator.MoveNext()));
			}
			
			global::System.GC.KeepAlive(this );
		}
		/// <summary>
		/// Creates an empty owned vector, handling a null allocation the same way as the solid
		/// vector's constructor.
		/// </summary>
		public unsafe MbCartPoint3D_StdVector() {
			global::Native.LayoutRecord31* vector;
			global::Native.LayoutRecord31* memory = (global::Native.LayoutRecord31*) global::Module1.@new(24);
			if (memory != null) {
				vector = ((global::Native.LayoutRecord31*)global::Module1.lnz(memory));
			} else {
				vector = ((global::Native.LayoutRecord31*) 0L);
			}
			m_nv = vector ;
			m_pointerOwner = true;
			
			global::System.GC.KeepAlive(this );
		}
		
		/// <summary>The ownership of the pointer cannot be transferred.</summary>
		internal unsafe MbCartPoint3D_StdVector(global::Native.LayoutRecord31* src) {
			// A borrower never frees the vector, so the vector must outlive this wrapper.
			m_nv = src;
			m_pointerOwner = false;
		}
		internal unsafe global::Native.LayoutRecord31* MbCartPoint3D_StdVectorNPtr() { return m_nv; }
		internal unsafe global::Native.LayoutRecord31* MbCartPoint3D_StdVectorNRef() { return m_nv; }
		
		/// <summary>
		/// Only an owner acts here: lpj destroys the contents, then the 24-byte block is freed.
		/// </summary>
		private unsafe void ReleaseNative() {
			if (m_pointerOwner) {
				global::Native.LayoutRecord31* nativePtr;
				nativePtr = m_nv;
				if (nativePtr != null) {
					Module1.lpj(nativePtr);
					Module1.delete(nativePtr, 24);
				}
				m_nv = null;
				m_pointerOwner = false;
			}
			
			global::System.GC.KeepAlive(this);
		}
		
		public global::System.Collections.Generic.IEnumerator<MbCartPoint3D> GetEnumerator() {
			return new MbCartPoint3D_StdVector.Enumerator(this);
		}
		
		public MbCartPoint3D_StdVector.Enumerator GetEnumeratorEx() {
			return new MbCartPoint3D_StdVector.Enumerator(this);
		}
		internal global::System.Collections.IEnumerator __GetEnumerator() {
			return GetEnumerator();
		}
		global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator() {
			return this.__GetEnumerator();
		}
		public unsafe bool Empty {
			[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			get {bool _ret_val_ = Module1.nuq(m_nv);
				global::System.GC.KeepAlive(this);
				return _ret_val_; }
		}
		public unsafe SizeT Size {
			get {SizeT _ret_val_ = ((SizeT)Module1.moz(m_nv));
				global::System.GC.KeepAlive(this);
				return _ret_val_; }
		}
		public unsafe SizeT MaxSize {
			get {SizeT _ret_val_ = ((SizeT)Module1.nvp(m_nv));
				global::System.GC.KeepAlive(this);
				return _ret_val_; }
		}
		public unsafe SizeT Reserve {
			set { SizeT _1_reference_to_temp = value;
				Module1.nvq(m_nv, (_1_reference_to_temp.Value));
				global::System.GC.KeepAlive(this);
				}
		}
		public unsafe SizeT Capacity {
			get {SizeT _ret_val_ = ((SizeT)Module1.nvo(m_nv));
				global::System.GC.KeepAlive(this);
				return _ret_val_; }
		}
		public unsafe void ShrinkToFit() {
			Module1.nvl(m_nv);
			global::System.GC.KeepAlive(this);
		}
		public unsafe void Clear() {
			Module1.nvk(m_nv);
			global::System.GC.KeepAlive(this);
		}
		/// <summary>
		/// PushBack and Add make the same lpi call that the collection constructor uses.
		/// </summary>
		public unsafe void PushBack(MbCartPoint3D v) { global::MbCartPoint3D* vPtr = v.NPtr; Module1.lpi(m_nv, vPtr);	global::System.GC.KeepAlive(this); }
		public unsafe void Add(MbCartPoint3D v) { global::MbCartPoint3D* vPtr = v.NPtr; Module1.lpi(m_nv, vPtr);	global::System.GC.KeepAlive(this); }
		public unsafe void PopBack() {
			Module1.nus(m_nv);
			global::System.GC.KeepAlive(this);
		}
		public unsafe void Resize(SizeT newSize, MbCartPoint3D value) { global::MbCartPoint3D* valuePtr = value.NPtr;SizeT _2_reference_to_temp = newSize;	Module1.nut(m_nv, (_2_reference_to_temp.Value), valuePtr);	global::System.GC.KeepAlive(this); }
		public unsafe void Resize(SizeT newSize) { SizeT _1_reference_to_temp = newSize;		Module1.nut(m_nv, (_1_reference_to_temp.Value));	global::System.GC.KeepAlive(this); }
		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
			ReleaseNative();
		}
		public void Dispose() {
			Dispose(true );
			 global::System.GC.SuppressFinalize(this);
		}
		
		
		/// <summary>
		/// Index-based enumerator that keeps its vector reachable and owns no native memory.
		/// </summary>
		public sealed class Enumerator : global::System.Collections.Generic.IEnumerator<MbCartPoint3D> {
			
			private MbCartPoint3D_StdVector m_v;
			private MbCartPoint3D m_item;
			
			private bool m_resetState;
			private ulong m_index;
			
			// No copy constructing allowed (it cannot be guaranteed
			// that the original object will not change or be deleted).
			//
			// Constructible by an enclosing object only.
			internal unsafe Enumerator(MbCartPoint3D_StdVector v) {
				m_v = v;
				// A single wrapper around a zero pointer is built once here and reused by every
				// read of Current.
				m_item = new MbCartPoint3D(unchecked((global::System.IntPtr) 0), false);
				Reset();
			}
			
			[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			public bool MoveNext() {
				ulong index;
				SizeT size;
				
				size = m_v.Size;
				index = m_index;
				if (!(index < (size.Value))) {
					return false;
				}
				
				if (m_resetState) {
					m_resetState = false;
				} else {
					m_index = (index + 1uL);
				}
				size = m_v.Size;
				return (m_index < (size.Value));
			}
			
			/// <summary>
			/// Same bounds rule as the solid enumerator: an index not below Size throws, otherwise
			/// Current reads that index next.
			/// </summary>
			public void MoveTo(SizeT index) {
				SizeT size;
				SizeT _0_index;
				
				size = m_v.Size;
				_0_index = index;
				if (_0_index.Value >= size.Value) { throw new global::System.IndexOutOfRangeException(); } 
				
				_0_index = index;
				m_index = (_0_index.Value);
				m_resetState = false;
			}
			
			
			public void Reset() {
				m_resetState = true;
				m_index = 0uL;
			}
			
			
			public unsafe MbCartPoint3D Current {
				get {
					// Repoints the shared m_item at the element moy finds for m_index and returns
					// that same object. A reference kept from an earlier read therefore refers to
					// the new element once the enumerator moves.
					m_item.ReplaceNPtr(Module1.moy(m_v.MbCartPoint3D_StdVectorNRef(), m_index), false, false);
					global::System.GC.KeepAlive(this);
					return m_item; }
			}
			
			object global::System.Collections.IEnumerator.Current {
				get {
					return this.Current;
				}
			}
			[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
			protected void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
			}
			public void Dispose() {
				Dispose(true );
				 global::System.GC.SuppressFinalize(this);
			}
		}
	}
	/// <summary>
	/// Wrapper of a native MbFloatPoint3D vector that follows the MbCartPoint3D vector member for
	/// member, using its own Module1 calls.
	/// </summary>
	public sealed class MbFloatPoint3D_StdVector :  global::System.Collections.Generic.IEnumerable<MbFloatPoint3D>, IDisposable {
		private unsafe global::Native.LayoutRecord48* m_nv;
		private bool m_pointerOwner;
		/// <summary>
		/// Copies c in the same way as the point vector: it reserves c.Count, then appends each
		/// element's native pointer in enumeration order.
		/// </summary>
		public unsafe MbFloatPoint3D_StdVector(global::System.Collections.Generic.ICollection<MbFloatPoint3D> c) {
			global::System.Collections.Generic.IEnumerator<MbFloatPoint3D> enumerator;
			global::Native.LayoutRecord48* vector;
			global::Native.LayoutRecord48* memory = (global::Native.LayoutRecord48*) global::Module1.@new(24);
			if (memory != null) {
				vector = ((global::Native.LayoutRecord48*)global::Module1.lny(memory));
			} else {
				vector = ((global::Native.LayoutRecord48*) 0L);
			}
			m_nv = vector ;
			m_pointerOwner = true;
			
			// Same call as the Reserve setter, so room for c.Count items is requested before the
			// appends through lnw.
			Module1.nvj(m_nv, (ulong)c.Count);
			enumerator = c.GetEnumerator();
			if (enumerator.MoveNext()) {
				do {
					global::MbFloatPoint3D* n = enumerator.Current.NPtr;
					Module1.lnw(m_nv, n);
				} while ((enumerator.MoveNext()));
			}
			
			global::System.GC.KeepAlive(this );
		}
		/// <summary>
		/// Creates an empty owned vector; a null allocation leaves m_nv null.
		/// </summary>
		public unsafe MbFloatPoint3D_StdVector() {
			global::Native.LayoutRecord48* vector;
			global::Native.LayoutRecord48* memory = (global::Native.LayoutRecord48*) global::Module1.@new(24);
			if (memory != null) {
				vector = ((global::Native.LayoutRecord48*)global::Module1.lny(memory));
			} else {
				vector = ((global::Native.LayoutRecord48*) 0L);
			}
			m_nv = vector ;
			m_pointerOwner = true;
			
			global::System.GC.KeepAlive(this );
		}
		
		/// <summary>The ownership of the pointer cannot be transferred.</summary>
		internal unsafe MbFloatPoint3D_StdVector(global::Native.LayoutRecord48* src) {
			// Borrowed pointer; this wrapper never frees it.
			m_nv = src;
			m_pointerOwner = false;
		}
		internal unsafe global::Native.LayoutRecord48* MbFloatPoint3D_StdVectorNPtr() { return m_nv; }
		internal unsafe global::Native.LayoutRecord48* MbFloatPoint3D_StdVectorNRef() { return m_nv; }
		
		private unsafe void ReleaseNative() {
			if (m_pointerOwner) {
				global::Native.LayoutRecord48* nativePtr;
				nativePtr = m_nv;
				if (nativePtr != null) {
					// Only an owner destroys the contents with lnx and then frees the 24 bytes
					// allocated in the constructors.
					Module1.lnx(nativePtr);
					Module1.delete(nativePtr, 24);
				}
				m_nv = null;
				m_pointerOwner = false;
			}
			
			global::System.GC.KeepAlive(this);
		}
		
		public global::System.Collections.Generic.IEnumerator<MbFloatPoint3D> GetEnumerator() {
			return new MbFloatPoint3D_StdVector.Enumerator(this);
		}
		
		public MbFloatPoint3D_StdVector.Enumerator GetEnumeratorEx() {
			return new MbFloatPoint3D_StdVector.Enumerator(this);
		}
		internal global::System.Collections.IEnumerator __GetEnumerator() {
			return GetEnumerator();
		}
		global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator() {
			return this.__GetEnumerator();
		}
		public unsafe bool Empty {
			[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			get {bool _ret_val_ = Module1.nui(m_nv);
				global::System.GC.KeepAlive(this);
				return _ret_val_; }
		}
		public unsafe SizeT Size {
			get {SizeT _ret_val_ = ((SizeT)Module1.nvf(m_nv));
				global::System.GC.KeepAlive(this);
				return _ret_val_; }
		}
		public unsafe SizeT MaxSize {
			get {SizeT _ret_val_ = ((SizeT)Module1.nvi(m_nv));
				global::System.GC.KeepAlive(this);
				return _ret_val_; }
		}
		public unsafe SizeT Reserve {
			set { SizeT _1_reference_to_temp = value;
				Module1.nvj(m_nv, (_1_reference_to_temp.Value));
				global::System.GC.KeepAlive(this);
				}
		}
		public unsafe SizeT Capacity {
			get {SizeT _ret_val_ = ((SizeT)Module1.nvh(m_nv));
				global::System.GC.KeepAlive(this);
				return _ret_val_; }
		}
		public unsafe void ShrinkToFit() {
			Module1.nve(m_nv);
			global::System.GC.KeepAlive(this);
		}
		public unsafe void Clear() {
			Module1.nvd(m_nv);
			global::System.GC.KeepAlive(this);
		}
		public unsafe void PushBack(MbFloatPoint3D v) { global::MbFloatPoint3D* vPtr = v.NPtr; Module1.lnw(m_nv, vPtr);	global::System.GC.KeepAlive(this); }
		public unsafe void Add(MbFloatPoint3D v) { global::MbFloatPoint3D* vPtr = v.NPtr; Module1.lnw(m_nv, vPtr);	global::System.GC.KeepAlive(this); }
		public unsafe void PopBack() {
			Module1.nul(m_nv);
			global::System.GC.KeepAlive(this);
		}
		public unsafe void Resize(SizeT newSize, MbFloatPoint3D value) { global::MbFloatPoint3D* valuePtr = value.NPtr;SizeT _2_reference_to_temp = newSize;	Module1.nun(m_nv, (_2_reference_to_temp.Value), valuePtr);	global::System.GC.KeepAlive(this); }
		public unsafe void Resize(SizeT newSize) { SizeT _1_reference_to_temp = newSize;		Module1.nun(m_nv, (_1_reference_to_temp.Value));	global::System.GC.KeepAlive(this); }
		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
			ReleaseNative();
		}
		public void Dispose() {
			Dispose(true );
			 global::System.GC.SuppressFinalize(this);
		}
		
		
		/// <summary>
		/// Index-based enumerator that keeps its vector reachable and shares one item wrapper
		/// across reads.
		/// </summary>
		public sealed class Enumerator : global::System.Collections.Generic.IEnumerator<MbFloatPoint3D> {
			
			private MbFloatPoint3D_StdVector m_v;
			private MbFloatPoint3D m_item;
			
			private bool m_resetState;
			private ulong m_index;
			
			// No copy constructing allowed (it cannot be guaranteed
			// that the original object will not change or be deleted).
			//
			// Constructible by an enclosing object only.
			internal unsafe Enumerator(MbFloatPoint3D_StdVector v) {
				m_v = v;
				// Shared item wrapper, repointed by Current on each read.
				m_item = new MbFloatPoint3D(unchecked((global::System.IntPtr) 0), false);
				Reset();
			}
			
			/// <summary>
			/// Walks indices exactly as the other enumerators do: the first call after Reset yields
			/// 0, later calls add one, and reaching Size returns false.
			/// </summary>
			[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			public bool MoveNext() {
				ulong index;
				SizeT size;
				
				size = m_v.Size;
				index = m_index;
				if (!(index < (size.Value))) {
					return false;
				}
				
				if (m_resetState) {
					m_resetState = false;
				} else {
					m_index = (index + 1uL);
				}
				size = m_v.Size;
				return (m_index < (size.Value));
			}
			
			public void MoveTo(SizeT index) {
				SizeT size;
				SizeT _0_index;
				
				size = m_v.Size;
				_0_index = index;
				if (_0_index.Value >= size.Value) { throw new global::System.IndexOutOfRangeException(); } 
				
				_0_index = index;
				m_index = (_0_index.Value);
				m_resetState = false;
			}
			
			
			public void Reset() {
				m_resetState = true;
				m_index = 0uL;
			}
			
			
			public unsafe MbFloatPoint3D Current {
				get {
					// Each read returns this same m_item, now pointing at the element nvg finds
					// for m_index.
					m_item.ReplaceNPtr(Module1.nvg(m_v.MbFloatPoint3D_StdVectorNRef(), m_index), false, false);
					global::System.GC.KeepAlive(this);
					return m_item; }
			}
			
			object global::System.Collections.IEnumerator.Current {
				get {
					return this.Current;
				}
			}
			[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
			protected void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
			}
			public void Dispose() {
				Dispose(true );
				 global::System.GC.SuppressFinalize(this);
			}
		}
	}
}
namespace vc.cppcli.attributes.np {
	/// <summary>
	/// Assembly-level marker that may be applied several times; its name argument is discarded.
	/// </summary>
	[global::System.AttributeUsage(global::System.AttributeTargets.Assembly, AllowMultiple=true)]
	internal class CppInlineNamespaceAttribute : global::System.Attribute {
		public CppInlineNamespaceAttribute(string /*ignored*/ name) {}
	}
}
