using System;
using Teigha.Geometry;
using HostMgd;
using HostMgd.EditorInput;
using System.Globalization;

#nullable enable

namespace HostMgd.EditorInput
{
  /// <summary>
  /// Represents the result of a point prompt.
  /// </summary>

  public sealed class PromptPointResult : PromptResult
  {
    #region Member Fields

    /// <summary>
    /// Point3d
    /// </summary>

    private Point3d m_point;

    #endregion

    #region Constructors

    internal PromptPointResult(PromptStatus status, string stringResult, Point3d value)
      : base(status, stringResult)
    {
      m_point = value;
    }

    internal unsafe PromptPointResult(HostEd.PromptStatus retcode, OdGePoint3d* pt, char** stringResult)
      : base(retcode, stringResult)
    {
      // The native point is converted before GC.KeepAlive, so this object stays reachable until
      // the pointer has been read.
      Point3d point = NativeMethods.ToPoint3d(*pt);
      m_point = point;
      GC.KeepAlive(this);
    }

    #endregion

    #region Overrides
    /// <summary>
    /// Returns a string that represents this result, formatted with the given provider.
    /// </summary>
    /// <param name="provider">
    /// The format provider.
    /// </param>
    /// <returns>
    /// The base result and the point.
    /// </returns>

    public sealed override string ToString(IFormatProvider? provider)
    {
      // The provider is applied both to the base part and to the point.
      return string.Format(provider, "({0},{1})", base.ToString(provider), m_point);
    }

    /// <summary>
    /// Returns a string that represents this result using the invariant culture.
    /// </summary>
    /// <returns>
    /// The base result and the point.
    /// </returns>

    public sealed override string? ToString() => ToString(CultureInfo.InvariantCulture);

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets the point entered.
    /// </summary>

    public Point3d Value
    {
      get { return m_point; }
    }

    #endregion

    #region Internal Miscellaneous

    /// <summary>
    /// Overloads setValue(object) instead of overriding it, so calls through the base type take the
    /// string path.
    /// </summary>
    internal void setValue(Point3d inpPoint)
    {
      m_point = inpPoint;
    }

    #endregion
  }
}
