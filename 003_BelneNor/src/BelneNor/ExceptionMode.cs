/*
 * Exposes one static on/off flag whose getter and setter both go straight to native calls.
 */
using System.Runtime.InteropServices;

namespace BelneNor
{
	public sealed class ExceptionMode
	{
		public static bool Enable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.ocb();
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				Module1.oca(value);
			}
		}

		public ExceptionMode()
		{
		}
	}
}
