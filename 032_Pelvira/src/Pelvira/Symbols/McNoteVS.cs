namespace Pelvira.Symbols
{
  using Pelvira.DatabaseServices;
  using Pelvira.Geometry;
  using System;
  using System.Runtime.InteropServices;
  using System.ComponentModel;

  /// <summary>
  /// The McNoteVS class defines a view label object.
  /// </summary>
  public partial class McNoteVS : McEntityVS
  {
    /// <summary>
    /// The m_pClass field provides access to unmanaged client-side objects. Because it is intended for internal needs only you should not use it.
    /// </summary>
    [NonSerialized]
    unsafe internal IMcEntityEView* m_pClass;

    /// <summary>
    /// The derived native pointer is passed to the base class as its view-symbol interface. This
    /// class's own m_pClass is still filled lazily.
    /// </summary>
    unsafe internal McNoteVS(IMcEntityEView* p) : base((IMcEntityVS*)p)
    {
    }

    /// <summary>
    /// This m_pClass hides the base field of the same name. Each level caches its own interface,
    /// and both are cleared on reset.
    /// </summary>
    unsafe internal IMcEntityEView* GetImpObj()
    {
      if( m_pClass == null )
      {
        // The handle's reference is dropped when the using block ends. The copied pointer is kept
        // as the cache.
        using( var pEnt = new NativeEntityEViewHandle( (IUnknown*)GetIntPtr() ) )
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
      // Clear this level's cache, then let the base reset clear its own.
      m_pClass = null;
      base.mcs_reset( bCallFromDispose );
    }

    /// <summary>
    /// The TypesViews enum value specifies the type of view symbol: circle or rectangle.
    /// </summary>
    public enum TypesViews
    {
      ///<summary>
      ///The circle type of view symbol.
      ///</summary>
      Circle = 0,
      ///<summary>
      ///The rectangle type of view symbol.
      ///</summary>
      Rectangle = 1
    }
  }
}

internal partial class NativeEntityEViewHandle : System.IDisposable
{
  public unsafe IMcEntityEView* Pointer;

  public static unsafe implicit operator IMcEntityEView*( NativeEntityEViewHandle handle )
  {
    return handle.Pointer;
  }

  protected virtual void Dispose( bool disposing )
  {
    ReleasePointer();
  }

  public void Dispose()
  {
    Dispose( true );
    System.GC.SuppressFinalize( this );
  }
}
