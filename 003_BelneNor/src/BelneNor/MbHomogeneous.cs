/*
 * Wraps a native MbHomogeneous address, exposing it through NPtr, NRef and SysIntPtr. Teardown is
 * a single Interop.Delete on the stored address, with no M3D call before it.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;

namespace BelneNor
{
	public class MbHomogeneous : WrappedObject
	{
		public MbHomogeneous(IntPtr ptr, bool autodelete) : base(ptr, autodelete)
		{
		}
		
		public MbHomogeneous(IntPtr ptr) : base(ptr)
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
				// The address is read once into a local and converted to a void pointer, so
				// Interop.Delete receives it untyped rather than as an MbHomogeneous pointer.
				IntPtr thisAdr = MPtr;
				Interop.Delete(thisAdr.ToPointer());

				// Placed after the delete so the wrapper stays reachable until the native call has
				// returned.
				GC.KeepAlive(this);
			}
		}
		
		//Property accessors
		internal unsafe global::MbHomogeneous* NPtr
		{
			get
			{
				unsafe
				{
					return (global::MbHomogeneous*) MPtr.ToPointer();
				}
			}
		}

		internal unsafe global::MbHomogeneous* NRef
		{
			get
			{
				unsafe
				{
					return (global::MbHomogeneous*) MPtr.ToPointer();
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

		internal unsafe void ReplaceNPtr(global::MbHomogeneous* ptr, [MarshalAs(UnmanagedType.I1)] bool isPointerOwner, [MarshalAs(UnmanagedType.I1)] bool needDeleteExistingObj)
		{
#pragma warning disable IDE0011 // Add braces
			unsafe
			{
				// Converts the typed pointer to IntPtr and defers to the inherited overload with
				// both flags unchanged.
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
