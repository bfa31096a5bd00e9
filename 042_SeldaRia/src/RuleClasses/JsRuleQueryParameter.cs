/*
 * Holds one string parameter value; the setter skips rewriting an equal string.
 */
namespace SeldaRia.RuleClasses
{
  public class JsRuleQueryParameter
  {
    private string m_value;

    public string Value
    {
      get
      {
        return m_value;
      }
      set
      {
        if (m_value != value)
        {
          m_value = value;
        }
      }
    }
  }
}
