/*
 * Wraps a native graphics-system model as an RXObject. The protected internal constructor lets
 * subclasses and this assembly wrap an existing pointer.
 */
using System;
using System.Runtime.InteropServices;

using Teigha.Core;
using Teigha.Runtime;

namespace Teigha.GraphicsSystem
{
  [Wrapper("OdGsModel")]
  public class Model : RXObject
  {
    unsafe internal OdGsModel* GetImpObj()
    { return (OdGsModel*)UnmanagedObject.ToPointer(); }

    protected internal Model(IntPtr unmanagedPointer, [System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool autoDelete)
      : base(unmanagedPointer, autoDelete)
    {
    }
  }
}
