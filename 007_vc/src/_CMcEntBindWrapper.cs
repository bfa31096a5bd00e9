/*
 * Reserves 160 bytes of opaque native storage for a C++ class value, reachable only as raw bytes.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 160), NativeCppClass]
internal struct _CMcEntBindWrapper
{
    private long storage;
}
