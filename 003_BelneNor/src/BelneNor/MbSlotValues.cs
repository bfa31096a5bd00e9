/*
 * Managed handle for a native MbSlotValues held in MPtr. NPtr and NRef reinterpret MPtr as the
 * native type, and SysIntPtr returns it as is. ReplaceNPtr wraps a typed pointer in IntPtr and
 * lets WrappedObject handle the ownership flags.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public class MbSlotValues : WrappedObject
	{
		public MbSlotValues(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete)
		{
		}

		public MbSlotValues(IntPtr ptr) : base(ptr)
		{
		}

		protected override unsafe void DestroyNativeObject()
		{
			// Releases MPtr through Module1.delete, with 24 passed alongside the pointer.
			Module1.delete(this.MPtr.ToPointer(), 24uL);
			GC.KeepAlive(this);
		}

		internal unsafe global::MbSlotValues* NPtr
		{
			get
			{
				return (global::MbSlotValues*)this.MPtr.ToPointer();
			}
		}

		internal unsafe global::MbSlotValues* NRef
		{
			get
			{
				return (global::MbSlotValues*)this.MPtr.ToPointer();
			}
		}

		internal override IntPtr SysIntPtr
		{
			get
			{
				return this.MPtr;
			}
		}

		internal unsafe void ReplaceNPtr(global::MbSlotValues* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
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
