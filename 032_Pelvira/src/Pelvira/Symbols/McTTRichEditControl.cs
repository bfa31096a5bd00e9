/*
 * Declares a public 80-byte sequential struct for a native C++ class, marked CLSCompliant(false);
 * its one private long field is never read.
 */
namespace Pelvira.Symbols
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Pelvira.Base;

#pragma warning disable CS1591
    [StructLayout( LayoutKind.Sequential, Size = 80 )]
    [CLSCompliant( false )]
    [NativeCppClass]
    public struct McTTRichEditControl
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore CS0169
    }
#pragma warning restore CS1591
}
