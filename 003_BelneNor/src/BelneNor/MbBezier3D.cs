/*
 * Derives from MbPolyCurve3D and hands either the wrapper or raw MbRefItem pointer upward.
 */
namespace BelneNor
{
	using System.Runtime.ExceptionServices;

	public class MbBezier3D : MbPolyCurve3D
	{
		public MbBezier3D(MbRefItemPtr ptr) : base(ptr)
		{
		}

		unsafe public MbBezier3D(global::MbRefItem* ptr) : base(ptr)
		{
		}
	}
}
