/*
 * Caches an ISpdsReFrame pointer the first time GetImpObj runs. It is copied from a FramePointer
 * created from GetIntPtr(), and the helper is disposed afterwards, which calls Release. mcs_reset
 * nulls the cache, then chains through McOrfRod and McOrfBaseRod so their cached pointers are
 * cleared as well.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using Pelvira.Runtime;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;

namespace Pelvira.ReinforcementsObsolete {
public class McOrfFrame : Pelvira.ReinforcementsObsolete.McOrfRod {
  /// <summary>
  /// Hides McOrfRod's m_pClass; each level keeps its own typed pointer.
  /// </summary>
  [System.NonSerialized] internal unsafe ISpdsReFrame* m_pClass;
  internal unsafe ISpdsReFrame* GetImpObj() {
    if (m_pClass == null) {
      using (FramePointer pObj = new FramePointer((IUnknown*)GetIntPtr())) {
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

internal unsafe partial class FramePointer : System.IDisposable {
  public ISpdsReFrame* Pointer;
  public static implicit operator ISpdsReFrame*(FramePointer n) {return n.Pointer;}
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
