/*
 * Wraps a native PocketValues pointer on top of HoleValues and offers typed NPtr and NRef views of
 * base.MPtr. It defines no DestroyNativeObject of its own, so release follows HoleValues.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public class PocketValues : HoleValues
	{
		internal unsafe global::PocketValues* NPtr => (global::PocketValues*)base.MPtr.ToPointer();

		internal unsafe global::PocketValues* NRef => (global::PocketValues*)base.MPtr.ToPointer();

		internal override IntPtr SysIntPtr => base.MPtr;

		public PocketValues(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
			: base(ptr, autodelete)
		{
		}

		public PocketValues(IntPtr ptr)
			: base(ptr)
		{
		}

		internal unsafe void ReplaceNPtr(global::PocketValues* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			// Converts the pointer to an IntPtr and calls the inherited ReplaceNPtr with both
			// flags unchanged.
			ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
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
