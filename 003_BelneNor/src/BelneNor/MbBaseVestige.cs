/*
 * Wraps a native MbBaseVestige pointer in WrappedObject and defines two enums for vestige types
 * and subtypes. Construction is internal to the assembly, and destruction and disposal come from
 * the base class.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace BelneNor
{
	public class MbBaseVestige : WrappedObject
	{
		/// <summary>
		/// Values are implicit and count up from None = 0, so ButtEnd is 4 and a default SubType is
		/// None.
		/// </summary>
		public enum SubType
		{
			None,
			BaseBeg,
			BaseEnd,
			ButtBeg,
			ButtEnd
		}

		/// <summary>
		/// Also numbered from None = 0 up to SpaceCurve = 11, so reordering or inserting members
		/// changes their integer values.
		/// </summary>
		public enum Type
		{
			None,
			SmoothEdge,
			Edge,
			SectionLine,
			AnnThreadThin,
			AnnThreadThick,
			AnnThreadDashed,
			BoundLeft,
			BoundRight,
			Vertex,
			SpacePoint,
			SpaceCurve
		}

		internal unsafe global::MbBaseVestige* NPtr => (global::MbBaseVestige*)base.MPtr.ToPointer();

		internal unsafe global::MbBaseVestige* NRef => (global::MbBaseVestige*)base.MPtr.ToPointer();

		internal override IntPtr SysIntPtr => base.MPtr;

		internal unsafe MbBaseVestige(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
			: base(ptr, autodelete)
		{
		}

		internal MbBaseVestige(IntPtr ptr)
			: base(ptr)
		{
		}

		internal unsafe void ReplaceNPtr(global::MbBaseVestige* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}
	}
}
