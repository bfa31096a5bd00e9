/*
 * Wraps a native DiskreteLengthData pointer held by WrappedObject and exposes it as a typed
 * pointer and as a raw IntPtr. Destruction hands the pointer to Module1.delete, and Dispose
 * forwards its flag to the base class.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public class DiskreteLengthData : WrappedObject
	{
		internal unsafe global::DiskreteLengthData* NPtr => (global::DiskreteLengthData*)base.MPtr.ToPointer();

		internal unsafe global::DiskreteLengthData* NRef => (global::DiskreteLengthData*)base.MPtr.ToPointer();

		internal override IntPtr SysIntPtr => base.MPtr;

		public DiskreteLengthData(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
			: base(ptr, autodelete)
		{
		}

		public DiskreteLengthData(IntPtr ptr)
			: base(ptr)
		{
		}

		internal unsafe void ReplaceNPtr(global::DiskreteLengthData* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}

		protected override void DestroyNativeObject()
		{
			unsafe
			{
				// Hands the stored pointer, together with a fixed constant, to Module1.delete.
				Module1.delete(MPtr.ToPointer(), 8uL);
			}
			// Keeps the wrapper reachable until the native call returns, so the finalizer cannot
			// run in the middle of it.
			GC.KeepAlive(this);
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				base.Dispose(true);
				return;
			}
			base.Dispose(false);
		}
	}
}
