using System;
using Teigha.Geometry;

#nullable enable

namespace HostMgd.EditorInput
{
  /// <summary>
  /// Represents the result of a point filter.
  /// </summary>

  public sealed class PointFilterResult : IDisposable
  {
    #region Constructors

    internal PointFilterResult()
    {
      // The tooltip starts empty, not null, so ToolTipText can be read without a null check.
      m_toolTipText = "";
    }

    #endregion

    #region Public Members
    /// <summary>
    /// True to display the object snap glyph.
    /// </summary>

    public bool DisplayObjectSnapGlyph
    {
      // U1 marshals the bool as one byte for native callers.
      [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
      get { return m_displayObjectSnapGlyph; }
      [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
      set { m_displayObjectSnapGlyph = value; }
    }

    /// <summary>
    /// Gets or sets the new point.
    /// </summary>

    public Point3d NewPoint
    {
      get { return m_newPoint; }
      set { m_newPoint = value; }
    }

    /// <summary>
    /// Gets or sets whether the input is to be retried.
    /// </summary>

    public bool Retry
    {
      [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
      get { return m_retry; }
      [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
      set { m_retry = value; }
    }

    /// <summary>
    /// Gets or sets the tooltip text.
    /// </summary>

    public string ToolTipText
    {
      get { return m_toolTipText; }
      set { m_toolTipText = value; }
    }

    #endregion

    #region Protected Members

    /// <summary>
    /// Disposes of the resources used by this object.
    /// </summary>

    protected void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
    }

    /// <summary>
    /// Disposes of the resources used by this object.
    /// </summary>

    public void Dispose()
    {
      // Dispose(bool) does nothing, so disposal releases no state.
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    #endregion

    #region Private Members

    private bool m_displayObjectSnapGlyph;

    private Point3d m_newPoint;

    private bool m_retry;

    private string m_toolTipText;

    #endregion
  }
}
