/*
 * Event data naming the palette that became active and the one that lost activation, kept as
 * native objects and wrapped on demand.
 */
using System;

namespace HostMgdAvalonia.Windows
{
    public sealed class PaletteActivatedEventArgs : EventArgs
    {
        private global::HostMgd.Windows.PaletteAvalonia m_Activated;
        private global::HostMgd.Windows.PaletteAvalonia m_Deactivated;

        public PaletteActivatedEventArgs(global::HostMgd.Windows.PaletteAvalonia activated,
                                       global::HostMgd.Windows.PaletteAvalonia deactivated)
        {
            m_Activated = activated;
            m_Deactivated = deactivated;
        }

        /// <summary>
        /// Each read wraps anew; a null native palette still yields a Palette whose Name is empty.
        /// </summary>
        public Palette Deactivated => new Palette(m_Deactivated);

        public Palette Activated => new Palette(m_Activated);
    }
}
