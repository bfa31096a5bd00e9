/*
 * PointCloudVertexIterator.cs defines sequential and random-access vertex iterator wrappers built
 * on DisposableWrapper. Each keeps a typed native iterator pointer, starting as null, and
 * overrides Dispose so that its own cleanup runs before the base class finishes.
 */
using System.Runtime.InteropServices;
using HostMgd.PointClouds;
using Teigha.Runtime;

namespace HostMgd.PointClouds
{
  [WrapperAttribute("PointCloudVertexIterator")]
  public partial class PointCloudVertexIterator : DisposableWrapper
  {
    protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool A_0)
    {
      // The finally block makes base.Dispose(true) run even if DestroyUnmanaged throws; the false
      // path skips DestroyUnmanaged and lets only the base class clean up.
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

    #region Wrapper code
    protected unsafe NPC.PointCloudVertexIterator* iterator = null;
    #endregion
  }

  [WrapperAttribute("PointCloudVertexIterator")]
  public partial class RandomPointCloudVertexIterator : DisposableWrapper
  {
    protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool A_0)
    {
      // Same order as the sequential iterator: DestroyUnmanaged first, then the base class, which
      // still runs on an exception.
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

    #region Wrapper code
    protected unsafe NPC.RandomPointCloudVertexIterator* random_iterator = null;
    #endregion
  }
}
