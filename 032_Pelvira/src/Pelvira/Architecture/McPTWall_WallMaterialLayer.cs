/*
 * A wall material layer that adds line type, weight, scale and name to MaterialLayer. Its
 * constructors copy the base properties through the setters, and Clone keeps the line settings.
 */
using System.Drawing;
using Pelvira.Geometry;

namespace Pelvira.Architecture
{
    public partial class McPTWall
    {
        private class WallMaterialLayer : MaterialLayer
        {
            private int m_lineType;
            private int m_lineWeight;
            private double m_lineScale;
            private string m_lineName;

            /// <summary>
            /// Assigning through the setters means the hatch is cloned, and any value equal to the
            /// new object's default is skipped.
            /// </summary>
            private void CopyBaseProperties(MaterialLayer layer)
            {
                Material = layer.Material;
                Color = layer.Color;
                Priority = layer.Priority;
                Width = layer.Width;
                Hatch = layer.Hatch;
            }

            public WallMaterialLayer(WallMaterialLayer layer)
            {
                CopyBaseProperties(layer);

                m_lineType = layer.m_lineType;
                m_lineWeight = layer.m_lineWeight;
                m_lineScale = layer.m_lineScale;
                m_lineName = layer.m_lineName;
            }

            /// <summary>
            /// When built from a plain MaterialLayer, the line settings keep their defaults: 0, 0,
            /// 0.0 and null.
            /// </summary>
            public WallMaterialLayer(MaterialLayer layer)
            {
                CopyBaseProperties(layer);
            }

            /// <summary>
            /// Unlike the base properties, the line settings are plain fields that raise no
            /// MemberChanging or PropertyChanged.
            /// </summary>
            public int LineType
            {
                get { return m_lineType; }
                set { m_lineType = value; }
            }
            public int LineWeight
            {
                get { return m_lineWeight; }
                set { m_lineWeight = value; }
            }

            public double LineScale
            {
                get { return m_lineScale; }
                set { m_lineScale = value; }
            }

            public string LineName
            {
                get { return m_lineName; }
                set { m_lineName = value; }
            }

            public override object Clone()
            {
                return new WallMaterialLayer(this);
            }
        }
    }
}
