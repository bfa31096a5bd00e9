namespace Pelvira.Symbols
{
  using Pelvira.DatabaseServices;
  using Pelvira.Geometry;
  using System;
  using System.Runtime.InteropServices;
  using System.ComponentModel;

  /// <summary>
  /// The McSymbolVS class defines a symbol, label, or welding symbol object.
  /// </summary>
  public partial class McSymbolVS : McEntityVS
  {
    /// <summary>
    /// The m_pClass field provides access to unmanaged client-side objects. Because it is intended for internal needs only you should not use it.
    /// </summary>
    [NonSerialized]
    unsafe internal IMcEntityVSLegend* m_pClass;

    unsafe internal McSymbolVS(IMcEntityVSLegend* p) : base((IMcEntityVS*)p)
    {
    }

    /// <summary>
    /// Queries the native legend interface once and caches it until mcs_reset.
    /// </summary>
    unsafe internal IMcEntityVSLegend* GetImpObj()
    {
      if( m_pClass == null )
      {
        // The handle's reference is released at the end of the using block, and the raw pointer
        // remains cached.
        using( var pEnt = new NativeEntityVSLegendHandle( (IUnknown*)GetIntPtr() ) )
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
      // Clear this level's cache before the base reset clears the inherited one.
      m_pClass = null;
      base.mcs_reset( bCallFromDispose );
    }
  }
}

internal partial class NativeEntityVSLegendHandle : System.IDisposable
{
  public unsafe IMcEntityVSLegend* Pointer;

  public static unsafe implicit operator IMcEntityVSLegend*( NativeEntityVSLegendHandle handle )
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
