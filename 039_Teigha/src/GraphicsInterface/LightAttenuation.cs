/*
 * Holds two graphics types. LightAttenuation wraps a native attenuation object, compares by native
 * address, and reads and writes its attenuation type straight through the pointer. ColorRGB is a
 * plain value of three doubles for red, green and blue with read-write properties and no range
 * checks.
 */
namespace Teigha.GraphicsInterface
{

  using System;
  using System.Runtime.InteropServices;
  using Runtime;
  using Teigha.Geometry;
  using Core;
#pragma warning disable 1591
  [WrapperAttribute("OdGiLightAttenuation")]
  public sealed class LightAttenuation : Teigha.Runtime.RXObject
  {
    protected internal LightAttenuation( IntPtr unmanagedPointer, [MarshalAs( UnmanagedType.U1 )]bool autoDelete ) :
      base( unmanagedPointer, autoDelete )
    {
    }

    internal static LightAttenuation Create( IntPtr unmanagedPointer, [MarshalAs( UnmanagedType.U1 )]bool bAutoDelete )
    {
      return new LightAttenuation( unmanagedPointer, bAutoDelete );
    }

    internal unsafe OdGiLightAttenuation* GetImpObj()
    {
      return (OdGiLightAttenuation*) UnmanagedObject.ToPointer();
    }

    [return: MarshalAs( UnmanagedType.U1 )]
    public sealed override unsafe bool Equals( object obj )
    {
      // Any object that is not a LightAttenuation, null included, is unequal.
      var ptrObj = obj as LightAttenuation;
      if( ptrObj == null )
        return false;
      // Two separate wrappers count as equal when they point at the same native object.
      return ( new IntPtr( GetImpObj( ) ) == new IntPtr( ptrObj.GetImpObj( ) ) );
    }

    public sealed override int GetHashCode()
    {
      // Hashes the same pointer Equals compares, so equal wrappers give equal hash codes.
      var ptr = UnmanagedObject;
      return ptr.GetHashCode( );
    }

    public unsafe AttenuationType AttenuationType
    {
      get
      {
        // Reinterprets the start of the native object as an AttenuationType, so this depends on
        // that field coming first in the native layout.
        AttenuationType ret = *(AttenuationType*)GetImpObj( );
        GC.KeepAlive( this );
        return ret;
      }
      // Writes straight into the native object; no copy is kept on the managed side.
      set { *(AttenuationType*)GetImpObj( ) = value; }
    }
  }
#pragma warning restore 1591

  [WrapperAttribute( "OdGiColorRGB" )]
  public struct ColorRGB
  {
#pragma warning disable 1591
    internal double m_red;
    internal double m_green;
    internal double m_blue;

    public ColorRGB( double red, double green, double blue )
    {
      m_red = red;
      m_green = green;
      m_blue = blue;
    }


    /// <summary>
    /// The pointer is ignored; chaining to this() leaves all three channels at zero.
    /// </summary>
    internal ColorRGB( System.IntPtr unmanagedPointer ) : this( )
    {
    }
    /// <summary>
    /// Resets all channels to zero, which is black.
    /// </summary>
    internal void init( )
    {
      m_red = 0d;
      m_green = 0d;
      m_blue = 0d;
    }
#pragma warning restore 1591

    public double Blue
    {
      get
      {
        return m_blue;
      }
      set
      {
        m_blue = value;
      }
    }

    public double Green
    {
      get
      {
        return m_green;
      }
      set
      {
        m_green = value;
      }
    }

    public double Red
    {
      get
      {
        return m_red;
      }
      set
      {
        m_red = value;
      }
    }
  }
}
