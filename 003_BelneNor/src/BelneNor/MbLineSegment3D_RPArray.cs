/*
 * Wraps a native array reached through m_na and exposes its elements as MbLineSegment3D objects,
 * with its size, capacity and growth settings as properties. The indexer builds each element
 * wrapper on demand through ActualTypeObjFactory.xpi and caches it in m_holdWrappers, keyed by the
 * element pointer, so repeated reads of one element return the same object. Update and Adjust call
 * AdjustHoldWrappers and refresh that cache, while RemoveInd and DetachAll drop entries from it.
 * Each native call is followed by GC.KeepAlive(this), so the wrapper stays reachable until the
 * call has returned.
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

	public sealed partial class MbLineSegment3D_RPArray : IEnumerable<MbLineSegment3D>, IDisposable
	{
		/// <summary>
		/// Keeps a reset flag alongside the index, so the first MoveNext stays on index 0 instead
		/// of stepping past it.
		/// </summary>
		public sealed class Enumerator : IEnumerator<MbLineSegment3D>
		{
			private MbLineSegment3D_RPArray m_a;
			private bool m_resetState;
			private ulong m_index;

			internal Enumerator(MbLineSegment3D_RPArray array)
			{
				this.m_a = array;
				Reset();
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public unsafe bool MoveNext()
			{
				SizeT size = m_a.Size;
				ulong index = m_index;
				// With Size 0 this returns false at once and the reset flag stays set. With Size 3
				// the calls land on 0, 1 and 2 and return true, then move to 3 and return false.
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
					m_index = index + 1;
				}
				// Size is read again after the step, so the result is checked against the index
				// just reached.
				SizeT size2 = m_a.Size;
				return m_index < size2.Value;
			}

			public unsafe void Reset()
			{
				m_resetState = true;
				m_index = 0uL;
			}

			public unsafe MbLineSegment3D Current
			{
				get
				{
					// Reads go through the array's indexer, so the enumerator hands out the same
					// cached wrappers as direct indexing.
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

		private unsafe LineStyle* m_na;

		private bool m_pointerOwner;

		/// <summary>
		/// Wrapper cache keyed by the native element pointer. It lives as long as this array.
		/// </summary>
		private readonly MbLineSegment3DWrapperMap m_holdWrappers;

		private unsafe void DeleteItems()
		{
			ulong index = 0uL;
			// The loop bound is read again from Module1.oen on every pass rather than once.
			if (0uL < Module1.oen(m_na))
			{
				do
				{
					Module1.oli(Module1.olh(m_na, index));
					index++;
				}
				while (index < Module1.oen(m_na));
			}
			GC.KeepAlive(this);
		}

		internal unsafe MbLineSegment3D_RPArray(LineStyle* src, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
		{
			m_na = src;
			m_pointerOwner = pointerOwner;
			m_holdWrappers = new MbLineSegment3DWrapperMap();
		}

		internal unsafe LineStyle* MbLineSegment3D_RPArrayNPtr()
		{
			return m_na;
		}

		internal unsafe LineStyle* MbLineSegment3D_RPArrayNRef()
		{
			return m_na;
		}

		internal unsafe void Update([MarshalAs(UnmanagedType.U1)] bool needWrapElems)
		{
			AdjustHoldWrappers();
			ulong index = 0uL;
			if (0uL < Module1.oen(m_na))
			{
				do
				{
					// Only elements for which Module1.odh returns 0 on the value at offset 24 get
					// a wrapper here. Add ignores keys already cached.
					if (0 == Module1.odh(*(long*)Module1.olh(m_na, index) + 24))
					{
						MbLineSegment3D lineSegment = (MbLineSegment3D)ActualTypeObjFactory.xpi(*(long*)Module1.olh(m_na, index));
						MbLineSegment3DWrapperMap holdWrappers = m_holdWrappers;
						holdWrappers.Add(new IntPtr(*(long*)Module1.olh(m_na, index)), lineSegment);
					}
					index++;
				}
				while (index < Module1.oen(m_na));
			}
			GC.KeepAlive(this);
		}

		public IEnumerator<MbLineSegment3D> GetEnumerator()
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
				ushort result = Module1.oeo(m_na);
				GC.KeepAlive(this);
				return result;
			}
			set
			{
				Module1.oeo(m_na, value);
				GC.KeepAlive(this);
			}
		}

		public unsafe SizeT Upper
		{
			get
			{
				SizeT result = (SizeT)Module1.oep(m_na);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe bool Empty
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = Module1.oem(m_na);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe SizeT Size
		{
			get
			{
				SizeT result = (SizeT)Module1.oel(m_na);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe SizeT Reserve
		{
			set
			{
				Module1.oek(m_na, value.Value);
				GC.KeepAlive(this);
			}
		}

		public unsafe SizeT Capacity
		{
			get
			{
				SizeT result = (SizeT)Module1.oej(m_na);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe MbLineSegment3D this[SizeT i]
		{
			get
			{
				MbLineSegment3D mbLineSegment;
				// The key is the pointer value stored in slot i, so two slots holding the same
				// pointer share one wrapper.
				IntPtr key = new IntPtr(*(long*)Module1.olh(m_na, i.Value));
				if (m_holdWrappers.ContainsKey(key))
				{
					mbLineSegment = m_holdWrappers[key];
				}
				else
				{
					// On a cache miss the wrapper is built once and stored, so later reads of this
					// slot return that object.
					mbLineSegment = (MbLineSegment3D)ActualTypeObjFactory.xpi(*(long*)Module1.olh(m_na, i.Value));
					m_holdWrappers.Add(key, mbLineSegment);
				}
				GC.KeepAlive(this);
				return mbLineSegment;
			}
		}

		public void PushBack(MbLineSegment3D obj)
		{
			Add(obj);
		}

		public unsafe void DetachAll()
		{
			// Each item goes through Module1.oli before Module1.ole runs on the array. The cache
			// is then cleared, so no wrapper for the old pointers is handed out again.
			DeleteItems();
			Module1.ole(m_na);
			m_holdWrappers.DetachAll();
			GC.KeepAlive(this);
		}

		public unsafe void RemoveInd(SizeT index)
		{
			// Only the cache entry keyed by the pointer that Module1.olg returns is dropped.
			m_holdWrappers.Detach(new IntPtr(Module1.olg(m_na, index.Value)));
			GC.KeepAlive(this);
		}

		public unsafe void Adjust()
		{
			// Module1.olf runs first, so AdjustHoldWrappers works on the array in its adjusted
			// state.
			Module1.olf(m_na);
			AdjustHoldWrappers();
			GC.KeepAlive(this);
		}

		[HandleProcessCorruptedStateExceptions]
		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// yrp runs whether disposing is true or false.
			if (disposing)
			{
				yrp();
				return;
			}
			yrp();
		}

		public void Dispose()
		{
            Dispose(true);
            GC.SuppressFinalize(this);
        }
	}
}
