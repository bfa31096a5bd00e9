/*
 * Declares an internal 80-byte sequential struct for a native C++ class; its only field, a private
 * long, is never read.
 */
namespace Pelvira.Objects
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Pelvira.Base;

    [StructLayout( LayoutKind.Sequential, Size = 80 )]
    [NativeCppClass]
    internal struct McEntExtProps
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

}
