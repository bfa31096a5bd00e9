/*
 * Carries the pair of palettes involved in a tab switch within a palette set. Either side may be
 * null when the native set reports no palette for it, and both are returned exactly as the raiser
 * passed them.
 */
using System;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace HostMgd.Windows
{
    public sealed class PaletteActivatedEventArgsAvalonia : EventArgs
    {
        PaletteAvalonia m_Activated;
        PaletteAvalonia m_Deactivated;

        public PaletteActivatedEventArgsAvalonia(PaletteAvalonia activated, PaletteAvalonia deactivated)
        {
            m_Activated = activated;
            m_Deactivated = deactivated;
        }

        public PaletteAvalonia Activated
        {
            get { return m_Activated; }
        }

        public PaletteAvalonia Deactivated
        {
            get { return m_Deactivated; }
        }
    }
}
