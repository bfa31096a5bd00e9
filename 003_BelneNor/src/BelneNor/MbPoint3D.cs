/*
 * MbSpaceItem subclass whose constructors pass a wrapped or raw item pointer upward. Its Dispose
 * relays the disposing flag to the base.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Messys;

namespace BelneNor
{
	public class MbPoint3D : MbSpaceItem
	{
		public MbPoint3D(MbRefItemPtr ptr)
			: base(ptr)
		{
		}

		public unsafe MbPoint3D(global::MbRefItem* ptr)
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
