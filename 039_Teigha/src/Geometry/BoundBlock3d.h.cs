/*
 * Sealed wrapper for a native 3D bound block. Create turns a raw NativeObjectBase pointer into an
 * IntPtr and builds the wrapper around it.
 */
using System;

using Teigha.Core;
using Teigha.Runtime;

namespace Teigha.Geometry
{
  [Wrapper("OdGeBoundBlock3d")]
  public sealed class BoundBlock3d : Entity3d
  {
    unsafe internal adm* GetImpStoragePtr() { return (adm*)UnmanagedObject; }

    internal BoundBlock3d(IntPtr unmanagedPointer) : base(unmanagedPointer) { }

    public static unsafe BoundBlock3d Create(NativeObjectBase* unmanagedPointer)
    {
      return new BoundBlock3d(new IntPtr(unmanagedPointer));
    }
  }
}
