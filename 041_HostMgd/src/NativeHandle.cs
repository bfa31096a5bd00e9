/*
 * Holds native data as an opaque 8-byte value; Release passes a pointer to it to Module1.bgh.
 */
#pragma warning disable CA1822 // Mark members as static

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct NativeHandle
{
	private long m_data;

	[SpecialName]
	public unsafe static void Release(NativeHandle* handle)
	{
		Module1.bgh(handle);
	}
}
