/*
 * Wraps a native SlotValues pointer inside HoleValues, as PocketValues does, and adds the SlotType
 * kinds. NPtr and NRef recast the base MPtr on every read, so after ReplaceNPtr they follow the
 * new object.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public class SlotValues : HoleValues
	{
		/// <summary>
		/// Values start at 0 with BallEnd; the numeric order may be relied on by native code, so
		/// append rather than reorder.
		/// </summary>
		public enum SlotType
		{
			BallEnd,
			Rectangular,
			TShaped,
			/// <summary>
			/// No values are set explicitly, so BallEnd is 0, Rectangular 1, TShaped 2 and DoveTail
			/// 3.
			/// </summary>
			DoveTail
		}

		internal unsafe global::SlotValues* NPtr => (global::SlotValues*)base.MPtr.ToPointer();

		internal unsafe global::SlotValues* NRef => (global::SlotValues*)base.MPtr.ToPointer();

		internal override IntPtr SysIntPtr => base.MPtr;

		public SlotValues(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
			: base(ptr, autodelete)
		{
		}

		public SlotValues(IntPtr ptr)
			: base(ptr)
		{
		}

		/// <summary>
		/// Converts the typed pointer to IntPtr and calls the HoleValues overload, passing both
		/// flags on unchanged.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::SlotValues* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}

		/// <summary>
		/// Both branches hand the same flag to HoleValues.
		/// </summary>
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
