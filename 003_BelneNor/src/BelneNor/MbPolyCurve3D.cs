/*
 * Managed MbPolyCurve3D wrapper over a native MbRefItem. Both constructors pass the pointer,
 * either as MbRefItemPtr or as a raw pointer, to the MbCurve3D base, and Dispose forwards the
 * disposing flag unchanged.
 */
using System.Runtime.InteropServices;
namespace BelneNor
{
	public partial class MbPolyCurve3D	: MbCurve3D
	{
		public MbPolyCurve3D( MbRefItemPtr ptr)
			:
			base(ptr)
		{
		}
		 public unsafe MbPolyCurve3D( global::MbRefItem* ptr)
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
