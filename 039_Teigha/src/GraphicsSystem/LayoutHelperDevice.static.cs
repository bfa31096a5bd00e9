/*
 * Layout helper device wrapper derived from ImpDevice. GetImpObj reads the inherited handle as an
 * OdGsLayoutHelper pointer through ToPointer.
 */
using System;
using System.Runtime.InteropServices;

using Teigha.Core;
using Teigha.Runtime;

namespace Teigha.GraphicsSystem
{
  public class LayoutHelperDevice : ImpDevice
  {
    unsafe internal OdGsLayoutHelper* GetImpObj()
    { return (OdGsLayoutHelper*)UnmanagedObject.ToPointer(); }

    internal LayoutHelperDevice(IntPtr unmanagedPointer, [System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool autoDelete)
      : base(unmanagedPointer, autoDelete)
    {
    }
  }
}
