/*
 * Wraps a native MeshSurfaceValues object on top of WrappedObject, which stores the pointer as an
 * IntPtr in MPtr. DestroyNativeObject runs the native destroy routine and then
 * NativeMethods.Delete on the same pointer, and it skips both when the pointer is null. NPtr, NRef
 * and SysIntPtr all read MPtr. ReplaceNPtr turns a typed pointer into an IntPtr and hands it to
 * the base. Dispose passes its flag straight through to the base class.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

#pragma warning disable 1591

namespace BelneNor
{
	public class MeshSurfaceValues : WrappedObject
	{
		#region Constructors
		public MeshSurfaceValues(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
			: base (ptr, autodelete)
		{}

		public MeshSurfaceValues(IntPtr ptr)
			: base (ptr)
		{}
		#endregion

		#region Destructors
		protected override unsafe void DestroyNativeObject()
		{
#pragma warning disable 219
			unsafe
			{
				global::MeshSurfaceValues* native;
				native = (global::MeshSurfaceValues *)this.MPtr.ToPointer();
				// A null MPtr means there is nothing to free, so an empty wrapper is torn down
				// without any native call.
				if (native != null)
				{
					NativeMethods.MeshSurfaceValues_Destroy(native);
					NativeMethods.Delete(native, 328ul);
				}
				GC.KeepAlive(this);
			}
#pragma warning restore 219
		}
		#endregion

		internal unsafe global::MeshSurfaceValues* NPtr
		{
			get { return (global::MeshSurfaceValues *) this.MPtr.ToPointer(); }
		}
		internal unsafe global::MeshSurfaceValues* NRef
		{
			get { return (global::MeshSurfaceValues *) this.MPtr.ToPointer(); }
		}

		internal override System.IntPtr SysIntPtr
		{
			get { return this.MPtr; }
		}

		#region Additional methods
		internal unsafe void ReplaceNPtr(global::MeshSurfaceValues* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			IntPtr new_ptr = new IntPtr(ptr);

			// The conversion to IntPtr lets the base class apply its own ownership and deletion
			// rules to the typed pointer.
			base.ReplaceNPtr(new_ptr, isPointerOwner, needDeleteExistingObj);
		}
		#endregion Additional methods
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Both branches end in the base Dispose, passing the disposing flag on unchanged.
			if (disposing)
			{
				try
				{
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
