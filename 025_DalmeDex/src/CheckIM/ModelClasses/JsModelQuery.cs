/*
 * Holds one model entry as a pair of strings, a file path and a file hash, with plain get and set
 * accessors and no validation or change notification.
 */
namespace DalmeDex.CheckIM.ModelClasses
{
    public class JsModelQuery
    {
        #region member variables

        private string m_filePath;

        private string m_fileHash;

        #endregion member variables

        public string FilePath
        {
            get
            {
                return m_filePath;
            }
            set
            {
                m_filePath = value;
            }
        }

        public string FileHash
        {
            get
            {
                return m_fileHash;
            }
            set
            {
                m_fileHash = value;
            }
        }

        /// <summary>
        /// Both fields start as empty strings rather than null.
        /// </summary>
        public JsModelQuery()
        {
            m_filePath = string.Empty;

            m_fileHash = string.Empty;
        }
    }
}
