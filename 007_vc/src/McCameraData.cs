/*
 * Reserves 88 bytes of opaque native storage for a C++ class value, reachable only as raw bytes.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 88), NativeCppClass]
internal struct McCameraData
{
    private long storage;
}
