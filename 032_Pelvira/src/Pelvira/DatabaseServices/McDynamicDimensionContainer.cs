/*
 * Caches the native dynamic-dimension-container interface for McDynamicDimensionContainer.
 * GetImpObj fetches it once through a disposable DynamicDimensionContainerPtr holder, and
 * mcs_reset drops it so the next call fetches again.
 */
using System;
using System.ComponentModel;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.Runtime;
using Pelvira.AplicationServices;

namespace Pelvira.DatabaseServices
{
    public class McDynamicDimensionContainer : McObject
    {
    [NonSerialized]
    internal unsafe IMcDynamicDimensionContainer* m_pClass;
    internal unsafe IMcDynamicDimensionContainer* GetImpObj()
    {
      if (m_pClass == null)
      {
      IntPtr pCom = (IntPtr)GetIntPtr();
      // The holder is disposed as soon as Pointer has been copied out, so its Release runs before
      // the cached pointer is returned.
      using(DynamicDimensionContainerPtr ptrU = new DynamicDimensionContainerPtr((IUnknown*)pCom)){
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

internal partial class DynamicDimensionContainerPtr : IDisposable
{
  public unsafe IMcDynamicDimensionContainer* Pointer;

  public static unsafe implicit operator IMcDynamicDimensionContainer*(DynamicDimensionContainerPtr ptr)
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
