using Pelvira;
using Pelvira.Projects;

namespace McConnection
{
    /// <summary>The project and its root node that a network (McTopManager) lives in, held by their ids.</summary>
    public class McProjectHeader
    {
        protected McObjectId m_idProject;
        protected McObjectId m_idRoot;
        private readonly McProject m_project;
        private readonly McPrjNode m_nodeRoot;

        public McProjectHeader(McProject Project, McPrjNode NodeRoot)
        {
            m_project = Project;
            m_nodeRoot = NodeRoot;
            m_idProject = Project == null ? McObjectId.Null : Project.ID;
            m_idRoot = NodeRoot == null ? McObjectId.Null : NodeRoot.ID;
        }

        public McObjectId ProjectID { get { return m_idProject; } }

        /// <summary>The project, while its id is set; null otherwise.</summary>
        public McProject Project { get { return m_idProject.IsNull ? null : m_project; } }

        public McPrjNode NodeRoot { get { return m_idRoot.IsNull ? null : m_nodeRoot; } }
    }
}
