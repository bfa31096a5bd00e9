/*
 * Holds only the name of a system variable, set by the internal constructor and read through Name;
 * it carries no old or new value.
 */
using System;
using System.Runtime.CompilerServices;

namespace HostMgd.ApplicationServices
{
    public sealed class SystemVariableChangingEventArgs : EventArgs
    {
        private string m_Name;

        internal SystemVariableChangingEventArgs(string name)
        {
            m_Name = name;
        }

        public string Name
        {
            get { return m_Name;}
        }
    }
}
