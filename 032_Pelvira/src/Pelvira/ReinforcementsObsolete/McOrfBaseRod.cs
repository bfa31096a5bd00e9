/*
 * Gives the entity a lazily cached ISpdsBaseRod pointer. GetImpObj builds a BaseRodPointer from
 * GetIntPtr() cast to IUnknown*, copies its Pointer into m_pClass, and then disposes the helper,
 * whose Dispose calls Release. mcs_reset clears the cache before chaining to the base reset, so
 * the next GetImpObj fetches the pointer again.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using Pelvira.Runtime;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;

namespace Pelvira.ReinforcementsObsolete {
public class McOrfBaseRod : Pelvira.DatabaseServices.McCdEntity {
  [System.NonSerialized] internal unsafe ISpdsBaseRod* m_pClass;
  internal unsafe ISpdsBaseRod* GetImpObj() {
    // A null result is not cached, so a lookup that yields null is retried on the next call.
    if (m_pClass == null) {
      using (BaseRodPointer pObj = new BaseRodPointer((IUnknown*)GetIntPtr())) {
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

internal unsafe partial class BaseRodPointer : System.IDisposable {
  public ISpdsBaseRod* Pointer;
  public static implicit operator ISpdsBaseRod*(BaseRodPointer n) {return n.Pointer;}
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
