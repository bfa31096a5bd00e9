/*
 * Wraps a native MbSpaceParamPnt address and exposes one value, paramPnt. Each read of paramPnt
 * calls M3D.MbSpaceParamPnt_paramPnt on the current native pointer and wraps the result in a new
 * MbCartPoint. Teardown calls M3D.MbSpaceParamPnt_EndSpaceParamPnt and then Interop.Delete on a
 * non-zero address.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;
using BelneNor;

namespace BelneNor
{
	public class MbSpaceParamPnt : WrappedObject
	{
		public MbSpaceParamPnt(IntPtr ptr, bool autodelete) : base(ptr, autodelete)
		{
		}
		
		public MbSpaceParamPnt(IntPtr ptr) : base(ptr)
		{
		}

		/// <summary>
		/// Each get builds a fresh MbCartPoint from whatever the native call returns. No value is
		/// cached, so two reads give two distinct wrapper objects.
		/// </summary>
		public MbCartPoint paramPnt
				{
						get
						{
								unsafe
								{
										IntPtr heapObject = MPtr;
										MbCartPoint paramPntValue = new MbCartPoint(M3D.MbSpaceParamPnt_paramPnt((global::MbSpaceParamPnt*) heapObject.ToPointer()));
										// Comes after the native call so the collector cannot
										// reclaim this wrapper while that call is still using its
										// pointer.
										GC.KeepAlive(this);
										return paramPntValue;
								}
						}
				}
		
		private void Reserved()
		{
		}

		//Destructor
		protected override void DestroyNativeObject()
		{
			unsafe
			{
				global::MbSpaceParamPnt* this_ = (global::MbSpaceParamPnt*) MPtr.ToPointer();

				// This check is necessary if DestroyNativeObject is called twice or if actual addr is valid.
				if (this_ != null)
				{
					// Runs on the live object, so it must come before Interop.Delete.
					M3D.MbSpaceParamPnt_EndSpaceParamPnt(this_);
					Interop.Delete(this_);
				}

				GC.KeepAlive(this);
			}
			
		}
		
		//Property accessors
		internal unsafe global::MbSpaceParamPnt* NPtr
		{
			get
			{
				unsafe
				{
					return (global::MbSpaceParamPnt*) MPtr.ToPointer();
				}
			}
		}

		internal unsafe global::MbSpaceParamPnt* NRef
		{
			get
			{
				unsafe
				{
					return (global::MbSpaceParamPnt*) MPtr.ToPointer();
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

		internal unsafe void ReplaceNPtr(global::MbSpaceParamPnt* ptr, [MarshalAs(UnmanagedType.I1)] bool isPointerOwner, [MarshalAs(UnmanagedType.I1)] bool needDeleteExistingObj)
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
