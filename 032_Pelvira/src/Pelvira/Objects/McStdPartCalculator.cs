/*
 * Declares an internal 8-byte sequential struct for a native C++ class, sized exactly by its
 * single private long field.
 */
namespace Pelvira.Objects
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Pelvira.Base;

    [StructLayout( LayoutKind.Sequential, Size = 8 )]
    [NativeCppClass]
    internal struct McStdPartCalculator
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }
}
