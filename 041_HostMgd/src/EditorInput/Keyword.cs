using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#nullable enable

namespace HostMgd.EditorInput
{
  /// <summary>
  /// Encapsulates the data to be used in a request for text-based keyword data input.
  /// </summary>

  public sealed class Keyword
  {
    #region Constructors

    /// <summary>
    /// Initializes a new keyword belonging to the given collection.
    /// </summary>

    public Keyword(KeywordCollection parent)
    {
      // New keywords are writable; only internal code can set IsReadOnly.
      m_readOnly = false;
      // The parent link is stored but is not read by anything in this class.
      m_coll = parent;
    }

    #endregion

    #region Public Mutators

    /// <summary>
    /// Gets or sets the display name.
    /// </summary>

    public string DisplayName
    {
      // Returns null until set, despite the non-nullable return type.
      get { return m_displayName; }
      set { m_displayName = value; }
    }

    /// <summary>
    /// Gets or sets whether the keyword is enabled.
    /// </summary>

    public bool Enabled
    {
      // False by default, so a new keyword is disabled until Enabled is set.
      [return: MarshalAs(UnmanagedType.U1)] get { return m_enabled; }
      [param: MarshalAs(UnmanagedType.U1)] set { m_enabled = value; }
    }

    /// <summary>
    /// Gets or sets the global name.
    /// </summary>

    public string GlobalName
    {
      get { return m_globalName; }
      set { m_globalName = value; }
    }

    /// <summary>
    /// Gets whether the keyword is read-only.
    /// </summary>

    public bool IsReadOnly
    {
      [return: MarshalAs(UnmanagedType.U1)] get { return m_readOnly; }
      // The setter is internal, so callers outside the assembly cannot lock or unlock a keyword.
      [param: MarshalAs(UnmanagedType.U1)] internal set { m_readOnly = value; }
    }

    /// <summary>
    /// Gets or sets the local name.
    /// </summary>

    public string LocalName
    {
      get { return m_localName; }
      set { m_localName = value; }
    }

    /// <summary>
    /// True to display the keyword.
    /// </summary>

    public bool Visible
    {
      // False by default, so a new keyword is hidden until Visible is set.
      [return: MarshalAs(UnmanagedType.U1)] get { return m_visible; }
      [param: MarshalAs(UnmanagedType.U1)] set { m_visible = value; }
    }

    #endregion

    #region Private Members

    /// <summary>
    /// The name fields stay null until set, so the properties that return them can return null.
    /// </summary>
    private string? m_localName;

    private string? m_globalName;

    private string? m_displayName;

    private bool m_enabled;

    private bool m_visible;

    private bool m_readOnly;

    private KeywordCollection? m_coll;

    #endregion
  }
}
