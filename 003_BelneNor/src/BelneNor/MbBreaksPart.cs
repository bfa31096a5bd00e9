/*
 * Wraps a native MbBreaksPart, and its one public member reads fixedPoint from that object. NPtr
 * and NRef give other wrappers the typed pointer. On release, the native destructor runs and then
 * the memory is freed.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;

namespace BelneNor
{
	public class MbBreaksPart : WrappedObject
	{
		/// <summary>
		/// Each read calls MbBreaksPart_fixedPoint on the current pointer and wraps the result in a
		/// new MbCartPoint. GC.KeepAlive keeps this wrapper reachable until the native call has
		/// returned.
		/// </summary>
		public unsafe MbCartPoint fixedPoint
		{
			get
			{
				MbCartPoint result = new MbCartPoint(Module1.MbBreaksPart_fixedPoint((global::MbBreaksPart*)MPtr.ToPointer()));
				GC.KeepAlive(this);
				return result;
			}
		}

		public MbBreaksPart(IntPtr ptr, bool autodelete)
			: base(ptr, autodelete)
		{
		}

		public MbBreaksPart(IntPtr ptr)
			: base(ptr)
		{
		}

		private void auDeleteObjectEx()
		{
		}

		/// <summary>
		/// A null pointer skips both steps. Otherwise the object is destructed first and then
		/// passed to Module1.delete.
		/// </summary>
		protected override unsafe void DestroyNativeObject()
		{
			global::MbBreaksPart* nPtr = (global::MbBreaksPart*)MPtr.ToPointer();
			if (nPtr != null)
			{
				Module1.MbBreaksPart_Destruct(nPtr);
				Module1.delete(nPtr, 40ul);
			}
			GC.KeepAlive(this);
		}

		internal unsafe global::MbBreaksPart* NPtr => (global::MbBreaksPart*)MPtr.ToPointer();

		internal unsafe global::MbBreaksPart* NRef => (global::MbBreaksPart*)MPtr.ToPointer();

		internal override IntPtr SysIntPtr => MPtr;

		/// <summary>
		/// Passes the typed pointer to the IntPtr overload and keeps both flags as given.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::MbBreaksPart* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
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
