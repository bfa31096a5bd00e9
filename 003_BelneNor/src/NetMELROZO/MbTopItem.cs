/*
 * Wraps a native item over MbRefItem as the base of MbFaceShell, converting MbRefItemPtr
 * implicitly in one constructor and forwarding the disposing flag from Dispose.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace NetMELROZO
{
	public class MbTopItem : MbRefItem
	{
		public unsafe MbTopItem(MbRefItemPtr ptr)
			: base(ptr.op_Implicit())
		{
		}

		public unsafe MbTopItem(global::MbRefItem* ptr)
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
