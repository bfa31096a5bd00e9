/*
 * Stores an MpLoop pointer together with an ownership flag, so loop wrappers share one lifetime
 * scheme. RootNPtr and RootNRef give subclasses the same pointer, and IsEmptyWrapper tests it
 * against null. After construction, only ReplaceNPtr, ForcedMarkAsEmpty and Dispose change it.
 * Disposal here releases no native memory; it just drops the pointer.
 */
using TelvoVel;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public abstract class LoopWrapperBase : IDisposable
	{
		protected unsafe global::MpLoop* RootNPtr
		{
			get
			{
				return this.m_ptr;
			}
		}

		protected unsafe global::MpLoop* RootNRef
		{
			get
			{
				return this.m_ptr;
			}
		}

		public bool IsEmptyWrapper
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { unsafe { return m_ptr == null; } }
		}

		internal bool IsPointerOwner
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.m_pointerOwner;
			}
		}

		private unsafe void TryDeleteNObj()
		{
			this.m_ptr = null;
			GC.KeepAlive(this);
		}

		/// <summary>
		/// With needDeleteExistingObj false the old pointer is simply overwritten, and the caller
		/// stays responsible for it.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::MpLoop* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			if (needDeleteExistingObj)
			{
				this.TryDeleteNObj();
			}
			this.m_ptr = newPtr;
			this.m_pointerOwner = isPointerOwner;
		}

		internal unsafe void ForcedMarkAsEmpty()
		{
			this.m_ptr = null;
			this.m_pointerOwner = false;
		}

		protected unsafe LoopWrapperBase(global::MpLoop* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
		{
			this.m_ptr = ptr;
			this.m_pointerOwner = pointerOwner;
		}

		/// <summary>
		/// Both branches reach TryDeleteNObj, so a true and a false flag behave identically.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.TryDeleteNObj();
				return;
			}
			this.TryDeleteNObj();
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		private unsafe global::MpLoop* m_ptr;

		private bool m_pointerOwner;
	}
}
