/*
 * Adds no state over MbRefItem. The item pointer from either constructor goes to the base, and
 * Dispose calls the base with the same flag.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Messys;

namespace BelneNor
{
	public class MbSimbolthThreadView : MbRefItem
	{
		public unsafe MbSimbolthThreadView(MbRefItemPtr ptr)
			: base(ptr)
		{
		}

		public unsafe MbSimbolthThreadView(global::MbRefItem* ptr)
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
