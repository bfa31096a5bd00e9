/*
 * Wraps a native lofted-body value set that shares the SweptValues pointer, casting it to the
 * lofted type for the transform, move and rotate calls in Module1.
 */
using System;

namespace BelneNor
{
	/// <summary>
	/// Исходные массивы для построения тела по плоским сечениям.
	/// </summary>
	public sealed class LoftedValues : SweptValues
	{
	    internal unsafe LoftedValues(global::SweptValues* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
		unsafe internal global::LoftedValues* NPtr
		{
			get
			{
				return (global::LoftedValues*)RootNPtr;
			}
		}

		unsafe internal global::LoftedValues* NRef
		{
			get
			{
				return (global::LoftedValues*)RootNPtr;
			}
		}
		public unsafe IntPtr MPtr
		{
			get
			{var retval =  new IntPtr(RootNPtr);
				return retval;
			}
			set
			{ReplaceNPtr((global::SweptValues*)value.ToPointer(), false, false);
			}
		}

		/// <summary>
		/// Only the matrix's native pointer is passed, so matr must be non-null; GC.KeepAlive keeps
		/// this wrapper reachable until the native call has returned.
		/// </summary>
		public unsafe void Transform(MbMatrix3D matr)
		{
			global::MbMatrix3D* matrPtr = matr.NPtr;
			Module1.mpt(
			(global::LoftedValues*)RootNPtr, matrPtr);
			GC.KeepAlive(this);
			
		}
		public unsafe void Move(MbVector3D to)
		{
			global::MbVector3D* toPtr = to.NPtr;
			Module1.mps(
			(global::LoftedValues*)RootNPtr, toPtr);
			GC.KeepAlive(this);
			
		}
		public unsafe void Rotate(MbAxis3D axis, double ang)
		{
			global::MbAxis3D* axisPtr = axis.NPtr;
			Module1.mpr(
			(global::LoftedValues*)RootNPtr, axisPtr, ang);
			GC.KeepAlive(this);
			
		}
	}

}
