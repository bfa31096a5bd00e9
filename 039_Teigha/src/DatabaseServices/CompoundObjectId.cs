/*
 * Wraps a native compound object id as an RXObject and gives it value-style Equals.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using Teigha.Core;
using Teigha.Runtime;

namespace Teigha.DatabaseServices
{
  [Wrapper("AcDbCompoundObjectId")]
  [TypeDescriptionProvider(typeof(Teigha.ComponentModel.TypeDescriptionProvider<CompoundObjectId>))]
  public class CompoundObjectId : RXObject
  {
    unsafe internal OdDbCompoundObjectId* GetImpObj() { return (OdDbCompoundObjectId*)UnmanagedObject; }

     internal CompoundObjectId(IntPtr unmanagedObjPtr, [System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool autoDelete)
      : base(unmanagedObjPtr, autoDelete)
    {}

     /// <summary>
     /// Returns false when obj is null or not a CompoundObjectId, because the as cast then yields
     /// null. Otherwise the result comes from the == operator applied to the two wrappers.
     /// </summary>
     [return: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
    public override bool Equals(object obj)
    {
      CompoundObjectId comparedObj = obj as CompoundObjectId;
      if (comparedObj == (CompoundObjectId)null)
        return false;
      return this == comparedObj;
    }
  }
}
