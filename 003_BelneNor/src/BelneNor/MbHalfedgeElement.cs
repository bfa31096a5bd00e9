using System;

namespace BelneNor
{
	/// <summary>
	/// Base of the half-edge element wrappers (MbHalfedgeEdge, MbHalfedgeFacet in
	/// HalfedgeStructureAddOnWrappers.gen.cs): a WrappedObject over the native element.
	/// </summary>
	public abstract class MbHalfedgeElement : WrappedObject
	{
		protected MbHalfedgeElement() : base(IntPtr.Zero) { }

		protected MbHalfedgeElement(IntPtr ptr, bool autodelete) : base(ptr, autodelete) { }
	}
}
