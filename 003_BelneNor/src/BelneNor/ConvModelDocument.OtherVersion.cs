/*
 * Wraps a native C3dModelDocument pointer on top of WrappedObject, which keeps the handle as MPtr.
 * The typed accessors reinterpret that handle, and ReplaceNPtr turns a typed pointer back into an
 * IntPtr for the base. Disposal goes straight to the base.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public class ConvModelDocument : WrappedObject
	{
		public ConvModelDocument(nint ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
			: base(ptr, autodelete)
		{
		}

		public ConvModelDocument(nint ptr)
			: base(ptr)
		{
		}

		/// <summary>
		/// NPtr and NRef hide the base members and return the same cast of MPtr; a zero MPtr gives
		/// a null pointer.
		/// </summary>
		internal unsafe new C3dModelDocument* NPtr
		{
			get
			{
				IntPtr mPtr = MPtr;
				return (C3dModelDocument*)mPtr.ToPointer();
			}
		}

		internal unsafe new C3dModelDocument* NRef
		{
			get
			{
				IntPtr mPtr = MPtr;
				return (C3dModelDocument*)mPtr.ToPointer();
			}
		}

		internal override nint SysIntPtr => MPtr;

		internal unsafe void ReplaceNPtr(C3dModelDocument* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			IntPtr ptr2 = new IntPtr((void*)ptr);
			base.ReplaceNPtr(ptr2, isPointerOwner, needDeleteExistingObj);
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				base.Dispose(true);
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
