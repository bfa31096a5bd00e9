/*
 * VoxelParametersHolder holds a native VoxelParameters pointer, starting as null, and exposes it
 * through GetParams. Explicit disposal deletes the block through Module1.delete and clears the
 * pointer, so any later GetParams call returns null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Teigha.Runtime;

namespace HostMgd.PointClouds
{
  [WrapperAttribute("VoxelParameters")]
  public class VoxelParametersHolder : IDisposable
  {
    public unsafe VoxelParameters* GetParams()
    {
      return @params;
    }

    #region Wrapper code
    protected unsafe VoxelParameters* @params = null;

    private unsafe void DestroyUnmanaged()
    {
      // The native block is released here once; the pointer is then cleared, so a second call
      // deletes nothing.
      if (@params != null)
      {
        Module1.delete(@params, 16);
        @params = null;
      }
      // Keeps this object reachable until after the delete, so it is not collected while its
      // pointer is still in use.
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Values run from 0 to 3, so default(VoxelVertexType) is TopPoint.
    /// </summary>
    [WrapperAttribute("VoxelParameters::TVoxelVertexType")]
    public enum VoxelVertexType
    {
      TopPoint = 0,
      BottomPoint = 1,
      MiddlePoint = 2,
      AveragePoint = 3
    }
    #endregion

    #region IDisposable Members
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool A_0)
    {
      if (A_0)
        DestroyUnmanaged();
    }

    public void Dispose()
    {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }
    #endregion
  }
}
