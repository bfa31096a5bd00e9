/*
 * Partial item wrapper that joins MbSpaceItem with the transaction and attribute-container
 * interfaces; its constructors pass pointers straight to MbSpaceItem and Dispose forwards the flag
 * unchanged.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	using MbItem_coreType = System.IntPtr;

	public partial class MbItem : MbSpaceItem, IMbTransactions, IMbAttributeContainer
	{
		public MbItem(MbRefItemPtr ptr) : base(ptr) {}
		public unsafe MbItem(MbRefItem_wrapper* ptr) : base(ptr) {}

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
