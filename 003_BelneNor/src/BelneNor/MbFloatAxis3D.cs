/*
 * Holds the address of a native MbFloatAxis3D and hands it out as a typed pointer or as an IntPtr.
 * Disposal flows through the base class to DestroyNativeObject, which ends the native item through
 * M3D and then frees it with Interop.Delete.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;

namespace BelneNor
{
	public class MbFloatAxis3D : WrappedObject
	{
		public MbFloatAxis3D(IntPtr ptr, bool autodelete) : base(ptr, autodelete)
		{
		}
		
		public MbFloatAxis3D(IntPtr ptr) : base(ptr)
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
				global::MbFloatAxis3D* this_ = (global::MbFloatAxis3D*) MPtr.ToPointer();

				// This check is necessary if DestroyNativeObject is called twice or if actual addr is valid.
				if (this_ != null)
				{
					// Runs before Interop.Delete because it is given the still-live object;
					// reversing the two would hand it an address that no longer refers to one.
					M3D.MbFloatAxis3D_EndItem(this_);
					Interop.Delete(this_);
				}

				// Keeps this wrapper reachable until both native calls have returned, so the
				// collector cannot finalize it partway through teardown.
				GC.KeepAlive(this);
			}
		}

		
		//Property accessors
		internal unsafe global::MbFloatAxis3D* NPtr
		{
			get
			{
				unsafe
				{
					return (global::MbFloatAxis3D*) MPtr.ToPointer();
				}
			}
		}

		internal unsafe global::MbFloatAxis3D* NRef
		{
			get
			{
				unsafe
				{
					return (global::MbFloatAxis3D*) MPtr.ToPointer();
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

		internal unsafe void ReplaceNPtr(global::MbFloatAxis3D* ptr, [MarshalAs(UnmanagedType.I1)] bool isPointerOwner, [MarshalAs(UnmanagedType.I1)] bool needDeleteExistingObj)
		{
#pragma warning disable IDE0011 // Add braces
			unsafe
			{
				// Resolves to the inherited IntPtr overload; both flags pass through unchanged, so
				// their meaning is defined there.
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
