/*
 * Wraps a native surface as an MbSpaceItem, forwarding the pointer from either constructor and the
 * disposing flag from Dispose unchanged.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace NetMELROZO
{
	public class MbSurface : MbSpaceItem
	{
		public MbSurface(MbRefItemPtr ptr)
			: base(ptr)
		{
		}

		public unsafe MbSurface(global::MbRefItem* ptr)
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
