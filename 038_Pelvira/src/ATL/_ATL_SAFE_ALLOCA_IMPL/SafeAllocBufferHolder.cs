/*
 * An 8-byte opaque native holder with a nested 16-byte node type, and neither exposes managed
 * fields.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace ATL._ATL_SAFE_ALLOCA_IMPL
{

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct SafeAllocBufferHolder
{
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[UnsafeValueType]
internal struct CAtlSafeAllocBufferNode
  {
  }
}
}
