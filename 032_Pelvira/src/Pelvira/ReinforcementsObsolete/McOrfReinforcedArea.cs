/*
 * Lazily caches an ISpdsReinforcedArea pointer. GetImpObj copies it from a ReinforcedAreaPointer
 * built on GetIntPtr() cast to IUnknown*, and the using block disposes that helper straight
 * afterwards. mcs_reset clears the cache before the base reset, so a later call fetches the
 * pointer again.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using Pelvira.Runtime;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using Pelvira.ReinforcementsObsolete;

namespace Pelvira.ReinforcementsObsolete {
public class McOrfReinforcedArea : Pelvira.DatabaseServices.McCdEntity {
  [System.NonSerialized] internal unsafe ISpdsReinforcedArea* m_pClass;
  internal unsafe ISpdsReinforcedArea* GetImpObj() {
    if (m_pClass == null) {
      using (ReinforcedAreaPointer pObj = new ReinforcedAreaPointer((IUnknown*)GetIntPtr())) {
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
