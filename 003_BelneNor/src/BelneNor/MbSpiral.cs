/*
 * Base for the cone, crooked and curve spirals; derives from MbCurve3D and only forwards item
 * pointers.
 */
namespace BelneNor
{
	using System.Runtime.CompilerServices;
	using System.Runtime.ExceptionServices;

	public class MbSpiral : MbCurve3D
	{
		public MbSpiral(MbRefItemPtr ptr) : base(ptr)
		{
		}

		unsafe public MbSpiral(global::MbRefItem* ptr) : base(ptr)
		{
		}
	}
}
