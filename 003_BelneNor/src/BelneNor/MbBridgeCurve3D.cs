/*
 * Adds no members beyond two constructors, each forwarding its MbRefItemPtr or raw MbRefItem
 * pointer to MbCurve3D.
 */
namespace BelneNor
{
	using System.Runtime.CompilerServices;
	using System.Runtime.ExceptionServices;

	public class MbBridgeCurve3D : MbCurve3D
	{
		public MbBridgeCurve3D(MbRefItemPtr ptr) : base(ptr)
		{
		}

		unsafe public MbBridgeCurve3D(global::MbRefItem* ptr) : base(ptr)
		{
		}
	}
}
