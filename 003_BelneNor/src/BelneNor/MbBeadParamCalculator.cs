/*
 * Wraps a native MbBeadParamCalculator pointer in a WrappedObject, gives other wrappers typed
 * access to it through NPtr and NRef, and frees the native memory when DestroyNativeObject is
 * called.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;

namespace BelneNor
{
	public class MbBeadParamCalculator : WrappedObject
	{
		public MbBeadParamCalculator(IntPtr ptr, bool autodelete)
			: base(ptr, autodelete)
		{
		}

		public MbBeadParamCalculator(IntPtr ptr)
			: base(ptr)
		{
		}

		private void auDeleteObjectEx()
		{
		}

		/// <summary>
		/// Frees the native memory with Module1.delete directly, with no destructor call first and
		/// no null test. GC.KeepAlive keeps this wrapper reachable until the call returns.
		/// </summary>
		protected override unsafe void DestroyNativeObject()
		{
			Module1.delete(MPtr.ToPointer(), 1ul);
			GC.KeepAlive(this);
		}

		internal unsafe global::MbBeadParamCalculator* NPtr => (global::MbBeadParamCalculator*)MPtr.ToPointer();

		internal unsafe global::MbBeadParamCalculator* NRef => (global::MbBeadParamCalculator*)MPtr.ToPointer();

		internal override IntPtr SysIntPtr => MPtr;

		/// <summary>
		/// Turns the typed pointer into an IntPtr and passes both flags unchanged to the base
		/// IntPtr overload.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::MbBeadParamCalculator* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}

		/// <summary>
		/// Both branches pass the flag on to base.Dispose, so this override adds no cleanup of its
		/// own.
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
