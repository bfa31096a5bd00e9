namespace Teigha.DatabaseServices
{
  using Teigha.Core;
  using Teigha.Runtime;

  using System;
  using System.Runtime.InteropServices;
  using System.Runtime.CompilerServices;
#pragma warning disable 1591

  /// <summary>
  /// Extends the Graph class to provide support for graph node traversal .
  /// </summary>
  [WrapperAttribute("OdDbObjectIdGraph")]
  public class ObjectIdGraph: Graph
  {
    /// <summary>
    /// Reinterprets the handle as the native graph type shared with the base Graph.
    /// </summary>
    internal unsafe OdDbGraph* GetImpObj()
    {
      return (OdDbGraph*) UnmanagedObject.ToPointer();
    }
    internal ObjectIdGraph(IntPtr unmanagedObjPtr, [MarshalAs(UnmanagedType.U1)]bool autoDelete) : base (unmanagedObjPtr, autoDelete)
    {
    }
  }
#pragma warning restore 1591
}
