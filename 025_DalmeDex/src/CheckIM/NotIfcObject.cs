/*
 * Holds a handle, a type name, a solid as raw bytes and a list of 3D polyline strings, all set
 * once in the constructor and exposed read-only.
 */
using System.Collections.Generic;

namespace DalmeDex.CheckIM { 
public class NotIfcObject
    {
        private long m_handle;
        private string m_type;
        private byte[] m_solid;
        private List<string> m_polylines3d;

        public long Handle { get { return m_handle; } }
        public string Type { get { return m_type; } }
        public byte[] Solid { get { return m_solid; } }
        public List<string> Polylines3d { get { return m_polylines3d; } }

        /// <summary>
        /// The array and list are stored as passed, not copied, so later changes made through the
        /// caller's references show here.
        /// </summary>
        public NotIfcObject(long handle, string type, byte[] solid, List<string> polylines3d)
        {
            m_handle = handle;
            m_type = type;
            m_solid = solid;
            m_polylines3d = polylines3d;
        }
    }
}
