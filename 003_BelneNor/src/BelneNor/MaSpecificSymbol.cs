/*
 * Derives from MaTextItem and adds no state. Both constructors hand the item pointer to the base,
 * and Dispose calls the base with the same flag.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Messys;

namespace BelneNor
{
	public class MaSpecificSymbol : MaTextItem
	{
		public MaSpecificSymbol(MbRefItemPtr ptr)
			: base(ptr)
		{
		}

		public unsafe MaSpecificSymbol(global::MbRefItem* ptr)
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
