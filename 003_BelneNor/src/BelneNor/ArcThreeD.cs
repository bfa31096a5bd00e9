/*
 * Curve subclass of MbCurve3D whose two constructors just forward an item pointer upward.
 */
namespace BelneNor
{
	using System.Runtime.ExceptionServices;

	public class ArcThreeD : MbCurve3D
	{
		public ArcThreeD(MbRefItemPtr ptr) : base(ptr)
		{
		}

		unsafe public ArcThreeD(global::MbRefItem* ptr) : base(ptr)
		{
		}
	}
}
