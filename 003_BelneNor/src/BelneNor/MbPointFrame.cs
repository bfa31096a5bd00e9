/*
 * Wraps an MbRefItem as an MbItem subclass; the constructors hand their handle to MbItem, and
 * Dispose forwards either disposing value to the base.
 */
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public class MbPointFrame : MbItem
	{
		public MbPointFrame(MbRefItemPtr itemPtr)
			: base(itemPtr)
		{
		}

		public unsafe MbPointFrame(global::MbRefItem* item)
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
