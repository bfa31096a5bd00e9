/*
 * Wraps a native visual-style object. The constructor and Create pass the unmanaged pointer and
 * autoDelete flag to the DBObject base, and GetImpObj casts that pointer back to the native type.
 */
namespace Teigha.DatabaseServices
{
  using System;

  using Teigha.Runtime;

  /// <summary>
  /// .NET wrapper class for the native class OdDbVisualStyle.
  /// </summary>
  [Wrapper("AcDbVisualStyle")]
  public class DBVisualStyle : DBObject
  {
    protected internal DBVisualStyle(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) {}
    internal static DBVisualStyle Create(IntPtr unmanagedPointer, bool bAutoDelete)
    {
      return new DBVisualStyle(unmanagedPointer, bAutoDelete );
    }
    internal unsafe OdDbVisualStyle* GetImpObj()
    {
      return (OdDbVisualStyle*) UnmanagedObject.ToPointer();
    }
  }
}
