using System.Collections.Generic;
using System.Linq;

namespace DalmeDex.CheckIM
{
    public class JsModelRoot
    {
        #region #Models
        private List<JsModelQuery> m_models = new List<JsModelQuery>();
        public List<JsModelQuery> models
        {
            get => m_models;
            set
            {
                // A null value is stored as it is; an equal list keeps the existing instance.
                if (
                    m_models == null || value == null ||
                    !m_models.SequenceEqual(value)
                    )
                {
                    m_models = value;
                }
            }
        }
        #endregion
    }
}
