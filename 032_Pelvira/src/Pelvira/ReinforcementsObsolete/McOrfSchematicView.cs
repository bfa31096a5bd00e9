/*
 * Caches an IMcRfSchematicView pointer the first time GetImpObj runs. It is copied from a
 * SchematicViewPointer made from GetIntPtr(), and the helper is disposed right afterwards, which
 * calls Release. mcs_reset nulls the cache and chains to McOrfZone's reset, so both levels drop
 * their cached pointers.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using Pelvira.Runtime;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;

namespace Pelvira.ReinforcementsObsolete {
public class McOrfSchematicView : Pelvira.ReinforcementsObsolete.McOrfZone {
  /// <summary>
  /// Hides McOrfZone's m_pClass; this class and its base each keep their own pointer.
  /// </summary>
  [System.NonSerialized] internal unsafe IMcRfSchematicView* m_pClass;
  internal unsafe IMcRfSchematicView* GetImpObj() {
    if (m_pClass == null) {
      using (SchematicViewPointer pObj = new SchematicViewPointer((IUnknown*)GetIntPtr())) {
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

internal unsafe partial class SchematicViewPointer : System.IDisposable {
  public IMcRfSchematicView* Pointer;
  public static implicit operator IMcRfSchematicView*(SchematicViewPointer n) {return n.Pointer;}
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
