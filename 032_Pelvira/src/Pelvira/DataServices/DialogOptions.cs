/*
 * Holds the settings passed to the browse dialogs: root folder, caption, preselected folder name,
 * two flags, a selected element ID and an element filter. The constructor calls Reset, so the
 * strings start empty rather than null. The filter is created lazily on first read.
 * DBTableColumnInfo is a plain field holder for one table column.
 */
namespace Pelvira.DataServices
{
    public class DialogOptions
    {
        public DialogOptions()
        {
            Reset();
        }

        /// <summary>
        /// Restores the defaults: empty strings, both flags false, ID 0 and a null filter. The
        /// ElementsFlter getter recreates the filter on its next read.
        /// </summary>
        public void Reset()
        {
            m_rootFolder = string.Empty;
            m_Caption = string.Empty;
            m_PreselectionFolder = string.Empty;
            m_ShowEmptyFolders = false;
            m_CreateFolder = false;
            m_SelectedID = 0;
            m_ElementFilter = null;
        }

        internal string m_rootFolder;
        public string RootFolder
        {
            get { return m_rootFolder; }
            set { m_rootFolder = value; }
        }

        internal string m_Caption;
        public string Caption
        {
            get { return m_Caption; }
            set { m_Caption = value; }
        }

        internal string m_PreselectionFolder;
        /// <summary>
        /// Backed by m_PreselectionFolder, despite the different name.
        /// </summary>
        public string SelectedFolderName
        {
            get { return m_PreselectionFolder; }
            set { m_PreselectionFolder = value; }
        }

        internal bool m_ShowEmptyFolders;
        public bool ShowEmptyFolders
        {
            get { return m_ShowEmptyFolders; }
            set { m_ShowEmptyFolders = value; }
        }

        internal bool m_CreateFolder;
        public bool CreateFolderIfNotExist
        {
            get { return m_CreateFolder; }
            set { m_CreateFolder = value; }
        }

        internal long m_SelectedID;
        public long SelectedElementID
        {
            get { return m_SelectedID; }
            set { m_SelectedID = value; }
        }

        internal ElementFilter m_ElementFilter;
        public ElementFilter ElementsFlter
        {
            // Never returns null. After Reset, or after the setter is given null, the next read
            // creates a fresh ElementFilter with mask 0 and keeps it.
            get
            {
                if (m_ElementFilter == null)
                    m_ElementFilter = new ElementFilter();
                return m_ElementFilter;
            }
            set { m_ElementFilter = value; }
        }
    }

    /// <summary>
    /// Public fields with no behaviour. Nothing shown fills them.
    /// </summary>
    public class DBTableColumnInfo
    {
        public string strName;
        public string strDesc;
        public int lRID_Description;
        public int lValueType;
    }
}
