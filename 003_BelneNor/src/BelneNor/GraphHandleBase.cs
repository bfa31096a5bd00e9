/*
 * Holds a raw MpGraph pointer and an ownership flag for derived wrappers. TryDeleteNObj clears the
 * stored pointer and is reached from Dispose and, on request, from ReplaceNPtr. ForcedMarkAsEmpty
 * resets both the pointer and the flag directly.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public abstract class GraphHandleBase : IDisposable
	{
		private unsafe global::MpGraph* m_ptr;

		private bool m_pointerOwner;

		protected unsafe global::MpGraph* RootNPtr => m_ptr;

		protected unsafe global::MpGraph* RootNRef => m_ptr;

		internal bool IsPointerOwner
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return m_pointerOwner;
			}
		}

		/// <summary>
		/// Only nulls m_ptr, so IsEmptyWrapper becomes true; m_pointerOwner keeps its previous
		/// value.
		/// </summary>
		private unsafe void TryDeleteNObj()
		{
			m_ptr = null;
			GC.KeepAlive(this);
		}

		protected unsafe GraphHandleBase(global::MpGraph* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
		{
			m_ptr = ptr;
			m_pointerOwner = pointerOwner;
		}

		public bool IsEmptyWrapper
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { unsafe { return m_ptr == null; } }
		}

		internal unsafe void ReplaceNPtr(global::MpGraph* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			if (needDeleteExistingObj)
			{
				TryDeleteNObj();
			}
			m_ptr = newPtr;
			m_pointerOwner = isPointerOwner;
		}

		/// <summary>
		/// Unlike TryDeleteNObj, this also resets ownership and leaves an empty non-owner.
		/// </summary>
		internal unsafe void ForcedMarkAsEmpty()
		{
			m_ptr = null;
			m_pointerOwner = false;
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
