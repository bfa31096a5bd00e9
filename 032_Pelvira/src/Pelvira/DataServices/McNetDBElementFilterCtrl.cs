/*
 * Wraps a native element-filter control pointer given at construction and returns it unchanged
 * from GetImpObj. ReleaseNative runs on both dispose paths, and finalization is then suppressed.
 */
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using System;

namespace Pelvira.DataServices
{
    public partial class McNetDBElementFilterCtrl : IDisposable
    {
        internal unsafe McDBElementFilterCtrl* m_pNative;
        internal bool m_bAddRef;
        internal unsafe McNetDBElementFilterCtrl(McDBElementFilterCtrl* pNative)
        {
            m_pNative = pNative;
            m_bAddRef = false;
        }
        internal unsafe McDBElementFilterCtrl* GetImpObj()
        {
            return m_pNative;
        }

        /// <summary>
        /// The two values are negative and one apart (-7777 and -7778).
        /// </summary>
        public enum CallbackModeEnum
        {
            isDragDropSimulationButton = -7777,
            onDragDropSimulationButton = -7778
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

#pragma warning restore 1591
