/*
 * Event data carrying the state a palette set moved to, as a StateEventIndex fixed at
 * construction.
 */
using System;

namespace HostMgdAvalonia.Windows
{
    public sealed class PaletteSetStateEventArgs : EventArgs
    {
        private StateEventIndex m_NewState;

        public StateEventIndex NewState => m_NewState;

        public PaletteSetStateEventArgs(StateEventIndex newState)
        {
            m_NewState = newState;
        }
    }
}
