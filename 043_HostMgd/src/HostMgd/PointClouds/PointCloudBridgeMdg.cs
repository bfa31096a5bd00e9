/*
 * PointCloudBridgeMdg holds no state: its constructor and both Dispose paths are empty, so
 * disposing only suppresses finalization.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.Runtime;

namespace HostMgd.PointClouds
{
  public class PointCloudBridgeMdg : IDisposable
  {
    public PointCloudBridgeMdg()
    {
    }

    #region IDisposable Members
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool A_0)
    {
    }

    public void Dispose()
    {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }
    #endregion
  }
}
