using System;

#nullable enable

namespace HostMgd.EditorInput
{
  /// <summary>
  /// Represents the result of a user input action.
  /// </summary>

  public class PromptResult
  {
    /// <summary>
    /// The status of the prompt.
    /// </summary>

    protected PromptStatus m_Status;

    /// <summary>
    /// The string result of the prompt.
    /// </summary>

    protected string m_StringResult;

    #region Constructors

    /// <summary>
    /// The native status is cast by value, so the managed and native enums must keep the same
    /// numeric values.
    /// </summary>
    internal unsafe PromptResult(HostEd.PromptStatus retcode, char** stringResult)
    {
      m_Status = (PromptStatus)retcode;
      // Builds a string from the single character at *stringResult, so only the first character of
      // the native text is kept.
      m_StringResult = new string(*stringResult);
    }

    internal PromptResult(PromptStatus status, string stringResult)
    {
      m_Status = status;
      m_StringResult = stringResult;
    }

    /// <summary>
    /// Parameterless Constructor as a hack for default behavior in SelectionResult.
    /// </summary>

    internal PromptResult()
    {
      // The default is Error, so a result that is never filled in does not read as success.
      m_Status = PromptStatus.Error;
      m_StringResult = "";
    }
    #endregion

    #region Methods

    /// <summary>
    /// Returns a string that represents this result, formatted with the given provider.
    /// </summary>
    /// <param name="provider">
    /// The format provider.
    /// </param>
    /// <returns>
    /// The status and the string result.
    /// </returns>

    public virtual string? ToString(IFormatProvider? provider)
    {
      // This calls ToString(IFormatProvider) on the string, which ignores the provider and returns
      // the same string, so only the status formatting matters; a null string result throws here.
      return string.Format
      (
        "({0},{1})",
        m_Status,
        m_StringResult.ToString(provider)
      );
    }

    /// <summary>
    /// A null string result prints as empty here rather than throwing.
    /// </summary>
    public override string? ToString() => string.Format("({0},{1})", m_Status, m_StringResult);
    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the string result of the prompt.
    /// </summary>

    public string? StringResult
    {
      get { return m_StringResult; }
      // Accepts null even though the field type is non-nullable, and ToString(provider) then
      // throws.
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

    internal void setStringResult(string value)
    {
      m_StringResult = value;
    }

    /// <summary>
    /// Sets the string result from the given value.
    /// </summary>
    /// <param name="value">
    /// The string value.
    /// </param>

    internal virtual void setValue(object value)
    {
      // The cast throws if value is not a string; a null value is stored as null.
      m_StringResult = (string)value;
    }
    #endregion
  }
}
