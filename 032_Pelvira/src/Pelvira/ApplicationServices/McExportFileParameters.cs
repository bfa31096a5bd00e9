/*
 * Wraps a 40-byte native McExportFileParams block that this object allocates itself. Construction
 * follows the same pattern as the EMF wrapper: allocate with Module1.@new, pass the block through
 * Module1.tie, and free the raw bytes in the finally only if that step threw. The internal
 * constructor then passes the new block and extPars to Module1.tig. FileName is the only value
 * exposed, and disposal goes through Uninit.
 */
using Pelvira.DatabaseServices;
using System;
namespace Pelvira.ApplicationServices
{
    /// <summary>
    /// Параметры экспорта в файл
    /// </summary>
    public partial class McExportFileParameters : System.IDisposable
    {
        /// <summary>
        /// Null if the 40-byte allocation returned null.
        /// </summary>
        internal unsafe McExportFileParams* m_pUmObj;
        public unsafe McExportFileParameters()
        {
            McExportFileParams* @new = (McExportFileParams*)Module1.@new(40uL);
            bool constructed = false;
            McExportFileParams* ptr;
            try
            {
                if (@new != null)
                {
                    ptr = Module1.tie(@new);
                    constructed = true;
                }
                else
                {
                    ptr = null;
                    constructed = true;
                }
            }
            finally
            {
                if (!constructed)
                {
                    Module1.delete(@new, 40uL);
                }
            }
            m_pUmObj = ptr;
            GC.KeepAlive(this);
        }
        /// <summary>
        /// extPars is used only after the new block exists and m_pUmObj has been assigned.
        /// </summary>
        internal unsafe McExportFileParameters(McExportFileParams* extPars)
        {
            McExportFileParams* result = null;
            McExportFileParams* @new = (McExportFileParams*)Module1.@new(40uL);
            bool constructed = false;
            try
            {
                if (@new != null)
                {
                    result = Module1.tie(@new);
                    constructed = true;
                }
                else
                {
                    result = null;
                    constructed = true;
                }
            }
            finally
            {
                if (!constructed)
                {
                    Module1.delete(@new, 40uL);
                }
            }
            m_pUmObj = result;
            Module1.tig(result, extPars);
            GC.KeepAlive(this);
        }

        public unsafe string FileName
        {
            get
            {
                // Treats the start of the native block as a McsStringW, passes it through
                // Module1.acdy and converts the result to a managed string with Module1.wsk.
                string result = Module1.wsk(Module1.acdy((McsStringW*)m_pUmObj));
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Both branches call Uninit, so finalization and explicit disposal release the object the
        /// same way.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Uninit();
            }
            else
            {
                Uninit();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
