/*
 * Wraps a native MbRefItem pointer as an attribute action; the constructors forward the pointer,
 * converting MbRefItemPtr through its implicit operator, and Dispose passes the disposing flag to
 * MbRefItem.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace NetMELROZO
{
	public class MbAttributeAction : MbRefItem
	{
		public unsafe MbAttributeAction(MbRefItemPtr ptr)
			: base(ptr.op_Implicit())
		{
		}

		public unsafe MbAttributeAction(global::MbRefItem* ptr)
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
