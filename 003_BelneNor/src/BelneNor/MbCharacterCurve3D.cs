/*
 * Subclass of MbCurve3D whose constructors pass a managed wrapper or raw MbRefItem pointer
 * straight to the base.
 */
namespace BelneNor
{
	using System.Runtime.CompilerServices;
	using System.Runtime.ExceptionServices;

	public class MbCharacterCurve3D : MbCurve3D
	{
		public MbCharacterCurve3D(MbRefItemPtr ptr) : base(ptr)
		{
		}

		unsafe public MbCharacterCurve3D(global::MbRefItem* ptr) : base(ptr)
		{
		}
	}
}
