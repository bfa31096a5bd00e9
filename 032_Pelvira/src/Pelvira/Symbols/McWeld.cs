namespace Pelvira.Symbols
{
  using Pelvira.DatabaseServices;
  using Pelvira.Geometry;
  using System;
  using System.Runtime.InteropServices;
  using System.ComponentModel;

  /// <summary>
  /// The McWeld class implements weld features.
  /// </summary>
  public partial class McWeld : PolylineBasedEntity
  {
    /// <summary>
    /// The m_pClass field provides access to unmanaged client-side objects. Because it is intended for internal needs only you should not use it.
    /// </summary>
    [NonSerialized]
    unsafe internal IMcWeld* m_pClass;

    unsafe internal IMcWeld* GetImpObj()
    {
      // The native weld interface is queried on first use and then cached until mcs_reset.
      if( m_pClass == null )
      {
        // The temporary handle releases its own reference when disposed. The cached raw pointer is
        // kept past that point.
        using( var pEnt = new NativeWeldHandle( (IUnknown*)GetIntPtr() ) )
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
      // Drop the cached pointer first so that the base reset leaves no stale interface for the
      // next GetImpObj.
      m_pClass = null;
      base.mcs_reset( bCallFromDispose );
    }

  }
}

internal partial class NativeWeldHandle : System.IDisposable
{
  public unsafe IMcWeld* Pointer;

  public static unsafe implicit operator IMcWeld*( NativeWeldHandle handle )
  {
    return handle.Pointer;
  }

  protected virtual void Dispose( bool disposing )
  {
    // ReleasePointer runs regardless of the disposing argument.
    ReleasePointer();
  }

  public void Dispose()
  {
    Dispose( true );
    System.GC.SuppressFinalize( this );
  }
}
