/*
 * Typed wrapper over a native FormDefinition pointer stored in WrappedObject. NPtr and NRef both
 * cast that same pointer, DestroyNativeObject releases it through Module1.delete, and Dispose
 * passes its flag straight to the base.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public class FormDefinition : WrappedObject
	{
		internal unsafe global::FormDefinition* NPtr => (global::FormDefinition*)base.MPtr.ToPointer();

		internal unsafe global::FormDefinition* NRef => (global::FormDefinition*)base.MPtr.ToPointer();

		internal override IntPtr SysIntPtr => base.MPtr;

		public FormDefinition(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
			: base(ptr, autodelete)
		{
		}

		public FormDefinition(IntPtr ptr)
			: base(ptr)
		{
		}

		internal unsafe void ReplaceNPtr(global::FormDefinition* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			// Converts the typed pointer to an IntPtr and calls the inherited ReplaceNPtr, passing
			// both flags unchanged.
			ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}

		protected override void DestroyNativeObject()
		{
			unsafe
			{
				Module1.delete(MPtr.ToPointer(), 24uL);
			}
			// Stops the wrapper from being collected before the delete call returns.
			GC.KeepAlive(this);
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				base.Dispose(true);
				return;
			}
			base.Dispose(false);
		}
	}
}
