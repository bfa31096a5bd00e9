/*
 * Thin MbRefItem subclass; both constructors end at the base raw-pointer constructor, and Dispose
 * passes the disposing flag to MbRefItem without adding any cleanup.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public class MbTopItem : MbRefItem
	{
		public unsafe MbTopItem(MbRefItemPtr ptr) : base(ptr.op_Implicit()) {}
		public unsafe MbTopItem(MbRefItem_wrapper* ptr) : base(ptr) { }	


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
