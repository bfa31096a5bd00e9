/*
 * Presents a native vector of 32-bit unsigned integers as an enumerable, disposable .NET
 * collection indexed by BelneNor.SizeT. Each member hands the owned or borrowed native pointer to
 * a Module1 routine and then calls GC.KeepAlive, so the wrapper outlives the native call. The
 * enumerator copies values out one at a time. Disposal frees the native vector only when this
 * wrapper allocated it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace TelvoVel
{
	public sealed partial class UInt_StdVector : global::System.Collections.Generic.IEnumerable<uint>, global::System.IDisposable
	{
		/// <summary>
		/// Uses the same reset rule as MbCurvature_StdVector.Enumerator: the first MoveNext after
		/// Reset stays on index 0, later calls advance by one, and any call returns false once the
		/// index reaches Size.
		/// </summary>
		public sealed class Enumerator : global::System.Collections.Generic.IEnumerator<uint>
		{
			private UInt_StdVector vector;

			private bool m_resetState;

			private ulong m_index;

			internal unsafe Enumerator(UInt_StdVector v)
			{
				vector = v;
				Reset();
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public bool MoveNext()
			{
				ulong size = vector.Size.Value;
				ulong index = m_index;
				if (index >= size)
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
				return m_index < vector.Size.Value;
			}

			public void Reset()
			{
				m_resetState = true;
				m_index = 0uL;
			}

			public unsafe uint Current
			{
				get
				{
					// Returns a copy of the element, so later changes to the vector do not alter a
					// value already read.
					uint result = *(uint*)Module1.mgu(vector.UInt_StdVectorNRef(), m_index);
					GC.KeepAlive(this);
					return result;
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

		private unsafe NativeStdLayouts.NativeUIntVector* m_nv;

		private bool m_pointerOwner;

		/// <summary>
		/// Allocates a 24-byte native block and passes it through Module1.mgt when allocation
		/// succeeded. It then takes ownership so that Dispose will free the block.
		/// </summary>
		public unsafe UInt_StdVector()
		{
			NativeStdLayouts.NativeUIntVector* memory = (NativeStdLayouts.NativeUIntVector*)Module1.@new(24uL);
			m_nv = memory != null ? Module1.mgt(memory) : null;
			m_pointerOwner = true;
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Borrows src, so Dispose never frees a vector this wrapper did not allocate.
		/// </summary>
		internal unsafe UInt_StdVector(NativeStdLayouts.NativeUIntVector* src)
		{
			m_nv = src;
			m_pointerOwner = false;
		}

		internal unsafe NativeStdLayouts.NativeUIntVector* UInt_StdVectorNPtr()
		{
			return m_nv;
		}

		internal unsafe NativeStdLayouts.NativeUIntVector* UInt_StdVectorNRef()
		{
			return m_nv;
		}

		private unsafe void FreeNativeVector()
		{
			if (m_pointerOwner)
			{
				NativeStdLayouts.NativeUIntVector* nv = m_nv;
				if (nv != null)
				{
					Module1.mhv(nv);
					Module1.delete(nv, 24uL);
					m_nv = null;
				}
			}
			GC.KeepAlive(this);
		}

		private void DisposeNativeVector()
		{
			FreeNativeVector();
		}

		public global::System.Collections.Generic.IEnumerator<uint> GetEnumerator()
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

		/// <summary>
		/// Reads and writes through the element pointer that Module1.mgu returns, the same lookup
		/// the enumerator uses, so a set changes the native vector in place.
		/// </summary>
		public unsafe uint this[BelneNor.SizeT i]
		{
			get
			{
				uint result = *(uint*)Module1.mgu(m_nv, i.Value);
				GC.KeepAlive(this);
				return result;
			}
			set
			{
				*(uint*)Module1.mgu(m_nv, i.Value) = value;
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Front and Back read and write through the pointers that Module1.xde and Module1.xdd
		/// return, so writes go into the native vector in place.
		/// </summary>
		public unsafe uint Front
		{
			get
			{
				uint result = *(uint*)Module1.xde(m_nv);
				GC.KeepAlive(this);
				return result;
			}
			set
			{
				*(uint*)Module1.xde(m_nv) = value;
				GC.KeepAlive(this);
			}
		}

		public unsafe uint Back
		{
			get
			{
				uint result = *(uint*)Module1.xdd(m_nv);
				GC.KeepAlive(this);
				return result;
			}
			set
			{
				*(uint*)Module1.xdd(m_nv) = value;
				GC.KeepAlive(this);
			}
		}

		public unsafe bool Empty
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = Module1.xdf(m_nv);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe BelneNor.SizeT Size
		{
			get
			{
				BelneNor.SizeT result = (BelneNor.SizeT)Module1.mgv(m_nv);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe BelneNor.SizeT MaxSize
		{
			get
			{
				BelneNor.SizeT result = (BelneNor.SizeT)Module1.xeu(m_nv);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe BelneNor.SizeT Reserve
		{
			set
			{
				Module1.xet(m_nv, value.Value);
				GC.KeepAlive(this);
			}
		}

		public unsafe BelneNor.SizeT Capacity
		{
			get
			{
				BelneNor.SizeT result = (BelneNor.SizeT)Module1.xes(m_nv);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe void ShrinkToFit()
		{
			Module1.xdj(m_nv);
			GC.KeepAlive(this);
		}

		public unsafe void Clear()
		{
			Module1.xer(m_nv);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Forwards to PushBack, which lets collection initialisers append values.
		/// </summary>
		public void Add(uint v)
		{
			PushBack(v);
		}

		public unsafe void PopBack()
		{
			Module1.xdi(m_nv);
			GC.KeepAlive(this);
		}

		public unsafe void Resize(BelneNor.SizeT newSize)
		{
			Module1.xdk(m_nv, newSize.Value);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Both branches end in FreeNativeVector, since DisposeNativeVector only calls it, so the
		/// flag does not change what is released.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				DisposeNativeVector();
				return;
			}
			FreeNativeVector();
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}
	}
}
