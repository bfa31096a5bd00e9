/*
 * Wraps an MbRefItem as an MbItem subclass; both constructors hand the handle to MbItem, and
 * Dispose forwards either disposing value unchanged to the base.
 */
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public class MbAssembly : MbItem
	{
		public MbAssembly(MbRefItemPtr itemPtr)
			: base(itemPtr)
		{
		}

		public unsafe MbAssembly(global::MbRefItem* item)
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
