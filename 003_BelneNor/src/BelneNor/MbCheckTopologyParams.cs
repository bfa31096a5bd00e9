/*
 * Wraps a native MbCheckTopologyParams pointer and exposes it as typed pointers. Release uses a
 * destructor call followed by the type's own auDeleteObject, not Module1.delete.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;

namespace BelneNor
{
	public class MbCheckTopologyParams : WrappedObject
	{
		public MbCheckTopologyParams(IntPtr ptr, bool autodelete)
			: base(ptr, autodelete)
		{
		}

		public MbCheckTopologyParams(IntPtr ptr)
			: base(ptr)
		{
		}

		private void auDeleteObjectEx()
		{
		}

		/// <summary>
		/// A null pointer is skipped. Otherwise MbCheckTopologyParams_Destruct runs first and
		/// MbCheckTopologyParams_auDeleteObject then frees the object, in that order. GC.KeepAlive
		/// keeps the wrapper reachable until both have returned.
		/// </summary>
		protected override unsafe void DestroyNativeObject()
		{
			global::MbCheckTopologyParams* nPtr = (global::MbCheckTopologyParams*)MPtr.ToPointer();
			if (nPtr != null)
			{
				Module1.MbCheckTopologyParams_Destruct(nPtr);
				Module1.MbCheckTopologyParams_auDeleteObject(nPtr);
			}
			GC.KeepAlive(this);
		}

		internal unsafe global::MbCheckTopologyParams* NPtr => (global::MbCheckTopologyParams*)MPtr.ToPointer();

		internal unsafe global::MbCheckTopologyParams* NRef => (global::MbCheckTopologyParams*)MPtr.ToPointer();

		internal override IntPtr SysIntPtr => MPtr;

		/// <summary>
		/// Puts the typed pointer in an IntPtr and forwards the two flags unchanged.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::MbCheckTopologyParams* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}

		/// <summary>
		/// Hands the flag to base.Dispose in both branches, so this override adds no release steps.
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
