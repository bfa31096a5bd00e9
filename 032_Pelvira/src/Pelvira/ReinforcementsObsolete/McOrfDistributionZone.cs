/*
 * Caches an IMcRfDistributionZone pointer the first time GetImpObj runs. The pointer is copied out
 * of a DistributionZonePointer created from GetIntPtr(), and that helper calls Release when the
 * using block ends. mcs_reset nulls the cache and then chains to McOrfZone's reset, so both levels
 * drop their cached pointers.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using Pelvira.Runtime;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;

namespace Pelvira.ReinforcementsObsolete {
public class McOrfDistributionZone : Pelvira.ReinforcementsObsolete.McOrfZone {
  /// <summary>
  /// Hides McOrfZone's m_pClass, so this class and its base each hold their own typed pointer.
  /// </summary>
  [System.NonSerialized] internal unsafe IMcRfDistributionZone* m_pClass;
  internal unsafe IMcRfDistributionZone* GetImpObj() {
    if (m_pClass == null) {
      using (DistributionZonePointer pObj = new DistributionZonePointer((IUnknown*)GetIntPtr())) {
        m_pClass = pObj.Pointer;
      }
    }
    return m_pClass;
  }
  [EditorBrowsable(EditorBrowsableState.Never)] public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose) {
    m_pClass = null;
    base.mcs_reset(bCallFromDispose);
  }
}
}

internal unsafe partial class DistributionZonePointer : System.IDisposable {
  public IMcRfDistributionZone* Pointer;
  public static implicit operator IMcRfDistributionZone*(DistributionZonePointer n) {return n.Pointer;}
  #region IDisposable Support
  protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
    Release();
  }
  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }
  #endregion
}
