/*
 * Wraps a native MbShellsIntersectionData that WrappedObject holds as an IntPtr, and casts MPtr
 * back to the native type wherever native code needs it. GetFaceNumbers hands a caller-supplied
 * SizeT_StdVector to native code along with the first flag. DestroyNativeObject supplies the
 * release steps for the native object. ReplaceNPtr turns a typed pointer into an IntPtr for the
 * base's version.
 */
using TelvoVel;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace NetMELROZO
{
	public class MbShellsIntersectionData : WrappedObject
	{
		public MbShellsIntersectionData(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete)
		{
			return;
		}

		public MbShellsIntersectionData(IntPtr ptr) : base(ptr)
		{
			return;
		}

		public unsafe void GetFaceNumbers([MarshalAs(UnmanagedType.U1)] bool first, SizeT_StdVector numbers)
		{
			global::MbShellsIntersectionData* ptr;
			NativeStdLayouts.wo* ptr2;
			// The native call gets the vector's storage through SizeT_StdVectorNRef, so a null
			// numbers argument throws NullReferenceException here.
			Module1.nhu(ptr = (global::MbShellsIntersectionData*)this.MPtr.ToPointer(), first, ptr2 = numbers.SizeT_StdVectorNRef());
			GC.KeepAlive(this);
		}

		internal unsafe global::MbShellsIntersectionData* NPtr
		{
			get
			{
				return (global::MbShellsIntersectionData*)this.MPtr.ToPointer();
			}
		}

		internal unsafe global::MbShellsIntersectionData* NRef
		{
			get
			{
				return (global::MbShellsIntersectionData*)this.MPtr.ToPointer();
			}
		}

		internal unsafe void ReplaceNPtr(global::MbShellsIntersectionData* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			base.ReplaceNPtr((IntPtr)((void*)ptr), isPointerOwner, needDeleteExistingObj);
		}

		protected override unsafe void DestroyNativeObject()
		{
			global::MbShellsIntersectionData* ptr;
			// A null pointer skips both native calls, so an empty wrapper passes through without
			// effect.
			if ((ptr = (global::MbShellsIntersectionData*)this.MPtr.ToPointer()) != null)
			{
				Module1.nig(ptr);
				Module1.delete(ptr, 96UL);
			}
			GC.KeepAlive(this);
		}

		internal override IntPtr SysIntPtr
		{
			get
			{
				return this.MPtr;
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
		{
			if (A_0)
			{
				try
				{
					return;
				}
				finally
				{
					base.Dispose(true);
				}
			}
			base.Dispose(false);
		}
	}
}
