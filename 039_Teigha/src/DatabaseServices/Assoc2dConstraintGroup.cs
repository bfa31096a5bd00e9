/*
 * Wraps the native OdDbAssoc2dConstraintGroup object as an association action. The constructor
 * passes the native pointer and auto-delete flag straight to AssocAction.
 */
using System;
using System.Runtime.InteropServices;

using Teigha.Core;
using Teigha.Runtime;

namespace Teigha.DatabaseServices
{
  [Wrapper("AcDbAssoc2dConstraintGroup")]
  public class Assoc2dConstraintGroup : AssocAction
  {
    unsafe internal OdDbAssoc2dConstraintGroup* GetImpObj() { return (OdDbAssoc2dConstraintGroup*)UnmanagedObject; }

   internal Assoc2dConstraintGroup(IntPtr unmanagedObjPtr, [System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool autoDelete) : base(unmanagedObjPtr, autoDelete)
    {
    }
  }
}
