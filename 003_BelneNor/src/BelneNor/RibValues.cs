using System;

namespace BelneNor
{
	/// <summary>
	/// Исходные массивы для построения ребра жесткости.
	/// </summary>
	public class RibValues : SweptValues
	{
	    internal unsafe RibValues(global::SweptValues* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }

		/// <summary>
		/// The members' order gives Left 0, Right 1, Up 2, Down 3, so inserting a member renumbers
		/// the later ones.
		/// </summary>
		public enum ExtrudeSide /// Extrude function parameter.
		{
			Left, /// Extrude to the left of path_curve.
			Right, /// Extrude to the right of path_curve.
			Up, /// Extrude to the up the path_curve.
			Down /// Extrude to the down the path_curve.
		}
		unsafe internal global::RibValues* NPtr
		{
			get
			{
				return (global::RibValues*)RootNPtr;
			}
		}

		unsafe internal global::RibValues* NRef
		{
			get
			{
				return (global::RibValues*)RootNPtr;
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
		/// Init by init.
		/// <param name="other">
		/// source.
		/// </param>
		/// </summary>
		public unsafe void Init(RibValues other)
		{
			// other's pointer is cast to RibValues without a check, so other must wrap a native
			// RibValues.
			global::RibValues* otherPtr = (global::RibValues*)other.RootNPtr;
			Module1.lzf(
			(global::RibValues*)RootNPtr, otherPtr);
			GC.KeepAlive(this);
			
		}
	}

	/// <summary>
	/// Исходные массивы для построения ребра жесткости по утолщенному листу.
	/// </summary>
	public sealed partial class SheetRibValues : RibValues
	{
		internal unsafe SheetRibValues(global::SweptValues* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
		unsafe internal global::SheetRibValues* NPtr
		{
			get
			{
				return (global::SheetRibValues*)RootNPtr;
			}
		}

		unsafe internal global::SheetRibValues* NRef
		{
			get
			{
				return (global::SheetRibValues*)RootNPtr;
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
		/// Init by init.
		/// <param name="other">
		/// source.
		/// </param>
		/// </summary>
		public unsafe void Init(SheetRibValues other)
		{
			// Both pointers are cast to SheetRibValues without checking; both objects must wrap
			// that native type.
			global::SheetRibValues* otherPtr = (global::SheetRibValues*)other.RootNPtr;
			Module1.lzd(
			(global::SheetRibValues*)RootNPtr, otherPtr);
			GC.KeepAlive(this);
			
		}

		/// <summary>
		/// Преобразовать.
		/// <param name="matr">
		/// матрица преобразования.
		/// </param>
		/// </summary>
		public unsafe void Transform(MbMatrix3D matr)
		{
			global::MbMatrix3D* matrPtr = matr.NPtr;
			Module1.mpp(
			(global::SheetRibValues*)RootNPtr, matrPtr);
			GC.KeepAlive(this);
			
		}
	}

}
