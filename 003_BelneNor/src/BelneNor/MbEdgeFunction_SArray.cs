/*
 * Exposes a native array of MbEdgeFunction elements as a .NET collection, passing m_na to a
 * Module1 helper for each operation, including insert, remove and zero-fill by index. Instances
 * are built only from an existing native pointer, and the pointerOwner flag given at construction
 * records whether this wrapper answers for it. Dispose hands release to zpq. The nested Enumerator
 * steps through indices 0 to Size and re-points one reused MbEdgeFunction wrapper at each native
 * element instead of creating a new object per element.
 */
using System;
using NativeStdLayouts;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Collections;
using System.Collections.Generic;

namespace BelneNor
{
	// MbEdgeFunction_SArray
	public sealed partial class MbEdgeFunction_SArray : System.Collections.Generic.IEnumerable<MbEdgeFunction>, System.IDisposable
	{
		/// <summary>
		/// Native array supplied at construction and passed to every Module1 call.
		/// </summary>
		private unsafe NativeBlock40Part56* m_na;
		/// <summary>
		/// Ownership flag supplied by whoever created this wrapper.
		/// </summary>
		private bool m_pointerOwner;
		internal unsafe MbEdgeFunction_SArray(NativeBlock40Part56* src, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
		{
			m_na = src;
			m_pointerOwner = pointerOwner;
		}

		internal unsafe NativeBlock40Part56* MbEdgeFunction_SArrayNPtr()
		{
			return m_na;
		}

		internal unsafe NativeBlock40Part56* MbEdgeFunction_SArrayNRef()
		{
			return m_na;
		}

		public IEnumerator<MbEdgeFunction> GetEnumerator()
		{
			return new Enumerator(this);
		}

		public MbEdgeFunction_SArray.Enumerator GetEnumeratorEx()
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
				bool result = Module1.osg(m_na);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe SizeT Size
		{
			get
			{
				SizeT result = (SizeT)Module1.osf(m_na);
				// GC.KeepAlive(this) after each native call keeps the wrapper reachable until that
				// call returns.
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe SizeT Reserve
		{
			set
			{
				SizeT v = value;
				Module1.ose(m_na, v.Value);
				GC.KeepAlive(this);
			}
		}

		public unsafe SizeT Capacity
		{
			get
			{
				SizeT result = (SizeT)Module1.osd(m_na);
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe void ShrinkToFit()
		{
			Module1.orz(m_na);
			GC.KeepAlive(this);
		}

		public unsafe void Clear()
		{
			Module1.osa(m_na);
			GC.KeepAlive(this);
		}

		public unsafe void PushBack(MbEdgeFunction v)
		{
			NativeBlock40Part56* b = m_na;
			// Only the element's native pointer is passed on, so v must be non-null; reading NPtr
			// on a null reference throws NullReferenceException.
			global::MbEdgeFunction* a = v.NPtr;
			Module1.osc(b, a);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Forwards to PushBack so collection-initializer syntax can append elements.
		/// </summary>
		public void Add(MbEdgeFunction v)
		{
			PushBack(v);
		}

		public unsafe void PopBack()
		{
			Module1.osb(m_na);
			GC.KeepAlive(this);
		}

		public unsafe SizeT Upper()
		{
			SizeT result = (SizeT)Module1.osi(m_na);
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// The getter and the setter use the two osh overloads on the same array.
		/// </summary>
		public unsafe ushort Delta
		{
			get
			{
				ushort result = Module1.osh(m_na);
				GC.KeepAlive(this);
				return result;
			}
			set
			{
				Module1.osh(m_na, value);
				GC.KeepAlive(this);
			}
		}

		public unsafe void InsertInd(SizeT index, MbEdgeFunction v)
		{
			NativeBlock40Part56* b = m_na;
			global::MbEdgeFunction* nptr = v.NPtr;
			SizeT v2 = index;
			// The native helper takes the position first and the element pointer second.
			Module1.ovr(b, v2.Value, nptr);
			GC.KeepAlive(this);
		}

		public unsafe void RemoveInd(SizeT index)
		{
			SizeT v = index;
			Module1.ovs(m_na, v.Value);
			GC.KeepAlive(this);
		}

		public unsafe void RemoveInd(SizeT firstIndex, SizeT lastIndex)
		{
			SizeT size;
			SizeT v = lastIndex;
			size = firstIndex;
			// Both bounds go to the two-argument ovs overload, in first-then-last order.
			Module1.ovs(m_na, size.Value, v.Value);
			GC.KeepAlive(this);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool FillZero(SizeT fillCount, SizeT startIndex)
		{
			NativeBlock40Part56* b = m_na;
			bool result;
			SizeT v;
			SizeT v2 = startIndex;
			v = fillCount;
			// fillCount is passed before startIndex, and the helper's success flag is returned
			// unchanged.
			result = Module1.ovt(b, v.Value, v2.Value);
			GC.KeepAlive(this);
			return result;
		}

		[HandleProcessCorruptedStateExceptions]
		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// The disposing argument is ignored, and release is delegated to zpq on both paths.
			zpq();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		// MbEdgeFunction_SArray::Enumerator
		public sealed class Enumerator : System.Collections.Generic.IEnumerator<MbEdgeFunction>
		{
			private MbEdgeFunction_SArray m_a;
			private MbEdgeFunction m_item;
			private bool m_resetState;
			private ulong m_index;

			internal unsafe Enumerator(MbEdgeFunction_SArray a)
			{
				m_a = a;
				// Placeholder wrapper created once; Current re-points it at each element rather
				// than allocating new wrappers.
				m_item = new MbEdgeFunction(0L, false);
				Reset();
			}

			/// <summary>
			/// The first call after Reset keeps index 0, and each later call adds one. With Size 2
			/// the calls give indices 0 and 1, then false, and the index stays at Size afterwards.
			/// Size is reread on every call.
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
			/// Rejects any index that is not below Size. Because the reset flag is cleared, the
			/// next MoveNext continues from index + 1.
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
			/// Every read returns the same m_item object, re-pointed by ReplaceNPtr at the element
			/// at m_index. A reference kept from an earlier step therefore shows the current
			/// element. The index is not range-checked here.
			/// </summary>
			public unsafe MbEdgeFunction Current
			{
				get
				{
					MbEdgeFunction result = m_item;
					NativeBlock40Part56* nref = m_a.MbEdgeFunction_SArrayNRef();
					global::MbEdgeFunction* e;
					ulong index = m_index;
					e = Module1.ovu(nref, index);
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
			/// Empty because the enumerator holds no native resource of its own.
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
