/*
 * Wraps a native Block40Record114 array of SizeT values. Reserve, PopBack, Resize and FillZero
 * pass m_na and the raw SizeT.Value numbers to RawWrappers, and Add forwards to PushBack. The
 * nested Enumerator walks indices up to the array's Size, which it reads again on each step.
 * Dispose always ends in FreeNativeArray.
 */
namespace BelneNor
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;
	using System.Runtime.ExceptionServices;
	using System.Runtime.InteropServices;
	using System.Runtime;
	using System.Security.Permissions;
	using System.Security;

	public sealed partial class SizeT_SArray : IEnumerable<SizeT>, IDisposable
	{
		private unsafe Block40Record114* m_na;

		private bool m_pointerOwner;

		internal unsafe SizeT_SArray(Block40Record114* src, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
		{
			m_na = src;
			m_pointerOwner = pointerOwner;
		}

		internal unsafe Block40Record114* SizeT_SArrayNPtr()
		{
			return m_na;
		}

		internal unsafe Block40Record114* SizeT_SArrayNRef()
		{
			return m_na;
		}

		private void ReleaseArray() {
			FreeNativeArray();
		}

		public IEnumerator<SizeT> GetEnumerator()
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

		/// <summary>
		/// Reserve can only be set. It passes the requested capacity, with false as the third
		/// argument, to RawWrappers.Reserve.
		/// </summary>
		public unsafe SizeT Reserve
		{
			set
			{
				SizeT p = value;
				RawWrappers.Reserve(m_na, p.Value, false);
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Together with IEnumerable, this Add lets the array be filled with C#
		/// collection-initializer syntax.
		/// </summary>
		public void Add(SizeT v)
		{
			PushBack(v);
		}

		public unsafe void PopBack()
		{
			RawWrappers.PopBack(m_na);
			GC.KeepAlive(this);
		}

		public unsafe void Resize(SizeT newSize, SizeT iniVal)
		{
			SizeT p1 = iniVal;
			SizeT p0 = newSize;
			RawWrappers.Resize(m_na, p0.Value, p1.Value);
			GC.KeepAlive(this);
		}

		public unsafe void Resize(SizeT newSize)
		{
			SizeT p0 = newSize;
			// Same as the two-argument overload with an initial value of 0.
			RawWrappers.Resize(m_na, p0.Value, 0uL);
			GC.KeepAlive(this);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool FillZero(SizeT fillCount, SizeT startIndex)
		{
			SizeT p1 = startIndex;
			SizeT p0 = fillCount;
			// fillCount goes first and startIndex second, the reverse of the order in which the
			// locals are set. The native bool result is returned unchanged.
			bool cvr = RawWrappers.FillZero(m_na, p0.Value, p1.Value);
			GC.KeepAlive(this);
			return cvr;
		}

		[HandleProcessCorruptedStateExceptions]
		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Both branches end in FreeNativeArray. The disposing flag only decides whether the
			// call goes through ReleaseArray.
			if (disposing)
			{
				ReleaseArray();
			}
			else
			{
				FreeNativeArray();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public sealed partial class Enumerator : IEnumerator<SizeT>
		{
			private SizeT_SArray m_a;

			private bool m_resetState;

			private ulong m_index;

			internal Enumerator(SizeT_SArray a)
			{
				m_a = a;
				Reset();
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public bool MoveNext()
			{
				// Trace with Size 2 after Reset: the first call clears the reset flag and returns
				// 0<2, true. The second call moves to index 1 and returns true. The third moves to
				// index 2 and returns false. Later calls stop at the first check. With Size 0, the
				// first call returns false.
				SizeT size = m_a.Size;
				ulong index = m_index;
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
				return m_index < m_a.Size.Value;
			}

			public void Reset()
			{
				m_resetState = true;
				m_index = 0uL;
			}

			object IEnumerator.Current
			{
				get
				{
					// The non-generic Current boxes the SizeT from the generic Current.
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
	}
}
