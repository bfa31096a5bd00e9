/*
 * Gives typed access to a pointer stored in the WrappedObject base as the unmanaged ModifyValues
 * struct. Constructors hand the pointer, and optionally the autodelete flag, to the base; teardown
 * runs in DestroyNativeObject.
 */
namespace BelneNor
{
	using System;
	using System.Runtime.ExceptionServices;
	using System.Runtime.InteropServices;

	public class ModifyValues : WrappedObject
	{
		public ModifyValues(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete)
		{
		}

		public ModifyValues(IntPtr ptr) : base(ptr)
		{
		}

		/// <summary>
		/// A null pointer skips both calls; otherwise Module1.nyz runs before Module1.delete, and
		/// GC.KeepAlive keeps this wrapper reachable until they finish.
		/// </summary>
		unsafe protected override void DestroyNativeObject()
		{
			global::ModifyValues* nativePtr = (global::ModifyValues*) MPtr.ToPointer();
			if (nativePtr != null)
			{
				Module1.nyz(nativePtr);
				Module1.delete(nativePtr, 0x50L);
			}
			GC.KeepAlive(this);
		}

		internal unsafe global::ModifyValues* NPtr
		{
			get
			{
				return (global::ModifyValues*) MPtr.ToPointer();
			}
		}

		internal unsafe global::ModifyValues* NRef
		{
			get
			{
				return (global::ModifyValues*) MPtr.ToPointer();
			}
		}

		internal override IntPtr SysIntPtr
		{
			get
			{
				return MPtr;
			}
		}

		/// <summary>
		/// Wraps the raw pointer in an IntPtr and leaves ownership and deletion of the old object
		/// to the base flags.
		/// </summary>
		unsafe internal void ReplaceNPtr(global::ModifyValues* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			base.ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}
	}
}
