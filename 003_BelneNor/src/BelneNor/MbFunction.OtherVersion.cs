/*
 * Derives straight from MbRefItem. The MbRefItemPtr constructor converts its argument to a raw
 * pointer through op_Implicit before the base call, and Dispose forwards disposing unchanged.
 */
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public class MbFunction : MbRefItem
	{
		public unsafe MbFunction(MbRefItemPtr itemPtr)
			: base(itemPtr.op_Implicit())
		{
		}

		public unsafe MbFunction(global::MbRefItem* item)
			: base(item)
		{
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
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
