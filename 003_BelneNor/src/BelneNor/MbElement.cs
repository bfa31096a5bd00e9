/*
 * Wraps a native MbElement pointer in WrappedObject and gives other wrappers typed access through
 * NPtr and NRef. When the native side is destroyed, its destructor runs first and its memory is
 * freed second.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;

namespace BelneNor
{
	public class MbElement : WrappedObject
	{
		public MbElement(IntPtr ptr, bool autodelete)
			: base(ptr, autodelete)
		{
		}

		public MbElement(IntPtr ptr)
			: base(ptr)
		{
		}

		private void auDeleteObjectEx()
		{
		}

		/// <summary>
		/// Skips a null pointer. Otherwise it calls MbElement_Destruct and then Module1.delete, and
		/// GC.KeepAlive holds the wrapper until both are done.
		/// </summary>
		protected override unsafe void DestroyNativeObject()
		{
			global::MbElement* nPtr = (global::MbElement*)MPtr.ToPointer();
			if (nPtr != null)
			{
				Module1.MbElement_Destruct(nPtr);
				Module1.delete(nPtr, 48ul);
			}
			GC.KeepAlive(this);
		}

		internal unsafe global::MbElement* NPtr => (global::MbElement*)MPtr.ToPointer();

		internal unsafe global::MbElement* NRef => (global::MbElement*)MPtr.ToPointer();

		internal override IntPtr SysIntPtr => MPtr;

		/// <summary>
		/// Converts to IntPtr and calls the base overload with the ownership flags unchanged.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::MbElement* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}

		/// <summary>
		/// Both paths only forward the flag to base.Dispose.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
				}
				finally
				{
					base.Dispose(disposing: true);
				}
			}
			else
			{
				base.Dispose(disposing: false);
			}
		}
	}
}
