/*
 * Holds a raw MbTraverse pointer and an ownership flag. Module1.DeleteMbTraverse runs only for an
 * owned, non-null pointer. It is reached from Dispose, and from ReplaceNPtr when that call is
 * asked to drop the current object.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public abstract partial class TraverseHandleBase : IDisposable
	{
		private unsafe global::MbTraverse* m_ptr;

		private bool m_pointerOwner;
		/// <summary>
		/// Clears m_ptr even when nothing was deleted, so repeated calls are harmless and
		/// IsEmptyWrapper then reports true.
		/// </summary>
		private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbTraverse(m_ptr); m_ptr = null; }

		protected unsafe global::MbTraverse* RootNPtr => m_ptr;

		protected unsafe global::MbTraverse* RootNRef => m_ptr;

		internal bool IsPointerOwner
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return m_pointerOwner;
			}
		}

		protected unsafe TraverseHandleBase(global::MbTraverse* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
		{
			m_ptr = ptr;
			m_pointerOwner = pointerOwner;
		}

		/// <summary>
		/// True when the wrapper holds no native object.
		/// </summary>
		public bool IsEmptyWrapper
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { unsafe { return m_ptr == null; } }
		}

		/// <summary>
		/// With needDeleteExistingObj false, the old object stays alive and its ownership is
		/// dropped, so something else has to free it.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::MbTraverse* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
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
			if (disposing)
			{
				TryDeleteNObj();
				return;
			}
			TryDeleteNObj();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize((object)this);
		}
	}
}
