/*
 * Adapts network custom entities (connectors, traces, equipment) to project tree nodes. The
 * constructor, UpdateNode and ObjectTransfered all go through CheckActiveProject. It re-reads the
 * active project's networks when needed and caches the project-level manager in m_MgrProject the
 * first time one is available. UpdateNode then writes an entity's properties into its project node
 * through that cached manager. ObjectTransfered registers a moved entity with the active physical
 * manager, and Erase removes certain project nodes after the erase; the remaining overrides do
 * nothing or return false.
 */
using System;
using Pelvira;
using Pelvira.Runtime;
using Pelvira.ObjectEditor;
using Pelvira.Services;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Projects;
using Pelvira.CustomObjectBase;

namespace McConnection
{
    /// <summary>
    /// Registers the class as a custom entity under this identifier and name; TypeID below is
    /// obtained for this same type.
    /// </summary>
    [CustomEntity("92CEB46A-43A3-48a6-9098-B1EF455BED49", "McNetObjectAdapter", "McNetObjectAdapter")]
    public class McNetObjectAdapter : McObjectAdapter
    {
        /// <summary>
        /// Project-level manager cached by CheckActiveProject; it stays null until the active
        /// network manager is ready with a non-null project ID, and UpdateNode and ObjectTransfered
        /// return early while it is null.
        /// </summary>
        protected McProjectLevelManager? m_MgrProject;

        public static Guid TypeID => McCustomBase.GetTypeID(typeof(McNetObjectAdapter));

        #region Constructors
        public McNetObjectAdapter() : base()
        {
            m_MgrProject = null;

            // Run in the constructor so that an adapter created while networks are ready gets its
            // manager at once.
            CheckActiveProject();
        }
        #endregion

        #region Protected members
        /// <summary>
        /// Returns true only when a cached manager exists and belongs to the project the active
        /// network manager currently reports; otherwise it logs a debug error.
        /// </summary>
        protected bool CheckActiveProject()
        {
            bool bResult = true;
            var prj = McProjectManager.GetProject(McProjectManager.GetPrjType.ActiveProject,
                                                  "Connection");
            // With no active "Connection" project, bResult stays true, so the networks are still
            // refreshed.
            if (null != prj)
                bResult = prj.ID != Main.NetSwitcher.ActiveManager.ProjectID;
            if (bResult)
            {
                // An activated net tab is rebuilt rather than reading networks directly; otherwise
                // the networks are read in command mode.
                if (null != Main.NetTab && Main.NetTab.IsTabActivated())
                {
                    Main.NetTab.RebuildTab();
                }
                else
                {
                    Main.NetSwitcher.ReadActiveProjectNetworks(McNetSwitcher.ReadNetworkModes.Command);
                }
            }

            McObjectId id = McObjectId.Null;
            if (Main.NetSwitcher.ActiveManager.IsReady())
            {
                id = Main.NetSwitcher.ActiveManager.MgrProject.TopMgr.ProjectID;
            }

            // The manager is cached only once and later calls do not replace it, so once the
            // active project changes, the comparison below yields false.
            if (null == m_MgrProject && !id.IsNull)
            {
                m_MgrProject = Main.NetSwitcher.ActiveManager.MgrProject;
            }

            // For example, a cached manager with project ID 7 and an active ID of 7 gives true; if
            // the active manager is not ready, id stays Null and is compared as such.
            bResult = (null != m_MgrProject) && (m_MgrProject.TopMgr.ProjectID == id);
            if (!bResult)
            {
                Main.ErrorDebugMessage("McNetObjectAdapter.CheckActiveProject failed");
            }
            return bResult;
        }
        #endregion

        public override void Init(McDbObject entity, McObjNode node) { }

        #region Overrides
        public override bool UpdateObject(McObjNode node, McDbObject DbObject)
        {
            return false;
        }

