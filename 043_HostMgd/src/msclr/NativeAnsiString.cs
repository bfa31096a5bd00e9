/*
 * NativeAnsiString holds a native sbyte* buffer and releases it through Module1.ReleaseBlock when
 * disposed. Both Dispose paths end in that same call, and GC.KeepAlive keeps the object reachable
 * until the release returns; Dispose() also suppresses finalization.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace msclr
{
  namespace interop
  {
    internal class NativeAnsiString : context_node_base, IDisposable
    {
      private unsafe sbyte* _ptr;

      private unsafe void FreeBuffer()
      {
        Module1.ReleaseBlock(_ptr);
        GC.KeepAlive(this);
      }

      protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
      {
        if (disposing)
        {
          Module1.ReleaseBlock(_ptr);
          GC.KeepAlive(this);
        }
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
