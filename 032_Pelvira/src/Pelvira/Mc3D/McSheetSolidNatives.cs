/*
 * Declares four opaque value types matching native C++ class layouts; StructLayout Size fixes each
 * byte count, while one long field sets 8-byte alignment.
 */
using System.Runtime.InteropServices;

namespace Pelvira.Mc3D
{
    [StructLayout(LayoutKind.Sequential, Size = 120)]
    [global::System.Runtime.CompilerServices.NativeCppClass]
    [global::System.Runtime.CompilerServices.UnsafeValueType]
    internal struct CMc3dSmHole
    {
        #pragma warning disable 169
        /// <summary>
        /// Of CMc3dSmHole's 120 bytes, only the first 8 belong to this field.
        /// </summary>
        private long alignment;
    }

    [StructLayout(LayoutKind.Sequential, Size = 120)]
    [global::System.Runtime.CompilerServices.NativeCppClass]
    [global::System.Runtime.CompilerServices.UnsafeValueType]
    internal struct CMc3dSmJumping
    {
        #pragma warning disable 169
        private long alignment;
    }

    /// <summary>
    /// At 144 bytes, NativeRuledLine is larger than the three 120-byte structs in this file.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 144)]
    [global::System.Runtime.CompilerServices.NativeCppClass]
    [global::System.Runtime.CompilerServices.UnsafeValueType]
    internal struct NativeRuledLine
    {
        #pragma warning disable 169
        private long alignment;
    }

    [StructLayout(LayoutKind.Sequential, Size = 120)]
    [global::System.Runtime.CompilerServices.NativeCppClass]
    [global::System.Runtime.CompilerServices.UnsafeValueType]
    internal struct NativeSheetSolid
    {
        #pragma warning disable 169
        private long alignment;
    }
}
