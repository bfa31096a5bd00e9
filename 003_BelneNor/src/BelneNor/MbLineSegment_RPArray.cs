/*
 * Presents a native array behind m_na as an enumerable list of MbLineSegment objects. The indexer
 * creates wrappers lazily with ActualTypeObjFactory.xpc and stores them in a NativeWrapperMap
 * keyed by each element's pointer value, which keeps one managed object per native element.
 * Update, Adjust, RemoveInd and DetachAll keep that map in step with the array. The size and
 * capacity properties forward straight to Module1 calls on m_na, each followed by
 * GC.KeepAlive(this).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using TelvoVel;
using System.Runtime.ExceptionServices;

namespace BelneNor
{

	public sealed partial class MbLineSegment_RPArray : IEnumerable<MbLineSegment>, IDisposable
	{
		/// <summary>
		/// Holds its index plus a reset flag, so the first MoveNext after Reset reports slot 0
		/// without advancing.
		/// </summary>
		public sealed class Enumerator : IEnumerator<MbLineSegment>
		{
			private MbLineSegment_RPArray m_a;
			private bool m_resetState;
			private ulong m_index;

			internal Enumerator(MbLineSegment_RPArray array)
			{
				this.m_a = array;
				Reset();
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public unsafe bool MoveNext()
			{
				SizeT size = m_a.Size;
				ulong index = m_index;
				// An empty array fails here on the first call. Once the index has reached Size,
				// further calls keep returning false.
				if (index >= size.Value)
				{
					return false;
				}
				if (m_resetState)
				{
					m_resetState = false;
				}
				else
				{
					// Every call after the first advances by one. With Size 2, the third call
					// moves to 2 and returns false.
					m_index = index + 1;
				}
				SizeT size2 = m_a.Size;
				return m_index < size2.Value;
			}

			public unsafe void Reset()
			{
				m_resetState = true;
				m_index = 0uL;
			}

			public unsafe MbLineSegment Current
			{
				get
				{
					// Each read goes through the array's indexer and its wrapper cache.
					return m_a[(SizeT)m_index];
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

		private unsafe LineCap* m_na;

		private bool m_pointerOwner;

		/// <summary>
		/// Maps element pointer values to the wrappers already handed out by this array.
		/// </summary>
		private readonly NativeWrapperMap m_holdWrappers;

		private unsafe void DeleteItems()
		{
			ulong num = 0uL;
			// Module1.ofb is called again on each pass to get the loop bound.
			if (0uL < Module1.ofb(m_na))
			{
				do
				{
					Module1.oky(Module1.ojy(m_na, num));
					num++;
				}
				while (num < Module1.ofb(m_na));
			}
			GC.KeepAlive(this);
		}

		internal unsafe MbLineSegment_RPArray(LineCap* src, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
		{
			m_na = src;
			m_pointerOwner = pointerOwner;
			m_holdWrappers = new NativeWrapperMap();
		}

		internal unsafe LineCap* MbLineSegment_RPArrayNPtr()
		{
			return m_na;
		}

		internal unsafe LineCap* MbLineSegment_RPArrayNRef()
		{
			return m_na;
		}

		internal unsafe void Update([MarshalAs(UnmanagedType.U1)] bool needWrapElems)
		{
			AdjustHoldWrappers();
			ulong num = 0uL;
			if (0uL < Module1.ofb(m_na))
			{
				do
				{
					// A wrapper is created only where Module1.odh gives 0 for the value at offset
					// 24. A key that is already present keeps its first wrapper.
					if (0 == Module1.odh(*(long*)Module1.ojy(m_na, num) + 24))
					{
						MbLineSegment obj = (MbLineSegment)ActualTypeObjFactory.xpc(*(long*)Module1.ojy(m_na, num));
						NativeWrapperMap holdWrappers = m_holdWrappers;
						IntPtr key = new IntPtr(*(long*)Module1.ojy(m_na, num));
						holdWrappers.Add(key, obj);
					}
					num++;
				}
				while (num < Module1.ofb(m_na));
			}
			GC.KeepAlive(this);
		}

		public IEnumerator<MbLineSegment> GetEnumerator()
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

		public unsafe ushort Delta
		{
			get
			{
				ushort result = Module1.ofc(m_na);
				GC.KeepAlive(this);
				return result;
			}
			set
			{
				Module1.ofc(m_na, value);
				GC.KeepAlive(this);
			}
		}

		public unsafe SizeT Upper
		{
			get
			{
				SizeT result = (SizeT)Module1.ofd(m_na);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe bool Empty
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = Module1.ofa(m_na);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe SizeT Size
		{
			get
			{
				SizeT result = (SizeT)Module1.oez(m_na);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe SizeT Reserve
		{
			set
			{
				Module1.oey(m_na, value.Value);
				GC.KeepAlive(this);
			}
		}

		public unsafe SizeT Capacity
		{
			get
			{
				SizeT result = (SizeT)Module1.oex(m_na);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe MbLineSegment this[SizeT i]
		{
			get
			{
				MbLineSegment mbLineSegment;
				// The cache key is the pointer read from slot i, not the index, so the same
				// pointer in two slots maps to one wrapper.
				IntPtr key = new IntPtr(*(long*)Module1.ojy(m_na, i.Value));
				if (m_holdWrappers.ContainsKey(key))
				{
					mbLineSegment = m_holdWrappers[key];
				}
				else
				{
					// The wrapper is created only when the key is absent, then stored for later
					// reads.
					mbLineSegment = (MbLineSegment)ActualTypeObjFactory.xpc(*(long*)Module1.ojy(m_na, i.Value));
					m_holdWrappers.Add(key, mbLineSegment);
				}
				GC.KeepAlive(this);
				return mbLineSegment;
			}
		}

		public void PushBack(MbLineSegment obj)
		{
			Add(obj);
		}

		public unsafe void DetachAll()
		{
			// DeleteItems handles the elements before Module1.omk is applied to the array. The
			// cache is emptied last so it holds no stale pointers.
			DeleteItems();
			

			Module1.omk(m_na);

			m_holdWrappers.DetachAll();
			GC.KeepAlive(this);
		}

		public unsafe void RemoveInd(SizeT index)
		{
			// The map entry for the pointer returned by Module1.omj is detached.
			m_holdWrappers.Detach(new IntPtr((void*)Module1.omj(m_na, index.Value)));
			GC.KeepAlive(this);
		}

		public unsafe void Adjust()
		{
			// The native adjustment comes before AdjustHoldWrappers, which then sees the new
			// layout.
			Module1.ojx(m_na);
			AdjustHoldWrappers();
			GC.KeepAlive(this);
		}

		[HandleProcessCorruptedStateExceptions]
		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// The same yrl call runs on both the disposing and the non-disposing path.
			if (disposing)
			{
				yrl();
				return;
			}
			yrl();
		}

		public void Dispose()
		{
            Dispose(true);
            GC.SuppressFinalize(this);
        }
	}
}
