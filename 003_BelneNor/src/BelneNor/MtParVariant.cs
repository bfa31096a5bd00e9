/*
 * Wraps a native MtParVariant pointer, gives other wrappers typed access through NPtr and NRef,
 * and frees it through Module1.delete when destroyed.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;

namespace BelneNor
{
	public class MtParVariant : WrappedObject
	{
		public MtParVariant(IntPtr ptr, bool autodelete)
			: base(ptr, autodelete)
		{
		}

		public MtParVariant(IntPtr ptr)
			: base(ptr)
		{
		}

		private void auDeleteObjectEx()
		{
		}

		/// <summary>
		/// Calls Module1.delete directly on the pointer, with no destructor call and no null test.
		/// GC.KeepAlive keeps this wrapper reachable until the call returns.
		/// </summary>
		protected override unsafe void DestroyNativeObject()
		{
			Module1.delete(MPtr.ToPointer(), 24ul);
			GC.KeepAlive(this);
		}

		internal unsafe global::MtParVariant* NPtr => (global::MtParVariant*)MPtr.ToPointer();

		internal unsafe global::MtParVariant* NRef => (global::MtParVariant*)MPtr.ToPointer();

		internal override IntPtr SysIntPtr => MPtr;

		/// <summary>
		/// Wraps the pointer in an IntPtr and calls the base overload with both flags unchanged.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::MtParVariant* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}

		/// <summary>
		/// Forwards the flag to base.Dispose on both paths.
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
