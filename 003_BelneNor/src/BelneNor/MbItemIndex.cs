/*
 * Managed handle for a native MbItemIndex stored in WrappedObject's MPtr. NPtr and NRef
 * reinterpret MPtr as the native type, and SysIntPtr returns it as is. ReplaceNPtr hands a typed
 * pointer to the base swap, along with the ownership and delete-existing flags.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public class MbItemIndex : WrappedObject
	{
		public MbItemIndex(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete)
		{
		}

		public MbItemIndex(IntPtr ptr) : base(ptr)
		{
		}

		protected override unsafe void DestroyNativeObject()
		{
			global::MbItemIndex* ptr = (global::MbItemIndex*)this.MPtr.ToPointer();
			// A zero MPtr skips both native calls; otherwise nuu runs before nuv on the same
			// pointer.
			if (ptr != null)
			{
				Module1.nuu(ptr);
				Module1.nuv(ptr);
			}
			GC.KeepAlive(this);
		}

		internal unsafe global::MbItemIndex* NPtr
		{
			get
			{
				return (global::MbItemIndex*)this.MPtr.ToPointer();
			}
		}

		internal unsafe global::MbItemIndex* NRef
		{
			get
			{
				return (global::MbItemIndex*)this.MPtr.ToPointer();
			}
		}

		internal override IntPtr SysIntPtr
		{
			get
			{
				return this.MPtr;
			}
		}

		internal unsafe void ReplaceNPtr(global::MbItemIndex* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			base.ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			base.Dispose(disposing);
		}
	}
}
