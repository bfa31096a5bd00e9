/*
 * Wraps a native pointer array of 3D curves as a disposable, enumerable set of MbCurve3D wrappers.
 * Elements are read through native calls on m_na. Each element's address is the key into
 * m_holdWrappers, so the indexer builds a wrapper through ActualTypeObjFactory only the first time
 * it sees an address and returns the cached one afterwards. Update, Adjust, RemoveInd and
 * DetachAll keep that registry in step with native changes. Members that call native code on m_na
 * end with GC.KeepAlive(this), so the wrapper stays reachable until the call has returned.
 */
using TelvoVel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public sealed partial class MbCurve3D_RPArray : IEnumerable<MbCurve3D>, IDisposable
	{
		/// <summary>
		/// Walks indices 0 to Size-1 and re-reads Size on every step, so it follows the array's
		/// current length; Current goes through the array indexer and therefore hands out the
		/// cached wrappers.
		/// </summary>
		public sealed class Enumerator : IEnumerator<MbCurve3D>
		{
			private MbCurve3D_RPArray m_a;

			/// <summary>
			/// True from Reset until the first MoveNext, which then stays on index 0 instead of
			/// advancing.
			/// </summary>
			private bool m_resetState;

			private ulong m_index;

			internal Enumerator(MbCurve3D_RPArray a)
			{
				this.m_a = a;
				this.Reset();
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public bool MoveNext()
			{
				ulong index = this.m_index;
				// With Size 3 the calls return true at indices 0, 1 and 2; the fourth call moves
				// to 3 and returns false, and later calls stop here with the index left at 3. With
				// Size 0 the first call returns false and the reset flag stays set.
				if (index >= this.m_a.Size.Value)
				{
					return false;
				}
				if (this.m_resetState)
				{
					this.m_resetState = false;
				}
				else
				{
					this.m_index = index + 1uL;
				}
				return this.m_index < this.m_a.Size.Value;
			}

			public void Reset()
			{
				this.m_resetState = true;
				this.m_index = 0uL;
			}

			public MbCurve3D Current
			{
				get
				{
					SizeT s = (SizeT)this.m_index;
					return this.m_a[s];
				}
			}

			object IEnumerator.Current
			{
				get
				{
					return this.Current;
				}
			}

			[HandleProcessCorruptedStateExceptions]
			protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
			}

			public void Dispose()
			{
				this.Dispose(true);
				GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// Native array handle; every element query and edit goes through it.
		/// </summary>
		private unsafe ZoneIndex* m_na;

		/// <summary>
		/// Ownership flag supplied by whoever constructs the array.
		/// </summary>
		private bool m_pointerOwner;

		/// <summary>
		/// Wrapper cache keyed by element address, which keeps one managed wrapper per native curve
		/// while the address stays registered.
		/// </summary>
		private readonly WrapperRegistry m_holdWrappers;

		/// <summary>
		/// Runs oku on the element at each index; the count is re-read through onj on every pass.
		/// </summary>
		private unsafe void DeleteItems()
		{
			for (ulong i = 0uL; i < Module1.onj(this.m_na); i++)
			{
				Module1.oku(Module1.oni(this.m_na, i));
			}
			GC.KeepAlive(this);
		}

		internal unsafe MbCurve3D_RPArray(ZoneIndex* src, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
		{
			this.m_na = src;
			this.m_pointerOwner = pointerOwner;
			this.m_holdWrappers = new WrapperRegistry();
		}

		internal unsafe ZoneIndex* MbCurve3D_RPArrayNPtr()
		{
			return this.m_na;
		}

		internal unsafe ZoneIndex* MbCurve3D_RPArrayNRef()
		{
			return this.m_na;
		}

		/// <summary>
		/// Calls AdjustHoldWrappers first. It then registers a new wrapper for each element whose
		/// native check at the element's address plus 24 returns zero. Addresses that are already
		/// registered keep their old wrapper because WrapperRegistry.Add ignores known keys.
		/// </summary>
		internal unsafe void Update([MarshalAs(UnmanagedType.U1)] bool needWrapElems)
		{
			this.AdjustHoldWrappers();
			for (ulong i = 0uL; i < Module1.onj(this.m_na); i++)
			{
				if (Module1.odh(*(long*)Module1.oni(this.m_na, i) + 24L) == 0L)
				{
					MbCurve3D mWrapper = (MbCurve3D)ActualTypeObjFactory.xox(*(long*)Module1.oni(this.m_na, i));
					this.m_holdWrappers.Add(new IntPtr(*(long*)Module1.oni(this.m_na, i)), mWrapper);
				}
			}
			GC.KeepAlive(this);
		}

		public IEnumerator<MbCurve3D> GetEnumerator()
		{
			return new MbCurve3D_RPArray.Enumerator(this);
		}

		internal IEnumerator __GetEnumerator()
		{
			return this.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.__GetEnumerator();
		}

		public unsafe ushort Delta
		{
			get
			{
				ushort result = Module1.ogt(this.m_na);
				GC.KeepAlive(this);
				return result;
			}
			set
			{
				Module1.ogt(this.m_na, value);
				GC.KeepAlive(this);
			}
		}

		public unsafe SizeT Upper
		{
			get
			{
				SizeT result = (SizeT)Module1.ogu(this.m_na);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe bool Empty
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = Module1.ogs(this.m_na);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe SizeT Size
		{
			get
			{
				SizeT result = (SizeT)Module1.ond(this.m_na);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe SizeT Reserve
		{
			set
			{
				Module1.ogr(this.m_na, value.Value);
				GC.KeepAlive(this);
			}
		}

		public unsafe SizeT Capacity
		{
			get
			{
				SizeT result = (SizeT)Module1.ogq(this.m_na);
				GC.KeepAlive(this);
				return result;
			}
		}

		/// <summary>
		/// Looks the element's address up in the registry; on a miss it builds the wrapper for the
		/// element's actual type and stores it, so two reads of one index return the same object. i
		/// goes straight to native code, so callers must keep it below Size.
		/// </summary>
		public unsafe MbCurve3D this[SizeT i]
		{
			get
			{
				IntPtr key = new IntPtr(*(long*)Module1.oni(this.m_na, i.Value));
				MbCurve3D result;
				if (this.m_holdWrappers.ContainsKey(key))
				{
					result = this.m_holdWrappers[key];
				}
				else
				{
					result = (MbCurve3D)ActualTypeObjFactory.xox(*(long*)Module1.oni(this.m_na, i.Value));
					this.m_holdWrappers.Add(key, result);
				}
				GC.KeepAlive(this);
				return result;
			}
		}

		public void PushBack(MbCurve3D obj)
		{
			this.Add(obj);
		}

		/// <summary>
		/// Order matters: DeleteItems runs while m_na still lists the items, then the native array
		/// call runs, then the registry is cleared so no wrapper stays keyed by an address the
		/// array no longer holds.
		/// </summary>
		public unsafe void DetachAll()
		{
			this.DeleteItems();
			Module1.onh(this.m_na);
			this.m_holdWrappers.DetachAll();
			GC.KeepAlive(this);
		}

		/// <summary>
		/// ong takes the index, and its return value, read as an address, is the registry key to
		/// drop; an absent key is simply ignored by Dictionary.Remove.
		/// </summary>
		public unsafe void RemoveInd(SizeT index)
		{
			this.m_holdWrappers.Detach(new IntPtr(Module1.ong(this.m_na, index.Value)));
			GC.KeepAlive(this);
		}

		public unsafe void Adjust()
		{
			// The native call runs first so that AdjustHoldWrappers sees the array's new state.
			Module1.onb(this.m_na);
			this.AdjustHoldWrappers();
			GC.KeepAlive(this);
		}

		[HandleProcessCorruptedStateExceptions]
		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Native teardown goes through zls; the public Dispose then suppresses finalization.
			this.zls();
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
