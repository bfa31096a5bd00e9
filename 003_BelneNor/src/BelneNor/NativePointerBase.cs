/*
 * Holds one native MbMapVisibilityMode pointer, either owned or borrowed, and deletes it only when
 * owned. The pointer is cleared whenever deletion is attempted, so a second Dispose does nothing
 * and IsEmptyWrapper becomes true.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public abstract partial class NativePointerBase : IDisposable
	{
		private unsafe global::MbMapVisibilityMode* m_ptr;

		private bool m_pointerOwner;
		/// <summary>
		/// Nulls m_ptr even when the pointer was only borrowed, so a non-owning wrapper also reads
		/// as empty afterwards.
		/// </summary>
		private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbMapVisibilityMode(m_ptr); m_ptr = null; }

		protected unsafe global::MbMapVisibilityMode* RootNPtr => m_ptr;

		protected unsafe global::MbMapVisibilityMode* RootNRef => m_ptr;

		internal bool IsPointerOwner => m_pointerOwner;

		protected unsafe NativePointerBase(global::MbMapVisibilityMode* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
		{
			m_ptr = ptr;
			m_pointerOwner = pointerOwner;
		}

		public unsafe bool IsEmptyWrapper { [return: MarshalAs(UnmanagedType.U1)] get { return m_ptr == null; } }

		internal unsafe void ReplaceNPtr(global::MbMapVisibilityMode* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			// When needDeleteExistingObj is false, the old pointer is simply dropped without
			// deletion, whether or not it was owned.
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
			// Both values of disposing release the pointer the same way.
			TryDeleteNObj();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
