/*
 * Holds a list of model entries, each a file path paired with a hash string; both strings start
 * empty rather than null.
 */
using System.Collections.Generic;
using System.Linq;

#nullable disable
namespace McCheckIM.ModelClasses
{
    public class JsModelQuery
    {
        private string m_filePath;
        public string FilePath
        {
            get => m_filePath;
            set => m_filePath = value;
        }

        private string m_fileHash;
        public string FileHash
        {
            get => m_fileHash;
            set => m_fileHash = value;
        }

        public JsModelQuery()
        {
            m_filePath = string.Empty;
            m_fileHash = string.Empty;
        }
    }

    public class JsModelRoot
    {
        private List<JsModelQuery> m_models = new List<JsModelQuery>();
        public List<JsModelQuery> models
        {
            get => m_models;
            set
            {
                // Assigns when either side is null or the sequences differ; SequenceEqual uses
                // reference equality for JsModelQuery, so a list of new objects is always taken,
                // and null can be stored.
                if (m_models is null || value is null || !m_models.SequenceEqual(value))
                {
                    m_models = value;
                }
            }
        }
    }
}
