/*
 * Declares one 8-byte native layout in namespace d. Its single private long fills the whole
 * struct.
 */
#pragma warning disable 105
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace d
{
	[NativeCppClass]
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct LanguageSupport
	{
		private long reserved;
	}
}
