/*
 * Managed wrapper for a native sequence-end entity; it only forwards the pointer and auto-delete
 * flag to Entity.
 */
namespace Teigha.DatabaseServices
{
  using System;
  using System.Runtime.InteropServices;
  using Teigha.Runtime;
#pragma warning disable 1591

  [WrapperAttribute("AcDbSequenceEnd")]
  public class SequenceEnd : Entity
  {
    internal SequenceEnd( IntPtr unmanagedObjPtr, [MarshalAs( UnmanagedType.U1 )]bool autoDelete ) : base( unmanagedObjPtr, autoDelete )
    {
    }
  }
#pragma warning restore 1591
}
