using System;

namespace Teigha.Runtime
{
  /// <summary>
  /// .NET wrapper class for the native class OdRxVariant.
  /// </summary>
  [Wrapper("OdRxVariant")]
  public class RxVariant : RXObject
  {
    /// <summary>
    /// Internal use only.
    /// </summary>
    protected internal RxVariant(IntPtr unmanagedObjPtr, bool autoDelete)
      : base(unmanagedObjPtr, autoDelete)
    { }

    internal unsafe OdRxVariant* GetImpObj()
    {
      // The cast assumes the native object is a variant; the pointer is valid only while this
      // wrapper lives.
      return (OdRxVariant*)UnmanagedObject.ToPointer();
    }
  }
}
