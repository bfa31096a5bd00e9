/*
 * Wraps a native face reference as a subentity reference and exposes the native object as a typed
 * pointer.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Teigha.Runtime;
using Teigha.TD_ModelingHybrid;

namespace Teigha.DatabaseServices
{
  [TypeDescriptionProvider(typeof(ComponentModel.TypeDescriptionProvider<FaceRef>))]
  [Wrapper("AcDbFaceRef")]
  public class FaceRef : SubentRef
  {
    internal unsafe OdDbFaceRef* GetImpObj()
    {
      return (OdDbFaceRef*)UnmanagedObject.ToPointer();
    }

    /// <summary>
    /// autoDelete carries a one-byte boolean marshaling attribute and is forwarded unchanged to the
    /// base class.
    /// </summary>
    internal FaceRef(IntPtr unmanagedObjPtr, [MarshalAs(UnmanagedType.U1)] bool autoDelete)
      : base(unmanagedObjPtr, autoDelete)
    {
    }
  }
}
