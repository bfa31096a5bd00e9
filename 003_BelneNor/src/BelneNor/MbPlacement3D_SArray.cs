/*
 * Wraps a native array of MbPlacement3D values behind m_na, with methods that add, insert, remove,
 * clear and zero-fill elements and properties for size, capacity and growth. Unlike the pointer
 * arrays, it keeps no wrapper cache. Instead, its Enumerator holds one MbPlacement3D and repoints
 * it with ReplaceNPtr at the element under the current index on every Current read. MoveTo allows
 * jumping to an index, and Dispose releases native resources through yrt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace BelneNor
{

	public sealed partial class MbPlacement3D_SArray : IEnumerable<MbPlacement3D>, IDisposable
	{
		public sealed class Enumerator : IEnumerator<MbPlacement3D>
		{
			private MbPlacement3D_SArray m_a;
			/// <summary>
			/// A single reused wrapper. Every Current read returns this same object, repointed at
			/// the element for the current index.
			/// </summary>
			private MbPlacement3D m_item;
			private bool m_resetState;
			private ulong m_index;

			internal unsafe Enumerator(MbPlacement3D_SArray array)
			{
				this.m_a = array;
				// Starts as a wrapper over pointer 0 until Current first repoints it.
				m_item = new MbPlacement3D(0L, false);
				Reset();
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public unsafe bool MoveNext()
			{
				SizeT size = m_a.Size;
				ulong index = m_index;
				// For an empty array this returns false on the first call. The index never passes
				// Size.
				if (index >= size.Value)
				{
					return false;
				}
				// The first call keeps index 0. Later calls step forward, so Size 2 gives 0, 1,
				// then false.
				if (m_resetState)
				{
					m_resetState = false;
				}
				else
				{
					m_index = index + 1;
				}
				SizeT size2 = m_a.Size;
				return m_index < size2.Value;
			}

			public unsafe void MoveTo(SizeT index)
			{
				SizeT size = m_a.Size;
				SizeT index2 = index;
				// An index at or past Size throws IndexOutOfRangeException and leaves the position
				// unchanged.
				if (index2.Value >= size.Value)
				{
					throw new IndexOutOfRangeException();
				}
				SizeT index3 = index;
				m_index = index3.Value;
				// Clearing the reset flag makes the next MoveNext advance. After MoveTo(2),
				// MoveNext moves to 3.
				m_resetState = false;
			}

			public unsafe void Reset()
			{
				m_resetState = true;
				m_index = 0uL;
			}

			public unsafe MbPlacement3D Current
			{
				get
				{
					MbPlacement3D mbPlacement = m_item;
					// The element address is looked up afresh each time, so a read after the array
					// changes points at the current element storage.
					global::MbPlacement3D* a = Module1.ovj(m_a.MbPlacement3D_SArrayNRef(), m_index);
					// A value held from an earlier Current read changes along with this one,
					// because it is the same object.
					mbPlacement.ReplaceNPtr(a, false, false);
					GC.KeepAlive(this);
					return m_item;
				}
			}

			object IEnumerator.Current
			{
				get
				{
					return Current;
				}
			}

			[HandleProcessCorruptedStateExceptions]
			protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
			}

			public void Dispose()
			{
                Dispose(true);
                GC.SuppressFinalize(this);
            }
		}

		private unsafe NativeBlock40Part68* m_na;

		private bool m_pointerOwner;

		internal unsafe MbPlacement3D_SArray(NativeBlock40Part68* src, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
		{
			m_na = src;
			m_pointerOwner = pointerOwner;
		}

		internal unsafe NativeBlock40Part68* MbPlacement3D_SArrayNPtr()
		{
			return m_na;
		}

		internal unsafe NativeBlock40Part68* MbPlacement3D_SArrayNRef()
		{
			return m_na;
		}

		private unsafe void ReleaseResources()
		{
			yrt();
		}

		public IEnumerator<MbPlacement3D> GetEnumerator()
		{
			return new Enumerator(this);
		}

		public Enumerator GetEnumeratorEx()
		{
			return new Enumerator(this);
		}

		internal IEnumerator __GetEnumerator()
		{
			return GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return __GetEnumerator();
		}

		public unsafe bool Empty
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = Module1.osq(m_na);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe SizeT Size
		{
			get
			{
				SizeT result = (SizeT)Module1.osp(m_na);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe SizeT Reserve
		{
			set
			{
				Module1.oso(m_na, value.Value);
				GC.KeepAlive(this);
			}
		}

		public unsafe SizeT Capacity
		{
			get
			{
				SizeT result = (SizeT)Module1.osn(m_na);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe void ShrinkToFit()
		{
			Module1.osk(m_na);
			GC.KeepAlive(this);
		}

		public unsafe void Clear()
		{
			Module1.osl(m_na);
			GC.KeepAlive(this);
		}

		public unsafe void PushBack(MbPlacement3D v)
		{
			// The element is passed through v.NPtr, the native pointer behind v.
			Module1.owh(m_na, v.NPtr);
			GC.KeepAlive(this);
		}

		public void Add(MbPlacement3D v)
		{
			PushBack(v);
		}

		public unsafe void PopBack()
		{
			Module1.osm(m_na);
			GC.KeepAlive(this);
		}

		public unsafe SizeT Upper()
		{
			SizeT result = (SizeT)Module1.oss(m_na);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe ushort Delta
		{
			get
			{
				ushort result = Module1.osr(m_na);
				GC.KeepAlive(this);
				return result;
			}
			set
			{
				Module1.osr(m_na, value);
				GC.KeepAlive(this);
			}
		}

		public unsafe void InsertInd(SizeT index, MbPlacement3D v)
		{
			Module1.ovg(m_na, index.Value, v.NPtr);
			GC.KeepAlive(this);
		}

		public unsafe void RemoveInd(SizeT index)
		{
			Module1.ovh(m_na, index.Value);
			GC.KeepAlive(this);
		}

		public unsafe void RemoveInd(SizeT firstIndex, SizeT lastIndex)
		{
			// Both bounds are passed through to the two-index overload of Module1.ovh.
			Module1.ovh(m_na, firstIndex.Value, lastIndex.Value);
			GC.KeepAlive(this);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool FillZero(SizeT fillCount, SizeT startIndex)
		{
			// Arguments go in the order fill count, then start index. The result is whatever
			// Module1.ovi returns.
			bool result = Module1.ovi(m_na, fillCount.Value, startIndex.Value);
			GC.KeepAlive(this);
			return result;
		}

		[HandleProcessCorruptedStateExceptions]
		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// The disposing path goes through ReleaseResources, which itself calls yrt, so both
			// paths end in yrt.
			if (disposing)
			{
				ReleaseResources();
				return;
			}
			yrt();
		}

		public void Dispose()
		{
            Dispose(true);
            GC.SuppressFinalize(this);
        }
	}
}
