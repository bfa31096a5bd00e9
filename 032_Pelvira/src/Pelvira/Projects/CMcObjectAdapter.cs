/*
 * Declares an internal 112-byte sequential struct for a native C++ class; Size pads its one unread
 * long field out.
 */
namespace Pelvira.Projects
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Pelvira.Base;

    [StructLayout( LayoutKind.Sequential, Size = 112 )]
    [NativeCppClass]
    internal struct CMcObjectAdapter
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }
}
