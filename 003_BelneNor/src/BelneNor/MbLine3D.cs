/*
 * Subclass of MbCurve3D; both constructors just forward the item pointer upward.
 */
namespace BelneNor
{
	using System.Runtime.ExceptionServices;

	public class MbLine3D : MbCurve3D
	{
		public MbLine3D(MbRefItemPtr ptr) : base(ptr)
		{
		}

		unsafe public MbLine3D(global::MbRefItem* ptr) : base(ptr)
		{
		}
	}
}
