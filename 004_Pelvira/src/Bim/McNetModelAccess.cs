/*
 * Wraps a native McModelCheckTool pointer passed to the internal constructor, which also clears
 * m_bAddRef. GetImpObj hands the same pointer back. Both Dispose paths end in Native_Delete, and
 * the public Dispose also suppresses finalization.
 */
using System;
namespace Pelvira.Bim
{
   public partial class McNetModelAccess : IDisposable
   {
      internal unsafe McModelCheckTool* m_pNative;
      internal bool m_bAddRef;

      internal unsafe McNetModelAccess(McModelCheckTool* pNative)
      {
         m_pNative = pNative;
         m_bAddRef = false;
      }
      internal unsafe McModelCheckTool* GetImpObj()
      {
         return m_pNative;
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
