/*
 * Holds a raw pointer to a native curvature record and a flag saying whether this wrapper owns it;
 * the record is freed through Module1.DeleteMbCurvature_wrapper only when owned. Derived wrappers
 * read the pointer through RootNPtr and swap it through ReplaceNPtr, while Dispose and the
 * finalizer both lead to TryDeleteNObj, which nulls the pointer so a second call deletes nothing.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using MbCurvature_wrapper = global::MbCurvature; // the native curvature record, named so in these files only

namespace BelneNor
{
	public abstract unsafe partial class CurvatureWrapperBase : IDisposable
	{
		private MbCurvature_wrapper* m_ptr;
		private bool m_pointerOwner;
		/// <summary>
		/// The pointer is cleared even when this wrapper is not the owner, so IsEmptyWrapper turns
		/// true after disposal.
		/// </summary>
		private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbCurvature_wrapper(m_ptr); m_ptr = null; }

		protected MbCurvature_wrapper* RootNPtr
		{
			get { return m_ptr; }
		}

		protected MbCurvature_wrapper* RootNRef
		{
			get { return m_ptr; }
		}

		internal bool IsPointerOwner
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return m_pointerOwner; }
		}

		protected CurvatureWrapperBase(MbCurvature_wrapper* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
		{
			m_ptr = ptr;
			m_pointerOwner = pointerOwner;
		}

		public bool IsEmptyWrapper
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return m_ptr == null; }
		}

		/// <summary>
		/// With needDeleteExistingObj false, an owned old record is dropped from this wrapper and
		/// is not freed.
		/// </summary>
		internal void ReplaceNPtr(MbCurvature_wrapper* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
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

		~CurvatureWrapperBase()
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
