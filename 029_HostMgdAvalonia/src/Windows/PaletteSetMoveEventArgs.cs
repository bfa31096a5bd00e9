/*
 * Event data carrying the new X and Y position of a moved palette set, read-only after
 * construction.
 */
using System;

namespace HostMgdAvalonia.Windows
{
    public sealed class PaletteSetMoveEventArgs : EventArgs
    {
        private int m_x;
        private int m_y;

        public int Y => m_y;

        public int X => m_x;

        public PaletteSetMoveEventArgs(int x, int y)
        {
            m_x = x;
            m_y = y;
        }
    }
}
