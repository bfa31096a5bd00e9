/*
 * Declares an 8-byte, sequentially laid out NativeCppClass value type holding one private long,
 * with a CopyFrom helper that forwards to Module1.ljo unless the target is null.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Native
{
	[NativeCppClass]
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct NativeValue2
	{
		private long value;

		[SpecialName]
		public unsafe static void CopyFrom(NativeValue2* target, NativeValue2* source)
		{
			if (target != null)
			{
				Module1.ljo(target, source);
			}
		}
	}
}
