/*
 * Managed IEnumerable<uint> wrapper over a native uint vector reached through
 * Native.ResourceHandle. The public constructor allocates and constructs its own vector and owns
 * it, while the internal one borrows an existing vector and never frees it. Every accessor passes
 * m_nv to a ResourceHandle static and then keeps the wrapper alive, so the finalizer cannot free
 * the vector mid-call. The nested Enumerator walks indexes 0 to Size-1 through At and rereads Size
 * on each step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace TelvoVel
{
	public sealed unsafe class UInt_StdVector : IDisposable, System.Collections.Generic.IEnumerable<uint>
	{
		#region UInt_StdVector wrapper internal members

		private Native.ResourceHandle* m_nv;   // native type is std::vector<unsigned int>*
		private bool m_pointerOwner = false;
		public               unsafe                                    UInt_StdVector                    () 
		{
			// 24 bytes are allocated, the same size DestroyNative releases; if the allocation
			// yields null, m_nv stays null and the wrapper is empty even though it is marked as
			// owner.
			Native.ResourceHandle* nv = (Native.ResourceHandle*)Module1.@new(24ul);
			m_nv            = nv != null ? Native.ResourceHandle.Construct(nv) : null;
			m_pointerOwner  = true;
			GC.KeepAlive(this);
		}
		/// <summary>
		/// Borrowed pointer: DestroyNative skips it because m_pointerOwner is false.
		/// </summary>
		internal             unsafe                                    UInt_StdVector                    ( Native.ResourceHandle* src ) 
		{ m_nv = src ; m_pointerOwner  = false; }

		internal unsafe Native.ResourceHandle* UInt_StdVectorNPtr()
		{
			return m_nv;
		}


		internal unsafe Native.ResourceHandle* UInt_StdVectorNRef()
		{
			return m_nv;
		}


		#endregion

		[HandleProcessCorruptedStateExceptions]
		private void DestroyNative()
		{
			Native.ResourceHandle* ptr_0 = m_nv;
			// Non-owning or null wrappers skip the release. Disposing twice skips it as well,
			// because m_nv is cleared afterwards.
			if (ptr_0 != null && m_pointerOwner)
			{
				// m_nv is cleared before the native dispose, so the wrapper never keeps a pointer
				// to released memory, even if that call throws.
				m_nv = null;
				Native.ResourceHandle.Dispose(ptr_0);
				Module1.delete((void*)ptr_0, 24ul);
			}
			GC.KeepAlive(this);
		}


		[HandleProcessCorruptedStateExceptions]
		private void OnDispose()
		{
			DestroyNative();
		}


		public System.Collections.Generic.IEnumerator<uint> GetEnumerator()
		{
			return new Enumerator(this);
		}


		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return __GetEnumerator();
		}


		internal IEnumerator __GetEnumerator()
		{
			return GetEnumerator();
		}


		/// <summary>
		/// Elements are moved through an int pointer and cast, so the 32-bit pattern is kept: in an
		/// unchecked context, writing 4294967295 stores the int -1 and reads back as 4294967295.
		/// </summary>
		public uint this[BelneNor.SizeT i]
		{
			get
			{
				BelneNor.SizeT i_0 = i;
				int retValue = *(int*)Native.ResourceHandle.At(m_nv, i_0.Value);
				GC.KeepAlive(this);
				return (uint)retValue;
			}
			set
			{
				BelneNor.SizeT i_0 = i;
				*(int*)Native.ResourceHandle.At(m_nv, i_0.Value) = (int)(value);
				GC.KeepAlive(this);
			}
		}


		/// <summary>
		/// Front and Back use the same int cast as the indexer.
		/// </summary>
		public uint Front
		{
			get
			{
				int retValue = *(int*)Native.ResourceHandle.Front(m_nv);
				GC.KeepAlive(this);
				return (uint)retValue;
			}
			set
			{
				*(int*)Native.ResourceHandle.Front(m_nv) = (int)(value);
				GC.KeepAlive(this);
			}
		}


		public uint Back
		{
			get
			{
				int retValue = *(int*)Native.ResourceHandle.Back(m_nv);
				GC.KeepAlive(this);
				return (uint)retValue;
			}
			set
			{
				*(int*)Native.ResourceHandle.Back(m_nv) = (int)(value);
				GC.KeepAlive(this);
			}
		}


		public bool Empty
		{
			[return:MarshalAs(UnmanagedType.U1)]
			get
			{
				bool retValue = Native.ResourceHandle.Empty(m_nv);
				GC.KeepAlive(this);
				return retValue;
			}
		}


		public BelneNor.SizeT Size
		{
			get
			{
				BelneNor.SizeT retValue;
				Native.ResourceHandle* nv = m_nv;
				retValue = (BelneNor.SizeT)(Native.ResourceHandle.Size(nv));
				GC.KeepAlive(this);
				return retValue;
			}
		}


		public BelneNor.SizeT MaxSize
		{
			get
			{
				BelneNor.SizeT retValue;
				Native.ResourceHandle* nv = m_nv;
				retValue = (BelneNor.SizeT)(Native.ResourceHandle.MaxSize(nv));
				GC.KeepAlive(this);
				return retValue;
			}
		}


		/// <summary>
		/// Write-only: assigning n passes it to the native Reserve, which asks the vector to
		/// reserve room for n elements.
		/// </summary>
		public BelneNor.SizeT Reserve
		{
			set
			{
				BelneNor.SizeT n = value;
				Native.ResourceHandle.Reserve(m_nv, n.Value);
				GC.KeepAlive(this);
			}
		}


		public BelneNor.SizeT Capacity
		{
			get
			{
				BelneNor.SizeT retValue;
				Native.ResourceHandle* nv = m_nv;
				retValue = (BelneNor.SizeT)(Native.ResourceHandle.Capacity(nv));
				GC.KeepAlive(this);
				return retValue;
			}
		}


		public void ShrinkToFit()
		{
			Native.ResourceHandle.ShrinkToFit(m_nv);
			GC.KeepAlive(this);
		}


		public void Clear()
		{
			Native.ResourceHandle.Clear(m_nv);
			GC.KeepAlive(this);
		}


		/// <summary>
		/// Forwards to PushBack; having Add on an IEnumerable type also lets collection
		/// initializers such as new UInt_StdVector { 1, 2 } compile.
		/// </summary>
		public void Add(uint v)
		{
			PushBack(v);
		}


		public void PopBack()
		{
			Native.ResourceHandle.PopBack(m_nv);
			GC.KeepAlive(this);
		}



		public void Resize(BelneNor.SizeT newSize)
		{
			BelneNor.SizeT newSize_0 = newSize;
			Native.ResourceHandle.Resize(m_nv, newSize_0.Value);
			GC.KeepAlive(this);
		}

		#region IDisposable Members

		/// <summary>
		/// Both branches end in DestroyNative, since OnDispose only calls it.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				OnDispose();
			}
			else
			{
				DestroyNative();
			}
		}

		~UInt_StdVector()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		public sealed class Enumerator : IEnumerator<uint>
		{
			private bool m_resetState = false;
			private UInt_StdVector m_v;
			private UInt64 m_index = 0;
			/// <summary>
			/// Reset is called here, so the first MoveNext yields index 0 instead of advancing past
			/// it.
			/// </summary>
			internal                                                Enumerator           ( UInt_StdVector v ) 
			{ m_v = v ; Reset () ; }


			[return:MarshalAs(UnmanagedType.U1)]
			public bool MoveNext()
			{
				UInt64 index_0;
				BelneNor.SizeT retValue0;
				BelneNor.SizeT retValue1;
				retValue1 = m_v.Size;
				index_0 = m_index;
				if (index_0 >= retValue1.Value)
				{
					return false;
				}
				if (m_resetState)
				{
					m_resetState = false;
				}
				else
				{
					m_index = index_0 + 1;
				}
				retValue0 = m_v.Size;
				return m_index < retValue0.Value ? true : false;
			}

			public void Reset()
			{
				m_resetState = true;
				m_index = 0;
			}

			public uint Current
			{
				get
				{
					// Reads element m_index of the vector; the value is meaningful only after
					// MoveNext has returned true.
					int retValue = *(int*)Native.ResourceHandle.At(m_v.UInt_StdVectorNRef(), m_index);
					GC.KeepAlive(this);
					return (uint)retValue;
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
			/// There is nothing to release: the enumerator holds no native memory, and the vector
			/// stays with UInt_StdVector.
			/// </summary>
			[HandleProcessCorruptedStateExceptions]
			protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
			}
			#region IDisposable Members

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			#endregion
		}
	}
}
