/*
 * Carries the 3D point captured when a double-click begins; only internal code can set it, and
 * handlers read it through Location.
 */
using System;
using Teigha.Geometry;
using System.Runtime.CompilerServices;

namespace HostMgd.ApplicationServices
{
    public sealed class BeginDoubleClickEventArgs : EventArgs
    {
        private Point3d m_Location;

        internal BeginDoubleClickEventArgs(Point3d clickPoint)
        {
            m_Location = clickPoint;
        }

        public Point3d Location
        {
            get { return m_Location; }
        }
    }
}
