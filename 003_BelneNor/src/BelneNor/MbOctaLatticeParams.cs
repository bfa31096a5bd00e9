/*
 * Typed view over OctaLatticeParamsBase's native pointer. Assigning MPtr points the wrapper at the
 * given object without owning it and without deleting the object it held before, so the caller
 * keeps charge of both objects' lifetimes.
 */
using System;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public class MbOctaLatticeParams : global::BelneNor.OctaLatticeParamsBase
	{
		internal unsafe global::MbOctaLatticeParams* NPtr
		{
			get { return this.RootNPtr; }
		}
		internal unsafe global::MbOctaLatticeParams* NRef
		{
			get { return this.RootNPtr; }
		}
		public unsafe System.IntPtr MPtr
		{
			set { this.ReplaceNPtr((global::MbOctaLatticeParams*)value.ToPointer(), false, false); }
			get { return new System.IntPtr(this.RootNPtr); }
		}
		internal unsafe MbOctaLatticeParams(global::MbOctaLatticeParams* ptr, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pointerOwner)
			: base(ptr, pointerOwner)
		{
		}
	}; // MbOctaLatticeParams
} // namespace NetC3D
