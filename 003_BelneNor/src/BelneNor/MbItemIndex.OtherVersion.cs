/*
 * Wraps a native MbItemIndex pointer, exposes it through NPtr and NRef, and releases it with the
 * type's destructor followed by its own auDeleteObject.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;

namespace BelneNor
{
	public class MbItemIndex : WrappedObject
	{
		public MbItemIndex(IntPtr ptr, bool autodelete)
			: base(ptr, autodelete)
		{
		}

		public MbItemIndex(IntPtr ptr)
			: base(ptr)
		{
		}

		private void auDeleteObjectEx()
		{
		}

		/// <summary>
		/// A null pointer skips release. Otherwise MbItemIndex_Destruct runs before
		/// MbItemIndex_auDeleteObject, and GC.KeepAlive keeps the wrapper reachable until both
		/// return.
		/// </summary>
		protected override unsafe void DestroyNativeObject()
		{
			global::MbItemIndex* nPtr = (global::MbItemIndex*)MPtr.ToPointer();
			if (nPtr != null)
			{
				Module1.MbItemIndex_Destruct(nPtr);
				Module1.MbItemIndex_auDeleteObject(nPtr);
			}
			GC.KeepAlive(this);
		}

		internal unsafe global::MbItemIndex* NPtr => (global::MbItemIndex*)MPtr.ToPointer();

		internal unsafe global::MbItemIndex* NRef => (global::MbItemIndex*)MPtr.ToPointer();

		internal override IntPtr SysIntPtr => MPtr;

		/// <summary>
		/// Wraps the typed pointer in an IntPtr and hands it to the base overload with both flags
		/// unchanged.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::MbItemIndex* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			IntPtr ptr2 = new IntPtr(ptr);
			ReplaceNPtr(ptr2, isPointerOwner, needDeleteExistingObj);
		}

		/// <summary>
		/// A_0 plays the role of the disposing flag. Both branches pass it to base.Dispose, and
		/// this override does no release of its own.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
		{
			if (A_0)
			{
				try
				{
				}
				finally
				{
					base.Dispose(A_0: true);
				}
			}
			else
			{
				base.Dispose(A_0: false);
			}
		}
	}
}
