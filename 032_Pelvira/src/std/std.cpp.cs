// ReSharper disable All

namespace std
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Each struct in this namespace is an internal sequential type for a native C++ class, with
    /// the byte count set by Size and one private field that is never read. This one is 16 bytes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 16 )]
    [NativeCppClass]
    internal struct OpaqueBlock16A
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 4 bytes, so the field is an int rather than a long.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 4 )]
    [NativeCppClass]
    internal struct OpaqueBlock4A
    {
#pragma warning disable CS0169
        private readonly int __identity;
#pragma warning restore
    }

    /// <summary>
    /// 8 bytes, exactly one long.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 8 )]
    [NativeCppClass]
    internal struct OpaqueBlock8A
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// Another 4-byte struct with an int field.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 4 )]
    [NativeCppClass]
    internal struct OpaqueBlock4B
    {
#pragma warning disable CS0169
        private readonly int __identity;
#pragma warning restore
    }

    /// <summary>
    /// 8 bytes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 8 )]
    [NativeCppClass]
    internal struct OpaqueBlock8B
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 8 bytes, matching _Container_base12 below.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 8 )]
    [NativeCppClass]
    internal struct _Basic_container_proxy_ptr12
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 24 bytes; Size pads the 8-byte field.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 24 )]
    [NativeCppClass]
    internal struct OpaqueBlock24A
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 24 bytes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 24 )]
    [NativeCppClass]
    internal struct OpaqueBlock24B
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 24 bytes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 24 )]
    [NativeCppClass]
    internal struct OpaqueBlock24C
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 24 bytes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 24 )]
    [NativeCppClass]
    internal struct OpaqueBlock24D
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 32 bytes, and also marked UnsafeValueType.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 32 )]
    [NativeCppClass]
    [UnsafeValueType]
    internal struct OpaqueBlock32A
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 32 bytes with UnsafeValueType; the order of the attributes has no effect.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 32 )]
    [UnsafeValueType]
    [NativeCppClass]
    internal struct OpaqueBlock32B
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 32 bytes with UnsafeValueType.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 32 )]
    [UnsafeValueType]
    [NativeCppClass]
    internal struct OpaqueBlock32C
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 16 bytes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 16 )]
    [NativeCppClass]
    internal struct OpaqueBlock16B
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 32 bytes with UnsafeValueType.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 32 )]
    [UnsafeValueType]
    [NativeCppClass]
    internal struct OpaqueBlock32D
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 8 bytes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 8 )]
    [NativeCppClass]
    internal struct OpaqueBlock8C
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 16 bytes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 16 )]
    [NativeCppClass]
    internal struct OpaqueBlock16C
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 8 bytes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 8 )]
    [NativeCppClass]
    internal struct _Container_base12
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 16 bytes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 16 )]
    [NativeCppClass]
    internal struct _Container_proxy
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 16 bytes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 16 )]
    [NativeCppClass]
    internal struct _Fac_node
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 8 bytes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 8 )]
    [NativeCppClass]
    internal struct _Facet_base
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 16 bytes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 16 )]
    [NativeCppClass]
    internal struct _Generic_error_category
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 16 bytes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 16 )]
    [NativeCppClass]
    internal struct _Iostream_error_category2
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 16 bytes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 16 )]
    [NativeCppClass]
    internal struct _Iterator_base12
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 104 bytes, the largest struct in this namespace.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 104 )]
    [NativeCppClass]
    internal struct _Locinfo
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 4 bytes with an int field, like the other 4-byte blocks.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 4 )]
    [NativeCppClass]
    internal struct _Lockit
    {
#pragma warning disable CS0169
        private readonly int __identity;
#pragma warning restore
    }

    /// <summary>
    /// 16 bytes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 16 )]
    [NativeCppClass]
    internal struct OpaqueBlock16D
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 16 bytes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 16 )]
    [NativeCppClass]
    internal struct OpaqueBlock16E
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 16 bytes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 16 )]
    [NativeCppClass]
    internal struct OpaqueBlock16F
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 16 bytes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 16 )]
    [NativeCppClass]
    internal struct OpaqueBlock16G
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 16 bytes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 16 )]
    [NativeCppClass]
    internal struct OpaqueBlock16H
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 16 bytes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 16 )]
    [NativeCppClass]
    internal struct OpaqueBlock16I
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 16 bytes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 16 )]
    [NativeCppClass]
    internal struct OpaqueBlock16J
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 24 bytes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 24 )]
    [NativeCppClass]
    internal struct OpaqueBlock24E
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 16 bytes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 16 )]
    [NativeCppClass]
    internal struct _Ref_count_base
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 32 bytes, but unlike the other 32-byte blocks it has no UnsafeValueType.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 32 )]
    [NativeCppClass]
    internal struct OpaqueBlock32E
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 8 bytes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 8 )]
    [NativeCppClass]
    internal struct OpaqueBlock8D
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 8 bytes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 8 )]
    [NativeCppClass]
    internal struct OpaqueBlock8E
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 8 bytes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 8 )]
    [NativeCppClass]
    internal struct OpaqueBlock8F
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }
}
