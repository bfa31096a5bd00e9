/*
 * Adapts a native section manager iterator to IEnumerator. The m_bBeforeFirst flag keeps the first
 * MoveNext after Reset on the first section instead of stepping past it; later calls advance the
 * native iterator, and every call reports whether it is not yet done.
 */
namespace Teigha.DatabaseServices
{
  using Teigha.Core;
  using Teigha.Runtime;

  using System;
  using System.Runtime.InteropServices;
  using System.Collections;
#pragma warning disable 1591

  /// <summary>
  /// This class provides an enumerator that iterates over the sections for a 
  /// section manager.
  /// </summary>
  [WrapperAttribute( "AcDbSectionManagerIterator" )]
  sealed internal partial class SectionManagerIterator : Teigha.Runtime.DisposableWrapper, IEnumerator
  {
    internal unsafe OdDbSectionManagerIterator* GetImpObj()
    {
      return (OdDbSectionManagerIterator*) UnmanagedObject.ToPointer();
    }

    /// <summary>
    /// Set by Reset; MoveNext clears it on its next call instead of advancing.
    /// </summary>
    bool m_bBeforeFirst;

    [return: MarshalAs( UnmanagedType.U1 )]
    public unsafe bool MoveNext()
    {
      if( m_bBeforeFirst )
      {
        m_bBeforeFirst = false;
      }
      else
      {
        OdDbSectionManagerIterator_next( GetImpObj() );
      }
      // Checked after the optional step, so an empty section list makes the first MoveNext return
      // false.
      var ret = !OdDbSectionManagerIterator_done( GetImpObj() );
      GC.KeepAlive( this );
      return ret;
    }

    public unsafe void Reset()
    {
      m_bBeforeFirst = true;
      OdDbSectionManagerIterator_start( GetImpObj() );
    }
  }
#pragma warning restore 1591
}
