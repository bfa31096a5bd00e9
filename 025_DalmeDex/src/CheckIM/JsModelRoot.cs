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
                // SequenceEqual throws when the value is null while a list is held; an equal list
                // keeps the existing instance.
                if (
                    m_models == null ||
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
