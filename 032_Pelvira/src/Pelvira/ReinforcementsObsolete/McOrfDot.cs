/*
 * Lazily caches an ISpdsDot pointer. GetImpObj copies it from a DotPointer built on GetIntPtr()
 * and then disposes the helper, which calls Release. mcs_reset clears the cache and chains to
 * McOrfBaseRod's reset, so the next call fetches it again.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using Pelvira.Runtime;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;

namespace Pelvira.ReinforcementsObsolete {
public class McOrfDot : Pelvira.ReinforcementsObsolete.McOrfBaseRod {
  /// <summary>
  /// Hides McOrfBaseRod's field of the same name; each level caches its own pointer type.
  /// </summary>
  [System.NonSerialized] internal unsafe ISpdsDot* m_pClass;
  internal unsafe ISpdsDot* GetImpObj() {
    if (m_pClass == null) {
      using (DotPointer pObj = new DotPointer((IUnknown*)GetIntPtr())) {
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

internal unsafe partial class DotPointer : System.IDisposable {
  public ISpdsDot* Pointer;
  public static implicit operator ISpdsDot*(DotPointer n) {return n.Pointer;}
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
