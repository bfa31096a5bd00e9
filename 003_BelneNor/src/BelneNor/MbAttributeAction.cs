/*
 * Concrete wrapper over a native ref item that adds nothing to MbRefItem; both constructors reach
 * the same base pointer and Dispose forwards the flag unchanged.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public class MbAttributeAction : MbRefItem
	{
		public unsafe MbAttributeAction(MbRefItemPtr ptr) : base(ptr.op_Implicit()) {}
		public unsafe MbAttributeAction(MbRefItem_wrapper* ptr) : base(ptr) {}

		#region IDisposable Members

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				base.Dispose(true);
			}
			else
			{
				base.Dispose(false);
			}
		}

		#endregion
	}
}
