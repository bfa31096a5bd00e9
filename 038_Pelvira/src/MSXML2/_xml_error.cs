/*
 * Opaque 48-byte block marked as a native C++ class, with no managed fields.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace MSXML2
{

[StructLayout(LayoutKind.Sequential, Size = 48)]
[NativeCppClass]
internal struct _xml_error
{
  }
}
