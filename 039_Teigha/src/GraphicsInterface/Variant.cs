using System;
using Teigha.Runtime;

namespace Teigha.GraphicsInterface
{
  /// <summary>
  /// .NET wrapper class for the native class OdGiVariant.
  /// </summary>
  [Wrapper("OdGiVariant")]
  public sealed class Variant : Teigha.Runtime.RXObject
  {
    internal Variant(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) {}
    internal unsafe OdGiVariant* GetImpObj()
    {
      // The cast assumes the native object is a graphics variant; the pointer is valid only while
      // this wrapper lives.
      return (OdGiVariant*) UnmanagedObject.ToPointer();
    }
  }
}
