/*
 * Wraps a native list handle for .NET callers. NativeObjectBase2 holds the raw pointer and an
 * ownership flag, and on Dispose it frees the native object only when it owns it.
 * ConstMbItem_StdList passes that pointer to Module1 calls for empty, size and clear. Its Iterator
 * takes a native position at the list's start and moves it with ToNext. Each read of Current turns
 * the element under that position into an MbItem, and Dispose frees the position.
 */
using System;
using TelvoVel;
namespace BelneNor {
	public abstract partial class NativeObjectBase2 :  System.IDisposable {
		private unsafe global::Native.axr* m_ptr;
		private bool m_pointerOwner;
		/// <summary>
		/// The pointer is cleared even when it is not owned, so a second Dispose does nothing and a
		/// borrowing wrapper reports IsEmptyWrapper afterwards.
		/// </summary>
		private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.Deleteaxr(m_ptr); m_ptr = null; }
		protected unsafe global::Native.axr* RootNPtr { get { return m_ptr; }}
		protected unsafe global::Native.axr* RootNRef { get { return m_ptr; }}

		internal bool IsPointerOwner { [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] get { return this.m_pointerOwner; }}
		/// <summary>The ownership of the pointer can be transferred.</summary>
		protected unsafe NativeObjectBase2(global::Native.axr* ptr, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pointerOwner) {
			m_ptr = ptr;
			m_pointerOwner = pointerOwner;
		}
		/// <summary>
		/// True for a wrapper built around a null pointer, and for one that has already been
		/// disposed.
		/// </summary>
		public bool IsEmptyWrapper { [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] get { unsafe { return m_ptr == null; } } }
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
			TryDeleteNObj();
		}
		public void Dispose() {
			Dispose(true);
			 System.GC.SuppressFinalize(this);
		}
	}
	public sealed class ConstMbItem_StdList :  NativeObjectBase2 /*final*/ {
		
		internal unsafe global::Native.axr* NPtr { get { return RootNPtr; }}
		internal unsafe global::System.IntPtr ToIntPtr() { global::System.IntPtr result = new global::System.IntPtr(RootNPtr); return result; }
		internal unsafe global::Native.axr* NRef { get { return RootNPtr; }}
		/// <summary>The ownership can be transferred.</summary>
		internal unsafe ConstMbItem_StdList(global::Native.axr* src, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool pointerOwner) : base(src, pointerOwner) {}
		
		[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
		public unsafe bool empty() {bool _ret_val_ = Module1.nvw(RootNPtr);
			// Keeps the wrapper reachable until the native call has returned.
			global::System.GC.KeepAlive(this);
			return _ret_val_; }
		public unsafe SizeT size() {SizeT _ret_val_ = ((SizeT)Module1.nvx(RootNPtr));
			global::System.GC.KeepAlive(this);
			return _ret_val_; }
		public unsafe void clear() {
			Module1.nvv(RootNPtr);
			global::System.GC.KeepAlive(this);
		}
		public Iterator GetIterator() { return new Iterator(this); }
		public sealed partial class Iterator :  IDisposable {
			private unsafe global::Native.axr* m_v;
			/// <summary>
			/// Only the list's raw pointer is kept, not the list object, so the list must stay
			/// undisposed for as long as the iterator is used.
			/// </summary>
			internal unsafe Iterator(ConstMbItem_StdList list) { m_v = list.NPtr; m_current = Module1.ConstMbItem_StdListBegin(m_v); } // at the list's first element
			private unsafe global::Native.axt* m_current;
			private unsafe void ReleaseCurrent() {
				// Runs only from Dispose, so Dispose must be called once the loop ends or the
				// native position taken from ConstMbItem_StdListBegin is never freed.
				Module1.delete(m_current, 8);
				m_current = null;
				global::System.GC.KeepAlive(this);
			}
			public unsafe void ToNext() {
				Module1.nvr(m_current);
				global::System.GC.KeepAlive(this);
			}
			public unsafe MbItem Current {
				// Each read treats the native element as a 64-bit value and hands it to the
				// factory, which returns the MbItem for it; nothing is cached between reads.
				get {MbItem _ret_val_ = ((MbItem)(global::ActualTypeObjFactory.wke(*((long*)(Module1.nvs(m_current))))));
					global::System.GC.KeepAlive(this);
					return _ret_val_; }
			}
			[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
			protected void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
				ReleaseCurrent();
			}
			public void Dispose() {
				Dispose(true );
				 global::System.GC.SuppressFinalize(this);
			}
		}
	}
}
