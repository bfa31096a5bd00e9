/*
 * PointCloudDefinition wraps a native hostDbPointCloudDefinition as a database object: the
 * constructor passes the pointer and autoDelete flag to DBObject, and GetImpObj reinterprets the
 * stored pointer.
 */
using System;
using System.Runtime.InteropServices;
using Teigha.DatabaseServices;
using Teigha.Runtime;

namespace HostMgd.PointClouds
{
  [WrapperAttribute("hostDbPointCloudDefinition")]
  public class PointCloudDefinition : DBObject
  {
    internal unsafe hostDbPointCloudDefinition* GetImpObj() {
      // The cast is unchecked, so the stored UnmanagedObject must really point to a
      // hostDbPointCloudDefinition.
      return (hostDbPointCloudDefinition*)UnmanagedObject.ToPointer();
    }

    public PointCloudDefinition(IntPtr unmanagedPointer, [MarshalAs(UnmanagedType.U1)]bool autoDelete) : base(unmanagedPointer, autoDelete)
    {
    }
  }
}
