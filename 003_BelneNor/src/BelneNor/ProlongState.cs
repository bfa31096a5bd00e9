/*
 * Wraps the native ProlongState nested in MbShellCuttingParams and forwards its setup calls.
 * ProlongStateBase holds the native pointer and an ownership flag. Dispose frees the object
 * through Module1 only when the wrapper owns it, and then nulls the pointer. Unlike the other
 * wrappers here, this one has no ReplaceNPtr or MPtr, so the pointer set in the constructor is the
 * only one it ever holds. Init, AddType and AddActiveType pass RootNPtr to NativeMethods and keep
 * the wrapper alive with GC.KeepAlive.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

#pragma warning disable 1591

namespace BelneNor
{
	public abstract partial class ProlongStateBase : System.IDisposable
	{
		private unsafe global::MbShellCuttingParams.ProlongState* m_ptr;
		private bool m_pointerOwner;
		/// <summary>
		/// Ownership and a non-null pointer are both required to delete. The pointer is cleared
		/// regardless, so Dispose can safely run more than once.
		/// </summary>
		private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteProlongState(m_ptr); m_ptr = null; }

		protected unsafe global::MbShellCuttingParams.ProlongState* RootNPtr { get { return m_ptr; } }
		protected unsafe global::MbShellCuttingParams.ProlongState* RootNRef { get { return m_ptr; } }

		internal bool IsPointerOwner { [return: MarshalAs(UnmanagedType.U1)] get { return m_pointerOwner; } }

		protected unsafe ProlongStateBase(global::MbShellCuttingParams.ProlongState* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
		{
			m_ptr = ptr;
			m_pointerOwner = pointerOwner;
		}

		public bool IsEmptyWrapper { [return: MarshalAs(UnmanagedType.U1)] get { unsafe { return m_ptr == null; } } }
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
	public sealed class ProlongState : ProlongStateBase
	{
		internal unsafe global::MbShellCuttingParams.ProlongState* NPtr
		{
			get { return this.RootNPtr; }
		}
		internal unsafe global::MbShellCuttingParams.ProlongState* NRef
		{
			get { return this.RootNPtr; }
		}
		/// <summary>
		/// The autodelete argument becomes the ownership flag, which decides whether Dispose frees
		/// the native object.
		/// </summary>
		internal unsafe ProlongState(global::MbShellCuttingParams.ProlongState* ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
			: base (ptr, autodelete)
		{}

		// Initialisation.
		public unsafe void Init([MarshalAs(UnmanagedType.U1)] bool a, MbeSurfaceProlongType t)
		{
			// The type is narrowed to a byte here, whereas AddType and AddActiveType cast it to
			// the native enum.
			NativeMethods.ProlongState_Init(this.RootNPtr, a, (byte)t);
			GC.KeepAlive(this);
		}


		// Add prolongation type.
		public unsafe void AddType(MbeSurfaceProlongType t)
		{
			NativeMethods.ProlongState_AddType(this.RootNPtr, (global::MbeSurfaceProlongType)t);
			GC.KeepAlive(this);
		}

		// Add active surface prolongation status.
		public unsafe void AddActiveType([MarshalAs(UnmanagedType.U1)] bool a, MbeSurfaceProlongType t)
		{
			// The flag and the type are passed to the native call together. The managed side keeps
			// no record of either.
			NativeMethods.ProlongState_AddActiveType(this.RootNPtr, a, (global::MbeSurfaceProlongType)t);
			GC.KeepAlive(this);
		}

	}
}
