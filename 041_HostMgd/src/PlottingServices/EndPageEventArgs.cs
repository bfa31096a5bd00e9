/*
 * Event data for the end of a page. It holds the SheetCancelStatus passed to the constructor and
 * returns it unchanged through Status.
 */
using System;

namespace HostMgd.PlottingServices
{
    public class EndPageEventArgs : EventArgs
    {
        public EndPageEventArgs(SheetCancelStatus status)
        {
            m_status = status;
        }

        private SheetCancelStatus m_status;

        public SheetCancelStatus Status
        {
            get
            {
                return m_status;
            }
        }
    }
}
