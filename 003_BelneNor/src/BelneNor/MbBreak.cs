/*
 * Wraps a native MbBreak pointer for the managed side. Other wrappers can reach the typed pointer
 * through NPtr or NRef. Releasing it runs the native destructor and then frees the memory.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;

namespace BelneNor
{
	public class MbBreak : WrappedObject
	{
		public MbBreak(IntPtr ptr, bool autodelete)
			: base(ptr, autodelete)
		{
		}

		public MbBreak(IntPtr ptr)
			: base(ptr)
		{
		}

		private void auDeleteObjectEx()
		{
		}

		/// <summary>
		/// Does nothing for a null pointer. Otherwise MbBreak_Destruct runs before Module1.delete,
		/// so the object is torn down before its memory is released.
		/// </summary>
		protected override unsafe void DestroyNativeObject()
		{
			global::MbBreak* nPtr = (global::MbBreak*)MPtr.ToPointer();
			if (nPtr != null)
			{
				Module1.MbBreak_Destruct(nPtr);
				Module1.delete(nPtr, 40ul);
			}
			GC.KeepAlive(this);
		}

		internal unsafe global::MbBreak* NPtr => (global::MbBreak*)MPtr.ToPointer();

		internal unsafe global::MbBreak* NRef => (global::MbBreak*)MPtr.ToPointer();

		internal override IntPtr SysIntPtr => MPtr;

		/// <summary>
		/// Turns the typed pointer into an IntPtr and hands it to the base overload with the
		/// ownership flags as given.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::MbBreak* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}

		/// <summary>
		/// Both branches go straight to base.Dispose with the same flag, so all release logic sits
		/// in the base class.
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
