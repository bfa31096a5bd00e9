/*
 * Reserves a 112-byte opaque native block and nests two 24-byte opaque types laid out the same
 * way.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// The declared Size, not the single long field, sets the block's length, so it must match the
/// native class.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 112), UnsafeValueType, NativeCppClass]
internal struct _McEntityBindDataBlock
{
    [StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
    [CLSCompliant(false)]
    public struct DataRefs
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
    [CLSCompliant(false)]
    public struct Kinds
    {
        private long storage;
    }

    private long storage;
}
