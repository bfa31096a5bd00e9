/*
 * Declares NotebookTableInfo, a name-and-content pair, and two disposable wrappers around native
 * notebook pointers. Each wrapper stores the pointer passed to its internal constructor, returns
 * it from GetImpObj, and calls ReleaseNative on both dispose paths before suppressing
 * finalization.
 */
using System;

using Pelvira.Geometry;
using Pelvira.DatabaseServices;
namespace Pelvira.DataServices
{
    #region API wrappers

    /// <summary>
    /// Both fields default to empty strings, never null, until a caller assigns them.
    /// </summary>
    public class NotebookTableInfo
    {
        public string TableName = "";
        public string TableContent = "";
    }
    public partial class McNetNotebookService : IDisposable
    {
        internal unsafe CMcNetNotebook* m_pNative;
        internal bool m_bAddRef;
        internal unsafe McNetNotebookService(CMcNetNotebook* pNative)
        {
            m_pNative = pNative;
            // The flag starts false; nothing in this file changes it.
            m_bAddRef = false;
        }
        internal unsafe CMcNetNotebook* GetImpObj()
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
    public partial class McNetNotebookTableService : IDisposable
    {
        internal unsafe McNotebookTableControl* m_pNative;
        /// <summary>
        /// Unlike McNetNotebookService, this wrapper keeps only the pointer and has no m_bAddRef
        /// flag.
        /// </summary>
        internal unsafe McNetNotebookTableService(McNotebookTableControl* pNative)
        {
            m_pNative = pNative;
        }
        internal unsafe McNotebookTableControl* GetImpObj()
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
    #endregion
}
