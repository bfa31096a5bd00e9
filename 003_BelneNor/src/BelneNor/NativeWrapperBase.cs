/*
 * Holds one native MbMeshProcessorValues pointer together with an ownership flag, and frees the
 * native object on Dispose only when the wrapper owns it. Derived classes read the pointer through
 * RootNPtr or RootNRef. ReplaceNPtr lets callers swap in another pointer, optionally freeing the
 * current one first.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public abstract partial class NativeWrapperBase : global::System.IDisposable
	{
		private unsafe global::MbMeshProcessorValues* m_ptr;

		private bool m_pointerOwner;
		/// <summary>
		/// Frees only an owned, non-null object, but clears m_ptr in every case, so IsEmptyWrapper
		/// reads true afterwards and a second call frees nothing.
		/// </summary>
		private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.FreeMeshProcessorValues(null, m_ptr); m_ptr = null; }

		protected unsafe global::MbMeshProcessorValues* RootNPtr => m_ptr;

		protected unsafe global::MbMeshProcessorValues* RootNRef => m_ptr;

		internal bool IsPointerOwner
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return m_pointerOwner;
			}
		}

		protected unsafe NativeWrapperBase(global::MbMeshProcessorValues* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
		{
			m_ptr = ptr;
			m_pointerOwner = pointerOwner;
		}

		public bool IsEmptyWrapper
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				unsafe
				{
					return m_ptr == null;
				}
			}
		}

		internal unsafe void ReplaceNPtr(global::MbMeshProcessorValues* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			if (needDeleteExistingObj)
			{
				TryDeleteNObj();
			}
			m_ptr = newPtr;
			m_pointerOwner = isPointerOwner;
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			TryDeleteNObj();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
