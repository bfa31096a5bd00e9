/*
 * Opaque 16-byte native block; its single private long fills the first half.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Pelvira.DatabaseServices
{
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct MUniEntSink
    {
        private long nativeData;
    }
}
