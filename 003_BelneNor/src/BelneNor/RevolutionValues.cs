/*
 * Wraps a native revolution-value set as a SweptValuesAndSides, adding only pointer views cast to
 * the revolution type; transforms, surfaces and merge options come from the base classes.
 */
using System;

namespace BelneNor
{
	/// <summary>
	/// Исходные массивы для построения тела вращения.
	/// </summary>
	public sealed class RevolutionValues : SweptValuesAndSides
	{
		internal unsafe RevolutionValues(global::SweptValues* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
		unsafe internal global::RevolutionValues* NPtr
		{
			get
			{
				return (global::RevolutionValues*)RootNPtr;
			}
		}

		unsafe internal global::RevolutionValues* NRef
		{
			get
			{
				return (global::RevolutionValues*)RootNPtr;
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

	}

}
