/*
 * Reports a system variable by name together with a changed flag, both set once by the internal
 * constructor; the flag is marshalled as a one-byte U1 value in both directions.
 */
using System;
using System.Runtime.InteropServices;

namespace HostMgd.ApplicationServices
{
    public sealed class SystemVariableChangedEventArgs : EventArgs
    {
        private bool m_Changed;
        private string m_Name;

        internal SystemVariableChangedEventArgs([MarshalAs(UnmanagedType.U1)]bool changed, 
            string name)
        {
            m_Changed = changed;
            m_Name = name;
        }

        public bool Changed
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_Changed; }
        }

        public string Name
        {
            get { return m_Name; }
        }
    }
}
