namespace Pelvira.Painter
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Pelvira.Base;
    using Pelvira.Runtime;

    /// <summary>
    /// Opaque 88-byte native value; Size, not the field, fixes its length.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 88 )]
    [NativeCppClass]
    internal struct McPainterCallback
    {
#pragma warning disable CS0169
        private readonly long __identity;
#pragma warning restore
    }

}
