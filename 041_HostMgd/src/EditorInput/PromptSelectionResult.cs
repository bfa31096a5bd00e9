using HostMgd;
using HostMgd.Runtime;
using HostMgd.EditorInput;
using Teigha.DatabaseServices;
using System;

#nullable enable

namespace HostMgd.EditorInput
{
  /// <summary>
  /// Represents the result of a selection prompt.
  /// </summary>

  public sealed class PromptSelectionResult
  {
    #region Member Fields

    /// <summary>
    /// protected in a sealed class acts as private.
    /// </summary>
    protected PromptStatus m_Status;

    protected string m_StringResult;
    protected SelectionSet m_SelectionSet;

    #endregion

    #region Constructors

    /// <summary>
    /// The status is never set here, so it keeps the enum's zero value.
    /// </summary>
    internal unsafe PromptSelectionResult(OpaqueBlock29* setOd, SelectionMethod method)
    {
      m_SelectionSet = new SelectionSet(setOd, method);
      m_StringResult = "";
    }

    internal PromptSelectionResult(PromptStatus status, SelectionSet selectionSet)
    {
      // A null set becomes an empty SelectionSet, so Value is not null after this constructor.
      if (selectionSet == null)
      {
        m_SelectionSet = new SelectionSet();
      }
      else
      {
        m_SelectionSet = selectionSet;
      }

      m_Status = status;
      m_StringResult = "";
    }

    /// <summary>
    /// For any status other than RTNORM both the set and the string stay null, and Status stays at
    /// the enum's zero value since retcode is not stored.
    /// </summary>
    internal unsafe PromptSelectionResult(HostEd.PromptStatus retcode, OpaqueBlock04* ss)
    {
      if (retcode == HostEd.PromptStatus.RTNORM)
      {
        m_SelectionSet = new SelectionSet(ss);
      }
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Returns a string that represents this result, formatted with the given provider.
    /// </summary>
    /// <param name="provider">
    /// The format provider.
    /// </param>
    /// <returns>
    /// The status, the selection set and the string result.
    /// </returns>

    public string? ToString(IFormatProvider? provider)
    {
      // The selection set is shown through its own ToString; a null set prints as empty.
      string result = string.Format(provider,
                                    "({0},{1},{2})",
                                    m_Status,
                                    m_SelectionSet,
                                    m_StringResult
        );
      return result;
    }

    /// <summary>
    /// Returns a string that represents this result.
    /// </summary>
    /// <returns>
    /// The status, the selection set and the string result.
    /// </returns>

    public sealed override string? ToString() => string.Format("({0},{1},{2})",
      m_Status, m_SelectionSet, m_StringResult);

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets or sets the string result of the prompt.
    /// </summary>

    public string? StringResult
    {
      get { return m_StringResult; }
      set { m_StringResult = value; }
    }

    /// <summary>
    /// Gets the status of the prompt.
    /// </summary>

    public PromptStatus Status
    {
      get { return m_Status; }
    }

    #endregion

    #region Internal Miscellaneous

    internal void setStatus(PromptStatus status)
    {
      m_Status = status;
    }

    #endregion

    #region Public Miscellaneous

    /// <summary>
    /// Gets the selection set.
    /// </summary>

    public SelectionSet? Value
    {
      get { return m_SelectionSet; }
    }

    internal void setValue(SelectionSet selSet)
    {
      // Accepts null, so Value can become null after construction.
      m_SelectionSet = selSet;
    }

    #endregion
  }
}
