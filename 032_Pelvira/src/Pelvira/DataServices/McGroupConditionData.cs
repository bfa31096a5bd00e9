/*
 * Opaque 144-byte native group-condition block, exposed to managed code only as one private long.
 */
using Pelvira.DatabaseServices;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Pelvira.DataServices
{
    [StructLayout(LayoutKind.Sequential, Size = 144)]
    [NativeCppClass]
    internal struct McGroupConditionData
    {
        private long nativeData;
    }
}
