/*
 * Exposes a native vector of MbCurvature records to .NET as an enumerable, disposable collection.
 * The wrapper keeps a pointer to a 24-byte native block plus an ownership flag: the public
 * constructors allocate and own the block, while the internal one only borrows it. Every member
 * forwards to a Module1 routine on that pointer and then calls GC.KeepAlive, so the wrapper stays
 * reachable until the native call has returned. Enumeration walks indices from 0 up to Size and
 * reads Size again on each step.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace NetMELROZO
{
	public sealed class MbCurvature_StdVector : global::System.Collections.Generic.IEnumerable<NetMELROZO.MbCurvature>, global::System.IDisposable
	{
		/// <summary>
		/// Reuses one non-owning MbCurvature, m_item, for every element. Each read of Current
		/// repoints that same object, so a caller that keeps it sees it move on to later elements.
		/// </summary>
		public sealed class Enumerator : global::System.Collections.Generic.IEnumerator<NetMELROZO.MbCurvature>
		{
			private MbCurvature_StdVector m_v;

			private NetMELROZO.MbCurvature m_item;

			/// <summary>
			/// True after Reset until the first MoveNext, which then stays on index 0 instead of
			/// advancing.
			/// </summary>
			private bool m_resetState;

			private ulong m_index;

			internal unsafe Enumerator(MbCurvature_StdVector v)
			{
				m_v = v;
				m_item = new NetMELROZO.MbCurvature(IntPtr.Zero, autodelete: false);
				Reset();
			}

			/// <summary>
			/// For Size 2, the first call keeps index 0 and returns true, and the second moves to 1
			/// and returns true. The third moves to 2 and returns false, and later calls return
			/// false at once. An empty vector returns false on the first call.
			/// </summary>
			[return: MarshalAs(UnmanagedType.U1)]
			public bool MoveNext()
			{
				ulong num = m_v.Size.Value;
				ulong index = m_index;
				if (index >= num)
				{
					return false;
				}
				if (m_resetState)
				{
					m_resetState = false;
				}
				else
				{
					m_index = index + 1;
				}
				return m_index < m_v.Size.Value;
			}

			/// <summary>
			/// Throws IndexOutOfRangeException when index is not below Size. Otherwise it clears
			/// the reset flag, so the next MoveNext advances past the chosen index rather than
			/// staying on it.
			/// </summary>
			public void MoveTo(NetMELROZO.SizeT index)
			{
				NetMELROZO.SizeT size = m_v.Size;
				if (index.Value >= size.Value)
				{
					throw new IndexOutOfRangeException();
				}
				m_index = index.Value;
				m_resetState = false;
			}

			public void Reset()
			{
				m_resetState = true;
				m_index = 0uL;
			}

			public unsafe NetMELROZO.MbCurvature Current
			{
				get
				{
					// Passes isPointerOwner false so that disposing m_item never frees an element
					// the vector still holds.
					m_item.ReplaceNPtr(Module1.ozv(m_v.MbCurvature_StdVectorNRef(), m_index), isPointerOwner: false, needDeleteExistingObj: false);
					GC.KeepAlive(this);
					return m_item;
				}
			}

			object global::System.Collections.IEnumerator.Current => Current;

			[HandleProcessCorruptedStateExceptions]
			protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
			}

			public void Dispose()
			{
				Dispose(disposing: true);
				GC.SuppressFinalize(this);
			}
		}

		private unsafe NativeStdLayouts.NativeBlock38* m_nv;

		private bool m_pointerOwner;

		/// <summary>
		/// Allocates and owns a new native vector and reserves room for c.Count entries through the
		/// same call Reserve uses. It then appends each item's native record through the call
		/// PushBack uses.
		/// </summary>
		public unsafe MbCurvature_StdVector(global::System.Collections.Generic.ICollection<NetMELROZO.MbCurvature> c)
		{
			NativeStdLayouts.NativeBlock38* memory = (NativeStdLayouts.NativeBlock38*)Module1.@new(24uL);
			m_nv = memory != null ? Module1.oyp(memory) : null;
			m_pointerOwner = true;
			Module1.ozy(m_nv, (ulong)c.Count);
			global::System.Collections.Generic.IEnumerator<NetMELROZO.MbCurvature> enumerator = c.GetEnumerator();
			if (enumerator.MoveNext())
			{
				do
				{
					NetMELROZO.MbCurvature mbCurvature = enumerator.Current;
					NativeStdLayouts.NativeBlock38* nv = m_nv;
					global::MbCurvature* nPtr = mbCurvature.NPtr;
					Module1.oyo(nv, nPtr);
				}
				while (enumerator.MoveNext());
			}
			GC.KeepAlive(this);
		}

		public unsafe MbCurvature_StdVector()
		{
			NativeStdLayouts.NativeBlock38* memory = (NativeStdLayouts.NativeBlock38*)Module1.@new(24uL);
			m_nv = memory != null ? Module1.oyp(memory) : null;
			m_pointerOwner = true;
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Borrows src without owning it, so Dispose leaves that native vector alone.
		/// </summary>
		internal unsafe MbCurvature_StdVector(NativeStdLayouts.NativeBlock38* src)
		{
			m_nv = src;
			m_pointerOwner = false;
		}

		internal unsafe NativeStdLayouts.NativeBlock38* MbCurvature_StdVectorNPtr()
		{
			return m_nv;
		}

		internal unsafe NativeStdLayouts.NativeBlock38* MbCurvature_StdVectorNRef()
		{
			return m_nv;
		}

		/// <summary>
		/// Unlike FreeNativeVector, this deletes the current block whenever needDeleteExistingObj
		/// is true, whatever m_pointerOwner says; with false the old block is left untouched.
		/// </summary>
		internal unsafe void ReplaceNPtr(NativeStdLayouts.NativeBlock38* nv, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			if (needDeleteExistingObj)
			{
				NativeStdLayouts.NativeBlock38* nv2 = m_nv;
				if (nv2 != null)
				{
					Module1.mej(nv2);
					Module1.delete(nv2, 24uL);
				}
			}
			m_nv = nv;
			m_pointerOwner = isPointerOwner;
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Frees only an owned vector and then nulls m_nv, so a second Dispose does nothing.
		/// </summary>
		private unsafe void FreeNativeVector()
		{
			if (m_pointerOwner)
			{
				NativeStdLayouts.NativeBlock38* nv = m_nv;
				if (nv != null)
				{
					Module1.mej(nv);
					Module1.delete(nv, 24uL);
					m_nv = null;
				}
			}
			GC.KeepAlive(this);
		}

		public global::System.Collections.Generic.IEnumerator<NetMELROZO.MbCurvature> GetEnumerator()
		{
			return new Enumerator(this);
		}

		public Enumerator GetEnumeratorEx()
		{
			return new Enumerator(this);
		}

		internal global::System.Collections.IEnumerator __GetEnumerator()
		{
			return GetEnumerator();
		}

		global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator()
		{
			return __GetEnumerator();
		}

		public unsafe bool Empty
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = Module1.oyg(m_nv);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe NetMELROZO.SizeT Size
		{
			get
			{
				NetMELROZO.SizeT result = (NetMELROZO.SizeT)Module1.ozu(m_nv);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe NetMELROZO.SizeT MaxSize
		{
			get
			{
				NetMELROZO.SizeT result = (NetMELROZO.SizeT)Module1.ozx(m_nv);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe NetMELROZO.SizeT Reserve
		{
			set
			{
				Module1.ozy(m_nv, value.Value);
				GC.KeepAlive(this);
			}
		}

		public unsafe NetMELROZO.SizeT Capacity
		{
			get
			{
				NetMELROZO.SizeT result = (NetMELROZO.SizeT)Module1.ozw(m_nv);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe void ShrinkToFit()
		{
			Module1.oyl(m_nv);
			GC.KeepAlive(this);
		}

		public unsafe void Clear()
		{
			Module1.oyi(m_nv);
			GC.KeepAlive(this);
		}

		public unsafe void PushBack(NetMELROZO.MbCurvature v)
		{
			NativeStdLayouts.NativeBlock38* nv = m_nv;
			global::MbCurvature* nPtr = v.NPtr;
			Module1.oyo(nv, nPtr);
			GC.KeepAlive(this);
		}

		public void Add(NetMELROZO.MbCurvature v)
		{
			PushBack(v);
		}

		public unsafe void PopBack()
		{
			Module1.oyk(m_nv);
			GC.KeepAlive(this);
		}

		public unsafe void Resize(NetMELROZO.SizeT newSize, NetMELROZO.MbCurvature value)
		{
			Module1.oym(m_nv, newSize.Value, value.NPtr);
			GC.KeepAlive(this);
		}

		public unsafe void Resize(NetMELROZO.SizeT newSize)
		{
			Module1.oym(m_nv, newSize.Value);
			GC.KeepAlive(this);
		}

		[HandleProcessCorruptedStateExceptions]
		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			FreeNativeVector();
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}
	}
}
