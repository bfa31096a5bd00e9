/*
 * Wraps a native IHoledAreaCutter pointer. Both Dispose paths end in Native_Delete, and the public
 * Dispose also suppresses finalization and keeps the wrapper reachable until it returns.
 */
using System;
using Pelvira;
using Pelvira.Cutter;

namespace Pelvira.Cutter
{
   public partial class McHoledAreaCutter : IDisposable
   {
       internal unsafe IHoledAreaCutter* m_pHCutter;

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
