/*
 * Immutable pair of a border color and an integer weight, set only by the constructor; a default
 * instance holds the default Color and weight zero.
 */
using System.Drawing;

namespace Teigha.GraphicsSystem
{
  public struct ViewportBorderProperties
  {
    public ViewportBorderProperties( Color color, int weight )
    {
      m_color = color;
      m_weight = weight;
    }

    private Color m_color;

    public Color Color
    {
      get
      {
        return m_color;
      }
    }

    private int m_weight;

    public int Weight
    {
      get
      {
        return m_weight;
      }
    }
  }
}
