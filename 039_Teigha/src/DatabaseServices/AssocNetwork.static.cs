/*
 * Wraps a native association network as a kind of AssocAction. GetImpObj reads the same inherited
 * handle as a network pointer, and the constructor only forwards its arguments.
 */
using System;
using System.Runtime.InteropServices;

using Teigha.Core;
using Teigha.ColorSchemes;
using Teigha.PlotSettings;
using Teigha.Runtime;

namespace Teigha.DatabaseServices
{
  [Wrapper("AcDbAssocNetwork")]
  public class AssocNetwork : AssocAction
  {
    unsafe internal OdDbAssocNetwork* GetImpObj() { return (OdDbAssocNetwork*)UnmanagedObject; }
    
     internal AssocNetwork(IntPtr unmanagedObjPtr, [System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool autoDelete) : base(unmanagedObjPtr, autoDelete) { }


  }
}
