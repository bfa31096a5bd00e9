/*
 * Lazily caches an IMcPerpendicularTrajectory pointer for this trajectory object. GetImpObj copies
 * it from a PerpendicularTrajectoryPointer built on GetIntPtr() cast to IUnknown*, then disposes
 * the helper, which calls Release. mcs_reset nulls the cache before chaining to McOrfTrajectory's
 * reset, so the next GetImpObj repeats the lookup.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using Pelvira.Runtime;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;

namespace Pelvira.ReinforcementsObsolete {
public class McOrfPerpendicularTrajectory : Pelvira.ReinforcementsObsolete.McOrfTrajectory {
  /// <summary>
  /// Hides McOrfTrajectory's m_pClass; each level keeps its own typed pointer.
  /// </summary>
  [System.NonSerialized] internal unsafe IMcPerpendicularTrajectory* m_pClass;
  internal unsafe IMcPerpendicularTrajectory* GetImpObj() {
    if (m_pClass == null) {
      using (PerpendicularTrajectoryPointer pObj = new PerpendicularTrajectoryPointer((IUnknown*)GetIntPtr())) {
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

internal unsafe partial class PerpendicularTrajectoryPointer : System.IDisposable {
  public IMcPerpendicularTrajectory* Pointer;
  public static implicit operator IMcPerpendicularTrajectory*(PerpendicularTrajectoryPointer n) {return n.Pointer;}
  #region IDisposable Support
  protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
    // Release runs whether disposing is true or false.
    Release();
  }
  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }
  #endregion
}
