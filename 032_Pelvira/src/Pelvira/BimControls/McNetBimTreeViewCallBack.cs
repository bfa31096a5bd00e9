/*
 * Wraps a native tree-view control pointer given at construction and hands it back unchanged from
 * GetImpObj. Disposing calls ReleaseNative on both dispose paths and then suppresses finalization.
 */
using System;

namespace Pelvira.BimControls
{
    public partial class McNetBimTreeViewCallBack : IDisposable
    {
        internal unsafe McBimTreeViewCtrl* m_pNative;
        internal bool m_bAddRef;
        internal unsafe McNetBimTreeViewCallBack(McBimTreeViewCtrl* pNative)
        {
            m_pNative = pNative;
            // The flag starts false here; nothing in this file sets it to true.
            m_bAddRef = false;
        }
        internal unsafe McBimTreeViewCtrl* GetImpObj()
        {
            return m_pNative;
        }

        protected virtual void Dispose(bool bDisposing)
        {
            if (bDisposing)
            {
                ReleaseNative();
            }
            else
            {
                ReleaseNative();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
