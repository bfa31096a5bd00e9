/*
 * Wraps a native vector of 3D matrices as a disposable enumerable. The public constructors
 * allocate and initialise the native block and own it; the internal one wraps a block it does not
 * own, and ReleaseNative frees only owned blocks. Queries and edits forward to native calls on
 * m_nv followed by GC.KeepAlive(this). The enumerator reuses a single MbMatrix3D wrapper and
 * repoints it at each element it visits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public sealed class MbMatrix3D_StdVector : IEnumerable<MbMatrix3D>, IDisposable
	{
		/// <summary>
		/// The first MoveNext after Reset stays on index 0 and later ones advance; Size is re-read
		/// on every step.
		/// </summary>
		public sealed class Enumerator : IEnumerator<MbMatrix3D>
		{
			private MbMatrix3D_StdVector m_v;

			/// <summary>
			/// A single wrapper created with a zero pointer and no autodelete. Current repoints it,
			/// so a reference kept from an earlier Current shows the newer element after the next
			/// read.
			/// </summary>
			private MbMatrix3D m_item;

			private bool m_resetState;

			private ulong m_index;

			internal Enumerator(MbMatrix3D_StdVector v)
			{
				m_v = v;
				m_item = new MbMatrix3D(IntPtr.Zero, false);
				Reset();
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public bool MoveNext()
			{
				ulong index = this.m_index;
				// With Size 2 the calls return true at 0 and at 1, then move to 2 and return
				// false.
				if (index >= this.m_v.Size.Value)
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
				return this.m_index < this.m_v.Size.Value;
			}

			public void MoveTo(SizeT index)
			{
				// Requires index < Size, otherwise it throws IndexOutOfRangeException. Clearing
				// the reset flag makes the next MoveNext advance past the chosen index: MoveTo(1)
				// followed by MoveNext reads index 2.
				if (index.Value >= this.m_v.Size.Value)
				{
					throw new IndexOutOfRangeException();
				}
				this.m_index = index.Value;
				this.m_resetState = false;
			}

			public void Reset()
			{
				this.m_resetState = true;
				this.m_index = 0uL;
			}

			public unsafe MbMatrix3D Current
			{
				get
				{
					global::MbMatrix3D* value = Module1.oyq(this.m_v.MbMatrix3D_StdVectorNRef(), this.m_index);
					// With false, false the wrapper neither takes ownership of the element nor
					// deletes what it pointed at before, so the vector keeps the element's memory.
					// m_index is not checked here, so read this only after a MoveNext that
					// returned true.
					this.m_item.ReplaceNPtr(value, false, false);
					GC.KeepAlive(this);
					return this.m_item;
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
		/// Native vector block; null if the allocation returned null.
		/// </summary>
		private unsafe NativeStdLayouts.NativeBlock64* m_nv;

		/// <summary>
		/// Set by the public constructors and clear for the internal one; ReleaseNative frees the
		/// block only when it is set.
		/// </summary>
		private bool m_pointerOwner;

		/// <summary>
		/// Reserves c.Count up front with the same call the Reserve setter uses, then appends each
		/// item's native pointer in enumeration order. An empty collection gives an empty vector
		/// with nothing reserved.
		/// </summary>
		public unsafe MbMatrix3D_StdVector(ICollection<MbMatrix3D> c)
		{
			NativeStdLayouts.NativeBlock64* block = (NativeStdLayouts.NativeBlock64*)Module1.@new(24uL);
			// A null allocation leaves m_nv null and skips initialisation.
			this.m_nv = block != null ? Module1.nps(block) : null;
			this.m_pointerOwner = true;
			Module1.oyy(this.m_nv, (ulong)c.Count);
			foreach (MbMatrix3D item in c)
			{
				Module1.npj(this.m_nv, item.NPtr);
			}
			GC.KeepAlive(this);
		}

		public unsafe MbMatrix3D_StdVector()
		{
			NativeStdLayouts.NativeBlock64* block = (NativeStdLayouts.NativeBlock64*)Module1.@new(24uL);
			this.m_nv = block != null ? Module1.nps(block) : null;
			this.m_pointerOwner = true;
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Wraps a block owned elsewhere; disposing this wrapper leaves the block alive.
		/// </summary>
		internal unsafe MbMatrix3D_StdVector(NativeStdLayouts.NativeBlock64* src)
		{
			this.m_nv = src;
			this.m_pointerOwner = false;
		}

		internal unsafe NativeStdLayouts.NativeBlock64* MbMatrix3D_StdVectorNPtr()
		{
			return this.m_nv;
		}

		internal unsafe NativeStdLayouts.NativeBlock64* MbMatrix3D_StdVectorNRef()
		{
			return this.m_nv;
		}

		/// <summary>
		/// Runs npr and then delete with the same 24 used at allocation, then nulls m_nv so that a
		/// second Dispose does nothing.
		/// </summary>
		private unsafe void ReleaseNative()
		{
			if (this.m_pointerOwner)
			{
				NativeStdLayouts.NativeBlock64* nv = this.m_nv;
				if (nv != null)
				{
					Module1.npr(nv);
					Module1.delete(nv, 24uL);
					this.m_nv = null;
				}
			}
			GC.KeepAlive(this);
		}

		public IEnumerator<MbMatrix3D> GetEnumerator()
		{
			return new MbMatrix3D_StdVector.Enumerator(this);
		}

		/// <summary>
		/// Returns the concrete Enumerator type, so callers can reach MoveTo.
		/// </summary>
		public MbMatrix3D_StdVector.Enumerator GetEnumeratorEx()
		{
			return new MbMatrix3D_StdVector.Enumerator(this);
		}

		internal IEnumerator __GetEnumerator()
		{
			return this.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.__GetEnumerator();
		}

		public unsafe bool Empty
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = Module1.oys(this.m_nv);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe SizeT Size
		{
			get
			{
				SizeT result = (SizeT)Module1.oyr(this.m_nv);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe SizeT MaxSize
		{
			get
			{
				SizeT result = (SizeT)Module1.pab(this.m_nv);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe SizeT Reserve
		{
			set
			{
				Module1.oyy(this.m_nv, value.Value);
				GC.KeepAlive(this);
			}
		}

		public unsafe SizeT Capacity
		{
			get
			{
				SizeT result = (SizeT)Module1.paa(this.m_nv);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe void ShrinkToFit()
		{
			Module1.oyx(this.m_nv);
			GC.KeepAlive(this);
		}

		public unsafe void Clear()
		{
			Module1.oyu(this.m_nv);
			GC.KeepAlive(this);
		}

		public unsafe void PushBack(MbMatrix3D v)
		{
			Module1.npj(this.m_nv, v.NPtr);
			GC.KeepAlive(this);
		}

		public void Add(MbMatrix3D v)
		{
			this.PushBack(v);
		}

		public unsafe void PopBack()
		{
			Module1.oyw(this.m_nv);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// One overload also passes value's native pointer to oyz; the other passes only the new
		/// size.
		/// </summary>
		public unsafe void Resize(SizeT newSize, MbMatrix3D value)
		{
			Module1.oyz(this.m_nv, newSize.Value, value.NPtr);
			GC.KeepAlive(this);
		}

		public unsafe void Resize(SizeT newSize)
		{
			Module1.oyz(this.m_nv, newSize.Value);
			GC.KeepAlive(this);
		}

		[HandleProcessCorruptedStateExceptions]
		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Only native memory is released here; the vector holds no other resources.
			this.ReleaseNative();
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
