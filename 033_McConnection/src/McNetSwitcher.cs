using System.Collections.Generic;
using System.Linq;
using Pelvira;
using Pelvira.Projects;

namespace McConnection
{
    /// <summary>
    /// The networks (McTopManager) of the open "Connection" projects and the active one that the
    /// commands work on. Reading the active project creates its first network when it has none.
    /// </summary>
    public class McNetSwitcher
    {
        public enum ReadNetworkModes { Command, RebuildTab }

        private readonly List<McTopManager> m_managers = new List<McTopManager>();
        private McTopManager m_active;

        /// <summary>The active network; without a project one that belongs to none, so callers always get a manager.</summary>
        public McTopManager ActiveManager
        {
            get
            {
                if (m_active == null)
                    ReadActiveProjectNetworks(ReadNetworkModes.Command);
                return m_active ?? (m_active = new McTopManager(null, null, 1u));
            }
        }

        public void ReadActiveProjectNetworks(ReadNetworkModes mode)
        {
            McProject prj = McProjectManager.GetProject(McProjectManager.GetPrjType.MgdProject, "Connection");
            if (prj == null)
                return;
            if (FindManagers4Project(prj.ID).Count == 0)
                m_managers.Add(new McTopManager(prj, prj.GetRootNode("Connection", true), 1u));
            if (m_active == null || m_active.ProjectID != prj.ID || mode == ReadNetworkModes.RebuildTab)
                m_active = FindManagers4Project(prj.ID)[0];
        }

        public List<McTopManager> FindManagers4Project(McObjectId idProject)
        {
            return m_managers.Where(m => m.ProjectID == idProject).ToList();
        }

        public McTopManager FindNetwork(McObjectId idProject, uint netId)
        {
            return m_managers.FirstOrDefault(m => m.ProjectID == idProject && m.NetId == netId);
        }

        /// <summary>A new network of the project, numbered after its last one.</summary>
        public McTopManager CreateNetwork(McObjectId idProject)
        {
            List<McTopManager> nets = FindManagers4Project(idProject);
            if (nets.Count == 0)
                return null;
            var mgr = new McTopManager(nets[0].Project, nets[0].NodeRoot, nets.Max(m => m.NetId) + 1);
            m_managers.Add(mgr);
            return mgr;
        }

        public bool ActivateNetwork(McObjectId idProject, uint netId)
        {
            McTopManager mgr = FindNetwork(idProject, netId);
            if (mgr == null)
                return false;
            m_active = mgr;
            return true;
        }
    }
}
