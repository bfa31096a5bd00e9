/*
 * Thin MbPrimitive subclass that forwards the item pointer from either constructor. It calls the
 * base Dispose with whatever disposing value it receives.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Messys;

namespace BelneNor
{
	public class MbApex3D : MbPrimitive
	{
		public MbApex3D(MbRefItemPtr ptr)
			: base(ptr)
		{
		}

		public unsafe MbApex3D(global::MbRefItem* ptr)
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
