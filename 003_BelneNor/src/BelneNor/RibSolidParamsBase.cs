/*
 * Wraps one native MbRibSolidParameters object through a pointer and an ownership flag, set at
 * construction or by ReplaceNPtr. Every path that releases it goes through TryDeleteNObj: Dispose,
 * the finalizer, and ReplaceNPtr when deletion is requested. TryDeleteNObj deletes only an owned,
 * non-null object and then nulls the pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public abstract partial class RibSolidParamsBase : System.IDisposable
	{
		unsafe private global::MbRibSolidParameters* m_ptr;
		private bool m_pointerOwner;
		/// <summary>
		/// Nulling the pointer even when it is not owned makes IsEmptyWrapper true afterwards and
		/// makes a second call do nothing.
		/// </summary>
		private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbRibSolidParameters(m_ptr); m_ptr = null; }

		protected unsafe global::MbRibSolidParameters* RootNPtr
		{
			get { return this.m_ptr; }
		}
		protected unsafe global::MbRibSolidParameters* RootNRef
		{
			get { return this.m_ptr; }
		}
		internal bool IsPointerOwner
		{
			get { return this.m_pointerOwner; }
		}
		protected unsafe RibSolidParamsBase(global::MbRibSolidParameters* ptr, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pointerOwner)
		{
			this.m_ptr = ptr;
			this.m_pointerOwner = pointerOwner;
		}
		~RibSolidParamsBase()
		{
			this.Dispose(false);
		}
		public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }
		internal unsafe void ReplaceNPtr(global::MbRibSolidParameters* newPtr, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			if (needDeleteExistingObj)
			{
				this.TryDeleteNObj();
			}
			this.m_ptr = newPtr;
			this.m_pointerOwner = isPointerOwner;
		}
		protected virtual void Dispose([MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			this.TryDeleteNObj();
		}
		public void Dispose()
		{
			this.Dispose(true);
			// Suppressing finalization after explicit disposal keeps the finalizer from running
			// Dispose(false) again.
			System.GC.SuppressFinalize(this);
		}
	}; // RibSolidParamsBase
} // namespace NetC3D
