/*
 * Holds a raw MbFunctionFactory pointer and an ownership flag. Module1.DeleteMbFunctionFactory
 * runs only when the flag is set. The same deletion path is reached from Dispose, and from
 * ReplaceNPtr when it is asked to drop the current object.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public abstract partial class FunctionFactoryHandleBase : IDisposable
	{
		private unsafe global::MbFunctionFactory* m_ptr;

		private bool m_pointerOwner;
		/// <summary>
		/// Deletes only an owned, non-null object, then clears the pointer in every case, so a
		/// second call does nothing.
		/// </summary>
		private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbFunctionFactory(m_ptr); m_ptr = null; }

		protected unsafe global::MbFunctionFactory* RootNPtr => m_ptr;

		protected unsafe global::MbFunctionFactory* RootNRef => m_ptr;

		internal bool IsPointerOwner
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return m_pointerOwner;
			}
		}

		protected unsafe FunctionFactoryHandleBase(global::MbFunctionFactory* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
		{
			m_ptr = ptr;
			m_pointerOwner = pointerOwner;
		}

		public bool IsEmptyWrapper
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { unsafe { return m_ptr == null; } }
		}

		/// <summary>
		/// When needDeleteExistingObj is false, the old object stays alive and this wrapper forgets
		/// its ownership of it.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::MbFunctionFactory* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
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
