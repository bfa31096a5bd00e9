/*
 * Specializes MbBaseHotPointAttribute; its only member is a Dispose override that does no work of
 * its own and forwards the disposing flag unchanged to the base.
 */
using TelvoVel;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace NetMELROZO
{
	public class MbCompositeHotPointAttribute : MbBaseHotPointAttribute
	{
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
