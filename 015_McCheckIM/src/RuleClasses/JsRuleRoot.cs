/*
 * Top-level container whose lowercase rules property is, under default Newtonsoft.Json naming, the
 * JSON key of the rule query list.
 */
using System;
using System.Windows;
using System.Linq;
using System.Collections.ObjectModel;

using Pelvira;
using Pelvira.Transform;

using Newtonsoft.Json;

namespace McCheckIM.RuleClasses
{
    public class JsRuleRoot
    {
        private ObservableCollection<JsRuleQuery> m_rules = new ObservableCollection<JsRuleQuery>();

        public ObservableCollection<JsRuleQuery> rules 
        { 
            get { return m_rules; } 
            set
            {
                // Replaces the list when either side is null or the items differ in order or
                // equality; an equal sequence keeps the current instance.
                if ((m_rules == null) || (value == null) || !m_rules.SequenceEqual(value))
                    m_rules = value;
            }
        }

        public JsRuleRoot()
        {
            
        }
    }
}
