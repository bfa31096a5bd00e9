/*
 * The MbCurve3D counterpart of MbTrimmedCurve; both constructors forward the item pointer upward
 * unchanged.
 */
namespace BelneNor
{
	using System.Runtime.CompilerServices;
	using System.Runtime.ExceptionServices;

	public class MbTrimmedCurve3D : MbCurve3D
	{
		public MbTrimmedCurve3D(MbRefItemPtr ptr) : base(ptr)
		{
		}

		unsafe public MbTrimmedCurve3D(global::MbRefItem* ptr) : base(ptr)
		{
		}
	}
}
