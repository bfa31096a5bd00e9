using System;
using System.Runtime.InteropServices;

namespace msclr
{
  namespace interop
  {
    internal partial class NativeUnicodeString
    {
      /// <summary>Frees the UTF-16 copy made by the constructor; a second call finds nothing to free.</summary>
      private void FreeBuffer()
      {
        Marshal.FreeHGlobal(_ip);
        _ip = IntPtr.Zero;
      }
    }
  }
}
