/*
 * Wraps a native MbRefItem as an MbElementaryAttribute subtype; both constructors forward their
 * argument untouched, and Dispose relays the disposing flag to the base through the same
 * try/finally pattern.
 */
using TelvoVel;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace NetMELROZO
{
	public class MbWireCount : MbElementaryAttribute
	{
		public MbWireCount(MbRefItemPtr A_0) : base(A_0)
		{
			return;
		}

		public unsafe MbWireCount(global::MbRefItem* A_0) : base(A_0)
		{
			return;
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
		{
			if (A_0)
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
