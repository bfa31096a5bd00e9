/*
 * Wraps a native MbGridSegment pointer so other wrappers can reach it as a typed pointer through
 * NPtr or NRef. Release runs the native destructor and then frees the memory.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;

namespace BelneNor
{
	public class MbGridSegment : WrappedObject
	{
		public MbGridSegment(IntPtr ptr, bool autodelete)
			: base(ptr, autodelete)
		{
		}

		public MbGridSegment(IntPtr ptr)
			: base(ptr)
		{
		}

		private void auDeleteObjectEx()
		{
		}

		/// <summary>
		/// Leaves a null pointer alone. Otherwise it calls MbGridSegment_Destruct and then
		/// Module1.delete, in that order, and GC.KeepAlive keeps the wrapper alive across both
		/// calls.
		/// </summary>
		protected override unsafe void DestroyNativeObject()
		{
			global::MbGridSegment* nPtr = (global::MbGridSegment*)MPtr.ToPointer();
			if (nPtr != null)
			{
				Module1.MbGridSegment_Destruct(nPtr);
				Module1.delete(nPtr, 24ul);
			}
			GC.KeepAlive(this);
		}

		internal unsafe global::MbGridSegment* NPtr => (global::MbGridSegment*)MPtr.ToPointer();

		internal unsafe global::MbGridSegment* NRef => (global::MbGridSegment*)MPtr.ToPointer();

		internal override IntPtr SysIntPtr => MPtr;

		/// <summary>
		/// Passes the pointer on as an IntPtr with the flags unchanged.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::MbGridSegment* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}

		/// <summary>
		/// Forwards the flag to base.Dispose in both branches and does no cleanup here.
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
