/*
 * Caches an IMcRfZone pointer for an McEntity. The distribution zone and schematic view classes
 * derive from it. GetImpObj copies the pointer from a ZonePointer made from GetIntPtr() and
 * disposes the helper, which calls Release. mcs_reset nulls the cache and then chains to the
 * entity reset.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using Pelvira.Runtime;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;

namespace Pelvira.ReinforcementsObsolete {
public class McOrfZone : Pelvira.DatabaseServices.McEntity {
  [System.NonSerialized] internal unsafe IMcRfZone* m_pClass;
  internal unsafe IMcRfZone* GetImpObj() {
    if (m_pClass == null) {
      using (ZonePointer pObj = new ZonePointer((IUnknown*)GetIntPtr())) {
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

internal unsafe partial class ZonePointer : System.IDisposable {
  public IMcRfZone* Pointer;
  public static implicit operator IMcRfZone*(ZonePointer n) {return n.Pointer;}
  #region IDisposable Support
  protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
    // Release is called regardless of the disposing flag.
    Release();
  }
  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }
  #endregion
}
