namespace Pelvira.Symbols
{
  using Pelvira.DatabaseServices;
  using Pelvira.Geometry;
  using System;
  using System.Runtime.InteropServices;
  using System.ComponentModel;

  /// <summary>
  /// The McSectionVS class defines a section line (with an arrow and the viewing direction) in a section view.
  /// </summary>
  public partial class McSectionVS : McEntityVS
  {
    /// <summary>
    /// The m_pClass field provides access to unmanaged client-side objects. Because it is intended for internal needs only you should not use it.
    /// </summary>
    [NonSerialized]
    unsafe internal IMcEntitySection* m_pClass;

    /// <summary>
    /// The native section pointer is passed to the base class as its view-symbol interface. This
    /// class's own m_pClass is still cached lazily.
    /// </summary>
    unsafe internal McSectionVS(IMcEntitySection* p) : base((IMcEntityVS*)p)
    {
    }

    unsafe internal IMcEntitySection* GetImpObj()
    {
      if( m_pClass == null )
      {
        using( var pEnt = new NativeEntitySectionHandle( (IUnknown*)GetIntPtr() ) )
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
      // Clear this level's cache first. The base reset then clears the cache of McEntityVS.
      m_pClass = null;
      base.mcs_reset( bCallFromDispose );
    }

    /// <summary>
    /// The McSectionVS::Points property provides access to the collection of the section line polyline points.
    /// </summary>
    public McPointCollection Points
    {
      // A null value is ignored and leaves the points unchanged. The property is write-only, so
      // callers read points_collection directly.
      set
      {
        if( value != null )
        {
          // The collection is created once and subscribed to ChangedHandler. Later assignments
          // clear and refill the same instance, so the subscription is kept.
          if( points_collection == null )
          {
            points_collection = new McPointCollection(
              new EventHandler<McPointCollection.McPointChangedEventArgs>( ChangedHandler ) );
          }
          else points_collection.Clear();

          // Each Add runs Sync separately. Copying n points therefore syncs n times, plus once for
          // the earlier Clear.
          for( int i = 0; i < value.Count; ++i )
            points_collection.Add( value[i] );
        }
      }
    }
    /// <summary>
    /// collection of the section line polyline points
    /// </summary>
    public McPointCollection points_collection;
  }
}

internal partial class NativeEntitySectionHandle : System.IDisposable
{
  public unsafe IMcEntitySection* Pointer;

  public static unsafe implicit operator IMcEntitySection*( NativeEntitySectionHandle handle )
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
