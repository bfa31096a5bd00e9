/*
 * Wraps a preview end-of-plot status for plot handlers; the status is fixed at construction,
 * Normal by default, and exposed only through a read-only property.
 */
using Teigha.Runtime;
using HostMgd.Internal.API;
using System.Reflection;

namespace HostMgd.PlottingServices
{
    [Wrapper("ACPL_PREVIEWENDPLOT")]
    public sealed class PreviewEndPlotInfo : DisposableWrapper
    {
        private PreviewEndPlotStatus m_Status;

        public PreviewEndPlotInfo()
        {
            // If anything in the try block throws, the finally disposes the partly built wrapper
            // before the exception leaves the constructor; the flag is set only after every step
            // has succeeded.
            bool constructed = false;
            try
            {
                this.m_Status = PreviewEndPlotStatus.Normal;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    this.Dispose(true);
                }
            }
        }

        internal PreviewEndPlotInfo(PreviewEndPlotStatus status)
        {
            bool constructed = false;
            try
            {
                this.m_Status = status;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    this.Dispose(true);
                }
            }
        }

        protected override sealed void DeleteUnmanagedObject()
        {
            // Disposal reaches this method, which only writes an error log entry naming itself.
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        public PreviewEndPlotStatus Status
        {
            get
            {
                return this.m_Status;
            }
        }
    }
}
