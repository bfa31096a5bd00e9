/*
 * Partial wrapper over a native MbFloatVector3D pointer. It gives other wrappers typed access and
 * releases the object with its destructor followed by the type's own auDeleteObject.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;

namespace BelneNor
{
	public partial class MbFloatVector3D : WrappedObject
	{
		public MbFloatVector3D(IntPtr ptr, bool autodelete)
			: base(ptr, autodelete)
		{
		}

		public MbFloatVector3D(IntPtr ptr)
			: base(ptr)
		{
		}

		private void auDeleteObjectEx()
		{
		}

		/// <summary>
		/// When the pointer is not null, MbFloatVector3D_Destruct runs before
		/// MbFloatVector3D_auDeleteObject. A null pointer skips both calls. GC.KeepAlive keeps this
		/// wrapper reachable until the release has finished.
		/// </summary>
		protected override unsafe void DestroyNativeObject()
		{
			global::MbFloatVector3D* nPtr = (global::MbFloatVector3D*)MPtr.ToPointer();
			if (nPtr != null)
			{
				Module1.MbFloatVector3D_Destruct(nPtr);
				Module1.MbFloatVector3D_auDeleteObject(nPtr);
			}
			GC.KeepAlive(this);
		}

		internal unsafe global::MbFloatVector3D* NPtr => (global::MbFloatVector3D*)MPtr.ToPointer();

		internal unsafe global::MbFloatVector3D* NRef => (global::MbFloatVector3D*)MPtr.ToPointer();

		internal override IntPtr SysIntPtr => MPtr;

		/// <summary>
		/// Turns the typed pointer into an IntPtr and forwards both flags as given.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::MbFloatVector3D* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}

		/// <summary>
		/// Neither branch does anything beyond calling base.Dispose with the incoming flag.
		/// </summary>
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
