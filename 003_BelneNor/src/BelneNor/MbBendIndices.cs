/*
 * Adds transform and comparison calls to MbBendValues. It casts the root native pointer it shares
 * with the base view to MbBendIndices and passes it to Module1 functions. MPtr lets callers read
 * that address as an IntPtr or swap it for another.
 */
using System;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public class MbBendIndices : MbBendValues
	{
	    internal unsafe MbBendIndices(global::MbBendValues* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
		/// <summary>
		/// Hides the base NPtr and NRef. Both cast the same RootNPtr, so they always point to the
		/// object the base wrapper holds.
		/// </summary>
		internal unsafe new global::MbBendIndices* NPtr => (global::MbBendIndices*)RootNPtr;

		internal unsafe new global::MbBendIndices* NRef => (global::MbBendIndices*)RootNPtr;

		public unsafe new IntPtr MPtr
		{
			get
			{
				return new IntPtr(RootNPtr);
			}
			// Passes false for both the owner flag and the delete-existing flag, so the wrapper
			// does not take over the new address and does not delete the old one.
			set
			{
				ReplaceNPtr((global::MbBendValues*)((IntPtr)value).ToPointer(), isPointerOwner: false, needDeleteExistingObj: false);
			}
		}

		/// <summary>
		/// Transform, Move and Rotate change the native object in place. After each call,
		/// GC.KeepAlive keeps this wrapper reachable.
		/// </summary>
		public unsafe void Transform(MbMatrix3D matr)
		{
			global::MbMatrix3D* a_ = matr.NPtr;
			Module1.MbBendIndices_Transform((global::MbBendIndices*)RootNPtr, a_);
			GC.KeepAlive(this);
		}

		public unsafe void Move(MbVector3D to)
		{
			global::MbVector3D* to2 = to.NPtr;
			Module1.MbBendIndices_Move((global::MbBendIndices*)RootNPtr, to2);
			GC.KeepAlive(this);
		}

		public unsafe void Rotate(MbAxis3D axis, double ang)
		{
			global::MbAxis3D* axis2 = axis.NPtr;
			Module1.MbBendIndices_Rotate((global::MbBendIndices*)RootNPtr, axis2, ang);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Passes accuracy unchanged to the native comparison. If other is null, reading its
		/// RootNPtr throws a NullReferenceException.
		/// </summary>
		[return:MarshalAs(UnmanagedType.U1)]
		public unsafe bool IsSame(MbBendIndices other, double accuracy)
		{
			bool result = Module1.MbBendIndices_IsSame((global::MbBendIndices*)RootNPtr, (global::MbBendIndices*)other.RootNPtr, accuracy);
			GC.KeepAlive(this);
			return result;
		}
	}
}
