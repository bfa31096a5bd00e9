/*
 * Supplies a lazily fetched ISpdsDistribution pointer for the entity. On the first GetImpObj, a
 * DistributionPointer is built from GetIntPtr() cast to IUnknown*. Its Pointer is stored in
 * m_pClass, and the helper is then disposed, which calls Release. mcs_reset clears m_pClass before
 * the base reset, so a later GetImpObj repeats the lookup.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using Pelvira.Runtime;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;

namespace Pelvira.ReinforcementsObsolete {
public partial class McOrfDistribution : Pelvira.DatabaseServices.McCdEntity {
  [System.NonSerialized] internal unsafe ISpdsDistribution* m_pClass;
  internal unsafe ISpdsDistribution* GetImpObj() {
    if (m_pClass == null) {
      using (DistributionPointer pObj = new DistributionPointer((IUnknown*)GetIntPtr())) {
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

internal unsafe partial class DistributionPointer : System.IDisposable {
  public ISpdsDistribution* Pointer;
  /// <summary>
  /// Lets a DistributionPointer be passed wherever a raw ISpdsDistribution* is expected.
  /// </summary>
  public static implicit operator ISpdsDistribution*(DistributionPointer n) {return n.Pointer;}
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
