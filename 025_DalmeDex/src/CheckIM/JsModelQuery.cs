/*
 * Plain data for a model query: a file path and a hash, plus a list of type names and a list of
 * integer ids. Properties store whatever they are given without checks, null included.
 */
using System.Collections.Generic;

namespace DalmeDex.CheckIM
{
    public class JsModelQuery
    {
        #region #FilePath
        private string m_filePath;
        public string FilePath
        {
            get => m_filePath;
            set => m_filePath = value;
        }
        #endregion

        #region #FileHash
        private string m_fileHash;
        public string FileHash
        {
            get => m_fileHash;
            set => m_fileHash = value;
        }
        #endregion

        #region #IfcTypes
        private List<string> m_ifcTypes = new List<string>();
        public List<string> IfcTypes
        {
            get => m_ifcTypes;
            set => m_ifcTypes = value;
        }
        #endregion

        #region #IfcIds
        private List<int> m_ifcIds;
        public List<int> IfcIds
        {
            get => m_ifcIds;
            set => m_ifcIds = value;
        }
        #endregion

        /// <summary>
        /// Resets every field, so a new query has two empty strings and two empty lists. The
        /// IfcTypes list from the field initializer is replaced by a second empty one.
        /// </summary>
        public JsModelQuery()
        {
            m_filePath = string.Empty;
            m_fileHash = string.Empty;
            m_ifcTypes = new List<string>();
            m_ifcIds = new List<int>();
        }
    }
}
