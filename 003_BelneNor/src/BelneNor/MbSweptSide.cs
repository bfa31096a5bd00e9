/*
 * Wraps a native swept-side object held by SweptSideBase, giving comparison, the side's surface
 * and read/write access to its sense value through Module1 calls.
 */
using System;

namespace BelneNor
{
	/// <summary>
	/// Исходные массивы запасного или сечения.
	/// </summary>
	public sealed partial class MbSweptSide : SweptSideBase
	{
		unsafe internal global::MbSweptSide* NPtr
		{
			get
			{
				return RootNPtr;
			}
		}

		unsafe internal global::MbSweptSide* NRef
		{
			get
			{
				return RootNPtr;
			}
		}
		public unsafe IntPtr MPtr
		{
			get
			{var retval =  new IntPtr(RootNPtr);
				return retval;
			}
			set
			{ReplaceNPtr((global::MbSweptSide*)value.ToPointer(), false, false);
			}
		}

		unsafe internal MbSweptSide(global::MbSweptSide* ptr, bool pointerOwner): base(ptr, pointerOwner)
		{
		}

		/// <summary>
		/// Параметры тел одинаковы.
		/// <param name="other">
		/// парам.
		/// <param name="accuracy">
		/// контрольные.
		/// <returns></returns>
		/// </param>
		/// </param>
		/// </summary>
		public unsafe bool IsSame(MbSweptSide other, double accuracy)
		{
			bool retval;
			// The other wrapper's raw pointer is read directly, so a null other throws before the
			// native call; only this wrapper is held by the GC.KeepAlive below.
			global::MbSweptSide* otherPtr = other.RootNPtr;
			retval = Module1.mab(
			RootNPtr, otherPtr, accuracy);
			GC.KeepAlive(this);
			
			return retval;
		}


		public unsafe MbSurface surface
		{
			get
			{
				MbSurface retval =  (MbSurface)ActualTypeObjFactory.wjl(Module1.mqh(
				RootNPtr));
				GC.KeepAlive(this);
				
				return retval;
			}
		}


		public unsafe MbeSenseValue sameSense
		{
			get
			{
				// Casts between the native and managed MbeSenseValue in both directions, so both
				// enums must share their values.
				global::MbeSenseValue retval =  Module1.maa(
				RootNPtr);
				GC.KeepAlive(this);
				
				return (BelneNor.MbeSenseValue)retval;
			}
			set
			{
				Module1.lzz(
				RootNPtr, (global::MbeSenseValue)value);
				GC.KeepAlive(this);
			}
		}
	}

}
