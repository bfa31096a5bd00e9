/*
 * Abstract base for attribute wrappers built from a native MbRefItem pointer; both constructors
 * and Dispose pass straight through to MbAttribute.
 */
using TelvoVel;

namespace BelneNor
{
	public abstract class MbCommonAttribute : MbAttribute
	{
		public MbCommonAttribute(MbRefItemPtr ptr) : base(ptr)
		{ }

		public unsafe MbCommonAttribute(global::MbRefItem* ptr) : base(ptr)
		{ }

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				base.Dispose(true);
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
