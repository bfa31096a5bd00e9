/*
 * Wraps an MbRefItem pointer as MbPartSolidIndex without adding fields or behavior. Both
 * constructors forward the pointer, and Dispose forwards its flag to MbRefItem.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using Messys;

namespace BelneNor
{
	public class MbPartSolidIndex : MbRefItem
	{
		public unsafe MbPartSolidIndex(MbRefItemPtr ptr)
			: base(ptr)
		{
		}

		public unsafe MbPartSolidIndex(global::MbRefItem* ptr)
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
