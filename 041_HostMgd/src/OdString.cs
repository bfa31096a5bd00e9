/*
 * Holds native data as an opaque 8-byte value; Release passes a pointer to it to Module1.bfy.
 */
#pragma warning disable CA1822 // Mark members as static

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct OdString
{
	private long m_data;

	[SpecialName]
	public unsafe static void Release(OdString* str)
	{
		Module1.bfy(str);
	}
}
