/*
 * Adds nothing to MaTextLiteral. The wrapped or raw item pointer goes straight to the base
 * constructor, and Dispose relays true or false unchanged.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Messys;

namespace BelneNor
{
	public class MaTextLiteralExtent : MaTextLiteral
	{
		public MaTextLiteralExtent(MbRefItemPtr ptr)
			: base(ptr)
		{
		}

		public unsafe MaTextLiteralExtent(global::MbRefItem* ptr)
			: base(ptr)
		{
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				base.Dispose(true);
				return;
			}
			base.Dispose(false);
		}
	}
}
