namespace Pelvira.Symbols
{
  using Pelvira.DatabaseServices;
  using Pelvira.Geometry;
  using System;
  using System.Runtime.InteropServices;
  using System.ComponentModel;

  /// <summary>
  /// The McSorterVS class defines an object that
  /// uses to updating the state of all marked as not filter-out view symbols to match the specified state of this drawing.
  /// </summary>
  public class McSorterVS : McObject
  {
    /// <summary>
    /// The m_pClass field provides access to unmanaged client-side objects. Because it is intended for internal needs only you should not use it.
    /// </summary>
    [NonSerialized]
    unsafe internal IMcVSSorter* m_pClass;

    /// <summary>
    /// Queries the native sorter interface once and caches it until mcs_reset.
    /// </summary>
    unsafe internal IMcVSSorter* GetImpObj()
    {
      if( m_pClass == null )
      {
        // The handle's reference is released when the using block ends. Only the raw pointer is
        // kept.
        using( var pEnt = new NativeVSSorterHandle( (IUnknown*)GetIntPtr() ) )
        {
          m_pClass = pEnt.Pointer;
        }
      }
      return m_pClass;
    }

    /// <summary>
    /// The mcs_reset method resets intenal unmanaged associated with current object.
    /// </summary>
    [EditorBrowsable( EditorBrowsableState.Never )]
    public override unsafe void mcs_reset( [MarshalAs( UnmanagedType.U1 )]bool bCallFromDispose )
    {
      // Null the cache before the base reset so that GetImpObj does not return a pointer to a
      // released native object.
      m_pClass = null;
      base.mcs_reset( bCallFromDispose );
    }
  }
}

internal partial class NativeVSSorterHandle : System.IDisposable
{
  public unsafe IMcVSSorter* Pointer;

  public static unsafe implicit operator IMcVSSorter*( NativeVSSorterHandle handle )
  {
    return handle.Pointer;
  }

  protected virtual void Dispose( bool disposing )
  {
    // ReleasePointer runs whatever the disposing flag is.
    ReleasePointer();
  }

  public void Dispose()
  {
    Dispose( true );
    System.GC.SuppressFinalize( this );
  }
}
