/*
 * Wraps a native McCallback pointer, which stays null when the object is made with the public
 * constructor. Dispose(true) reaches Native_Delete through Native_DeleteThis, then suppresses
 * finalization and keeps the wrapper alive until the call ends.
 */
using System;

namespace Pelvira.Bim
{
   public partial class McNetCallBack : IDisposable
   {
      internal unsafe McCallback* m_pCallback;

      public unsafe McNetCallBack()
      {
          m_pCallback = null;
      }
      internal unsafe McNetCallBack(McCallback* callback)
      {
         m_pCallback = callback;
      }

      private void Native_Delete()
     {
     }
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
