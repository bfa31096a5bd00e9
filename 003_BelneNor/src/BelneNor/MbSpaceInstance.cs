/*
 * Wraps an MbRefItem as an MbItem subclass; both constructors pass the handle to MbItem, and
 * Dispose forwards the disposing flag unchanged to the base.
 */
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public class MbSpaceInstance : MbItem
	{
		public MbSpaceInstance(MbRefItemPtr itemPtr)
			: base(itemPtr)
		{
		}

		public unsafe MbSpaceInstance(global::MbRefItem* item)
			: base(item)
		{
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				base.Dispose(true);
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
