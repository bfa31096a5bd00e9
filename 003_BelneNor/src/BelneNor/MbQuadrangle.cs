/*
 * Wraps a native MbQuadrangle pointer, gives other wrappers typed access through NPtr and NRef,
 * and tears it down by calling its destructor and then freeing its memory.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;

namespace BelneNor
{
	public class MbQuadrangle : WrappedObject
	{
		public MbQuadrangle(IntPtr ptr, bool autodelete)
			: base(ptr, autodelete)
		{
		}

		public MbQuadrangle(IntPtr ptr)
			: base(ptr)
		{
		}

		private void auDeleteObjectEx()
		{
		}

		/// <summary>
		/// A null pointer is skipped. Otherwise MbQuadrangle_Destruct must come before
		/// Module1.delete, because the object is torn down before its memory goes. GC.KeepAlive
		/// keeps the wrapper reachable until the release ends.
		/// </summary>
		protected override unsafe void DestroyNativeObject()
		{
			global::MbQuadrangle* nPtr = (global::MbQuadrangle*)MPtr.ToPointer();
			if (nPtr != null)
			{
				Module1.MbQuadrangle_Destruct(nPtr);
				Module1.delete(nPtr, 16ul);
			}
			GC.KeepAlive(this);
		}

		internal unsafe global::MbQuadrangle* NPtr => (global::MbQuadrangle*)MPtr.ToPointer();

		internal unsafe global::MbQuadrangle* NRef => (global::MbQuadrangle*)MPtr.ToPointer();

		internal override IntPtr SysIntPtr => MPtr;

		/// <summary>
		/// Converts to IntPtr and calls the base overload, keeping both flags.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::MbQuadrangle* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}

		/// <summary>
		/// Only forwards the flag to base.Dispose.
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
