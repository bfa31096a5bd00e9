/*
 * Opaque 32-byte block marked as a native C++ class, with no managed fields.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Pelvira
{

[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
internal struct McStreamIdsWatcherCPP
{
  }
}
