/*
 * Wraps a native MbIdArr address, exposing it through NPtr, NRef and SysIntPtr and letting
 * ReplaceNPtr swap it. No DestroyNativeObject override appears, so releasing the native object is
 * left entirely to WrappedObject.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;

namespace BelneNor
{
	public class MbIdArr : WrappedObject
	{
		/// <summary>
		/// autodelete goes to the base constructor as given; the single-argument overload leaves
		/// that choice to the base.
		/// </summary>
		public MbIdArr(IntPtr ptr, bool autodelete) : base(ptr, autodelete)
		{
		}
		
		public MbIdArr(IntPtr ptr) : base(ptr)
		{
		}
		
		private void Reserved()
		{
		}
		
		//Property accessors
		internal unsafe global::MbIdArr* NPtr
		{
			get
			{
				unsafe
				{
					return (global::MbIdArr*) MPtr.ToPointer();
				}
			}
		}

		internal unsafe global::MbIdArr* NRef
		{
			get
			{
				unsafe
				{
					return (global::MbIdArr*) MPtr.ToPointer();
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

		internal unsafe void ReplaceNPtr(global::MbIdArr* ptr, [MarshalAs(UnmanagedType.I1)] bool isPointerOwner, [MarshalAs(UnmanagedType.I1)] bool needDeleteExistingObj)
		{
#pragma warning disable IDE0011 // Add braces
			unsafe
			{
				// new IntPtr(ptr) turns the typed pointer into the form the inherited overload
				// takes; a null pointer becomes IntPtr.Zero.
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
