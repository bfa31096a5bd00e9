using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;

namespace Pelvira.Mc3D
{
  /// <summary>
  /// 3D solid cross-section
  /// </summary>
  public partial class Section : HistoryItem
  {
    #region Collect pointer to IMc3dSection

    /// <summary>
    /// Gets pointer to IMc3dSection interface.
    /// </summary>
    internal unsafe IMc3dSection* GetImpObj()
    {
      // The section interface pointer is resolved once and cached until mcs_reset.
      if (m_pClass == null)
      {
        using (NativeSectionPtr ptr = new NativeSectionPtr((IUnknown*)GetIntPtr()))
          m_pClass = ptr.Handle;
      }

      return m_pClass;
    }

    /// <summary>
    /// Typed wrapper for IMc3dSection interface
    /// </summary>
    [System.NonSerialized]
    internal unsafe IMc3dSection* m_pClass = null; 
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
    /// The values are powers of two (1, 2, 4), so they can be combined as bits.
    /// </summary>
    public enum StateType
    {
      Undefined = 0,
      Plane = 1,
      Boundary = 2,
      Volume = 4
    }
  }
}
