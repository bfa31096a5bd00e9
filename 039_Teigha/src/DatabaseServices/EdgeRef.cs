/*
 * Wraps a native edge reference as a subentity reference and exposes the native object as a typed
 * pointer.
 */
using System;
using System.ComponentModel;
using Teigha.Runtime;
using Teigha.TD_ModelingHybrid;

namespace Teigha.DatabaseServices
{
  [Wrapper("AcDbEdgeRef")]
  [TypeDescriptionProvider(typeof(Teigha.ComponentModel.TypeDescriptionProvider<EdgeRef>))]
  public class EdgeRef : SubentRef
  {
    internal unsafe OdDbEdgeRef* GetImpObj()
    {
      return (OdDbEdgeRef*)UnmanagedObject.ToPointer();
    }

    /// <summary>
    /// Only code in this assembly can construct an instance, and autoDelete is forwarded to the
    /// base class.
    /// </summary>
    internal EdgeRef(IntPtr unmanagedObjPtr, bool autoDelete)
      : base(unmanagedObjPtr, autoDelete)
    {
    }
  }
}
