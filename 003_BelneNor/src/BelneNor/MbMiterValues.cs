/*
 * Managed handle for a native MbMiterValues, built on MbClosedCornerValues and kept in MPtr. NPtr
 * and NRef reinterpret MPtr as the native type, and SysIntPtr returns it unchanged. ReplaceNPtr
 * converts a typed pointer to IntPtr for the base swap.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public class MbMiterValues : MbClosedCornerValues
	{
		public MbMiterValues(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete)
		{
		}

		public MbMiterValues(IntPtr ptr) : base(ptr)
		{
		}

		protected override unsafe void DestroyNativeObject()
		{
			global::MbMiterValues* ptr = (global::MbMiterValues*)this.MPtr.ToPointer();
			// On a non-null pointer it runs obe and then delete with 104; a zero MPtr skips both
			// calls. This override does not call base.DestroyNativeObject.
			if (ptr != null)
			{
				Module1.obe(ptr);
				Module1.delete(ptr, 104uL);
			}
			GC.KeepAlive(this);
		}

		internal unsafe global::MbMiterValues* NPtr
		{
			get
			{
				return (global::MbMiterValues*)this.MPtr.ToPointer();
			}
		}

		internal unsafe global::MbMiterValues* NRef
		{
			get
			{
				return (global::MbMiterValues*)this.MPtr.ToPointer();
			}
		}

		internal override IntPtr SysIntPtr
		{
			get
			{
				return this.MPtr;
			}
		}

		internal unsafe void ReplaceNPtr(global::MbMiterValues* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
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
