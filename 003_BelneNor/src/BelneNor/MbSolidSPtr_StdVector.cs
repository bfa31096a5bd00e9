/*
 * Wraps a native vector of MbSolid elements as a .NET collection, passing m_nv to a Module1 helper
 * for each query and edit. The public constructor allocates and initialises a 24-byte native block
 * that this instance owns and later frees. The internal constructor only borrows an existing
 * block. The nested Enumerator moves through indices 0 to Size and returns the managed MbSolid
 * that ActualTypeObjFactory produces for each element.
 */
using System;
using NativeStdLayouts;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Collections;
using System.Collections.Generic;

namespace BelneNor
{
	// MbSolidSPtr_StdVector
	public sealed partial class MbSolidSPtr_StdVector : System.Collections.Generic.IEnumerable<MbSolid>, System.IDisposable
	{
		/// <summary>
		/// Native vector used by every member; it is null after an owned block has been freed.
		/// </summary>
		private unsafe NativeBlock111* m_nv;
		/// <summary>
		/// Set only by the public constructor, which is the one path that allocates m_nv.
		/// </summary>
		private bool m_pointerOwner;
		public unsafe MbSolidSPtr_StdVector()
		{
			NativeBlock111* ptr;
			// The 24-byte size matches the delete in ReleaseNative; a null allocation leaves m_nv
			// null.
			NativeBlock111* ptr2 = (NativeBlock111*)Module1.@new(24uL);
			if (ptr2 != null)
			{
				ptr = Module1.oxe(ptr2);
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
		/// Borrowed block: the caller keeps ownership, so ReleaseNative will not free it.
		/// </summary>
		internal unsafe MbSolidSPtr_StdVector(NativeBlock111* src)
		{
			m_nv = src;
			m_pointerOwner = false;
		}

		internal unsafe NativeBlock111* MbSolidSPtr_StdVectorNPtr()
		{
			return m_nv;
		}

		internal unsafe NativeBlock111* MbSolidSPtr_StdVectorNRef()
		{
			return m_nv;
		}

		private unsafe void ReleaseNative()
		{
			// Frees only an owned block. Setting m_nv to null makes a repeated call find it null
			// and skip the free.
			if (m_pointerOwner)
			{
				NativeBlock111* ptr = m_nv;
				if (ptr != null)
				{
					Module1.oxw(ptr);
					Module1.delete(ptr, 24uL);
					m_nv = null;
				}
			}
			GC.KeepAlive(this);
		}

		public IEnumerator<MbSolid> GetEnumerator()
		{
			return new Enumerator(this);
		}

		/// <summary>
		/// Gives callers the concrete Enumerator, which adds MoveTo.
		/// </summary>
		public MbSolidSPtr_StdVector.Enumerator GetEnumeratorEx()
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
				bool result = Module1.owv(m_nv);
				// GC.KeepAlive(this) keeps the wrapper reachable until the native call has
				// returned.
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe SizeT Size
		{
			get
			{
				SizeT result = (SizeT)Module1.oxt(m_nv);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe SizeT MaxSize
		{
			get
			{
				SizeT result = (SizeT)Module1.oxs(m_nv);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe SizeT Reserve
		{
			set
			{
				SizeT v = value;
				Module1.oxa(m_nv, v.Value);
				GC.KeepAlive(this);
			}
		}

		public unsafe SizeT Capacity
		{
			get
			{
				SizeT result = (SizeT)Module1.oxr(m_nv);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe void ShrinkToFit()
		{
			Module1.owz(m_nv);
			GC.KeepAlive(this);
		}

		public unsafe void Clear()
		{
			Module1.oxq(m_nv);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Forwards to PushBack, which also lets collection-initializer syntax add elements.
		/// </summary>
		public void Add(MbSolid v)
		{
			PushBack(v);
		}

		public unsafe void PopBack()
		{
			Module1.owy(m_nv);
			GC.KeepAlive(this);
		}

		public unsafe void Resize(SizeT newSize)
		{
			SizeT v = newSize;
			Module1.oxb(m_nv, v.Value);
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

		// MbSolidSPtr_StdVector::Enumerator
		public sealed class Enumerator : System.Collections.Generic.IEnumerator<MbSolid>
		{
			private MbSolidSPtr_StdVector m_v;
			private MbSolid m_item;
			private bool m_resetState;
			private ulong m_index;

			internal unsafe Enumerator(MbSolidSPtr_StdVector v)
			{
				m_v = v;
				m_item = new MbSolid(0L);
				Reset();
			}

			/// <summary>
			/// Following Reset, the first call keeps index 0, and each later call increments. For
			/// Size 2 the calls give 0, 1, then false, and once at Size the index no longer moves.
			/// Size is read fresh each time.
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
			/// Throws IndexOutOfRangeException for any index at or beyond Size. Otherwise it sets
			/// the position so that Current reads that index and the next MoveNext goes one past
			/// it.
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
			/// Builds the element's managed object with ActualTypeObjFactory.xpa and casts it to
			/// MbSolid. No bounds check is made, so position the enumerator first.
			/// </summary>
			public unsafe MbSolid Current
			{
				get
				{
					NativeBlock111* nref = m_v.MbSolidSPtr_StdVectorNRef();
					ulong index = m_index;
					MbSolid result = (MbSolid)ActualTypeObjFactory.xpa(Module1.oxv(Module1.oxu(nref, index)));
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
			/// No-op: the enumerator owns nothing and only refers to the vector.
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
