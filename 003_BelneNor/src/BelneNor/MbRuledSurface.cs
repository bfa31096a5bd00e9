/*
 * Specializes MbSweptSurface with a RuledSurfaceType enumeration running from Unset at 0 through
 * Arbitrary at 8, and two constructors forwarding the item pointer upward.
 */
namespace BelneNor
{
	using System.Runtime.CompilerServices;
	using System.Runtime.ExceptionServices;

	public class MbRuledSurface : MbSweptSurface
	{
		public enum RuledSurfaceType : int
		{
			Unset = 0,
			Planar = 1,
			Line = 2,
			Cone = 3,
			PoleMin = 4,
			PoleMax = 5,
			Offset = 6,
			Swept = 7,
			Arbitrary = 8
		}

		public MbRuledSurface(MbRefItemPtr ptr) : base(ptr)
		{
		}

		unsafe public MbRuledSurface(global::MbRefItem* ptr) : base(ptr)
		{
		}
	}
}
