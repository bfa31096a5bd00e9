using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;

namespace Pelvira.Mc3D
{
  /// <summary>
  /// Represents an alien 3D solid class
  /// </summary>
  public partial class Mc3dAlienSolid : Mc3dSolid
  {
    #region Collect pointer to IMc3dAlienSolid

    /// <summary>
    /// Gets pointer to IMc3dAlienSolid interface.
    /// </summary>
    internal unsafe IMc3dAlienSolid* GetImpObj()
    {
      // This field hides Mc3dSolid.m_pClass, so the base and alien caches are separate and each is
      // resolved on its own.
      if (m_pClass == null)
      {
        using (NativeAlienSolidPtr ptr = new NativeAlienSolidPtr((IUnknown*)GetIntPtr()))
          m_pClass = ptr.Handle;
      }

      return m_pClass;
    }

    /// <summary>
    /// Typed wrapper for IMc3dAlienSolid interface
    /// </summary>
    [System.NonSerialized]
    internal unsafe IMc3dAlienSolid* m_pClass = null; 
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
      // Only this class's cache is cleared here; the base override clears the Mc3dSolid one.
      this.m_pClass = null;
      base.mcs_reset(bCallFromDispose);
      return;
    }
  }
}
