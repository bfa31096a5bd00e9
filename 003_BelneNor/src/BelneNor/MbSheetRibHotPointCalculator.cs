/*
 * Wraps a native MbSheetRibHotPointCalculator address, exposing it through NPtr, NRef and
 * SysIntPtr and swapping it through ReplaceNPtr. Teardown casts MPtr to the typed pointer. For a
 * non-zero address it first calls M3D.MbSheetRibHotPointCalculator_EndSheetRibCalculator and then
 * Interop.Delete, and GC.KeepAlive keeps the wrapper reachable until those calls have returned.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;

namespace BelneNor
{
	public class MbSheetRibHotPointCalculator : WrappedObject
	{
		public MbSheetRibHotPointCalculator(IntPtr ptr, bool autodelete) : base(ptr, autodelete)
		{
		}
		
		public MbSheetRibHotPointCalculator(IntPtr ptr) : base(ptr)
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
				global::MbSheetRibHotPointCalculator* this_ = (global::MbSheetRibHotPointCalculator*) MPtr.ToPointer();

				// This check is necessary if DestroyNativeObject is called twice or if actual addr is valid.
				if (this_ != null)
				{
					// Precedes the delete because it is passed the object while it still exists.
					M3D.MbSheetRibHotPointCalculator_EndSheetRibCalculator(this_);
					Interop.Delete(this_);
				}

				GC.KeepAlive(this);
			}
		}
		
		//Property accessors
		internal unsafe global::MbSheetRibHotPointCalculator* NPtr
		{
			get
			{
				unsafe
				{
					return (global::MbSheetRibHotPointCalculator*) MPtr.ToPointer();
				}
			}
		}

		internal unsafe global::MbSheetRibHotPointCalculator* NRef
		{
			get
			{
				unsafe
				{
					// Identical to NPtr; both recast MPtr on each read rather than caching a
					// pointer.
					return (global::MbSheetRibHotPointCalculator*) MPtr.ToPointer();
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
 
		internal unsafe void ReplaceNPtr(global::MbSheetRibHotPointCalculator* ptr, [MarshalAs(UnmanagedType.I1)] bool isPointerOwner, [MarshalAs(UnmanagedType.I1)] bool needDeleteExistingObj)
		{
#pragma warning disable IDE0011 // Add braces
			unsafe
			{
				// Wraps the typed pointer as IntPtr for the inherited overload; the two flags are
				// forwarded unchanged.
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
