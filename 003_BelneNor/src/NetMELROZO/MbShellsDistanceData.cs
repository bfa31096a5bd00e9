/*
 * Wraps a native shells-distance record through WrappedObject, casting MPtr to the native type for
 * NPtr and NRef. DestroyNativeObject deletes the record as a 104-byte block, and ReplaceNPtr
 * forwards a typed pointer to the base IntPtr version.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace NetMELROZO
{
	public class MbShellsDistanceData : WrappedObject
	{
		public MbShellsDistanceData(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
			: base(ptr, autodelete)
		{
		}

		public MbShellsDistanceData(IntPtr ptr)
			: base(ptr)
		{
		}

		/// <summary>
		/// Unlike MbCurvature, this class is not sealed, so a derived class can override how the
		/// native record is released.
		/// </summary>
		protected override unsafe void DestroyNativeObject()
		{
			Module1.delete(base.MPtr.ToPointer(), 104uL);
			GC.KeepAlive(this);
		}

		internal unsafe global::MbShellsDistanceData* NPtr => (global::MbShellsDistanceData*)(void*)base.MPtr;

		internal unsafe global::MbShellsDistanceData* NRef => (global::MbShellsDistanceData*)(void*)base.MPtr;

		internal override IntPtr SysIntPtr => base.MPtr;

		internal unsafe void ReplaceNPtr(global::MbShellsDistanceData* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			base.ReplaceNPtr((IntPtr)ptr, isPointerOwner, needDeleteExistingObj);
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					return;
				}
				finally
				{
					base.Dispose(true);
				}
			}
			base.Dispose(false);
		}
	}
}
