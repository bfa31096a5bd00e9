/*
 * Supplies a lazily fetched ISpdsRodTrajectory pointer. On first use, GetImpObj builds a
 * RodTrajectoryPointer from GetIntPtr(), stores its Pointer in m_pClass, and disposes the helper,
 * which calls Release. mcs_reset clears the cache and chains to McOrfTrajectory's reset, so the
 * next GetImpObj repeats the lookup.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using Pelvira.Runtime;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;

namespace Pelvira.ReinforcementsObsolete {
public class McOrfRodTrajectory : Pelvira.ReinforcementsObsolete.McOrfTrajectory {
  /// <summary>
  /// Hides McOrfTrajectory's field of the same name; each level caches its own pointer type.
  /// </summary>
  [System.NonSerialized] internal unsafe ISpdsRodTrajectory* m_pClass;
  internal unsafe ISpdsRodTrajectory* GetImpObj() {
    if (m_pClass == null) {
      using (RodTrajectoryPointer pObj = new RodTrajectoryPointer((IUnknown*)GetIntPtr())) {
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

internal unsafe partial class RodTrajectoryPointer : System.IDisposable {
  public ISpdsRodTrajectory* Pointer;
  public static implicit operator ISpdsRodTrajectory*(RodTrajectoryPointer n) {return n.Pointer;}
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
