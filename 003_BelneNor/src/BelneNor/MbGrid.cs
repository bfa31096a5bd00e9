using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	/// <summary>
	/// Adds no members. Both constructors defer to MbPrimitive.
	/// </summary>
	public class MbGrid : MbPrimitive
	{
		public MbGrid(MbRefItemPtr ptr) : base(ptr)
		{
		}

		public unsafe MbGrid(global::MbRefItem* ptr) : base(ptr)
		{
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			base.Dispose(disposing);
		}
	}
}
