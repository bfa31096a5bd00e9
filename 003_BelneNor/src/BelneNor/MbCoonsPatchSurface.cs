/*
 * MbSurface subclass that adds nothing: both constructors hand the reference-item pointer to
 * MbSurface, and Dispose forwards to it.
 */
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public class MbCoonsPatchSurface : MbSurface
	{
		public MbCoonsPatchSurface(MbRefItemPtr ptr) : base(ptr)
		{
		}

		public unsafe MbCoonsPatchSurface(global::MbRefItem* ptr) : base(ptr)
		{
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			base.Dispose(disposing);
		}
	}
}
