/*
 * Wraps a native MbNamePairList address and exposes it to other wrapper code as a typed pointer or
 * an IntPtr. When the wrapper is destroyed, a non-zero address is first passed to
 * M3D.MbNamePairList_EndOperationsInItem and then to Interop.Delete. GC.KeepAlive holds the
 * wrapper until those native calls complete.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;

namespace BelneNor
{
	public class MbNamePairList : WrappedObject
	{
		public MbNamePairList(IntPtr ptr, bool autodelete) : base(ptr, autodelete)
		{
		}
		
		public MbNamePairList(IntPtr ptr) : base(ptr)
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
				global::MbNamePairList* this_ = (global::MbNamePairList*) MPtr.ToPointer();

				// This check is necessary if DestroyNativeObject is called twice or if actual addr is valid.
				if (this_ != null)
				{
					// Comes first because it is given the live object; after Interop.Delete the
					// address would no longer refer to one.
					M3D.MbNamePairList_EndOperationsInItem(this_);
					Interop.Delete(this_);
				}

				GC.KeepAlive(this);
			}
		}
		
		//Property accessors
		internal unsafe global::MbNamePairList* NPtr
		{
			get
			{
				unsafe
				{
					return (global::MbNamePairList*) MPtr.ToPointer();
				}
			}
		}

		internal unsafe global::MbNamePairList* NRef
		{
			get
			{
				unsafe
				{
					return (global::MbNamePairList*) MPtr.ToPointer();
				}
			}
		}
		
		/// <summary>
		/// Overrides the base accessor to return MPtr as stored, with no typed cast.
		/// </summary>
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

		internal unsafe void ReplaceNPtr(global::MbNamePairList* ptr, [MarshalAs(UnmanagedType.I1)] bool isPointerOwner, [MarshalAs(UnmanagedType.I1)] bool needDeleteExistingObj)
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
