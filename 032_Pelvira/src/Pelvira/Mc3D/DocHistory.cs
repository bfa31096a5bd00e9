using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;

namespace Pelvira.Mc3D
{
  /// <summary>
  /// Store the history of the features, solids and drawings
  /// </summary>
  public partial class DocHistory : McObject
  {
    #region Collect pointer to IMc3dDocHistory

    /// <summary>
    /// Gets pointer to IMc3dDocHistory interface.
    /// </summary>
    internal unsafe IMc3dDocHistory* GetImpObj()
    {
      // The document history interface pointer is resolved once and cached until mcs_reset.
      if (m_pClass == null)
      {
        using (NativeDocHistoryPtr ptr = new NativeDocHistoryPtr((IUnknown*)GetIntPtr()))
          m_pClass = ptr.Handle;
      }

      return m_pClass;
    }

    /// <summary>
    /// Typed wrapper for IMc3dDocHistory interface
    /// </summary>
    [System.NonSerialized]
    internal unsafe IMc3dDocHistory* m_pClass = null; 
    #endregion

    //================================================================================
    /// <summary>
    /// Resets the wrapped object.
    /// Internal user only.
    /// </summary>
    /// <param name="bCallFromDispose">TRUE if called from Dispose</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
    {
      this.m_pClass = null;
      base.mcs_reset(bCallFromDispose);
      return;
    }

    /// <summary>
    /// Collection of drawing views.
    /// </summary>
    public List<McObjectId> DrawingViews
    {
      get
      {
        // A null result from the native call becomes an empty list, so callers never get null.
        List<McObjectId> resList = GetDrawingViews();
        if (resList != null)
          return resList;

        return new List<McObjectId>();
      }
    }

    /// <summary>
    /// Collection of slices.
    /// </summary>
    public List<McObjectId> Sections
    {
      get
      {
        // A null result becomes an empty list, so callers never get null.
        List<McObjectId> resList = GetSections();
        if (resList != null)
          return resList;

        return new List<McObjectId>();
      }
    }
  }
}
