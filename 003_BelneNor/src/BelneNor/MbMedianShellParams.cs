/*
 * Wraps a native MbMedianShellParams object so managed code can hold it, pass it on and release
 * it. MedianShellParamsBase keeps the pointer and an ownership flag. Its Dispose frees the native
 * object through Module1 only when that flag is set, and it clears the pointer either way.
 * MbMedianShellParams adds only access to the pointer: NPtr and NRef return it, and MPtr converts
 * it to and from IntPtr.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

#pragma warning disable 1591

namespace BelneNor
{
	public abstract partial class MedianShellParamsBase : System.IDisposable
	{
		private unsafe global::MbMedianShellParams* m_ptr;
		private bool m_pointerOwner;
		/// <summary>
		/// Clearing m_ptr after the ownership check makes repeated Dispose calls harmless and
		/// leaves IsEmptyWrapper true.
		/// </summary>
		private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbMedianShellParams(m_ptr); m_ptr = null; }

		protected unsafe global::MbMedianShellParams* RootNPtr { get { return m_ptr; } }
		protected unsafe global::MbMedianShellParams* RootNRef { get { return m_ptr; } }

		internal bool IsPointerOwner { [return: MarshalAs(UnmanagedType.U1)] get { return m_pointerOwner; } }

		public bool IsEmptyWrapper { [return: MarshalAs(UnmanagedType.U1)] get { unsafe { return m_ptr == null; } } }
		/// <summary>
		/// When needDeleteExistingObj is false, the old object is dropped without being freed, so
		/// its owner must release it elsewhere.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::MbMedianShellParams* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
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

		protected unsafe MedianShellParamsBase(global::MbMedianShellParams* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
		{
			m_ptr = ptr;
			m_pointerOwner = pointerOwner;
		}
	}
	public sealed class MbMedianShellParams : MedianShellParamsBase
	{
	    internal unsafe MbMedianShellParams(global::MbMedianShellParams* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner) : base(ptr, pointerOwner) { }
		internal unsafe global::MbMedianShellParams* NPtr
		{
			get { return this.RootNPtr; }
		}
		internal unsafe global::MbMedianShellParams* NRef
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
				// A pointer set through MPtr is treated as borrowed. The object held before is
				// left alive and is no longer tracked here.
				this.ReplaceNPtr((global::MbMedianShellParams*)value.ToPointer(), false, false);
			}
		}
	}
}
