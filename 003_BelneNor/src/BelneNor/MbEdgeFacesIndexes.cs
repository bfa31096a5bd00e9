/*
 * Managed handle for a native MbEdgeFacesIndexes object whose address WrappedObject keeps in MPtr.
 * NPtr and NRef both reinterpret MPtr as the native type, and SysIntPtr returns MPtr unchanged.
 * ReplaceNPtr wraps a typed pointer in an IntPtr and lets the base class perform the swap.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public class MbEdgeFacesIndexes : WrappedObject
	{
		public MbEdgeFacesIndexes(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete)
		{
		}

		public MbEdgeFacesIndexes(IntPtr ptr) : base(ptr)
		{
		}

		protected override unsafe void DestroyNativeObject()
		{
			// Passes MPtr as is to obd, then keeps this wrapper alive until the call has returned.
			Module1.obd(this.MPtr.ToPointer());
			GC.KeepAlive(this);
		}

		internal unsafe global::MbEdgeFacesIndexes* NPtr
		{
			get
			{
				return (global::MbEdgeFacesIndexes*)this.MPtr.ToPointer();
			}
		}

		internal unsafe global::MbEdgeFacesIndexes* NRef
		{
			get
			{
				return (global::MbEdgeFacesIndexes*)this.MPtr.ToPointer();
			}
		}

		internal override IntPtr SysIntPtr
		{
			get
			{
				return this.MPtr;
			}
		}

		internal unsafe void ReplaceNPtr(global::MbEdgeFacesIndexes* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			IntPtr ptr2 = new IntPtr((void*)ptr);
			base.ReplaceNPtr(ptr2, isPointerOwner, needDeleteExistingObj);
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			base.Dispose(disposing);
		}
	}
}
