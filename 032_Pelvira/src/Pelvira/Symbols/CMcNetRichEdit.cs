/*
 * Declares an internal 64-byte sequential struct for a native C++ class; its one private long
 * field is never read.
 */
namespace Pelvira.Symbols
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Pelvira.Base;

    [StructLayout( LayoutKind.Sequential, Size = 64 )]
    [NativeCppClass]
    internal struct CMcNetRichEdit
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }
}
