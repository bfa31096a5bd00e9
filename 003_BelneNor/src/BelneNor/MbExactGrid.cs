/*
 * Thin subclass of MbGrid that can be built from an MbRefItemPtr or from a raw native MbRefItem
 * pointer. It adds no members, and its Dispose forwards the flag straight to MbGrid.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;

namespace BelneNor
{
	public class MbExactGrid : MbGrid
	{
		public MbExactGrid(MbRefItemPtr ptr)
			: base(ptr)
		{
		}

		public unsafe MbExactGrid(global::MbRefItem* ptr)
			: base(ptr)
		{
		}

		private void auDeleteObjectEx()
		{
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
				}
				finally
				{
					base.Dispose(disposing: true);
				}
			}
			else
			{
				base.Dispose(disposing: false);
			}
		}
	}
}
