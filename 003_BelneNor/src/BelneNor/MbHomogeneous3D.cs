/*
 * Wraps a native MbHomogeneous3D address and exposes it as typed pointers through NPtr and NRef
 * and as an IntPtr through SysIntPtr. Destroying the native side is a single untyped
 * Interop.Delete on MPtr, with no M3D end call first.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;

namespace BelneNor
{
	public class MbHomogeneous3D : WrappedObject
	{
		public MbHomogeneous3D(IntPtr ptr, bool autodelete) : base(ptr, autodelete)
		{
		}
		
		public MbHomogeneous3D(IntPtr ptr) : base(ptr)
		{
		}
		
		private void Reserved()
		{
		}

		//Destructor
		protected override void DestroyNativeObject()
		{
			unsafe
			{
				IntPtr thisAdr = MPtr;
				// The pointer is untyped here, so no MbHomogeneous3D-specific call is made before
				// the delete.
				Interop.Delete(thisAdr.ToPointer());

				GC.KeepAlive(this);
			}
		}
		
		//Property accessors
		internal unsafe global::MbHomogeneous3D* NPtr
		{
			get
			{
				unsafe
				{
					// Nothing is cached; each read recasts the current MPtr.
					return (global::MbHomogeneous3D*) MPtr.ToPointer();
				}
			}
		}

		internal unsafe global::MbHomogeneous3D* NRef
		{
			get
			{
				unsafe
				{
					return (global::MbHomogeneous3D*) MPtr.ToPointer();
				}
			}
		}
		
		internal override IntPtr SysIntPtr
		{
			get
			{
				unsafe 
				{
					return MPtr;
				}
			}
		}

		internal unsafe void ReplaceNPtr(global::MbHomogeneous3D* ptr, [MarshalAs(UnmanagedType.I1)] bool isPointerOwner, [MarshalAs(UnmanagedType.I1)] bool needDeleteExistingObj)
		{
#pragma warning disable IDE0011 // Add braces
			unsafe
			{
				ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
			}
#pragma warning restore IDE0011 // Add braces
		}
		
		#region IDisposable Support
		#pragma warning disable CA1063, IDE1006, IDE0018
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.I1)]bool disposing)
		{
			if(disposing)
			{
				// The disposing flag is passed to the base unchanged in both branches, so this
				// override adds no behaviour of its own.
				base.Dispose(true);
			}
			else
			{
				base.Dispose(false);
			}
		}
		#pragma warning restore
		#endregion

	}
}
