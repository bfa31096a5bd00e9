/*
 * Represents one tab of a palette set as a small handle: the owning set plus the tab's position,
 * not a native pointer. Wrappers are created on demand, so each lookup yields a new object, and
 * the stored position is not updated afterwards.
 */
using System;
using System.Security;
using System.Security.Permissions;

namespace HostMgd.Windows
{
    /// <summary>
    /// Palette
    /// </summary>
    public sealed class PaletteAvalonia
    {
        private int m_index;
        private PaletteSetAvalonia m_set;

        internal PaletteAvalonia(PaletteSetAvalonia set, int index)
        {
            m_set = set;
            m_index = index;
        }

        /// <summary>
        /// Turns a native palette pointer into a position by asking the native set where that
        /// palette sits. If the set has no native object, the index becomes -1.
        /// </summary>
        internal unsafe PaletteAvalonia(PaletteSetAvalonia set, hostUiPalette* pPal)
        {
            m_set = set;
            hostUiPaletteSet* unsafePaletteSet = (hostUiPaletteSet*)set.GetImpObj();
            if (unsafePaletteSet != null)
                m_index = unsafePaletteSet->whereIsPal(pPal);
            else
                m_index = -1;

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns the PaletteSet that owns this Palette
        /// </summary>
        /// <summary>The palette's tab name.</summary>
        public string Name { get; set; }

        public PaletteSetAvalonia PaletteSet
        {
            get
            {
                return m_set;
            }
        }
    }
}
