/*
 * Wraps a native RectifyValues object and forwards initialisation, transformation and comparison
 * calls to it. RectifyValuesBase stores the pointer and an ownership flag. Dispose deletes the
 * native object through Module1 only when the wrapper owns it, and resets the pointer to null.
 * RectifyValues passes RootNPtr, plus the native pointers of its arguments, to NativeMethods, then
 * calls GC.KeepAlive on itself. Its Transform, Move and Rotate take no ireg argument, unlike those
 * of ExtensionValues.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

#pragma warning disable 1591

namespace BelneNor
{
	public abstract partial class RectifyValuesBase : System.IDisposable
	{
		private unsafe global::RectifyValues* m_ptr;
		private bool m_pointerOwner;
		/// <summary>
		/// Only an owned, non-null pointer is deleted. The pointer is nulled afterwards so a second
		/// Dispose does nothing.
		/// </summary>
		private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteRectifyValues(m_ptr); m_ptr = null; }

		protected unsafe global::RectifyValues* RootNPtr { get { return m_ptr; } }
		protected unsafe global::RectifyValues* RootNRef { get { return m_ptr; } }

		internal bool IsPointerOwner { [return: MarshalAs(UnmanagedType.U1)] get { return m_pointerOwner; } }

		public bool IsEmptyWrapper { [return: MarshalAs(UnmanagedType.U1)] get { unsafe { return m_ptr == null; } } }
		/// <summary>
		/// Without needDeleteExistingObj, the previous object is dropped from tracking but not
		/// freed, and isPointerOwner sets the new ownership.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::RectifyValues* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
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

		protected unsafe RectifyValuesBase(global::RectifyValues* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
		{
			m_ptr = ptr;
			m_pointerOwner = pointerOwner;
		}
	}
	public sealed class RectifyValues : RectifyValuesBase
	{
	    internal unsafe RectifyValues(global::RectifyValues* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner) : base(ptr, pointerOwner) { }
		internal unsafe global::RectifyValues* NPtr
		{
			get { return this.RootNPtr; }
		}
		internal unsafe global::RectifyValues* NRef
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
				// The assigned pointer is borrowed. The previous object is kept alive, and the new
				// one is never deleted by this wrapper.
				this.ReplaceNPtr((global::RectifyValues*)value.ToPointer(), false, false);
			}
		}
		public unsafe void Init(RectifyValues other)
		{
			// The other wrapper must not be null, since its RootNPtr is read before the native
			// Init is called.
			global::RectifyValues* native_other = other.RootNPtr;
			NativeMethods.RectifyValues_Init(this.RootNPtr, native_other);
			GC.KeepAlive(this);
		}

		public unsafe void Transform(MbMatrix3D matr)
		{
			// The matrix travels as its native pointer. Only this wrapper, not matr, is passed to
			// GC.KeepAlive.
			global::MbMatrix3D* native_matr = matr.NPtr;
			NativeMethods.RectifyValues_Transform(this.RootNPtr, native_matr);
			GC.KeepAlive(this);
		}

		public unsafe void Move(MbVector3D to)
		{
			global::MbVector3D* native_to = to.NPtr;
			NativeMethods.RectifyValues_Move(this.RootNPtr, native_to);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// The axis is sent as its native pointer, and the angle is passed through unchanged.
		/// </summary>
		public unsafe void Rotate(MbAxis3D axis, double ang)
		{
			global::MbAxis3D* native_axis = axis.NPtr;
			NativeMethods.RectifyValues_Rotate(this.RootNPtr, native_axis, ang);
			GC.KeepAlive(this);
		}

		/// Compare two spatial objects.
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool IsSame(RectifyValues other, double accuracy)
		{
			bool __retval;
			// The other wrapper must not be null, as its RootNPtr is read first. The result comes
			// straight from the native comparison within accuracy.
			global::RectifyValues* native_other = other.RootNPtr;
			__retval = NativeMethods.RectifyValues_IsSame(this.RootNPtr, native_other, accuracy);
			GC.KeepAlive(this);
			return __retval;
		}
	}
}
