using System.Collections.Generic;
using System.Linq;

namespace DalmeDex.CheckIM.ModelClasses
{
    /// <summary>
    /// Root of the serialized model list; the lower-case name matches the JSON key.
    /// </summary>
    public class JsModelRoot
    {
        private List<JsModelQuery> m_models = new List<JsModelQuery>();

        public List<JsModelQuery> models
        {
            get
            {
                return m_models;
            }
            set
            {
                // Equal contents keep the current list instance; a null value is stored as it is.
                if (m_models == null || value == null ||
                    !m_models.SequenceEqual(value))
                {
                    m_models = value;
                }
            }
        }

        public JsModelRoot()
        {
        }
    }
}