        /// <summary>
        /// Returns true for any McDynPropObject2 entity, including subtypes other than the three
        /// below, for which nothing is written; returns false for null input, for the first object,
        /// or for other entities.
        /// </summary>
        public override bool UpdateNode(McObjNode node, McDbObject DbObject, bool firstObject)
        {
            if (null == m_MgrProject || null == node || null == DbObject)
                return false;

            if (firstObject)
            {
                return false;
            }
            
            McDynPropObject2? devObj = DbObject.Entity as McDynPropObject2;

            if (null != devObj)
            {
                // Called for its refresh of networks and manager; its return value does not change
                // what follows.
                CheckActiveProject();
                if (devObj is McConnectorObj2)
                {
                    // The node is cast to McPrjNode before properties are written into it.
                    m_MgrProject.WriteConnectorProperties(devObj as McConnectorObj2,
                                                          node.Cast<McPrjNode>());
                }
                else if (devObj is McTraceObj2)
                {
                    m_MgrProject.WriteTraceProperties(devObj as McTraceObj2, node.Cast<McPrjNode>());
                }
                else if (devObj is McEquipmentObj2)
                {
                    m_MgrProject.WriteEquipmentProperties(devObj as McEquipmentObj2, node.Cast<McPrjNode>());
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        public override void Replace(McPrjNode node, McInsertionNode oldInsertion)
        {
        }

        public override bool Place(McPrjNode node)
        {
            return false;
        }

        public override bool Place(McPrjNode pNode, McInsertionNode pSource)
        {
            return false;
        }

        public override void Rebind(McDocument doc, McProject target, McProject source,
                                    McPrjNode node) { }

        public override void OnNewProject(McProject Project) { }

        /// <summary>
        /// The steps run in this order: default net state, net IDs, sub-objects, then registration
        /// with the physical manager and queuing of the ID for marker rebuilding.
        /// </summary>
        public override void ObjectTransfered(McEntity newObject, McObjNode oldNode)
        {
            if (null == m_MgrProject || null == newObject || null == oldNode)
                return;

            McDynPropObject2? devObj = newObject.Cast<McDynPropObject2>();
            if (null != devObj)
            {
                CheckActiveProject();

                devObj.InitNetDefaultState();
                devObj.UpdateNetIDs();
                devObj.RebuildSubObjects();

                Main.NetSwitcher.ActiveManager.MgrPhys.AddObject(devObj);
                Main.Objects4RebuildMarkers.Add(devObj.ID);
            }
        }

        /// <summary>
        /// Acts only on the call made after the erase, when before is false.
        /// </summary>
        public override void Erase(McBasePrjNode node, bool byUser, bool before)
        {
            if (before)
                return;

            McObjectId ObjectID = node.ID;

            // For object nodes the ID is compared with the same node cast, then connector,
            // equipment, trace and links-object project nodes are erased with Erase(false);
            // insertion and plain project nodes only get the ID comparison and nothing further
            // happens.
            if (node.IsKindOf(McObjNode.XType))
            {
                McObjectId NodeID = node.Cast<McObjNode>().ID;
                if (ObjectID != NodeID)
                {
                    return;
                }
                else
                {
                    McPrjNode? prjNode = node.Cast<McPrjNode>();
                    if (null != prjNode)
                    {
                        if (prjNode.NodeType == "Connector" ||
                            prjNode.NodeType == "Equipment" ||
                            prjNode.NodeType == "Trace")
                        {
                            prjNode.Erase(false);
                            return;
                        }
                        else if (prjNode.NodeType == "LinksObject")
                        {
                            prjNode.Erase(false);
                            return;
                        }
                    }
                }        
            }
            else if (node.IsKindOf(McInsertionNode.XType))
            {
                McObjectId NodeID = node.Cast<McInsertionNode>().ID;
                if (ObjectID != NodeID)
                    return;
            }
            else if (node.IsKindOf(McPrjNode.XType))
            {
                McObjectId NodeID = node.Cast<McPrjNode>().ID;
                if (ObjectID != NodeID)
                    return;
            }
        }

        public override void Unerase(McBasePrjNode node) { }
        #endregion
    }
}
