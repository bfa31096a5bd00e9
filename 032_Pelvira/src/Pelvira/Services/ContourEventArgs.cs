/*
 * Event data for contour picking: two classes carry a settable first contour point, and
 * ContourBuildEventArgs exposes a point and a list of loops through read-only properties.
 */
using System;
using System.Collections.Generic;
using Pelvira.Geometry;
using Pelvira.Symbols;

namespace Pelvira.Services
{
    public sealed partial class FirstContourPointSelectingEventArgs : System.EventArgs
    {
        private Point3d m_point;

        public Point3d pt { get { return m_point; } set { m_point = value; } }
    }

    public sealed partial class FirstContourPointSelectedEventArgs : System.EventArgs
    {
        private Point3d m_point;

        public Point3d pt { get { return m_point; } set { m_point = value; } }
    }

    public sealed partial class ContourBuildEventArgs : System.EventArgs
    {
        private Point3d m_point;
        private List<LocationLoops> m_loops;

        public Point3d Point { get { return m_point; } }

        public List<LocationLoops> Loops { get { return m_loops; } }
    }
}
