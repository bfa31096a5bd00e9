/*
 * Wraps a native vector of MbCurve3D elements as a .NET collection, passing the pointer in m_nv to
 * a Module1 helper for every size, capacity and edit operation. The public constructor allocates a
 * 24-byte native block and owns it. The internal constructor wraps a block owned elsewhere, and
 * Dispose frees only a block this instance owns. The nested Enumerator walks indices from 0 up to
 * Size, rereading Size on each step, and builds each element's managed object through
 * ActualTypeObjFactory.
 */
using System;
using NativeStdLayouts;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Collections;
using System.Collections.Generic;

namespace BelneNor
{
	// MbCurve3DSPtr_StdVector
	public sealed partial class MbCurve3DSPtr_StdVector : System.Collections.Generic.IEnumerable<MbCurve3D>, System.IDisposable
	{
		/// <summary>
		/// Native block that every member passes to Module1; it becomes null once an owned block
		/// has been released.
		/// </summary>
		private unsafe NativeBlock97* m_nv;
		/// <summary>
		/// True only when this instance allocated m_nv itself and so must free it in ReleaseNative.
		/// </summary>
		private bool m_pointerOwner;
		public unsafe MbCurve3DSPtr_StdVector()
		{
			NativeBlock97* ptr;
			// Allocates the same 24 bytes that ReleaseNative frees, then initialises them with
			// nxb; if the allocation is null, m_nv stays null.
			NativeBlock97* memory = (NativeBlock97*)Module1.@new(24uL);
			if (memory != null)
			{
				ptr = Module1.nxb(memory);
			}
			else
			{
				ptr = null;
			}
			m_nv = ptr;
			m_pointerOwner = true;
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Wraps a borrowed block whose ownership stays with the caller, so Dispose leaves it
		/// alone.
		/// </summary>
		internal unsafe MbCurve3DSPtr_StdVector(NativeBlock97* src)
		{
			m_nv = src;
			m_pointerOwner = false;
		}

		internal unsafe NativeBlock97* MbCurve3DSPtr_StdVectorNPtr()
		{
			return m_nv;
		}

		internal unsafe NativeBlock97* MbCurve3DSPtr_StdVectorNRef()
		{
			return m_nv;
		}

		private unsafe void ReleaseNative()
		{
			// A borrowed block skips release entirely; nulling m_nv and clearing the flag turn a
			// second Dispose into a no-op.
			if (m_pointerOwner)
			{
				NativeBlock97* ptr = m_nv;
				if (ptr != null)
				{
					Module1.obf(ptr);
					Module1.delete(ptr, 24uL);
					m_nv = null;
				}
				m_pointerOwner = false;
			}
			GC.KeepAlive(this);
		}

		public IEnumerator<MbCurve3D> GetEnumerator()
		{
			return new Enumerator(this);
		}

		/// <summary>
		/// Returns the concrete Enumerator type so callers can reach MoveTo, which the IEnumerator
		/// interface does not offer.
		/// </summary>
		public MbCurve3DSPtr_StdVector.Enumerator GetEnumeratorEx()
		{
			return new Enumerator(this);
		}

		internal IEnumerator __GetEnumerator()
		{
			return GetEnumerator();
		}

		IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return __GetEnumerator();
		}

		public unsafe bool Empty
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = Module1.oxz(m_nv);
				// Every native call here is followed by GC.KeepAlive(this), which keeps the
				// wrapper reachable until the call has returned.
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe SizeT Size
		{
			get
			{
				SizeT result = (SizeT)Module1.nxz(m_nv);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe SizeT MaxSize
		{
			get
			{
				SizeT result = (SizeT)Module1.oyd(m_nv);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe SizeT Reserve
		{
			set
			{
				SizeT v = value;
				Module1.oye(m_nv, v.Value);
				GC.KeepAlive(this);
			}
		}

		public unsafe SizeT Capacity
		{
			get
			{
				SizeT result = (SizeT)Module1.oyc(m_nv);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe void ShrinkToFit()
		{
			Module1.oxi(m_nv);
			GC.KeepAlive(this);
		}

		public unsafe void Clear()
		{
			Module1.oxy(m_nv);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Forwards to PushBack; together with IEnumerable, this lets collection-initializer syntax
		/// fill the vector.
		/// </summary>
		public void Add(MbCurve3D v)
		{
			PushBack(v);
		}

		public unsafe void PopBack()
		{
			Module1.oxh(m_nv);
			GC.KeepAlive(this);
		}

		public unsafe void Resize(SizeT newSize)
		{
			SizeT v = newSize;
			Module1.oxj(m_nv, v.Value);
			GC.KeepAlive(this);
		}

		[HandleProcessCorruptedStateExceptions]
		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			ReleaseNative();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		// MbCurve3DSPtr_StdVector::Enumerator
		public sealed class Enumerator : System.Collections.Generic.IEnumerator<MbCurve3D>
		{
			private MbCurve3DSPtr_StdVector m_v;
			private MbCurve3D m_item;
			private bool m_resetState;
			private ulong m_index;

			internal unsafe Enumerator(MbCurve3DSPtr_StdVector v)
			{
				m_v = v;
				m_item = new MbCurve3D(0L);
				Reset();
			}

			/// <summary>
			/// After Reset, the first call stays on index 0 and each later call advances by one.
			/// With Size 3 the calls give indices 0, 1 and 2, then false, and the index then stays
			/// at Size. Size is reread on every call, so edits made during enumeration move the
			/// bound.
			/// </summary>
			[return: MarshalAs(UnmanagedType.U1)]
			public bool MoveNext()
			{
				if (m_index >= m_v.Size.Value)
				{
					return false;
				}
				if (m_resetState)
				{
					m_resetState = false;
				}
				else
				{
					m_index++;
				}
				return m_index < m_v.Size.Value;
			}

			/// <summary>
			/// Throws unless the index is below Size. Clearing the reset flag makes the next
			/// MoveNext advance from here, so MoveTo(1) followed by MoveNext lands on 2.
			/// </summary>
			public void MoveTo(SizeT index)
			{
				if (index.Value >= m_v.Size.Value)
				{
					throw new System.IndexOutOfRangeException();
				}
				m_index = index.Value;
				m_resetState = false;
			}

			public void Reset()
			{
				m_resetState = true;
				m_index = 0uL;
			}

			/// <summary>
			/// Reads the element at m_index and returns the object that ActualTypeObjFactory.xox
			/// builds, cast to MbCurve3D. The index is not checked here, so call this only after
			/// MoveNext returned true or MoveTo succeeded.
			/// </summary>
			public unsafe MbCurve3D Current
			{
				get
				{
					NativeBlock97* nref = m_v.MbCurve3DSPtr_StdVectorNRef();
					ulong index = m_index;
					MbCurve3D result = (MbCurve3D)ActualTypeObjFactory.xox(Module1.oya(Module1.nxy(nref, index)));
					GC.KeepAlive(this);
					return result;
				}
			}

			object System.Collections.IEnumerator.Current
			{
				get
				{
					return Current;
				}
			}

			/// <summary>
			/// There is nothing to release, because the enumerator only borrows the vector.
			/// </summary>
			protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}
		}
	}
}
