/*
 * Static access point for the runtime's dynamic linker: the property wraps the pointer from
 * odrxDynamicLinker on first access and returns the cached wrapper after that; the private
 * constructor prevents instances.
 */
namespace Teigha.Runtime
{
  using System;
#pragma warning disable 1591

  public sealed class SystemObjects
  {
    static SystemObjects()
    {
    }

    private SystemObjects()
    {
    }

    internal static DynamicLinker m_dynamicLinker;

    public static unsafe DynamicLinker DynamicLinker
    {
      get
      {
        if( m_dynamicLinker == null )
        {
          IntPtr ptr = new IntPtr( RxSystemServices.odrxDynamicLinker( ) );
          m_dynamicLinker = new DynamicLinker( ptr, false );
        }
        return m_dynamicLinker;
      }
    }
  }
#pragma warning restore 1591
}
