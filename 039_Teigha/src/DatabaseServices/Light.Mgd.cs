/*
 * Managed wrapper for a native light entity: the constructor passes the pointer and auto-delete
 * flag to Entity, and GetImpObj reinterprets the stored pointer as the native light type.
 */
namespace Teigha.DatabaseServices
{
  using System;
  using System.Runtime.InteropServices;
  using Teigha.Runtime;
  using Teigha.Runtime.Export;
#pragma warning disable 1591

  [WrapperAttribute("AcDbLight")]
  public class Light : Entity
  {
    protected internal Light(IntPtr unmanagedPointer, [MarshalAs(UnmanagedType.U1)]bool autoDelete) : base (unmanagedPointer, autoDelete)
    { }

    #region internal

    internal unsafe OdDbLight* GetImpObj()
    {
      return (OdDbLight*)UnmanagedObject.ToPointer();
    }
    #endregion
  }
#pragma warning restore 1591
}
