/*
 * Holds the first-line string given to its internal constructor and returns it unchanged from
 * FirstLine; nothing here parses or trims it.
 */
using System;

namespace HostMgd.ApplicationServices
{
    public sealed class LispWillStartEventArgs : EventArgs
    {
        private string m_firstline;

        internal LispWillStartEventArgs(string firstline)
        {
            m_firstline = firstline;
        }

        public string FirstLine
        {
            get
            {
                return m_firstline;
            }
        }
    }
}
