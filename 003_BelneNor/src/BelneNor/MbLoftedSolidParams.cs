/*
 * Gives the lofted-solid parameter object its typed native pointer. NPtr and NRef both return the
 * base's RootNPtr, and assigning MPtr replaces that pointer through ReplaceNPtr with false for
 * both flags.
 */
using System;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public class MbLoftedSolidParams : global::BelneNor.LoftedSolidParamsBase
	{
		internal unsafe global::MbLoftedSolidParams* NPtr
		{
			get { return this.RootNPtr; }
		}
		internal unsafe global::MbLoftedSolidParams* NRef
		{
			get { return this.RootNPtr; }
		}
		public unsafe System.IntPtr MPtr
		{
			set { this.ReplaceNPtr((global::MbLoftedSolidParams*)value.ToPointer(), false, false); }
			get { return new System.IntPtr(this.RootNPtr); }
		}
		internal unsafe MbLoftedSolidParams(global::MbLoftedSolidParams* ptr, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pointerOwner)
			: base(ptr, pointerOwner)
		{
		}
	};
} // namespace NetC3D
