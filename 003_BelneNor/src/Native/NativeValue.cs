/*
 * Assigns one native value to another through Module1.mgv, skipping a null target; source is
 * passed without a check.
 */
using System.Runtime.CompilerServices;

namespace Native
{
	[NativeCppClass]
	internal struct NativeValue
	{
		[SpecialName]
		public unsafe static void AssignNativeValue(NativeValue* target, NativeValue* source)
		{
			if (target != null)
			{
				Module1.mgv(target, source);
			}
		}
	}
}
