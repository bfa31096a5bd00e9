/*
 * Derives from MbCurve3D with no members of its own besides two pointer-forwarding constructors.
 */
namespace BelneNor
{
	using System.Runtime.CompilerServices;
	using System.Runtime.ExceptionServices;

	public class MbPlaneCurve : MbCurve3D
	{
		public MbPlaneCurve(MbRefItemPtr ptr) : base(ptr)
		{
		}

		unsafe public MbPlaneCurve(global::MbRefItem* ptr) : base(ptr)
		{
		}
	}
}
