/*
 * Wraps the native association manager as a DBObject. It registers
 * Teigha.ComponentModel.TypeDescriptionProvider<AssocManager> as its component-model provider, so
 * TypeDescriptor lookups for this type go through that provider.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using Teigha.Core;
using Teigha.Runtime;

namespace Teigha.DatabaseServices
{
  [Wrapper("AcDbAssocManager")]
  [TypeDescriptionProvider(typeof(Teigha.ComponentModel.TypeDescriptionProvider<AssocManager>))]
  public class AssocManager : DBObject
  {
    /// <summary>
    /// Reinterprets the handle held by the base wrapper as the native manager pointer without any
    /// check, so that handle must point at that native type.
    /// </summary>
    unsafe internal OdDbAssocManager* GetImpObj() { return (OdDbAssocManager*)UnmanagedObject; }

     /// <summary>
     /// Being internal, only code in this assembly can wrap an existing native pointer. autoDelete
     /// is forwarded unchanged to DBObject.
     /// </summary>
     internal AssocManager(IntPtr unmanagedObjPtr, [System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool autoDelete)
      : base(unmanagedObjPtr, autoDelete)
    {
    }
    #region Static methods
    public static void AddGlobalEvaluationCallback(Object callback, Int32 order)
    {
      throw new Runtime.Exception(ErrorStatus.NotImplementedYet);
    }

    public static void AuditAssociativeData(Database database,
      [System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool traverseWholeDatabase)
    {
      throw new Runtime.Exception(ErrorStatus.NotImplementedYet);
    }

    [return: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
    public static bool HasAssocNetwork(Database database)
    {
      throw new Runtime.Exception(ErrorStatus.NotImplementedYet);
    }

    public static void Initialize()
    {
      throw new Runtime.Exception(ErrorStatus.NotImplementedYet);
    }

    public static void RemoveGlobalEvaluationCallback(Object callback)
    {
      throw new Runtime.Exception(ErrorStatus.NotImplementedYet);
    }
    #endregion
  }
}
