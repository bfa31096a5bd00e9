/*
 * Opaque 16-byte block marked as a native C++ class, with no managed fields.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace pugi
{

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct xml_attribute_iterator
{
  }
}
