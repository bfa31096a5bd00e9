/*
 * MbCutLump subclass that adds no state. Its constructors take the item pointer, wrapped or raw,
 * and pass it on, and Dispose hands its flag to the base class.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using Messys;

namespace BelneNor
{
	public class MbMappingLumps : MbCutLump
	{
		public MbMappingLumps(MbRefItemPtr ptr)
			: base(ptr)
		{
		}

		public unsafe MbMappingLumps(global::MbRefItem* ptr)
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
