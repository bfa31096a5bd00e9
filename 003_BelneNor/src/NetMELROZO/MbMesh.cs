/*
 * Wraps a native mesh as an MbItem; the constructors forward the native pointer unchanged and
 * Dispose passes its disposing flag to MbItem.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace NetMELROZO
{
	public class MbMesh : MbItem
	{
		public MbMesh(MbRefItemPtr ptr)
			: base(ptr)
		{
		}

		public unsafe MbMesh(global::MbRefItem* ptr)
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
