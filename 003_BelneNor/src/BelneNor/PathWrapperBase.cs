/*
 * Owns or borrows a native path record through one pointer and an ownership flag, using the same
 * scheme as the curvature wrapper base. Deletion happens only in TryDeleteNObj, and only when the
 * flag is set. Explicit Dispose suppresses the finalizer, while the finalizer calls Dispose(false)
 * with the same effect.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public abstract unsafe partial class PathWrapperBase : IDisposable
	{
		private MbPath_wrapper* m_ptr;
		private bool m_pointerOwner;
		/// <summary>
		/// The pointer is set to null whether or not it was deleted, so a repeated disposal deletes
		/// nothing.
		/// </summary>
		private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbPath_wrapper(m_ptr); m_ptr = null; }

		protected MbPath_wrapper* RootNPtr
		{
			get { return m_ptr; }
		}

		protected MbPath_wrapper* RootNRef
		{
			get { return m_ptr; }
		}

		internal bool IsPointerOwner
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return m_pointerOwner; }
		}

		/// <summary>
		/// With pointerOwner false, freeing the record is left to whoever created it.
		/// </summary>
		protected PathWrapperBase(MbPath_wrapper* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
		{
			m_ptr = ptr;
			m_pointerOwner = pointerOwner;
		}

		public bool IsEmptyWrapper
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return m_ptr == null; }
		}

		internal void ReplaceNPtr(MbPath_wrapper* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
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

		~PathWrapperBase()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
