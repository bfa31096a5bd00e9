/*
 * Opaque 40-byte block marked as a native C++ class, with no managed fields.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace ATL
{

[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
internal struct _AtlAptCreateObjData
{
  }
}
