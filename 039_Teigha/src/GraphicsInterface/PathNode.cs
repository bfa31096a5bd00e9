/*
 * Exposes a native path node pointer as a disposable wrapper; DeleteUnmanagedObject is overridden
 * with an empty body, so this class releases nothing itself when asked to delete the native node.
 */
using System;
using System.Runtime.ConstrainedExecution;

using Teigha.Runtime;

namespace Teigha.GraphicsInterface
{
  /// <summary>
  /// Wrapper for PathNode
  /// </summary>
  public class PathNode : Teigha.Runtime.DisposableWrapper
  {
    internal unsafe OdGiPathNode* GetImpObj()
    {
      return (OdGiPathNode*)this.UnmanagedObject.ToPointer();
    }

    protected internal PathNode( System.IntPtr unmanagedPointer, bool autoDelete )
      : base(unmanagedPointer, autoDelete)
    { }

    protected override void DeleteUnmanagedObject()
    {
    }
  }
}
