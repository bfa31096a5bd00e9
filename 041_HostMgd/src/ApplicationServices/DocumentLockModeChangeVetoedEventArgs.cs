/*
 * Pairs a Document with a global command name for a vetoed lock-mode change; both are fixed by the
 * internal constructor and exposed read-only, with no check that either is non-null.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Permissions;

namespace HostMgd.ApplicationServices
{
    public sealed class DocumentLockModeChangeVetoedEventArgs : EventArgs
    {
        private Document m_Document;
        private string m_GlobalCommandName;

        internal DocumentLockModeChangeVetoedEventArgs(Document document, 
            string globalCommandName)
        {
            m_Document = document;
            m_GlobalCommandName = globalCommandName;
        }

        public Document Document
        {
            get { return m_Document; }
        }

        public string GlobalCommandName
        {
            get { return m_GlobalCommandName; }
        }
    }
}
