/*
 * Wraps native data as an opaque 16-byte value; Release hands a pointer to it to Module1.bka.
 */
#pragma warning disable CA1822 // Mark members as static

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct CXString
{
	private long m_data;

	[SpecialName]
	public unsafe static void Release(CXString* str)
	{
		Module1.bka(str);
	}
}
