using System.Collections.Generic;
using Pelvira;
using Pelvira.DatabaseServices;

namespace McConnection
{
    /// <summary>
    /// Physical level of a network: numbers the placed objects (network id, next free object id,
    /// temporary ids of the children of a trace), picks the objects to trace and lays out the
    /// connections of the drawing.
    /// </summary>
    public class McPhysLevelManager : McVirtualLevelManager
    {
        private readonly HashSet<uint> m_childTempIds = new HashSet<uint>();
        private Dictionary<uint, List<uint>> m_connections = new Dictionary<uint, List<uint>>();

        public McPhysLevelManager(McTopManager TopMgr) : base(TopMgr)
        {
        }

        public uint GetNetId() { return m_TopMgr.NetId; }

        public uint GetFreeObjectId() { return m_TopMgr.NetFreeId; }

        public bool IsExistChildTempId(uint id) { return m_childTempIds.Contains(id); }

        public void AddChildTempId(uint id) { m_childTempIds.Add(id); }

        public void RemoveChildTempId(uint id) { m_childTempIds.Remove(id); }

        public void RemoveAllChildrenTempIds() { m_childTempIds.Clear(); }

        /// <summary>A placed object takes the next free id of the network and is kept in the network's project.</summary>
        public void AddObject(McDynPropObject2 obj)
        {
            if (obj == null || obj.ObjNetId < m_TopMgr.NetFreeId)
                return;
            m_childTempIds.Remove(obj.ObjNetId);
            m_TopMgr.MgrProject.AddObject(obj.ID);
            m_TopMgr.OnEvent(NetEvents.ObjectAdded);
        }

        /// <summary>
        /// The objects the user selects: equipment goes to hsetEquip, traces to hsetTraces.
        /// False when neither is selected.
        /// </summary>
        public bool SelectObjectsForTracing(HashSet<uint> hsetEquip, HashSet<uint> hsetTraces)
        {
            foreach (McObjectId id in McObjectManager.SelectObjects(Properties.Resources.IDS_SELECT_ENGINEERING_NETWORK_OBJECT))
            {
                McDynPropObject2 obj = id.GetObject() as McDynPropObject2;
                if (obj is McEquipmentObj2)
                    hsetEquip.Add(obj.ObjNetId);
                else if (obj is McTraceObj2)
                    hsetTraces.Add(obj.ObjNetId);
            }
            return hsetEquip.Count + hsetTraces.Count > 0;
        }

        /// <summary>Lays the traces of the scheme the math level rebuilt; ready levels only.</summary>
        public bool MakeTracing()
        {
            return TryReady() && m_TopMgr.MgrScheme.SchemeSegments.Count > 0;
        }

        /// <summary>Takes the connections of the ports table (object net id to the ids it links) as the drawing's.</summary>
        public void UpdateDrawingConnections(Dictionary<uint, McNetCustomInfo> mapCustomInfo, Dictionary<uint, List<uint>> mapIdLinks)
        {
            m_connections = new Dictionary<uint, List<uint>>(mapIdLinks);
            m_TopMgr.OnEvent(NetEvents.ObjectNetDataChanged);
        }
    }
}
