/*
 * Supplies a lazily fetched IMcRayTrajectory pointer. On the first GetImpObj, a
 * RayTrajectoryPointer is built from GetIntPtr(), its Pointer is stored in m_pClass, and the
 * helper is disposed, which calls Release. mcs_reset nulls the cache and chains upward, so the
 * next call looks the pointer up again.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using Pelvira.Runtime;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;

namespace Pelvira.ReinforcementsObsolete {
public class McOrfRayTrajectory : Pelvira.ReinforcementsObsolete.McOrfTrajectory {
  [System.NonSerialized] internal unsafe IMcRayTrajectory* m_pClass;
  internal unsafe IMcRayTrajectory* GetImpObj() {
    // A null pointer is not remembered, so every call retries until the lookup yields one.
    if (m_pClass == null) {
      using (RayTrajectoryPointer pObj = new RayTrajectoryPointer((IUnknown*)GetIntPtr())) {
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

internal unsafe partial class RayTrajectoryPointer : System.IDisposable {
  public IMcRayTrajectory* Pointer;
  public static implicit operator IMcRayTrajectory*(RayTrajectoryPointer n) {return n.Pointer;}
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
