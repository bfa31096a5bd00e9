/*
 * MbRegion wrapper derived from MbPlaneItem. Both constructors pass the native pointer, either as
 * MbRefItemPtr or as a raw pointer, to the base, and Dispose forwards the disposing flag
 * unchanged.
 */
using System.Runtime.InteropServices;
namespace BelneNor {
	public partial class MbRegion	: MbPlaneItem	{
		public MbRegion( MbRefItemPtr ptr)
			:
			base(ptr)
		{
		}
		 public unsafe MbRegion( global::MbRefItem* ptr)
			:
			base(ptr)
		{
		}
		
		
     [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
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
		
}
}
