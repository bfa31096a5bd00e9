/*
 * Wraps a native space item over MbRefItem; the MbRefItemPtr constructor converts through its
 * implicit operator before forwarding, and Dispose passes its flag to the base class.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace NetMELROZO
{
	public class MbSpaceItem : MbRefItem
	{
		public unsafe MbSpaceItem(MbRefItemPtr ptr)
			: base(ptr.op_Implicit())
		{
		}

		public unsafe MbSpaceItem(global::MbRefItem* ptr)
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
