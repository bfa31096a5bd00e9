/*
 * Wraps a native ExtensionValues object in a disposable managed class and forwards initialisation,
 * transformation and comparison calls to it. NativeObjectBase3 holds the native pointer together
 * with an ownership flag. TryDeleteNObj frees the native object through Module1 only when the
 * wrapper owns it, and it clears the pointer in both cases, so a second Dispose does nothing.
 * ExtensionValues exposes that pointer as NPtr, NRef and MPtr. Each operation passes RootNPtr and
 * the native pointers of its arguments to NativeMethods, then calls GC.KeepAlive(this) so the
 * wrapper cannot be collected before the native call returns.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

#pragma warning disable 1591

namespace BelneNor
{
	public abstract partial class NativeObjectBase3 : System.IDisposable
	{
		/// <summary>
		/// Native object being wrapped. It is null after deletion or when the wrapper was built
		/// around no object.
		/// </summary>
		private unsafe global::ExtensionValues* m_ptr;
		/// <summary>
		/// True when this wrapper must delete the native object on dispose. It is false for
		/// borrowed pointers, such as those set through MPtr.
		/// </summary>
		private bool m_pointerOwner;
		/// <summary>
		/// The pointer is cleared even when it is not owned. After this, IsEmptyWrapper reports
		/// true and a later call cannot free the same object twice.
		/// </summary>
		private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteExtensionValues(m_ptr); m_ptr = null; }

		protected unsafe global::ExtensionValues* RootNPtr { get { return m_ptr; } }
		protected unsafe global::ExtensionValues* RootNRef { get { return m_ptr; } }

		internal bool IsPointerOwner { [return: MarshalAs(UnmanagedType.U1)] get { return m_pointerOwner; } }

		protected unsafe NativeObjectBase3(global::ExtensionValues* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
		{
			m_ptr = ptr;
			m_pointerOwner = pointerOwner;
		}

		public bool IsEmptyWrapper { [return: MarshalAs(UnmanagedType.U1)] get { unsafe { return m_ptr == null; } } }
		/// <summary>
		/// Swaps in another native pointer. With needDeleteExistingObj false, the old object is
		/// neither freed nor tracked any more, so whoever owns it must release it.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::ExtensionValues* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			if (needDeleteExistingObj)
				TryDeleteNObj();
			m_ptr = newPtr;
			m_pointerOwner = isPointerOwner;
		}

		/// <summary>
		/// Both branches free the native object the same way, whether the call comes from Dispose()
		/// or is made with disposing false.
		/// </summary>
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

	}

	public class ExtensionValues : NativeObjectBase3
	{
		internal unsafe global::ExtensionValues* NPtr
		{
			get { return this.RootNPtr; }
		}
		internal unsafe global::ExtensionValues* NRef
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
				// Setting MPtr adopts the pointer as borrowed. The previous object is not deleted,
				// and the new one will not be deleted by this wrapper.
				this.ReplaceNPtr((global::ExtensionValues*)value.ToPointer(), false, false);
			}
		}
		#region Constants

		/// <summary>
		/// The Init methods cast these values straight to the native enum, so each number must stay
		/// equal to its native counterpart.
		/// </summary>
		public enum ExtensionType
		{
			et_same = 0,
			et_tangent = 1,
			et_direction = 2
		}

		public enum ExtensionWay
		{
			ew_distance = -2,
			ew_vertex = -1,
			ew_shell = 0,
		}

		/// Lateral surface types
		public enum LateralKind
		{
			le_normal = 0,
			le_prolong = 1
		}
		#endregion

		#region Methods
		internal unsafe ExtensionValues(global::ExtensionValues* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
			: base (ptr, pointerOwner)
		{}

		/// <summary>
		/// The caller must keep v referenced for the duration of the call, because only this
		/// wrapper is passed to GC.KeepAlive.
		/// </summary>
		public unsafe void InitByDistance(ExtensionValues.ExtensionType t, ExtensionValues.LateralKind k, MbVector3D v, double d) 
		{
			global::MbVector3D* native_v = v.NPtr;
			NativeMethods.ExtensionValues_InitByDistance(this.RootNPtr, (global::ExtensionValues.ExtensionType)t, (global::ExtensionValues.LateralKind)k, native_v, d);
			GC.KeepAlive(this);
		}

		public unsafe void InitByVertex(ExtensionValues.ExtensionType t, ExtensionValues.LateralKind k, MbCartPoint3D v) 
		{
			global::MbCartPoint3D* native_v = v.NPtr;
			NativeMethods.ExtensionValues_InitByVertex(this.RootNPtr, (global::ExtensionValues.ExtensionType)t, (global::ExtensionValues.LateralKind)k, native_v);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Both the matrix and ireg are handed over as their native pointers, and ireg must not be
		/// null because its NPtr is read first.
		/// </summary>
		public unsafe void Transform(MbMatrix3D matr, MbRegTransform ireg) 
		{
			global::MbMatrix3D* native_matr = matr.NPtr;
			NativeMethods.ExtensionValues_Transform(this.RootNPtr, native_matr, ireg.NPtr);
			GC.KeepAlive(this);
		}

		public unsafe void Move(MbVector3D to, MbRegTransform ireg) 
		{
			global::MbVector3D* native_to = to.NPtr;
			NativeMethods.ExtensionValues_Move(this.RootNPtr, native_to, ireg.NPtr);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// The angle is passed through unchanged. No unit conversion happens on the managed side.
		/// </summary>
		public unsafe void Rotate(MbAxis3D axis, double ang, MbRegTransform ireg) 
		{
			global::MbAxis3D* native_axis = axis.NPtr;
			NativeMethods.ExtensionValues_Rotate(this.RootNPtr, native_axis, ang, ireg.NPtr);
			GC.KeepAlive(this);
		}

		/// Compare two spatial objects.
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool IsSame(ExtensionValues other, double accuracy)
		{
			// The other wrapper must not be null, since its RootNPtr is read before the native
			// call. The result is the native comparison within accuracy.
			bool __retval;
			global::ExtensionValues* native_other = other.RootNPtr;
			__retval = NativeMethods.ExtensionValues_IsSame(this.RootNPtr, native_other, accuracy);
			GC.KeepAlive(this);
			return __retval;
		}

		#endregion
	}
}
