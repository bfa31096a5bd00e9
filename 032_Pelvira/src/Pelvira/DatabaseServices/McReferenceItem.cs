/*
 * Gives McReferenceItem a lazily cached native IMcReferenceItem pointer. GetImpObj fetches it once
 * through a disposable ReferenceItemPtr holder, and mcs_reset clears it so a later call fetches it
 * again.
 */
using System;
using System.ComponentModel;
using Pelvira.AplicationServices;
using Pelvira.Geometry;

namespace Pelvira.DatabaseServices
{
    public class McReferenceItem : McObject
    {
    [NonSerialized]
    internal unsafe IMcReferenceItem* m_pClass;
    internal unsafe IMcReferenceItem* GetImpObj()
      {
        if (m_pClass == null)
        {
        IntPtr pCom = (IntPtr)GetIntPtr();
        using(ReferenceItemPtr ptrU = new ReferenceItemPtr((IUnknown*)pCom)){
          m_pClass = ptrU.Pointer;
        }
          }
        return m_pClass;
      }

    [EditorBrowsable(EditorBrowsableState.Never)]
    override public unsafe void mcs_reset(bool bCallFromDispose)
    {
      m_pClass = null;
      base.mcs_reset(bCallFromDispose);
    }
  }
}

internal partial class ReferenceItemPtr : IDisposable
{
  public unsafe IMcReferenceItem* Pointer;

  /// <summary>
  /// The implicit conversion lets the holder be passed wherever a raw IMcReferenceItem* is
  /// expected.
  /// </summary>
  public static unsafe implicit operator IMcReferenceItem*(ReferenceItemPtr ptr)
  {
    return ptr.Pointer;
  }

  protected virtual void Dispose(bool disposing)
  {
    Release();
  }

  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }
}
