/*
 * MbPolygon wrapper built directly on MbRefItem. The MbRefItemPtr constructor casts its argument
 * to a raw native pointer, and the sealed Dispose override passes the disposing flag straight to
 * the base.
 */
using System.Runtime.InteropServices;
namespace BelneNor {
	public sealed partial class MbPolygon : MbRefItem {
		public unsafe MbPolygon(MbRefItemPtr ptr) : base((global::MbRefItem*)ptr)
		{
		}

		public unsafe MbPolygon( global::MbRefItem* ptr) : base(ptr)
		{
		}

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected sealed override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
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
		
	}
}
