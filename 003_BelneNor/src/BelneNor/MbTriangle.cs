/*
 * Partial wrapper over a native MbTriangle pointer, exposed to other wrappers as typed pointers.
 * On release, the native destructor runs and the memory is then freed.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;

namespace BelneNor
{
	public partial class MbTriangle : WrappedObject
	{
		public MbTriangle(IntPtr ptr, bool autodelete)
			: base(ptr, autodelete)
		{
		}

		public MbTriangle(IntPtr ptr)
			: base(ptr)
		{
		}

		private void auDeleteObjectEx()
		{
		}

		/// <summary>
		/// For a pointer that is not null, it calls MbTriangle_Destruct first and then
		/// Module1.delete. A null pointer causes no native call. GC.KeepAlive keeps the wrapper
		/// reachable through the release.
		/// </summary>
		protected override unsafe void DestroyNativeObject()
		{
			global::MbTriangle* nPtr = (global::MbTriangle*)MPtr.ToPointer();
			if (nPtr != null)
			{
				Module1.MbTriangle_Destruct(nPtr);
				Module1.delete(nPtr, 12ul);
			}
			GC.KeepAlive(this);
		}

		internal unsafe global::MbTriangle* NPtr => (global::MbTriangle*)MPtr.ToPointer();

		internal unsafe global::MbTriangle* NRef => (global::MbTriangle*)MPtr.ToPointer();

		internal override IntPtr SysIntPtr => MPtr;

		/// <summary>
		/// Forwards the pointer as an IntPtr with the ownership flags as given.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::MbTriangle* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}

		/// <summary>
		/// Both branches hand the flag to base.Dispose and add nothing else.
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
