/*
 * Declares an internal 24-byte sequential struct for a native C++ class; Size pads its single,
 * never-read long field to 24 bytes.
 */
namespace Pelvira.Projects
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Pelvira.Base;

    [StructLayout( LayoutKind.Sequential, Size = 24 )]
    [NativeCppClass]
    internal struct McProjectCtrlSubWindowAdapter
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }
}
