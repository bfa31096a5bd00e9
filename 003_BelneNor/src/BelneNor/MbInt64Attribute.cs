/*
 * Subclass of MbCommonAttribute built from an MbRefItemPtr or a raw native MbRefItem pointer. It
 * adds no members, and its Dispose forwards the flag straight to the base class.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;

namespace BelneNor
{
	public class MbInt64Attribute : MbCommonAttribute
	{
		public MbInt64Attribute(MbRefItemPtr ptr)
			: base(ptr)
		{
		}

		public unsafe MbInt64Attribute(global::MbRefItem* ptr)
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
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
