/*
 * Places MbItem under MbSpaceItem and marks it with IMbTransactions and IMbAttributeContainer,
 * adding no members of its own; the constructors forward the pointer and Dispose forwards its
 * flag.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace NetMELROZO
{
	public class MbItem : MbSpaceItem, IMbTransactions, IMbAttributeContainer
	{
		public MbItem(MbRefItemPtr ptr)
			: base(ptr)
		{
		}

		public unsafe MbItem(global::MbRefItem* ptr)
			: base(ptr)
		{
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					return;
				}
				finally
				{
					base.Dispose(true);
				}
			}
			base.Dispose(false);
		}
	}
}
