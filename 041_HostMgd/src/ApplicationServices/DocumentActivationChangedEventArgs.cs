/*
 * Carries one boolean, the new activation value, set only by the internal constructor; the U1
 * attributes marshal that flag to native code as a single byte.
 */
using System;
using System.Runtime.InteropServices;

namespace HostMgd.ApplicationServices
{
    public sealed class DocumentActivationChangedEventArgs : EventArgs
    {
        private bool m_newValue;

        internal DocumentActivationChangedEventArgs([MarshalAs(UnmanagedType.U1)]bool newValue)
        {
            m_newValue = newValue;
        }

        public bool NewValue
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_newValue; }
        }
    }
}
