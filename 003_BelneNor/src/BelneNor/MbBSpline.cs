/*
 * Subclass of MbCurve3D; both constructors only forward an item pointer to the base.
 */
namespace BelneNor
{
	public class MbBSpline : MbCurve3D
	{
		public MbBSpline(MbRefItemPtr ptr) : base(ptr)
		{
		}

		unsafe public MbBSpline(global::MbRefItem* ptr) : base(ptr)
		{
		}
	}
}
