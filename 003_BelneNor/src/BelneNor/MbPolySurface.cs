/*
 * Base for MbSplineSurface; derives from MbSurface and only forwards item pointers upward.
 */
namespace BelneNor
{
	using System.Runtime.ExceptionServices;

	public class MbPolySurface : MbSurface
	{
		public MbPolySurface(MbRefItemPtr ptr) : base(ptr)
		{
		}

		unsafe public MbPolySurface(global::MbRefItem* ptr) : base(ptr)
		{
		}
	}
}
