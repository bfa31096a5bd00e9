using System.Collections.ObjectModel;
using System.Linq;

namespace DalmeDex.CheckIM.RuleClasses
{
    /// <summary>
    /// Root of the serialized rules file; the lower-case name matches the JSON key.
    /// </summary>
    public class JsRuleRoot
    {
        private ObservableCollection<JsRuleQuery> m_rules = new ObservableCollection<JsRuleQuery>();

        public ObservableCollection<JsRuleQuery> rules
        {
            get
            {
                return m_rules; 
            }
            set
            {
                // Replaced only when the contents differ; an equal collection keeps the existing
                // instance and its bindings. A null value is stored as it is.
                if (m_rules == null || value == null ||
                    !m_rules.SequenceEqual(value))
                {
                    m_rules = value;
                }
            }
        }

        public JsRuleRoot()
        {
        }
    }
}
