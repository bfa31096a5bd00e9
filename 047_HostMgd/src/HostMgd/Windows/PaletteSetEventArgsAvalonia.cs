/*
 * Defines the event-argument types raised by a palette set. The move type carries the new
 * position, the state type carries the new state value, and the size type carries pixel width and
 * height plus a device-independent height. The help and dock-bar types store no data.
 */
using System;

namespace HostMgd.Windows
{
    public sealed class PaletteSetHelpEventArgsAvalonia : EventArgs
    {
        public PaletteSetHelpEventArgsAvalonia()
        {
        }
    }

    public sealed class PaletteSetSizeEventArgsAvalonia : EventArgs
    {
        double m_DeviceIndependentHeight;
        int m_Height;
        int m_Width;

        public PaletteSetSizeEventArgsAvalonia(int cx, int cy, double dx, double dy)
        {
        }

        /// <summary>
        /// Arguments come in the order device-independent height, height, width, unlike the public
        /// constructor's width-first order; callers must match this order.
        /// </summary>
        internal PaletteSetSizeEventArgsAvalonia(double deviceIndependentHeight, int height, int width)
        {
            m_DeviceIndependentHeight = deviceIndependentHeight;
            m_Height = height;
            m_Width = width;
        }

        public double DeviceIndependentHeight
        {
            get { return m_DeviceIndependentHeight; }
        }

        public int Height
        {
            get { return m_Height; }
        }

        public int Width
        {
            get { return m_Width; }
        }

        public double DeviceIndependentWidth
        {
            get { return 0d; }
        }
    }

    public sealed class PaletteSetStateEventArgsAvalonia : EventArgs
    {
        StateEventIndexAvalonia m_NewState;

        /// <summary>
        /// Stores the value as given, with no check against the enumeration's named members.
        /// </summary>
        public PaletteSetStateEventArgsAvalonia(StateEventIndexAvalonia newState)
        {
            m_NewState = newState;
        }

        public StateEventIndexAvalonia NewState
        {
            get { return m_NewState; }
        }
    }

    public sealed class PaletteSetMoveEventArgsAvalonia : EventArgs
    {
        int m_x;
        int m_y;

        /// <summary>
        /// X and Y are kept exactly as passed, in the integer units that FireMoved receives.
        /// </summary>
        public PaletteSetMoveEventArgsAvalonia(int x, int y)
        {
            m_x = x;
            m_y = y;
        }

        public int X
        {
            get { return m_x; }
        }

        public int Y
        {
            get { return m_y; }
        }
    }

    public sealed class PaletteShowDockBarEventArgsAvalonia : EventArgs
    {
        public PaletteShowDockBarEventArgsAvalonia(bool bShowDockBar)
        {
        }

        public PaletteShowDockBarEventArgsAvalonia()
        {
        }

        public bool ShowDockBar
        {
            get { return false; }
        }
    }
}
