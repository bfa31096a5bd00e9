using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using Messys;

namespace BelneNor
{
	/// <summary>
	/// Abstract MbSpaceItem layer whose public constructors can only be reached from derived
	/// classes. Those constructors hand the item pointer to MbSpaceItem, and Dispose relays the
	/// flag to the base.
	/// </summary>
	public abstract class MbLegend : MbSpaceItem
	{
		public MbLegend(MbRefItemPtr ptr)
			: base(ptr)
		{
		}

		public unsafe MbLegend(global::MbRefItem* ptr)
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
