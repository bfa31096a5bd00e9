/*
 * Read-only value carrying a viewport's identifiers and flags, filled in through its internal
 * fields by code in this assembly.
 */
using Teigha.Runtime;

namespace Teigha.GraphicsSystem
{
  [Wrapper( "AcGsClientViewInfo" )]
  public struct ClientViewInfo
  {
    internal int m_viewportId;
    internal int m_acadWindowId;
    /// <summary>
    /// Held as a 64-bit long, unlike the two int ids.
    /// </summary>
    internal long m_viewportObjectId;
    internal uint m_viewportFlags;

    /// <summary>
    /// Sets all four fields to zero, the same state as a default-constructed struct.
    /// </summary>
    internal void init()
    {
      m_viewportId = 0;
      m_acadWindowId = 0;
      m_viewportObjectId = 0;
      m_viewportFlags = 0;
    }

    public int ViewportId
    {
      get
      {
        return m_viewportId;
      }
    }

    public int AcadWindowId
    {
      get
      {
        return m_acadWindowId;
      }
    }

    public long ViewportObjectId
    {
      get
      {
        return m_viewportObjectId;
      }
    }

    public uint ViewportFlags
    {
      get
      {
        return m_viewportFlags;
      }
    }
  }
}
