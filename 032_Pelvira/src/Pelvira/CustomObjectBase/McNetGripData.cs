/*
 * Reserves an opaque 624-byte block for native grip data, declared here with one private long
 * field.
 */
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Pelvira.CustomObjectBase
{
    [StructLayout(LayoutKind.Sequential, Size = 624)]
    [UnsafeValueType]
    [NativeCppClass]
    internal partial struct McNetGripData
    {
        private long nativeData;
    }
}
