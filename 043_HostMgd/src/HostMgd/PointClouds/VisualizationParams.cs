/*
 * VisualizationParams wraps a native visualization parameters object on DisposableWrapper,
 * exposing its pointer through GetParams. Explicit disposal calls DestroyUnmanaged and then,
 * through finally, base.Dispose(true) even if that call throws.
 */
using System.Runtime.InteropServices;
using Teigha.Runtime;

namespace HostMgd.PointClouds
{
  [WrapperAttribute("PointCloudVertexIterator")]
  public partial class VisualizationParams : DisposableWrapper
  {
    public unsafe NPC.VisualizationParamsWrapper* GetParams()
    {
      return @params;
    }

    #region Wrapper code
    protected unsafe NPC.VisualizationParamsWrapper* @params = null;
    #endregion

    protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool A_0)
    {
      if (A_0)
        try {
          DestroyUnmanaged();
        }
        finally {
          base.Dispose(true);
        }
      else
        base.Dispose(false);
    }
  }
}
