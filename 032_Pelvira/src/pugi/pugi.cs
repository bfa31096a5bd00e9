/*
 * Declares internal sequential structs for the native pugi XML types, one struct per type name.
 * Each has a Size that matches the native object, an unread private long field, and the
 * NativeCppClass attribute.
 */
namespace pugi
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// 8 bytes, exactly the size of the long field.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 8 )]
    [NativeCppClass]
    internal struct xml_attribute
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 16 bytes; Size pads the long field.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 16 )]
    [NativeCppClass]
    internal struct xml_attribute_iterator
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 24 bytes, the largest here, alongside xml_parse_result.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 24 )]
    [NativeCppClass]
    internal struct xml_named_node_iterator
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 8 bytes, the same size as xml_attribute.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 8 )]
    [NativeCppClass]
    internal struct xml_node
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 16 bytes, matching xml_attribute_iterator.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 16 )]
    [NativeCppClass]
    internal struct xml_node_iterator
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 24 bytes; Size pads the long field.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 24 )]
    [NativeCppClass]
    internal struct xml_parse_result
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
    internal struct xml_text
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
    internal struct xml_tree_walker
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
    internal struct xml_writer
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
    internal struct xpath_node
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

    /// <summary>
    /// 16 bytes, the same as xpath_node.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 16 )]
    [NativeCppClass]
    internal struct xpath_parse_result
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }
}
