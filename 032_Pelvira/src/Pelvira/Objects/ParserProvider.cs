/*
 * Declares an internal 24-byte sequential struct for a native C++ class; Size pads its one unread
 * long field to 24 bytes.
 */
namespace Pelvira.Objects
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Pelvira.Base;

    [StructLayout( LayoutKind.Sequential, Size = 24 )]
    [NativeCppClass]
    internal struct ParserProvider
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

}
