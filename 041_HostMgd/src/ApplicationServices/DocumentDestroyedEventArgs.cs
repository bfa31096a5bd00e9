/*
 * Holds the file name given to its internal constructor and exposes it read-only; it keeps only
 * the name string, with no Document reference.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Permissions;

namespace HostMgd.ApplicationServices
{
    public sealed class DocumentDestroyedEventArgs : EventArgs
    {
        private string m_fileName;

        internal DocumentDestroyedEventArgs(string fileName)
        {
            m_fileName = fileName;
        }

        public string FileName
        {
            get { return m_fileName; }
        }
    }
}
