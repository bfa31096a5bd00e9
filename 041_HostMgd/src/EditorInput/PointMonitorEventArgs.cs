/*
 * Carries point-monitor event data to handlers: the input point context plus a pointer to a
 * tooltip string owned by whoever raised the event. Handlers add tooltip text by writing through
 * that pointer, so the raiser sees the combined text in its own variable.
 */
using System;
using System.Runtime.InteropServices;
namespace HostMgd.EditorInput
{
    public sealed class PointMonitorEventArgs : EventArgs, IDisposable
    {
        private InputPointContext m_context;
        private unsafe String *m_toolTipText;

        /// <summary>
        /// The pointed-to string must stay valid while these args are in use, because
        /// AppendToolTipText writes through the pointer.
        /// </summary>
        internal unsafe PointMonitorEventArgs(InputPointContext context, String *additionalToolTip)
        {
            this.m_toolTipText = additionalToolTip;
            this.m_context = context;
        }

        public InputPointContext Context
        {
            get
            {
                return this.m_context;
            }
        }

        /// <summary>
        /// Concatenates onto the current target string, so several handlers' calls accumulate in
        /// call order.
        /// </summary>
        public unsafe void AppendToolTipText(String value)
        {
            *(this.m_toolTipText) += value;
        }

        private void ReleaseUnmanaged() { }
        private void ReleaseManaged() { }
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseManaged();
            }
            else
            {
                this.ReleaseUnmanaged();
            }
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
