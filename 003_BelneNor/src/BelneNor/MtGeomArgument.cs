/*
 * Wraps a native MtGeomArgument and offers two native comparisons against another argument. Both
 * comparisons refuse to run on an empty wrapper. Release runs the native destructor and then frees
 * the memory.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;

namespace BelneNor
{
	public class MtGeomArgument : WrappedObject
	{
		public MtGeomArgument(IntPtr ptr, bool autodelete)
			: base(ptr, autodelete)
		{
		}

		public MtGeomArgument(IntPtr ptr)
			: base(ptr)
		{
		}

		/// <summary>
		/// Throws ObjectDisposedException when this wrapper holds no native object, before any
		/// pointer is read. The other argument is passed through Module1.NPtrNotNull, and
		/// GC.KeepAlive keeps this wrapper alive until the native result is back.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool IsSame(MtGeomArgument other)
		{
			if (IsEmptyWrapper)
			{
				throw new ObjectDisposedException("");
			}
			bool result = Module1.MtGeomArgument_IsSame((global::MtGeomArgument*)MPtr.ToPointer(), Module1.NPtrNotNull(other));
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Uses the same guard and call pattern as IsSame but calls the native item-reference
		/// comparison. The two checks can therefore give different answers for the same pair.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool IsSameItemReference(MtGeomArgument other)
		{
			if (IsEmptyWrapper)
			{
				throw new ObjectDisposedException("");
			}
			bool result = Module1.MtGeomArgument_IsSameItemReference((global::MtGeomArgument*)MPtr.ToPointer(), Module1.NPtrNotNull(other));
			GC.KeepAlive(this);
			return result;
		}

		private void auDeleteObjectEx()
		{
		}

		/// <summary>
		/// Skips a null pointer. Otherwise it calls MtGeomArgument_Destruct and then
		/// Module1.delete, in that order.
		/// </summary>
		protected override unsafe void DestroyNativeObject()
		{
			global::MtGeomArgument* nPtr = (global::MtGeomArgument*)MPtr.ToPointer();
			if (nPtr != null)
			{
				Module1.MtGeomArgument_Destruct(nPtr);
				Module1.delete(nPtr, 32ul);
			}
			GC.KeepAlive(this);
		}

		internal unsafe global::MtGeomArgument* NPtr => (global::MtGeomArgument*)MPtr.ToPointer();

		internal unsafe global::MtGeomArgument* NRef => (global::MtGeomArgument*)MPtr.ToPointer();

		internal override IntPtr SysIntPtr => MPtr;

		/// <summary>
		/// Turns the typed pointer into an IntPtr and passes both flags unchanged to the base
		/// overload.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::MtGeomArgument* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
				}
				finally
				{
					base.Dispose(disposing: true);
				}
			}
			else
			{
				base.Dispose(disposing: false);
			}
		}
	}
}
