using System;

using Teigha.Geometry;

namespace Teigha.GraphicsInterface
{
  /// <summary>
  /// Holds two clip flags and two distances. The distances are kept even when their flag is off.
  /// </summary>
  public struct FrontAndBackClipping
  {
    internal bool m_clipFront,
      m_clipBack;
    internal double m_front,
      m_back;

    public FrontAndBackClipping(
      bool clipFront,
      bool clipBack,
      double front,
      double back
      )
    {
      this.m_clipFront = clipFront;
      this.m_clipBack = clipBack;
      this.m_front = front;
      this.m_back = back;
    }

    /// <summary>
    /// Returns true if clipping is used with respect to the eye plane.
    /// </summary>
    public bool ClipFront
    {
      get
      {
        return m_clipFront;
      }
    }

    /// <summary>
    /// Returns true if clipping is used with respect to the back plane.
    /// </summary>
    public bool ClipBack
    {
      get
      {
        return m_clipBack;
      }
    }

    /// <summary>
    /// Returns the distance of the eye clipping plane in front of the camera position in world coordinates.
    /// </summary>
    public double Front
    {
      get
      {
        return m_front;
      }
    }

    /// <summary>
    /// Returns the distance of the back clipping plane in front of the camera position in world coordinates.
    /// </summary>
    public double Back
    {
      get
      {
        return m_back;
      }
    }

    public bool IsEqualTo( FrontAndBackClipping a, Teigha.Geometry.Tolerance tolerance )
    {
      // Flags must match exactly. Each distance must differ by strictly less than the tolerance,
      // so with a tolerance of 1e-10 a difference of exactly 1e-10 is unequal.
      return m_clipBack == a.m_clipBack &&
        m_clipFront == a.m_clipFront &&
        Math.Abs( m_front - a.m_front ) < tolerance.m_equalPoint &&
        Math.Abs( m_back - a.m_back ) < tolerance.m_equalPoint;
    }

    public bool IsEqualTo( FrontAndBackClipping a )
    {
      return IsEqualTo( a, Teigha.Geometry.Tolerance.Global );
    }

    /// <summary>
    /// Uses the default struct hash, while == allows a tolerance. Two values that compare equal can
    /// therefore hash differently, so hashed collections should not depend on tolerant equality.
    /// </summary>
    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    /// <summary>
    /// Uses the global tolerance; call IsEqualTo directly to choose a tolerance.
    /// </summary>
    public static bool operator ==( FrontAndBackClipping a, FrontAndBackClipping b )
    {
      return a.IsEqualTo( b, Teigha.Geometry.Tolerance.Global );
    }

    public static bool operator !=( FrontAndBackClipping a, FrontAndBackClipping b )
    {
      return !a.IsEqualTo( b, Teigha.Geometry.Tolerance.Global );
    }
  }
}
