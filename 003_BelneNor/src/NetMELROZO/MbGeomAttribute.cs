/*
 * Wraps a native MbRefItem as a geometric attribute, accepting either an MbRefItemPtr or a raw
 * pointer and passing it straight to MbCommonAttribute.
 */
using TelvoVel;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace NetMELROZO
{
	public class MbGeomAttribute : MbCommonAttribute
	{
		public MbGeomAttribute(MbRefItemPtr ptr) : base(ptr)
		{
			return;
		}

		public unsafe MbGeomAttribute(global::MbRefItem* ptr) : base(ptr)
		{
			return;
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
		{
			// Either branch ends in base.Dispose with the same flag; the true case reaches it
			// through the finally block.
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
