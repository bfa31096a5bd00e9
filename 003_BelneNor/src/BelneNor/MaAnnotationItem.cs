/*
 * Wraps an MbRefItem pointer, given either as an MbRefItemPtr or as a raw pointer, and passes it
 * to MbRefItem unchanged. Dispose forwards its flag to the base class.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Messys;

namespace BelneNor
{
	public class MaAnnotationItem : MbRefItem
	{
		public unsafe MaAnnotationItem(MbRefItemPtr ptr)
			: base(ptr)
		{
		}

		public unsafe MaAnnotationItem(global::MbRefItem* ptr)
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
