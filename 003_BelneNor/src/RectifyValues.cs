/*
 * Fixed-size layout of the native RectifyValues struct; its static ReleaseNativeValues passes the
 * given pointer on to Module1.nxo.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size=0xb8)]
public struct RectifyValues
{
    private long storage;
    [SpecialName]
    public static unsafe void ReleaseNativeValues(RectifyValues* values)
    {
        Module1.nxo(values);
    }
}
