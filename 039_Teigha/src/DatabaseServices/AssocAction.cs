/*
 * Managed wrapper for a native association action, derived from DBObject. GetImpObj reinterprets
 * the inherited UnmanagedObject handle as the typed native pointer, and the constructor hands the
 * pointer and auto-delete flag to the base class.
 */
using System;
using System.Runtime.InteropServices;

using Teigha.Core;
using Teigha.ColorSchemes;
using Teigha.PlotSettings;
using Teigha.Runtime;

namespace Teigha.DatabaseServices
{
  [Wrapper("AcDbAssocAction")]
  public class AssocAction : DBObject
  {
    /// <summary>
    /// The cast performs no check, so the handle must really point at an OdDbAssocAction or a
    /// native type derived from it.
    /// </summary>
    unsafe internal OdDbAssocAction* GetImpObj() { return (OdDbAssocAction*)UnmanagedObject; }

    internal AssocAction(IntPtr unmanagedObjPtr, [System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool autoDelete)
      : base(unmanagedObjPtr, autoDelete)
    {
    }
    public static void RemoveActionsControllingObject(ObjectId objID, int readOnlyDependencyHandling, ObjectId objectToRedirectReadOnlyDependenciesTo) { }
    public static void RemoveActionsControllingObject(ObjectId objID, int readOnlyDependencyHandling) { }
    public static void RemoveActionsControllingObject(ObjectId objID) { }
    public void DragStatus( DragStatus status)
    {

    }
  }
}
