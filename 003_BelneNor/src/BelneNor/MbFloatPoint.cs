/*
 * Managed handle for a native MbFloatPoint held in the base class's MPtr. NPtr and NRef both
 * reinterpret MPtr as the native type, and SysIntPtr returns it unchanged. The typed ReplaceNPtr
 * converts its pointer to IntPtr and defers ownership handling to WrappedObject.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public class MbFloatPoint : WrappedObject
	{
		public MbFloatPoint(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete)
		{
		}

		public MbFloatPoint(IntPtr ptr) : base(ptr)
		{
		}

		protected override unsafe void DestroyNativeObject()
		{
			// Releases MPtr through Module1.delete, with 8 passed alongside the pointer.
			Module1.delete(this.MPtr.ToPointer(), 8uL);
			GC.KeepAlive(this);
		}

		internal unsafe global::MbFloatPoint* NPtr
		{
			get
			{
				return (global::MbFloatPoint*)this.MPtr.ToPointer();
			}
		}

		internal unsafe global::MbFloatPoint* NRef
		{
			get
			{
				return (global::MbFloatPoint*)this.MPtr.ToPointer();
			}
		}

		internal override IntPtr SysIntPtr
		{
			get
			{
				return this.MPtr;
			}
		}

		internal unsafe void ReplaceNPtr(global::MbFloatPoint* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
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
