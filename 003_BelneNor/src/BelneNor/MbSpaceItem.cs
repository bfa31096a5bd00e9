/*
 * Plain MbRefItem subclass: the MbRefItemPtr constructor converts through op_Implicit, the
 * raw-pointer constructor passes straight on, and Dispose forwards the flag unchanged.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public class MbSpaceItem : MbRefItem
	{
		public unsafe MbSpaceItem(MbRefItemPtr ptr) : base(ptr.op_Implicit()) {}
		public unsafe MbSpaceItem(MbRefItem_wrapper* ptr) : base(ptr) { ;}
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
