using System.Runtime.InteropServices;

namespace HostMgd.EditorInput
{
  public sealed class PromptDragOptions : PromptEditorOptions
  {
    /// <summary>
    /// Set by either constructor, and may be replaced later through Callback.
    /// </summary>
    private DragCallback m_callback;
    /// <summary>
    /// No constructor sets the cursor, so it stays at the default DragCursor value until Cursor is
    /// assigned.
    /// </summary>
    private DragCursor m_Cursor;
    private SelectionSet m_Selection;

    /// <summary>
    /// The first string carries the message together with its keywords.
    /// </summary>
    public PromptDragOptions(SelectionSet selection, string messageAndKeywords, string globalKeywords, DragCallback callback) : base(messageAndKeywords, globalKeywords)
    {
      m_Selection = selection;
      m_callback = callback;
    }

    public PromptDragOptions(SelectionSet selection, string message, DragCallback callback) : base(message)
    {
      m_Selection = selection;
      m_callback = callback;
    }

    /// <summary>
    /// The callback invoked while dragging.
    /// </summary>	
    public DragCallback Callback
    {
      set { m_callback = value; }
      get { return m_callback; }
    }

    /// <summary>
    /// Specifies the cursor while waiting for user input.  
    /// </summary>	
    public DragCursor Cursor
    {
      set { m_Cursor = value; }
      get { return m_Cursor; }
    }

    /// <summary>
    /// The selection to drag
    /// </summary>
    public SelectionSet Selection
    {
      get { return m_Selection; }
    }

    /// <summary>
    /// Defines whether empty input is allowed.
    /// </summary>	
    public bool AllowNone
    {
      // These flags pass to native code as one-byte booleans.
      [param: MarshalAs(UnmanagedType.U1)]
      set { base.AllowNone = value; }
      [return: MarshalAs(UnmanagedType.U1)]
      get { return base.AllowNone; }
    }

    /// <summary>
    /// Defines whether arbitrary input is included in the prompt.
    /// </summary>	
    public bool AllowArbitraryInput
    {
      [param: MarshalAs(UnmanagedType.U1)]
      set { base.AllowArbitraryInput = value; }
      [return: MarshalAs(UnmanagedType.U1)]
      get { return base.AllowArbitraryInput; }
    }
  }
}
