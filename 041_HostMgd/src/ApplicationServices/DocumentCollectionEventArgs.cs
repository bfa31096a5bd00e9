/*
 * Carries one Document, set once by the internal constructor and exposed read-only through the
 * Document property.
 */
using System;
using System.Runtime.CompilerServices;

namespace HostMgd.ApplicationServices
{
    public sealed class DocumentCollectionEventArgs : EventArgs
    {
        private Document m_doc;

        internal DocumentCollectionEventArgs(Document doc)
        {
            m_doc = doc;
        }

        public Document Document
        {
            get { return m_doc; }
        }
    }
}
