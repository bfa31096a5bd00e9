/*
 * Primitive base used by MbGrid. Both constructors hand a native MbRefItem pointer to MbRefItem,
 * converting MbRefItemPtr through op_Implicit, and Dispose defers to the base.
 */
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public class MbPrimitive : MbRefItem, IMbAttributeContainer
	{
		public unsafe MbPrimitive(MbRefItemPtr ptr) : base(ptr.op_Implicit())
		{
		}

		public unsafe MbPrimitive(global::MbRefItem* ptr) : base(ptr)
		{
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			base.Dispose(disposing);
		}
	}
}
