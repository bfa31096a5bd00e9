/*
 * Caches an ISpdsRod pointer the first time GetImpObj runs. It is copied from a RodPointer made
 * from GetIntPtr(), and the helper calls Release when the using block ends. mcs_reset nulls the
 * cache and chains to McOrfBaseRod's reset; McOrfClamp and McOrfFrame derive from this class.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using Pelvira.Runtime;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;

namespace Pelvira.ReinforcementsObsolete {
public class McOrfRod : Pelvira.ReinforcementsObsolete.McOrfBaseRod {
  /// <summary>
  /// Hides McOrfBaseRod's m_pClass; each level holds its own typed pointer.
  /// </summary>
  [System.NonSerialized] internal unsafe ISpdsRod* m_pClass;
  internal unsafe ISpdsRod* GetImpObj() {
    if (m_pClass == null) {
      using (RodPointer pObj = new RodPointer((IUnknown*)GetIntPtr())) {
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

internal unsafe partial class RodPointer : System.IDisposable {
  public ISpdsRod* Pointer;
  public static implicit operator ISpdsRod*(RodPointer n) {return n.Pointer;}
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
