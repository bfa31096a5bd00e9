/*
 * MbLegend subclass that becomes concrete through a single MbRefItemPtr constructor. Dispose
 * forwards the disposing flag to MbLegend unchanged.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using Messys;

namespace BelneNor
{
	public class MbMarker : MbLegend
	{
	    public MbMarker(MbRefItemPtr ptr) : base(ptr) { }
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
