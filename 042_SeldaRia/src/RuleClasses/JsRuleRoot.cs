/*
 * Root object holding the list of JsRuleQuery rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SeldaRia.RuleClasses
{
  public class JsRuleRoot
  {
    private List<JsRuleQuery> m_rules = new List<JsRuleQuery>();

    public List<JsRuleQuery> rules
    {
      get
      {
        return m_rules;
      }
      set
      {

        // SequenceEqual compares rules in order by reference; a null value throws unless the field
        // is already null.
        if (m_rules == null || !m_rules.SequenceEqual(value))
        {
          m_rules = value;
        }
      }
    }
  }
}
