/*
 * Holds the top-level state of one network (id, state flags, type, next free id, name) and links
 * it to a node in the project tree. The constructor sets defaults, creates seven level managers
 * that each receive this instance, then calls InitNetNode. InitNetNode finds the network node
 * under the root by node type and NetNetId, or creates one, then loads properties from it or
 * writes them to it. IsReady and Init let callers check and retry that link, and OnEvent updates
 * counters and flags and stores them back on the node after each handled event.
 */
using Pelvira.DatabaseServices;
using Pelvira.ApplicationServices;
using Pelvira.Geometry;
using Pelvira;
using Pelvira.Projects;
using Pelvira.AplicationServices;

namespace McConnection
{
    /// <summary> Top level of network</summary>
    public class McTopManager : McProjectHeader
    {
        /// <summary>
        /// Identifies the network; used in the node lookup query and stored on the node as
        /// NetNetId.
        /// </summary>
        protected uint        m_NetId;
        protected uint        m_NetState;
        protected uint        m_NetType;
        /// <summary>
        /// Starts at 1, goes up by one on each ObjectAdded event, and is stored on the node as
        /// FreeId.
        /// </summary>
        protected uint        m_FreeId;
        protected string      m_NetName;
        /// <summary>
        /// Stays Null until InitNetNode finds or creates the node, and IsReady resets it to Null if
        /// the node is gone from the project.
        /// </summary>
        protected McObjectId  m_idNodeNet;

        protected McPhysLevelManager m_MgrPhys;
        protected McSchemeLevelManager m_MgrScheme;
        protected McMathLevelManager m_MgrMath;
        protected McLogicLevelManager m_MgrLogic;
        protected McDeviceLevelManager m_MgrDevice;
        protected McProjectLevelManager m_MgrProject;
        protected McReportManager m_MgrReport;
        public uint NetId { get { return m_NetId; } }
        public uint NetState { get { return m_NetState; } }
        public uint NetType { get { return m_NetType; } }

        public uint NetFreeId { get { return m_FreeId; } }
        public string NetName { get { return m_NetName; } set { m_NetName = value; } }

        public McPrjNode NetNode
        {
            get
            {
                McProject prj = Project;
                if (prj == null) return null;
                // The node is looked up again on every access, so this returns null once the node
                // is removed, after logging a debug message.
                McPrjNode node = prj.GetNode(m_idNodeNet) as McPrjNode;
                if (node == null) Main.ErrorDebugMessage("NetNode is Null");


                return node;
            }
        }


        public McPhysLevelManager MgrPhys { get { return m_MgrPhys; } }
        public McSchemeLevelManager MgrScheme { get { return m_MgrScheme; } }
        public McMathLevelManager MgrMath { get { return m_MgrMath; } }
        public McLogicLevelManager MgrLogic { get { return m_MgrLogic; } }
        public McDeviceLevelManager MgrDevice { get { return m_MgrDevice; } }
        public McProjectLevelManager MgrProject { get { return m_MgrProject; } }
        public McReportManager MgrReport { get { return m_MgrReport; } }


        public McTopManager(McProject Project, McPrjNode NodeRoot, uint NetId)
            : base(Project, NodeRoot)
        {
            m_NetId = NetId;
            m_NetType = 1u;
            m_FreeId = 1u;
            // For NetId 3 this gives the resource prefix followed by "3", formatted with the
            // context culture. A successful ReadNetProperties replaces it with the stored name.
            m_NetName = Properties.Resources.IDS_NETWORK + NetId.ToString(McContext.GetCulture());

            // The managers are created before the network node is resolved.
            m_MgrPhys = new McPhysLevelManager(this);
            m_MgrScheme = new McSchemeLevelManager(this);
            m_MgrLogic = new McLogicLevelManager(this);
            m_MgrMath = new McMathLevelManager(this);
            m_MgrDevice = new McDeviceLevelManager(this);
            m_MgrProject = new McProjectLevelManager(this);
            m_MgrReport = new McReportManager(this);
            m_idNodeNet = McObjectId.Null;

            // The result is ignored, so if the project or root id is Null the node id stays Null
            // and a later Init can retry.
            InitNetNode();
        }


