/*
 * Caches an IMcPolylineTrajectory pointer the first time GetImpObj runs. The pointer is copied
 * from a PolylineTrajectoryPointer made from GetIntPtr(), and the helper calls Release when the
 * using block disposes it. mcs_reset clears the cache and then chains to McOrfTrajectory's reset,
 * which clears that level's pointer too.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using Pelvira.Runtime;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;

namespace Pelvira.ReinforcementsObsolete {
public class McOrfPolylineTrajectory : Pelvira.ReinforcementsObsolete.McOrfTrajectory {
  [System.NonSerialized] internal unsafe IMcPolylineTrajectory* m_pClass;
  internal unsafe IMcPolylineTrajectory* GetImpObj() {
    if (m_pClass == null) {
      using (PolylineTrajectoryPointer pObj = new PolylineTrajectoryPointer((IUnknown*)GetIntPtr())) {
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

internal unsafe partial class PolylineTrajectoryPointer : System.IDisposable {
  /// <summary>
  /// Set by the helper and copied into the caller's cache before Dispose calls Release.
  /// </summary>
  public IMcPolylineTrajectory* Pointer;
  /// <summary>
  /// Allows the helper to stand in wherever an IMcPolylineTrajectory* is expected.
  /// </summary>
  public static implicit operator IMcPolylineTrajectory*(PolylineTrajectoryPointer n) {return n.Pointer;}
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
