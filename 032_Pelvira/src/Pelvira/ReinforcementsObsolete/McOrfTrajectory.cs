/*
 * Lazily caches an IMcTrajectory pointer for an McObject. The perpendicular, polyline, ray and rod
 * trajectory classes derive from it. GetImpObj copies the pointer from a TrajectoryPointer built
 * on GetIntPtr(), then disposes the helper, which calls Release. mcs_reset clears the cache before
 * McObject's reset.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using Pelvira.Runtime;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;

namespace Pelvira.ReinforcementsObsolete {
public partial class McOrfTrajectory : Pelvira.McObject {
  [System.NonSerialized] internal unsafe IMcTrajectory* m_pClass;
  internal unsafe IMcTrajectory* GetImpObj() {
    // The lookup runs only while the cache is null, so after a reset it runs again.
    if (m_pClass == null) {
      using (TrajectoryPointer pObj = new TrajectoryPointer((IUnknown*)GetIntPtr())) {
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

internal unsafe partial class TrajectoryPointer : System.IDisposable {
  public IMcTrajectory* Pointer;
  public static implicit operator IMcTrajectory*(TrajectoryPointer n) {return n.Pointer;}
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