        /// <summary> Найти или создать узел сети в проекте </summary>
        private bool InitNetNode()
        {
            // Without both a project and a root there is nothing to search, so the node id is left
            // Null.
            if (m_idRoot.IsNull || m_idProject.IsNull) return false;
            // Once resolved, the node is not searched for again.
            if (!m_idNodeNet.IsNull) return true;

            string typeNode = string.Format(McContext.GetCulture(), "[node-type=\"{0}\"]", "Network");
            string sNetId = string.Format(McContext.GetCulture(), "[{0}={1}]", "NetNetId", m_NetId);
            string strQuery = typeNode + " and " + sNetId;
            // For NetId 3 the query is [node-type="Network"] and [NetNetId=3].
            McPrjNode node = NodeRoot.SelectSingleNode(strQuery, false);

            if (node != null)
            {
                m_idNodeNet = node.ID;
                node = null;
                // If any stored value is missing or fails its cast, the current fields are written
                // over the node. Fields assigned before the failing read keep the values that were
                // read.
                if (!ReadNetProperties()) WriteNetProperties();
            }
            else
            {
                // If Create returns null, the id stays Null, the write below returns false, and
                // Init then reports false through its id check.
                node = NodeRoot.Create("Network");
                if (node != null)
                {
                    m_idNodeNet = node.ID;
                    node = null;
                }
                WriteNetProperties();
            }

            return true;
        }


        /// <summary> Проверить инициализирован ли менеджер проекта </summary>
        public bool IsReady()
        {
            // Если не открыт проект, выход
            if (m_idProject.IsNull) return false;
            // Если не создан корневой узел, выход
            if (m_idRoot.IsNull) return false;
            // Если не создан узел сети, выход
            if (m_idNodeNet.IsNull) return false;
            // Проверка узла
            if (Project.GetNode(m_idNodeNet.ToGuid()) == null)
            {
                // Clearing the cached id lets the next Init repeat the lookup or creation.
                m_idNodeNet = McObjectId.Null;
                return false;
            }

            return true;
        }


        /// <summary> Выполнить инициализацию </summary>
        public bool Init()
        {
            if (m_idNodeNet.IsNull) InitNetNode();
            // Reports success only when the project, root and network node ids are all set.
            return !m_idRoot.IsNull && !m_idProject.IsNull && !m_idNodeNet.IsNull;
        }


        /// <summary> Прочитать свойства сети из узла проекта </summary>
        public bool ReadNetProperties()
        {
            McPrjNode node = NetNode;
            if (node == null) return false;
            try
            {
                // Each value must unbox as int before the uint conversion; any exception makes the
                // method return false.
                m_NetState = (uint)(int)node.CustomProperties["State"];
                m_NetType = (uint)(int)node.CustomProperties["NetType"];
                m_FreeId = (uint)(int)node.CustomProperties["FreeId"];
                m_NetName = (string)node.CustomProperties["Name"];
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }


        public bool WriteNetProperties()
        {
            McPrjNode node = NetNode;
            if (node == null)
                return false;

            try
            {
                // Writing NetNetId is what lets InitNetNode's query find this node again later.
                node.CustomProperties["NetNetId"] = m_NetId;
                node.CustomProperties["State"] = m_NetState;
                node.CustomProperties["NetType"] = m_NetType;
                node.CustomProperties["Name"] = m_NetName;
                node.CustomProperties["FreeId"] = m_FreeId;
            }
            catch (System.Exception Ex)
            {
                McContext.DebugOutputMessage(Ex);
                return false;
            }

            return true;
        }


        public bool OnEvent(NetEvents netEvent)
        {
            // Вставка нового элемента
            if (netEvent == NetEvents.ObjectAdded)
            {
                // Each added object uses up one free id.
                ++m_FreeId;
                // Each handled event ORs in bit 0 plus one event-specific bit (9, 17, 33 and 65
                // all include 1), so flags build up and are never cleared here.
                m_NetState |= 9u;
                WriteNetProperties();
            }
            // Удаление объекта
            else if (netEvent == NetEvents.ObjectRemoved)
            {
                m_NetState |= 17u;
                WriteNetProperties();
            }
            // Изменение геометрии объекта
            else if (netEvent == NetEvents.ObjectNetGeomChanged)
            {
                m_NetState |= 33u;
                WriteNetProperties();
            }
            // Изменение информации объекта
            else if (netEvent == NetEvents.ObjectNetDataChanged)
            {
                m_NetState |= 65u;
                WriteNetProperties();
            }
            else
                return false;

            return true;
        }

    }
}
