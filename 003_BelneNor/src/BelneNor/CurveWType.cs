/*
 * Wraps a native CurveWType pointer held by WrappedObject, exposing it as a typed pointer and
 * passing pointer replacement and disposal to the base. NPtr and NRef cast the same MPtr, and
 * SysIntPtr returns it untyped. No DestroyNativeObject override is declared here, so freeing is
 * left to WrappedObject.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public class CurveWType : WrappedObject
	{
		/// <summary>
		/// The cast reads MPtr on every access, so after ReplaceNPtr it points at the new object.
		/// </summary>
		internal unsafe global::CurveWType* NPtr => (global::CurveWType*)base.MPtr.ToPointer();

		internal unsafe global::CurveWType* NRef => (global::CurveWType*)base.MPtr.ToPointer();

		internal override IntPtr SysIntPtr => base.MPtr;

		public CurveWType(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
			: base(ptr, autodelete)
		{
		}

		public CurveWType(IntPtr ptr)
			: base(ptr)
		{
		}

		internal unsafe void ReplaceNPtr(global::CurveWType* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}

		/// <summary>
		/// Both branches call the base with the same flag, so disposing and finalizer paths free
		/// the native object identically.
		/// </summary>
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
