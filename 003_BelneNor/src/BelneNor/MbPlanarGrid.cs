/*
 * Managed handle for a native MbPlanarGrid held in MPtr. It has no DestroyNativeObject override,
 * so WrappedObject's version applies. NPtr and NRef reinterpret MPtr, SysIntPtr returns it, and
 * ReplaceNPtr forwards a typed pointer to the base swap.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public class MbPlanarGrid : WrappedObject
	{
		public MbPlanarGrid(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete)
		{
		}

		public MbPlanarGrid(IntPtr ptr) : base(ptr)
		{
		}

		internal unsafe global::MbPlanarGrid* NPtr
		{
			get
			{
				return (global::MbPlanarGrid*)this.MPtr.ToPointer();
			}
		}

		internal unsafe global::MbPlanarGrid* NRef
		{
			get
			{
				return (global::MbPlanarGrid*)this.MPtr.ToPointer();
			}
		}

		internal override IntPtr SysIntPtr
		{
			get
			{
				return this.MPtr;
			}
		}

		internal unsafe void ReplaceNPtr(global::MbPlanarGrid* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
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
