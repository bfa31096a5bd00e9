/*
 * Subclass of MaAnnotationItem whose two constructors pass the pointer up unchanged. Its Dispose
 * override relays the disposing flag to the base.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Messys;

namespace BelneNor
{
	public class MaDimension : MaAnnotationItem
	{
		public MaDimension(MbRefItemPtr ptr)
			: base(ptr)
		{
		}

		public unsafe MaDimension(global::MbRefItem* ptr)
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
