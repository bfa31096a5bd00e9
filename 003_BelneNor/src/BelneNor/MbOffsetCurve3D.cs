/*
 * Subclass of MbCurve3D whose constructors pass either MbRefItemPtr or a raw MbRefItem pointer
 * upward.
 */
namespace BelneNor
{
	using System.Runtime.CompilerServices;
	using System.Runtime.ExceptionServices;

	public class MbOffsetCurve3D : MbCurve3D
	{
		public MbOffsetCurve3D(MbRefItemPtr ptr) : base(ptr)
		{
		}

		unsafe public MbOffsetCurve3D(global::MbRefItem* ptr) : base(ptr)
		{
		}
	}
}
