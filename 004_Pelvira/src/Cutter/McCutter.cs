/*
 * Holds a native ICutter pointer together with cutter parameters and a holed-area cutter.
 * Dispose(true) calls Native_Delete through Native_DeleteThis, suppresses finalization and keeps
 * the object alive until the call returns.
 */
using System;
using Pelvira.Cutter;


namespace Pelvira.Cutter
{
   public partial class McCutter : IDisposable
   {
      internal unsafe ICutter* m_pCutter;
      protected CutterParameters m_NativeParams;
      protected McHoledAreaCutter m_holedAreaCutter;

      private void Native_DeleteThis()
      {
         Native_Delete();
      }
      protected virtual void Dispose(bool disposing)
      {
         if (disposing) { Native_DeleteThis(); return; }
         Native_Delete();
      }
      // Dispose
      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
         GC.KeepAlive(this);
      }
   }
}
