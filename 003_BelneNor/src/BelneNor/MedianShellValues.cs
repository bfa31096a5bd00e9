/*
 * Wraps a native MedianShellValues object, handling disposal and offering a comparison and a type
 * setter that call NativeMethods. MedianShellValuesBase keeps the native pointer and an ownership
 * flag. Dispose deletes the object through Module1 only when the wrapper owns it, and clears the
 * pointer in either case. MedianShellValues reads that pointer through RootNPtr for its native
 * calls, and each call is followed by GC.KeepAlive on the wrapper.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

#pragma warning disable 1591

namespace BelneNor
{
	public abstract partial class MedianShellValuesBase : System.IDisposable
	{
		private unsafe global::MedianShellValues* m_ptr;
		private bool m_pointerOwner;
		/// <summary>
		/// Deletion happens only for an owned, non-null pointer. The pointer is nulled afterwards
		/// so a repeat call frees nothing.
		/// </summary>
		private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMedianShellValues(m_ptr); m_ptr = null; }

		protected unsafe global::MedianShellValues* RootNPtr { get { return m_ptr; } }
		protected unsafe global::MedianShellValues* RootNRef { get { return m_ptr; } }

		internal bool IsPointerOwner { [return: MarshalAs(UnmanagedType.U1)] get { return m_pointerOwner; } }

		public bool IsEmptyWrapper { [return: MarshalAs(UnmanagedType.U1)] get { unsafe { return m_ptr == null; } } }
		/// <summary>
		/// If needDeleteExistingObj is false, the previous object stays alive and untracked, and
		/// the new pointer's ownership comes from isPointerOwner.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::MedianShellValues* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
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

		protected unsafe MedianShellValuesBase(global::MedianShellValues* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
		{
			m_ptr = ptr;
			m_pointerOwner = pointerOwner;
		}
	}
	public sealed class MedianShellValues : MedianShellValuesBase
	{
	    internal unsafe MedianShellValues(global::MedianShellValues* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner) : base(ptr, pointerOwner) { }
		internal unsafe global::MedianShellValues* NPtr
		{
			get { return this.RootNPtr; }
		}
		internal unsafe global::MedianShellValues* NRef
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
				// An MPtr assignment always marks the pointer as not owned and does not free the
				// one it replaces.
				this.ReplaceNPtr((global::MedianShellValues*)value.ToPointer(), false, false);
			}
		}
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool IsSame(MedianShellValues obj, double accuracy)
		{
			// The obj argument must not be null, because its RootNPtr is read before the native
			// comparison within accuracy.
			bool __retval;
			global::MedianShellValues* native_obj = obj.RootNPtr;
			__retval = NativeMethods.MedianShellValues_IsSame(this.RootNPtr, native_obj, accuracy);
			GC.KeepAlive(this);
			return __retval;
		}
		/// <summary>
		/// Members after tf_none take consecutive numbers: tf_internal is 1, tf_external is 2 and
		/// tf_average is 3.
		/// </summary>
		public enum FilletType
		{
			tf_none = 0,
			tf_internal,
			tf_external,
			tf_average
		}		public unsafe FilletType type
		{
			set
			{
				NativeMethods.MedianShellValues_SetType(this.RootNPtr);
				GC.KeepAlive(this);
			}
		}
	}
}
