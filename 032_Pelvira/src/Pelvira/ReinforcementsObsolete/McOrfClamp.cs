/*
 * Caches an ISpdsClamp pointer the first time GetImpObj runs. The pointer is taken from a
 * ClampPointer built on GetIntPtr(), and that helper calls Release when the using block disposes
 * it, after its Pointer has been copied. mcs_reset nulls the cache and then chains upward, so each
 * base class also drops its own cached pointer.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using Pelvira.Runtime;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;

namespace Pelvira.ReinforcementsObsolete {
public class McOrfClamp : Pelvira.ReinforcementsObsolete.McOrfRod {
  /// <summary>
  /// Hides McOrfRod's field of the same name, so each level of the hierarchy keeps its own typed
  /// pointer.
  /// </summary>
  [System.NonSerialized] internal unsafe ISpdsClamp* m_pClass;
  internal unsafe ISpdsClamp* GetImpObj() {
    if (m_pClass == null) {
      using (ClampPointer pObj = new ClampPointer((IUnknown*)GetIntPtr())) {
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

internal unsafe partial class ClampPointer : System.IDisposable {
  public ISpdsClamp* Pointer;
  public static implicit operator ISpdsClamp*(ClampPointer n) {return n.Pointer;}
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
