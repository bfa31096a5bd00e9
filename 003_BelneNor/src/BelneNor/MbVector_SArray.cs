/*
 * Presents a native array of MbVector elements as a .NET collection, forwarding each operation on
 * m_na to a Module1 helper, with extra index-based insert, remove and zero-fill. Wrappers are made
 * only around an existing native pointer, with a caller-given flag saying whether this wrapper
 * owns it. Dispose delegates release to zpu. The nested Enumerator walks indices 0 to Size and
 * reuses a single MbVector wrapper, re-pointing it at each native element in turn.
 */
using System;
using NativeStdLayouts;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Collections;
using System.Collections.Generic;

namespace BelneNor
{
	// MbVector_SArray
	public sealed partial class MbVector_SArray : System.Collections.Generic.IEnumerable<MbVector>, System.IDisposable
	{
		/// <summary>
		/// Native array received from the creator and handed to every Module1 call.
		/// </summary>
		private unsafe NativeBlock40Part71* m_na;
		/// <summary>
		/// Records the ownership decision passed in by the creator.
		/// </summary>
		private bool m_pointerOwner;
		internal unsafe MbVector_SArray(NativeBlock40Part71* src, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
		{
			m_na = src;
			m_pointerOwner = pointerOwner;
		}

		internal unsafe NativeBlock40Part71* MbVector_SArrayNPtr()
		{
			return m_na;
		}

		internal unsafe NativeBlock40Part71* MbVector_SArrayNRef()
		{
			return m_na;
		}

		public IEnumerator<MbVector> GetEnumerator()
		{
			return new Enumerator(this);
		}

		public MbVector_SArray.Enumerator GetEnumeratorEx()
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
				bool result = Module1.ota(m_na);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe SizeT Size
		{
			get
			{
				SizeT result = (SizeT)Module1.osz(m_na);
				// GC.KeepAlive(this) after the native call keeps the wrapper reachable until that
				// call completes.
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe SizeT Reserve
		{
			set
			{
				SizeT v = value;
				Module1.osy(m_na, v.Value);
				GC.KeepAlive(this);
			}
		}

		public unsafe SizeT Capacity
		{
			get
			{
				SizeT result = (SizeT)Module1.osx(m_na);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe void ShrinkToFit()
		{
			Module1.ost(m_na);
			GC.KeepAlive(this);
		}

		public unsafe void Clear()
		{
			Module1.osu(m_na);
			GC.KeepAlive(this);
		}

		public unsafe void PushBack(MbVector v)
		{
			NativeBlock40Part71* b = m_na;
			// Only the native pointer of v is passed on, so a null v throws NullReferenceException
			// when NPtr is read.
			global::MbVector* a = v.NPtr;
			Module1.osw(b, a);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Same as PushBack; the name lets collection initializers append.
		/// </summary>
		public void Add(MbVector v)
		{
			PushBack(v);
		}

		public unsafe void PopBack()
		{
			Module1.osv(m_na);
			GC.KeepAlive(this);
		}

		public unsafe SizeT Upper()
		{
			SizeT result = (SizeT)Module1.otc(m_na);
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Both accessors go through the otb overloads on this array.
		/// </summary>
		public unsafe ushort Delta
		{
			get
			{
				ushort result = Module1.otb(m_na);
				GC.KeepAlive(this);
				return result;
			}
			set
			{
				Module1.otb(m_na, value);
				GC.KeepAlive(this);
			}
		}

		public unsafe void InsertInd(SizeT index, MbVector v)
		{
			NativeBlock40Part71* b = m_na;
			global::MbVector* nptr = v.NPtr;
			SizeT v2 = index;
			// The position is passed ahead of the element pointer.
			Module1.ovd(b, v2.Value, nptr);
			GC.KeepAlive(this);
		}

		public unsafe void RemoveInd(SizeT index)
		{
			SizeT v = index;
			Module1.ove(m_na, v.Value);
			GC.KeepAlive(this);
		}

		public unsafe void RemoveInd(SizeT firstIndex, SizeT lastIndex)
		{
			SizeT size;
			SizeT v = lastIndex;
			size = firstIndex;
			// Range removal uses the two-argument ove overload with the first bound, then the
			// last.
			Module1.ove(m_na, size.Value, v.Value);
			GC.KeepAlive(this);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool FillZero(SizeT fillCount, SizeT startIndex)
		{
			NativeBlock40Part71* b = m_na;
			bool result;
			SizeT v;
			SizeT v2 = startIndex;
			v = fillCount;
			// fillCount goes before startIndex, and the native success flag is returned as is.
			result = Module1.ovf(b, v.Value, v2.Value);
			GC.KeepAlive(this);
			return result;
		}

		[HandleProcessCorruptedStateExceptions]
		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Whatever value disposing has, release is handed to zpu.
			zpu();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		// MbVector_SArray::Enumerator
		public sealed class Enumerator : System.Collections.Generic.IEnumerator<MbVector>
		{
			private MbVector_SArray m_a;
			private MbVector m_item;
			private bool m_resetState;
			private ulong m_index;

			internal unsafe Enumerator(MbVector_SArray a)
			{
				m_a = a;
				// Created once and reused; Current re-targets it rather than building a wrapper
				// per element.
				m_item = new MbVector(0L, false);
				Reset();
			}

			/// <summary>
			/// The first call after Reset leaves the index at 0, and each later call increments it.
			/// For Size 3 the calls give 0, 1, 2, then false, after which the index stays at Size.
			/// Size is reread each call.
			/// </summary>
			[return: MarshalAs(UnmanagedType.U1)]
			public bool MoveNext()
			{
				if (m_index >= m_a.Size.Value)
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
				return m_index < m_a.Size.Value;
			}

			/// <summary>
			/// Accepts only indices below Size. Clearing the reset flag means the following
			/// MoveNext moves to index + 1.
			/// </summary>
			public void MoveTo(SizeT index)
			{
				if (index.Value >= m_a.Size.Value)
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
			/// Re-points the shared m_item at the element at m_index with ReplaceNPtr and returns
			/// that same object. Values taken at earlier steps therefore change along with it, and
			/// the index is not range-checked.
			/// </summary>
			public unsafe MbVector Current
			{
				get
				{
					MbVector result = m_item;
					NativeBlock40Part71* nref = m_a.MbVector_SArrayNRef();
					global::MbVector* e;
					ulong index = m_index;
					e = Module1.owf(nref, index);
					result.ReplaceNPtr(e, false, false);
					GC.KeepAlive(this);
					return m_item;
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
			/// Nothing to free; the enumerator only references the array.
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
