using System;
using System.Runtime.InteropServices;

namespace BelneNor
{
	///<summary>
	///Описание обобщенных параметров операции твёрдотельного оребрения.   <br></br>
	///<br>ENG: Set of general parameters of the ribbed solidification operation.</br>
	///</summary>
	public class MbRibSolidParameters : global::BelneNor.RibSolidParamsBase
	{
		internal unsafe global::MbRibSolidParameters* NPtr
		{
			get { return this.RootNPtr; }
		}
		internal unsafe global::MbRibSolidParameters* NRef
		{
			get { return this.RootNPtr; }
		}
		public unsafe System.IntPtr MPtr
		{
			// Attaches an external pointer as non-owned; the old object is neither deleted nor
			// tracked afterwards.
			set { this.ReplaceNPtr((global::MbRibSolidParameters*)value.ToPointer(), false, false); }
			// Returns the raw native address; it is null-valued if no object is attached.
			get { return new System.IntPtr(this.RootNPtr); }
		}
		/// <summary>
		/// pointerOwner decides whether Dispose or the finalizer deletes the native object.
		/// </summary>
		internal unsafe MbRibSolidParameters(global::MbRibSolidParameters* ptr, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pointerOwner)
			: base(ptr, pointerOwner)
		{
		}
	}; // MbRibSolidParameters
} // namespace NetC3D
