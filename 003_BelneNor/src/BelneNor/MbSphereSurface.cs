/*
 * Subclass of MbElementarySurface; its constructors only forward the item pointer to the base.
 */
namespace BelneNor
{
	using System.Runtime.ExceptionServices;

	public class MbSphereSurface : MbElementarySurface
	{
		public MbSphereSurface(MbRefItemPtr ptr) : base(ptr)
		{
		}

		unsafe public MbSphereSurface(global::MbRefItem* ptr) : base(ptr)
		{
		}
	}
}
