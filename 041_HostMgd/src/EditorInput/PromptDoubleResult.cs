using HostMgd.ApplicationServices;
using HostMgd.EditorInput;
using System;

#nullable enable

namespace HostMgd.EditorInput
{
  /// <summary>
  /// Represents the result of a user input action.
  /// </summary>

  public class PromptDoubleResult : PromptResult
  {
    #region Member Fields

    private double m_Value;
    #endregion

    #region Constructors

    internal PromptDoubleResult(PromptStatus status, string stringResult, double value)
      : base(status, stringResult)
    {
      m_Value = value;
    }

    internal unsafe PromptDoubleResult(HostEd.PromptStatus retcode, double value, char** stringResult)
      : base(retcode, stringResult)
    {
      // The value is stored after the base constructor has already read the native string.
      m_Value = value;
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

    public override string? ToString(IFormatProvider? provider)
    {
      // The provider formats the double too, so a culture with a comma decimal separator writes
      // 1,5 for 1.5 inside the parentheses.
      return string.Format(provider, "({0},{1})", base.ToString(provider), m_Value);
    }

    /// <summary>
    /// Passing null uses the current culture, not the invariant one.
    /// </summary>
    public override string? ToString() => ToString(null);

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets the value entered.
    /// </summary>

    public double Value
    {
      get { return m_Value; }
    }
    #endregion

    #region Internal Miscellaneous

    internal void setValue(double value)
    {
      m_Value = value;
    }
    #endregion
  }
}
