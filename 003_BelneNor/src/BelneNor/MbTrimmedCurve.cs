/*
 * Derives from MbCurve; its constructors only pass an item pointer to the base.
 */
namespace BelneNor
{
	using System.Runtime.ExceptionServices;

	public class MbTrimmedCurve : MbCurve
	{
		public MbTrimmedCurve(MbRefItemPtr ptr) : base(ptr)
		{
		}

		unsafe public MbTrimmedCurve(global::MbRefItem* ptr) : base(ptr)
		{
		}
	}
}
