/*
 * Declares an internal 72-byte sequential struct for a native C++ class that also carries
 * UnsafeValueType; its long field is never read.
 */
namespace Pelvira.Symbols.Specification
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Pelvira.Base;

    [StructLayout( LayoutKind.Sequential, Size = 72 )]
    [NativeCppClass]
    [UnsafeValueType]
    internal struct McSpecLeaderMaker
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }
}
