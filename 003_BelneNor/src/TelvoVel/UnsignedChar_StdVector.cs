/*
 * Exposes a native byte vector to .NET as an enumerable, disposable collection, and most members
 * pass m_nv to a Module1 routine. A vector made with the public constructor allocates and owns its
 * native storage. One that wraps an existing pointer does not own it and never frees it. The
 * nested Enumerator reads elements through the same routine as the indexer and re-checks Size on
 * every step; native accesses are followed by GC.KeepAlive(this).
 */
using BelneNor;
using TelvoVel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace TelvoVel
{
	public sealed partial class UnsignedChar_StdVector : IEnumerable<byte>, IDisposable
	{
		public unsafe UnsignedChar_StdVector()
		{
			NativeStdLayouts.aso* ptr;
			// When Module1.@new returns null, xdy is skipped and m_nv stays null, yet the wrapper
			// still records itself as owner.
			if ((ptr = (NativeStdLayouts.aso*)Module1.@new(24UL)) != null)
			{
				ptr = Module1.xdy(ptr);
			}
			this.m_nv = ptr;
			this.m_pointerOwner = true;
			GC.KeepAlive(this);
		}

		internal unsafe UnsignedChar_StdVector(NativeStdLayouts.aso* src)
		{
			this.m_nv = src;
			this.m_pointerOwner = false;
		}

		internal unsafe NativeStdLayouts.aso* UnsignedChar_StdVectorNPtr()
		{
			return this.m_nv;
		}

		internal unsafe NativeStdLayouts.aso* UnsignedChar_StdVectorNRef()
		{
			return this.m_nv;
		}

		private unsafe void ReleaseNativeVector()
		{
			NativeStdLayouts.aso* nv;
			// Only an owning wrapper with a live pointer frees anything; nulling m_nv afterwards
			// turns a second release into a no-op.
			if (this.m_pointerOwner && (nv = this.m_nv) != null)
			{
				Module1.xfb(nv);
				Module1.delete(nv, 24UL);
				this.m_nv = null;
			}
			GC.KeepAlive(this);
		}

		private void DisposeNativeVector()
		{
			this.ReleaseNativeVector();
		}

		public IEnumerator<byte> GetEnumerator()
		{
			return new UnsignedChar_StdVector.Enumerator(this);
		}

		internal IEnumerator __GetEnumerator()
		{
			return this.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.__GetEnumerator();
		}

		public unsafe byte this[SizeT i]
		{
			get
			{
				NativeStdLayouts.aso* ptr;
				// xdo yields an element address that is dereferenced directly; the managed side
				// makes no index check.
				byte result = *Module1.xdo(ptr = this.m_nv, i.Value);
				GC.KeepAlive(this);
				return result;
			}
			set
			{
				NativeStdLayouts.aso* ptr;
				*Module1.xdo(ptr = this.m_nv, i.Value) = value;
				GC.KeepAlive(this);
			}
		}

		public unsafe byte Front
		{
			get
			{
				byte result = *Module1.xdn(this.m_nv);
				GC.KeepAlive(this);
				return result;
			}
			set
			{
				*Module1.xdn(this.m_nv) = value;
				GC.KeepAlive(this);
			}
		}

		public unsafe byte Back
		{
			get
			{
				byte result = *Module1.xdm(this.m_nv);
				GC.KeepAlive(this);
				return result;
			}
			set
			{
				*Module1.xdm(this.m_nv) = value;
				GC.KeepAlive(this);
			}
		}

		public unsafe bool Empty
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool b = Module1.xdp(this.m_nv);
				GC.KeepAlive(this);
				return b;
			}
		}

		public unsafe SizeT Size
		{
			get
			{
				SizeT result = (SizeT)Module1.xfa(this.m_nv);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe void ShrinkToFit()
		{
			Module1.xdv(this.m_nv);
			GC.KeepAlive(this);
		}

		public unsafe SizeT MaxSize
		{
			get
			{
				SizeT result = (SizeT)Module1.xez(this.m_nv);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe void Clear()
		{
			Module1.xds(this.m_nv);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// With this Add method and IEnumerable, collection-initializer syntax such as new
		/// UnsignedChar_StdVector { 1, 2 } compiles into PushBack calls.
		/// </summary>
		public void Add(byte v)
		{
			this.PushBack(v);
		}

		public unsafe void PopBack()
		{
			Module1.xdu(this.m_nv);
			GC.KeepAlive(this);
		}

		public unsafe SizeT Reserve
		{
			set
			{
				SizeT sizeT = value;
				Module1.xey(this.m_nv, sizeT.Value);
				GC.KeepAlive(this);
			}
		}

		public unsafe SizeT Capacity
		{
			get
			{
				SizeT result = (SizeT)Module1.xex(this.m_nv);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe void Resize(SizeT newSize)
		{
			SizeT sizeT = newSize;
			Module1.xdw(this.m_nv, sizeT.Value);
			GC.KeepAlive(this);
		}

		[HandleProcessCorruptedStateExceptions]
		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Both branches end in ReleaseNativeVector, since DisposeNativeVector only delegates
			// to it.
			if (disposing)
			{
				this.DisposeNativeVector();
				return;
			}
			this.ReleaseNativeVector();
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		private unsafe NativeStdLayouts.aso* m_nv;

		private bool m_pointerOwner;

		public sealed class Enumerator : IEnumerator<byte>
		{
			internal Enumerator(UnsignedChar_StdVector v)
			{
				this.m_v = v;
				this.Reset();
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public bool MoveNext()
			{
				// Worked example with Size 2: the first call keeps index 0 and returns true, and
				// the second moves to 1 and returns true. The third moves to 2 and returns false,
				// and later calls stop at this check. An empty vector returns false on the first
				// call.
				SizeT size = this.m_v.Size;
				ulong index = this.m_index;
				int result;
				if (index < size.Value)
				{
					result = 0;
				}
				else
				{
					result = 1;
				}
				if ((byte)result != 0)
				{
					return false;
				}
				// The first step after Reset consumes the flag instead of advancing, so element 0
				// is not skipped.
				if (this.m_resetState)
				{
					this.m_resetState = false;
				}
				else
				{
					this.m_index = index + 1UL;
				}
				// Size is read again after advancing, so the result reflects the vector's current
				// length.
				SizeT size2 = this.m_v.Size;
				return this.m_index < size2.Value;
			}

			public void Reset()
			{
				this.m_resetState = true;
				this.m_index = 0UL;
			}

			public unsafe byte Current
			{
				get
				{
					NativeStdLayouts.aso* ptr;
					// Reads at m_index without a bound check, so Current before the first MoveNext
					// reads element 0.
					byte result = *Module1.xdo(ptr = this.m_v.UnsignedChar_StdVectorNRef(), this.m_index);
					GC.KeepAlive(this);
					return result;
				}
			}

			object IEnumerator.Current
			{
				get
				{
					return this.Current;
				}
			}

			/// <summary>
			/// The enumerator holds no native resource, so its disposal does nothing.
			/// </summary>
			[HandleProcessCorruptedStateExceptions]
			protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
			}

			public void Dispose()
			{
				this.Dispose(true);
				GC.SuppressFinalize(this);
			}

			private UnsignedChar_StdVector m_v;

			private bool m_resetState;

			private ulong m_index;
		}
	}
}
