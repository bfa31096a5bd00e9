/*
 * An 8-byte struct holding a single long handle; ReleaseNativeHandle passes the struct's address
 * to Module1.mkh without a null check.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal partial struct NativeHandle
{
	private long m_handle;

	[SpecialName]
	public unsafe static void ReleaseNativeHandle(NativeHandle* handle)
	{
		Module1.mkh(handle);
	}
}
