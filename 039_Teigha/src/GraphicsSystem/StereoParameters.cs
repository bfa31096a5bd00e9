/*
 * Pair of stereo magnitude and parallax, read-only outside this assembly. The constructor sets
 * both, the properties only read them, and a default value holds 0 and 0.
 */
using System;

using Teigha.Core;
using Teigha.Geometry;
using Teigha.Runtime;

namespace Teigha.GraphicsSystem
{
  public struct StereoParameters
  {
    internal Double m_magnitude;
    internal Double m_parallax;

    public StereoParameters(double magnitude, double parallax)
    {
      m_magnitude = magnitude;
      m_parallax = parallax;
    }
    public Double Magnitude { get { return m_magnitude; }  }
    public Double Parallax { get { return m_parallax; } }
  }
}
