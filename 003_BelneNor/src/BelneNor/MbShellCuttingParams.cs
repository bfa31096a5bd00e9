/*
 * Wraps native shell-cutting parameters and forwards queries and settings to them through
 * NativeMethods. ShellCuttingParamsBase holds the native pointer and deletes it on Dispose only
 * when it was created as owner. MbShellCuttingParams reads the merge options and the kind of
 * cutting tool, and it writes the prolongation types and the part to retain. Each call passes
 * RootNPtr and then calls GC.KeepAlive on the wrapper, so the wrapper stays reachable until the
 * native call returns.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

#pragma warning disable 1591

namespace BelneNor
{
	public abstract partial class ShellCuttingParamsBase : System.IDisposable
	{
		private unsafe global::MbShellCuttingParams* m_ptr;
		private bool m_pointerOwner;
		/// <summary>
		/// Deletes through Module1 only when this wrapper owns a non-null pointer. The pointer is
		/// then cleared, which makes repeated disposal a no-op.
		/// </summary>
		private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbShellCuttingParams(m_ptr); m_ptr = null; }

		protected unsafe global::MbShellCuttingParams* RootNPtr { get { return m_ptr; } }
		protected unsafe global::MbShellCuttingParams* RootNRef { get { return m_ptr; } }

		internal bool IsPointerOwner { [return: MarshalAs(UnmanagedType.U1)] get { return m_pointerOwner; } }

		public bool IsEmptyWrapper { [return: MarshalAs(UnmanagedType.U1)] get { unsafe { return m_ptr == null; } } }
		/// <summary>
		/// The old object is freed only when needDeleteExistingObj is set. Otherwise it is simply
		/// forgotten by this wrapper.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::MbShellCuttingParams* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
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

		protected unsafe ShellCuttingParamsBase(global::MbShellCuttingParams* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
		{
			m_ptr = ptr;
			m_pointerOwner = pointerOwner;
		}
	}
	public sealed class MbShellCuttingParams : ShellCuttingParamsBase
	{
	    internal unsafe MbShellCuttingParams(global::MbShellCuttingParams* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner) : base(ptr, pointerOwner) { }
		internal unsafe global::MbShellCuttingParams* NPtr
		{
			get { return this.RootNPtr; }
		}
		internal unsafe global::MbShellCuttingParams* NRef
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
				// The pointer is adopted without ownership, and the object held before is not
				// deleted.
				this.ReplaceNPtr((global::MbShellCuttingParams*)value.ToPointer(), false, false);
			}
		}

		/// <summary>
		/// The members below pass RootNPtr without a null check, so call them only while
		/// IsEmptyWrapper is false.
		/// </summary>
		public unsafe void ResetProlongState()
		{
			NativeMethods.MbShellCuttingParams_ResetProlongState(this.RootNPtr);
			GC.KeepAlive(this);
		}

		// Add surface prolong type.
		public unsafe void AddSurfaceProlongType(MbeSurfaceProlongType pt)
		{
			// The managed MbeSurfaceProlongType is cast to the native enum by number, so both
			// enums must keep matching values.
			NativeMethods.MbShellCuttingParams_AddSurfaceProlongType(this.RootNPtr, (global::MbeSurfaceProlongType)pt);
			GC.KeepAlive(this);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool MergeFaces()
		{
			bool __retval;
			__retval = NativeMethods.MbShellCuttingParams_MergeFaces(this.RootNPtr);
			GC.KeepAlive(this);
			return __retval;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool MergeEdges()
		{
			bool __retval;
			__retval = NativeMethods.MbShellCuttingParams_MergeEdges(this.RootNPtr);
			GC.KeepAlive(this);
			return __retval;
		}

		// When cutting the shell by a flat contour, return <true>, otherwise return <false>.
		public unsafe bool isCuttingByPlanarContour
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool __retval;
				__retval = NativeMethods.MbShellCuttingParams_IsCuttingByPlanarContour(this.RootNPtr);
				GC.KeepAlive(this);
				return __retval;
			}
		}
		/// <summary>
		/// Like isCuttingByPlanarContour, each of these flags is asked of the native object on
		/// every read and is not cached.
		/// </summary>
		public unsafe bool isCuttingBySurface
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool __retval;
				__retval = NativeMethods.MbShellCuttingParams_IsCuttingBySurface(this.RootNPtr);
				GC.KeepAlive(this);
				return __retval;
			}
		}
		public unsafe bool isCuttingBySolid
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool __retval;
				__retval = NativeMethods.MbShellCuttingParams_IsCuttingBySolid(this.RootNPtr);
				GC.KeepAlive(this);
				return __retval;
			}
		}
		/// Check whether the cutting contour is closed.
		public unsafe bool isCuttingAsClosed
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool __retval;
				__retval = NativeMethods.MbShellCuttingParams_IsCuttingAsClosed(this.RootNPtr);
				GC.KeepAlive(this);
				return __retval;
			}
		}
		// Part of the shell to retain.
		public unsafe ThreeStates retainedPart {
			get
			{
				// The native ThreeStates result is cast to the managed enum by its number, so both
				// must define the same values.
				global::ThreeStates __ret = NativeMethods.MbShellCuttingParams_GetRetainedPart(this.RootNPtr);
				GC.KeepAlive(this);
				return (BelneNor.ThreeStates) __ret;
			}
			set
			{
				// The setter sends the value as a plain int, unlike the other setters, which cast
				// to the native enum type.
				NativeMethods.MbShellCuttingParams_SetRetainedPart(this.RootNPtr, (int)value);
				GC.KeepAlive(this);
			}
		}
		/// <summary>
		/// This property is write-only. Each assignment forwards the single type to the native
		/// setter.
		/// </summary>
		public unsafe MbeSurfaceProlongType surfaceProlongType
		{
			set
			{
				NativeMethods.MbShellCuttingParams_SetSurfaceProlongType(this.RootNPtr, (global::MbeSurfaceProlongType)value);
				GC.KeepAlive(this);
			}
		}
	}
}
