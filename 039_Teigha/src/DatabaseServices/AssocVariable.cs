/*
 * Wraps a native association variable and converts between native evaluation variants and managed
 * ResultBuffer objects.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using Teigha.Core;
using Teigha.ColorSchemes;
using Teigha.PlotSettings;
using Teigha.Runtime;

namespace Teigha.DatabaseServices
{
  [Wrapper("AcDbAssocVariable")]
  [TypeDescriptionProvider(typeof(Teigha.ComponentModel.TypeDescriptionProvider<AssocVariable>))]
  public class AssocVariable : AssocAction
  {
    unsafe internal OdDbAssocVariable* GetImpObj() { return (OdDbAssocVariable*)UnmanagedObject; }
    
    internal AssocVariable(IntPtr unmanagedObjPtr, [System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool autoDelete)
      : base(unmanagedObjPtr, autoDelete)
    {
    }
    /// <summary>
    /// Wraps the variant's address in a new ResultBuffer, passing true as its autoDelete flag.
    /// </summary>
    unsafe internal static ResultBuffer CreateResultBuffer(OdDbEvalVariant* variant)
    {
      IntPtr ptr = new IntPtr(variant);

      return new ResultBuffer(ptr, true);
    }
    /// <summary>
    /// Returns the pointer that the ResultBuffer's own GetImpObj yields; no conversion happens
    /// here.
    /// </summary>
    unsafe internal static OdDbEvalVariant* CreateEvalVariant(ResultBuffer variant)
    {
      return variant.GetImpObj();
    }
  }
}
