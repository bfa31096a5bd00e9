/*
 * Wraps a native MbShellStitchParams object and manages its lifetime from managed code.
 * ShellStitchParamsBase stores the pointer with an ownership flag. Dispose releases the native
 * object through Module1 only when that flag is set, then nulls the pointer. MbShellStitchParams,
 * which can be subclassed, exposes the pointer as NPtr, NRef and MPtr for passing to other native
 * calls.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

#pragma warning disable 1591

namespace BelneNor
{
	public abstract partial class ShellStitchParamsBase : System.IDisposable
	{
		private unsafe global::MbShellStitchParams* m_ptr;
		private bool m_pointerOwner;
		/// <summary>
		/// Only an owned, non-null pointer is deleted. Resetting m_ptr to null keeps later Dispose
		/// calls from touching freed memory.
		/// </summary>
		private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbShellStitchParams(m_ptr); m_ptr = null; }

		protected unsafe global::MbShellStitchParams* RootNPtr { get { return m_ptr; } }
		protected unsafe global::MbShellStitchParams* RootNRef { get { return m_ptr; } }

		internal bool IsPointerOwner { [return: MarshalAs(UnmanagedType.U1)] get { return m_pointerOwner; } }

		public bool IsEmptyWrapper { [return: MarshalAs(UnmanagedType.U1)] get { unsafe { return m_ptr == null; } } }
		/// <summary>
		/// When needDeleteExistingObj is false, the current object is released from tracking
		/// without being freed, and ownership comes from isPointerOwner.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::MbShellStitchParams* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			if (needDeleteExistingObj)
				TryDeleteNObj();
			m_ptr = newPtr;
			m_pointerOwner = isPointerOwner;
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				TryDeleteNObj();
			}
			else
			{
				TryDeleteNObj();
			}
		}
		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		protected unsafe ShellStitchParamsBase(global::MbShellStitchParams* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
		{
			m_ptr = ptr;
			m_pointerOwner = pointerOwner;
		}
	}
	public class MbShellStitchParams : ShellStitchParamsBase
	{
	    internal unsafe MbShellStitchParams(global::MbShellStitchParams* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner) : base(ptr, pointerOwner) { }
		internal unsafe global::MbShellStitchParams* NPtr
		{
			get { return this.RootNPtr; }
		}
		internal unsafe global::MbShellStitchParams* NRef
		{
			get { return this.RootNPtr; }
		}

		public unsafe System.IntPtr MPtr
		{
			get
			{
				return new System.IntPtr(this.RootNPtr);
			}
			set
			{
				// A pointer assigned through MPtr is borrowed. The previous object is not deleted,
				// and this wrapper will not delete the new one.
				this.ReplaceNPtr((global::MbShellStitchParams*)value.ToPointer(), false, false);
			}
		}
	}
}
