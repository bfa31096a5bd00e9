using System;
using HostMgd.EditorInput;

#nullable enable

namespace HostMgd.EditorInput
{
  /// <summary>
  /// Represents the result of an integer prompt.
  /// </summary>

  public sealed class PromptIntegerResult : PromptResult
  {
    #region Member Fields

    private int m_Value;

    #endregion

    #region Constructors

    internal PromptIntegerResult(PromptStatus status, string stringResult, int value)
      : base(status, stringResult)
    {
      m_Value = value;
    }

    internal unsafe PromptIntegerResult(HostEd.PromptStatus returnStatus, int retValue, char** pKeyword)
      : base(returnStatus, pKeyword)
    {
      m_Value = retValue;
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
    /// The base result and the value.
    /// </returns>

    public sealed override string ToString(IFormatProvider? provider)
    {
      // The provider applies to the value only; the base part is formatted with default
      // formatting.
      int result = m_Value;
      return string.Format("({0},{1})", base.ToString(), result.ToString(provider));
    }

    /// <summary>
    /// Returns a string that represents this result.
    /// </summary>
    /// <returns>
    /// The base result and the value.
    /// </returns>

    public sealed override string? ToString() => string.Format("({0},{1})", base.ToString(), m_Value);

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets the value entered.
    /// </summary>

    public int Value
    {
      get { return m_Value; }
    }

    #endregion

    #region Internal Miscellaneous

    /// <summary>
    /// Overloads, not overrides, the base setValue(object), so a call through a PromptResult
    /// reference casts to string and throws for an integer.
    /// </summary>
    internal void setValue(int value)
    {
      m_Value = value;
    }

    #endregion
  }
}
