/*
 * MbRefItem subclass with no state of its own. Its constructors accept a wrapped or raw item
 * pointer, and disposal is left entirely to MbRefItem.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Messys;

namespace BelneNor
{
	public class MaTextItem : MbRefItem
	{
		public unsafe MaTextItem(MbRefItemPtr ptr)
			: base(ptr)
		{
		}

		public unsafe MaTextItem(global::MbRefItem* ptr)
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
