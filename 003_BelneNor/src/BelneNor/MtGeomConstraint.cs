/*
 * Wraps a native MtGeomConstraint pointer in WrappedObject, exposes it through NPtr and NRef, and
 * releases it by running the native destructor and then freeing the memory.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;

namespace BelneNor
{
	public class MtGeomConstraint : WrappedObject
	{
		public MtGeomConstraint(IntPtr ptr, bool autodelete)
			: base(ptr, autodelete)
		{
		}

		public MtGeomConstraint(IntPtr ptr)
			: base(ptr)
		{
		}

		private void auDeleteObjectEx()
		{
		}

		/// <summary>
		/// A null pointer skips release. Otherwise MtGeomConstraint_Destruct runs before
		/// Module1.delete, and GC.KeepAlive holds the wrapper until both return.
		/// </summary>
		protected override unsafe void DestroyNativeObject()
		{
			global::MtGeomConstraint* nPtr = (global::MtGeomConstraint*)MPtr.ToPointer();
			if (nPtr != null)
			{
				Module1.MtGeomConstraint_Destruct(nPtr);
				Module1.delete(nPtr, 40ul);
			}
			GC.KeepAlive(this);
		}

		internal unsafe global::MtGeomConstraint* NPtr => (global::MtGeomConstraint*)MPtr.ToPointer();

		internal unsafe global::MtGeomConstraint* NRef => (global::MtGeomConstraint*)MPtr.ToPointer();

		internal override IntPtr SysIntPtr => MPtr;

		/// <summary>
		/// Converts the typed pointer to IntPtr and forwards the two flags as given.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::MtGeomConstraint* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}

		/// <summary>
		/// Both paths pass the flag to base.Dispose, so no cleanup happens here.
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
