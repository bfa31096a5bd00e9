/*
 * Wraps a native GCE_spline pointer. Teardown first runs Module1.odp on the object and then
 * Module1.delete, and skips both when the stored pointer is null.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public class GCE_spline : WrappedObject
	{
		internal unsafe global::GCE_spline* NPtr => (global::GCE_spline*)base.MPtr.ToPointer();

		internal unsafe global::GCE_spline* NRef => (global::GCE_spline*)base.MPtr.ToPointer();

		internal override IntPtr SysIntPtr => base.MPtr;

		public GCE_spline(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
			: base(ptr, autodelete)
		{
		}

		public GCE_spline(IntPtr ptr)
			: base(ptr)
		{
		}

		internal unsafe void ReplaceNPtr(global::GCE_spline* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}

		protected override void DestroyNativeObject()
		{
			unsafe
			{
				global::GCE_spline* ptr = (global::GCE_spline*)MPtr.ToPointer();
				// A null pointer means there is nothing to release, so neither native call is
				// made.
				if (ptr != null)
				{
					// odp runs before delete, so it never receives a pointer that has already been
					// handed to delete.
					Module1.odp(ptr);
					Module1.delete(ptr, 144uL);
				}
			}
			// Keeps the wrapper alive until both native calls have returned.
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
