/*
 * Sealed wrapper over a native MbMapVisibilityMode pointer held by NativePointerBase. MPtr reads
 * or rebinds that pointer, and Init sends five flags to Module1.ofn.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public sealed class MbMapVisibilityMode : NativePointerBase
	{
		internal unsafe global::MbMapVisibilityMode* NPtr => RootNPtr;

		internal unsafe global::MbMapVisibilityMode* NRef => RootNPtr;

		public unsafe IntPtr MPtr
		{
			get
			{
				return new IntPtr(RootNPtr);
			}
			set
			{
				// Setting MPtr neither deletes the old object nor takes ownership of the new one,
				// so Dispose will not delete a pointer assigned here.
				ReplaceNPtr((global::MbMapVisibilityMode*)value.ToPointer(), isPointerOwner: false, needDeleteExistingObj: false);
			}
		}

		internal unsafe MbMapVisibilityMode(global::MbMapVisibilityMode* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
			: base(ptr, pointerOwner)
		{
		}

		public unsafe void Init([MarshalAs(UnmanagedType.U1)] bool invis, [MarshalAs(UnmanagedType.U1)] bool skipVerts, [MarshalAs(UnmanagedType.U1)] bool shadeSpaceCurves, [MarshalAs(UnmanagedType.U1)] bool useTransparency, [MarshalAs(UnmanagedType.U1)] bool addCentLines)
		{
			Module1.ofn(RootNPtr, invis, skipVerts, shadeSpaceCurves, useTransparency, addCentLines);
			// Keeps the wrapper alive until ofn returns.
			GC.KeepAlive(this);
		}
	}
}
