/*
 * The constructor copies a managed string into unmanaged memory, keeps the handle and writes the
 * resulting char pointer into the caller's location. Disposal on either path calls FreeBuffer, and
 * Dispose() suppresses finalization.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace msclr
{
  namespace interop
  {
    internal partial class NativeUnicodeString : context_node_base, IDisposable
    {
      private IntPtr _ip;

      public unsafe NativeUnicodeString(char** _to_object, string _from_object)
      {
        // For a null string, StringToHGlobalUni returns IntPtr.Zero, so *_to_object becomes a null
        // pointer.
        var __ip = Marshal.StringToHGlobalUni(_from_object);
        _ip = __ip;
        *_to_object = (char*)_ip.ToPointer();
      }

      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
      {
        if (disposing)
          FreeBuffer();
        else
        {
          FreeBuffer();
        }
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
  }
}
