/*
 * Static access to a process-wide native error state. Error converts between the managed and
 * native MbResultType enums on each read and write, HasError, Init and Recover forward directly,
 * and IsEnoughMemory passes -1.0 to its native check.
 */
using System.Runtime.InteropServices;

namespace BelneNor
{
	public sealed class FatalErrorHandler
	{
		public static MbResultType Error
		{
			get
			{
				return (MbResultType)Module1.obz();
			}
			set
			{
				Module1.oby((global::MbResultType)value);
			}
		}

		public static bool HasError
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.obx();
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool Init()
		{
			return Module1.obw();
		}

		public static void Recover()
		{
			Module1.obv();
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool IsEnoughMemory()
		{
			return Module1.obu(-1.0);
		}
	}
}
