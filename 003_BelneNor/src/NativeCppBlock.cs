/*
 * Opaque 8-byte native block whose FreeNative passes the block's address to
 * Module1.FreeConvertorProviderHandle.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct NativeCppBlock
{
  private long storage;

  [SpecialName]
  public static unsafe void FreeNative(NativeCppBlock* block)
  {
    Module1.FreeConvertorProviderHandle(block);
  }
}
