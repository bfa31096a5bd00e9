/*
 * Declares an internal 16-byte sequential struct for a native C++ class; Size pads its one unread
 * long field to 16 bytes.
 */
namespace Pelvira.Services
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Pelvira.Base;

    [StructLayout( LayoutKind.Sequential, Size = 16 )]
    [NativeCppClass]
    internal struct McContourBuilderSinkRedirector
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }
}
