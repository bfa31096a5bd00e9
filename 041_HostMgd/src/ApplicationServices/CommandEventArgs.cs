/*
 * Names the global command a command event refers to; the public constructor leaves that name
 * null, while the internal one fills it in.
 */
using System;
using System.Runtime.CompilerServices;

namespace HostMgd.ApplicationServices
{
    public sealed class CommandEventArgs : EventArgs
    {
        private string m_globalCommandName;

        public CommandEventArgs()
        {        
        }

        internal CommandEventArgs(string globalCommandName)
        {
            m_globalCommandName = globalCommandName;
        }

        public string GlobalCommandName
        {
            get { return m_globalCommandName; }
        }
    }
}
