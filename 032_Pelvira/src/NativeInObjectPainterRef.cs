/*
 * Holds an IMcInObjectPainter pointer and converts implicitly to it; Dispose runs ReleasePointer,
 * so callers copy Pointer out first if they need it afterwards.
 */
using System;
using System.Runtime.InteropServices;

internal unsafe partial class NativeInObjectPainterRef : IDisposable
{
   public IMcInObjectPainter* Pointer;

   public static implicit operator IMcInObjectPainter*(NativeInObjectPainterRef reference)
   {
      return reference.Pointer;
   }

   protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
   {
      this.ReleasePointer();
   }

   public void Dispose()
   {
      this.Dispose(true);
      // Dispose(true) has already run ReleasePointer, so any finalizer is skipped.
      GC.SuppressFinalize(this);
   }
}
