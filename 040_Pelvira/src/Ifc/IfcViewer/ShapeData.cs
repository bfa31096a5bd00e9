/*
 * Holds a mesh together with the colour and transparency it is drawn with, and does no checking of
 * its own.
 */
using System.Drawing;
using Pelvira.Geometry;

namespace Pelvira.Ifc.IfcViewer
{
    class ShapeData
    {
        public Mesh Mesh
        {
            get;
            set;
        }

        public Color Color
        {
            get;
            set;
        }

        public double Transparency
        {
            get;
            set;
        }
    }
}
