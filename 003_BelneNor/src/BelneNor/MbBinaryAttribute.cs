/*
 * Wraps a native attribute through MbCommonAttribute; its constructor and Dispose only forward to
 * the base class.
 */
using TelvoVel;

namespace BelneNor
{
    public class MbBinaryAttribute : MbCommonAttribute
    {
        public MbBinaryAttribute(MbRefItemPtr ptr) : base(ptr) { }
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
