/*
 * Wraps native data as an opaque 16-byte value; Release hands a pointer to it to Module1.bfw.
 */
#pragma warning disable CA1822 // Mark members as static

using CLI;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct CXStringW
{
	private long m_data;

	[SpecialName]
	public unsafe static void Release(CXStringW* str)
	{
		Module1.bfw(str);
	}
}
