/*
 * Wraps an MbRefItem as an MbLump without adding any members. Both constructors pass the pointer
 * through, and Dispose calls the base with the same flag.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using Messys;

namespace BelneNor
{
	public class MbLump : MbRefItem
	{
		public unsafe MbLump(MbRefItemPtr ptr)
			: base(ptr)
		{
		}

		public unsafe MbLump(global::MbRefItem* ptr)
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
