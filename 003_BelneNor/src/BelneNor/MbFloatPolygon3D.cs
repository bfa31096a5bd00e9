/*
 * MbPolygon3D subclass that can be built only from an MbRefItemPtr, since it has no raw-pointer
 * constructor. Dispose passes the disposing flag to the base unchanged.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using Messys;

namespace BelneNor
{
	public class MbFloatPolygon3D : MbPolygon3D
	{
	    public MbFloatPolygon3D(MbRefItemPtr ptr) : base(ptr) { }
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				base.Dispose(true);
				return;
			}
			base.Dispose(false);
		}
	}
}
