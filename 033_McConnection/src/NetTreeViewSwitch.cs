/*
 * Shows the networks of the active document's "Connection" project as a checkbox tree, with one
 * top node per network and equipment, trace and connector groups beneath it. RebuildTab finds or
 * reads the project, picks the active network from the project registry, activates it through
 * Main.NetSwitcher, and fills each group through AddObjectsNodes. AddObjectsNodes uses a shared
 * NetId-to-node map to nest child objects under their parents. Checking a network node switches
 * the active network, and checking an object node checks its whole subtree into
 * m_hsetCheckedNodes, which the context menu's edit command reads. m_bLocAfterCheckHandler must be
 * set around every check change made in code so that AfterCheck ignores it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.DataServices;
using Pelvira.AplicationServices;
using Pelvira.Projects;
using McConnection.Properties;

namespace McConnection
{
    // the global-namespace TreeNode of the engine stand-ins would hide the WinForms one
    using TreeNode = System.Windows.Forms.TreeNode;
    /// <summary>
    /// ProjectSubWindow for list
    /// </summary>
    public class NetPrjSwitchTabForm : UserControl, Pelvira.Projects.IMgdProjectSubWindow
    {
        /// <summary>
        /// Node under the cursor at the last right-click; it is reset after any menu command runs
        /// and on every rebuild.
        /// </summary>
        protected TreeNode m_NodeContextMenu = null;
        /// <summary>
        /// The network node shown as checked; it marks the active network, and there is at most one
        /// at a time.
        /// </summary>
        protected TreeNode m_NodeActiveNetwork = null;
        /// <summary>
        /// Object nodes checked in the active network; the edit command reads it and switching
        /// networks empties it.
        /// </summary>
        protected HashSet<TreeNode> m_hsetCheckedNodes = new HashSet<TreeNode>();
        /// <summary>
        /// Set to NetWorks only after a project is found in RebuildTab; the context menu offers its
        /// main items only in that state.
        /// </summary>
        protected SwitchTreeStates m_TreeState = SwitchTreeStates.Empty;
        // state of tree

        protected Dictionary<uint, TreeNode> m_mapSessionNetId2Nodes = new Dictionary<uint, TreeNode>();
        // map session net ids to tree-nodes

        protected const string m_sKeyProject = "P";
        /// <summary>
        /// Node kinds are told apart by TreeNode.Name, which holds one of these keys, rather than
        /// by text or level.
        /// </summary>
        protected const string m_sKeyNetwork = "N";
        protected const string m_sKeyGroupConnector = "GC";
        protected const string m_sKeyGroupEquipment = "GE";
        protected const string m_sKeyGroupTrace = "GT";
        protected const string m_sKeyConnector = "C";
        protected const string m_sKeyEquipment = "E";
        protected const string m_sKeyTrace = "T";

        /// <summary>
        /// While true, AfterCheck returns at once, so checks set from code don't cascade or switch
        /// networks again.
        /// </summary>
        protected bool m_bLocAfterCheckHandler = false;

        // implementation of IMgdProjectSubWindow
        public IntPtr GetHandle() { return Handle; }
        /// <summary>
        /// These interface members take no action and report success.
        /// </summary>
        public bool OnEvent(int Event, object param1, object param2) { return true; }
        public bool SetApplicationType(string sAppType) { return true; }
        public bool SetProject(McProject Project) { return true; }
        /// <summary>
        /// Every project update from the host rebuilds the whole tree from scratch.
        /// </summary>
        public bool UpdateProject()
        {
            RebuildTab();
            return true;
        }
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Construc form and init
        /// </summary>
        public NetPrjSwitchTabForm()
        {
            // Builds the controls with the culture-aware resource manager instead of the
            // designer's InitializeComponent.
            McInitializeComponent();
        }

        /// <summary>
        /// Single child control; it is created in McInitializeComponent and its handlers are wired
        /// there.
        /// </summary>
        private TreeView treeViewSwitcher;

        /// <summary>
        /// Does project be contained in active document ?
        /// </summary>
        /// <returns></returns>
        public bool IsTabActivated()
        {
            // After a failed rebuild the tree is emptied, so this returns false until a project
            // with networks is shown.
            return (treeViewSwitcher.Nodes.Count > 0);
        }

        /// <summary>
        /// (Re)Create tree view with networks for project, contained in active doc.
        /// Can create tab and tree view for project, if it's absent
        /// </summary>
        /// <returns></returns>
        public bool RebuildTab()
        {
            // Every return path below calls EndUpdate to balance this call.
            treeViewSwitcher.BeginUpdate();
            m_NodeActiveNetwork = null;
            m_NodeContextMenu = null;
            // Old nodes are about to be discarded, so references to them are dropped first.
            m_hsetCheckedNodes.Clear();

            treeViewSwitcher.Nodes.Clear();
            // Node images are indexes into this list, so it must be set before nodes are added.
            treeViewSwitcher.ImageList = McContext.GetImageList(true);
            m_TreeState = SwitchTreeStates.Empty;

            McDocument docCur = McDocumentsManager.GetActiveDoc();
            // With no active document the tree stays empty and the method reports failure.
            if (docCur == null)
            {
                treeViewSwitcher.EndUpdate();
                return false;
            }
            // в текущем документе
            //  будем искать проект
            bool bConnectionProjectExists = false;
            // Looks up the managed "Connection" project attached to the document, if one exists.
            McProject Project = McProjectManager.GetProject(docCur, McProjectManager.GetPrjType.MgdProject,
                "Connection", null);
            if (Project != null)
            {
                McPrjNode PrjRoot = Project.GetRootNode("Connection", false);
                if (PrjRoot != null)
                {
                    // Filter that keeps only project nodes whose node-type attribute is "Network".
                    string sXPath = string.Format(McContext.GetCulture(), "[node-type=\"{0}\"]", "Network");
                    List<McPrjNode> lstNodes = PrjRoot.SelectNodes(sXPath, false);
                    if (lstNodes != null && lstNodes.Count > 0)
                    { bConnectionProjectExists = true; }
                }
            }
            // When the project or its network nodes are missing, networks are read in Command
            // mode, and the project is fetched again if it was absent.
            if (Project == null || !bConnectionProjectExists)
            {
                Main.NetSwitcher.ReadActiveProjectNetworks(McNetSwitcher.ReadNetworkModes.Command);
                if (Project == null)
                {
                    Project = McProjectManager.GetProject(docCur, McProjectManager.GetPrjType.MgdProject,
                        "Connection", null);
                }
            }
            // Still no project after reading, so the tab stays empty.
            if (Project == null)
            {
                treeViewSwitcher.EndUpdate();
                return false;
            }
            // Reads the networks again in RebuildTab mode, whether or not the Command-mode read
            // ran above.
            Main.NetSwitcher.ReadActiveProjectNetworks(McNetSwitcher.ReadNetworkModes.RebuildTab);
            m_TreeState = SwitchTreeStates.NetWorks;

            // find managers in this document for this project
            List<McTopManager> lstMgrTops = Main.NetSwitcher.FindManagers4Project(Project.ID);
            // find active network id, if presented
            uint uActiveNetId = 0;
            // The active network id is taken from the project registry key for this document; if
            // it isn't stored as an Int32 the first manager's network is used. For example, a
            // stored 5 gives uActiveNetId 5.
            if (lstMgrTops.Count > 0)
            {
                string sXPathKey = "docId:" + docCur.ID.ToString();
                object objValue = lstMgrTops[0].MgrProject.ReadProjectRegistryValue(sXPathKey,
                    "ActiveNetwork");
                if (objValue is Int32)
                { uActiveNetId = (uint)((Int32)objValue); }
                else
                {
                    uActiveNetId = lstMgrTops[0].NetId;
                }
            }
            // find network manager, id == uActiveNetId for current project
            foreach (McTopManager objMgrTop in lstMgrTops)
            {
                // Activates the manager whose project and network id both match.
                if (objMgrTop.ProjectID == Project.ID && objMgrTop.NetId == uActiveNetId)
                {
                    Main.NetSwitcher.ActivateNetwork(objMgrTop.ProjectID, objMgrTop.NetId);
                    break;
                }
            }
            // If no match was activated for this project, the first manager of the project is
            // activated as a fallback.
            if (Main.NetSwitcher.ActiveManager.ProjectID != Project.ID)
            {	// active manager way for project not be selected, select clever
                foreach (McTopManager objMgrTop in lstMgrTops)
                {
                    if (objMgrTop.ProjectID == Project.ID)
                    {
                        Main.NetSwitcher.ActivateNetwork(objMgrTop.ProjectID, objMgrTop.NetId);
                        break;
                    }
                }
            }

            // One top node per manager; the map is cleared before and after each network, so
            // parent lookups only see nodes of the same network.
            foreach (McTopManager objMgrTop in lstMgrTops)
            {
                m_mapSessionNetId2Nodes.Clear();

                TreeNode nodeNetwork = new TreeNode();
                nodeNetwork.Text = objMgrTop.NetName;
                nodeNetwork.Name = m_sKeyNetwork;
                // The network id is boxed here and later unboxed as uint in AfterCheck and the
                // label handlers.
                nodeNetwork.Tag = objMgrTop.NetId;
                nodeNetwork.SelectedImageIndex = nodeNetwork.ImageIndex = 207;
                // Only the active network's node starts checked; the flag keeps AfterCheck from
                // treating this as a user click.
                if (Main.NetSwitcher.ActiveManager.NetId == objMgrTop.NetId)
                {
                    m_bLocAfterCheckHandler = true;
                    nodeNetwork.Checked = true;
                    m_bLocAfterCheckHandler = false;

                    m_NodeActiveNetwork = nodeNetwork;
                }

                TreeNode nodeEquipments = new TreeNode();
                nodeEquipments.Text = Resources.IDS_EQUIPMENT;
                nodeEquipments.Name = m_sKeyGroupEquipment;
                // Group nodes carry an int -1, so the "Tag is UInt32" tests in the label handlers
                // skip them.
                nodeEquipments.Tag = -1;
                nodeEquipments.SelectedImageIndex = nodeEquipments.ImageIndex = McDynPropObject2.GetObjectImageIndex(DynPropTypes.DYNPROP_EQUIPMENT);
                nodeNetwork.Nodes.Add(nodeEquipments);
                // Equipment is added first and traces and connectors after, so that their children
                // can find equipment parents in the map.
                AddObjectsNodes(objMgrTop, nodeEquipments, QueryNetObjects.AllEquipment, m_sKeyEquipment);

                TreeNode nodeTrace = new TreeNode();
                nodeTrace.Text = Resources.IDS_TRACES;
                nodeTrace.Name = m_sKeyGroupTrace;
                nodeTrace.Tag = -1;
                nodeTrace.SelectedImageIndex = nodeTrace.ImageIndex = McDynPropObject2.GetObjectImageIndex(DynPropTypes.DYNPROP_TRACE);
                nodeNetwork.Nodes.Add(nodeTrace);
                AddObjectsNodes(objMgrTop, nodeTrace, QueryNetObjects.AllTraces, m_sKeyTrace);

                TreeNode nodeConnectors = new TreeNode();
                nodeConnectors.Text = Resources.IDS_CONNECTORS;
                nodeConnectors.Name = m_sKeyGroupConnector;
                nodeConnectors.Tag = -1;
                nodeConnectors.SelectedImageIndex = nodeConnectors.ImageIndex = McDynPropObject2.GetObjectImageIndex(DynPropTypes.DYNPROP_CONNECTOR);
                nodeNetwork.Nodes.Add(nodeConnectors);
                AddObjectsNodes(objMgrTop, nodeConnectors, QueryNetObjects.AllConnectors, m_sKeyConnector);

                treeViewSwitcher.Nodes.Add(nodeNetwork);

                m_mapSessionNetId2Nodes.Clear();
            }

            // Everything is shown expanded after each rebuild.
            treeViewSwitcher.ExpandAll();
            treeViewSwitcher.EndUpdate();
            return true;
        }

        /// <summary>
        /// Create objects nodes with given parameters as group childs
        /// </summary>
        /// <param name="MgrTop">network manager</param>
        /// <param name="NodeGroup">parent node for equipments</param>
        /// <param name="queryType">query restrictions</param>
        /// <param name="sNodesKey">name key for adding nodes</param>
        /// <returns>0 - Ok; Other - error code</returns>
        private int AddObjectsNodes(McTopManager MgrTop, TreeNode NodeGroup, QueryNetObjects queryType,
            string sNodesKey)
        {
            // Null arguments return 0, the same value as success.
            if (MgrTop == null || NodeGroup == null || sNodesKey == null)
                return 0;
            // Dictionary keyed by network object id, each holding an object's id, names and parent
            // id.
            Dictionary<UInt32, McNetCustomInfo> mapInfos =
                MgrTop.MgrProject.GetNetObjectsCustomInfo(queryType, false);
            if (mapInfos == null)
            { return 0; }

            // The element type chosen from the query sets the default image for the group's nodes.
            int iImage = 0;
            switch (queryType)
            {
                case QueryNetObjects.AllConnectors:
                    iImage = DynPropTypes.DYNPROP_CONNECTOR; break;
                case QueryNetObjects.AllEquipment:
                    iImage = DynPropTypes.DYNPROP_EQUIPMENT; break;
                case QueryNetObjects.AllTraces:
                    iImage = DynPropTypes.DYNPROP_TRACE; break;
            }

            // The count is never incremented here, so the method returns 0.
            UInt32 count = 0;
            foreach (KeyValuePair<uint, McNetCustomInfo> objPair in mapInfos)
            {
                McNetCustomInfo objInfo = objPair.Value;
                // Entries without a database object are skipped and get no node.
                if (!objInfo.ObjectId.IsNull)
                {
                    TreeNode nodeObject = new TreeNode();
                    // Text is "name.id"; for example a CustomName of Box with CustomId 3 shows as
                    // Box.3.
                    nodeObject.Text = string.Format(McContext.GetCulture(), "{0}.{1}", objInfo.CustomName,
                        objInfo.CustomId);
                    nodeObject.Name = sNodesKey;
                    // Object nodes hold their network object id, which the edit command uses as
                    // the dictionary key.
                    nodeObject.Tag = objInfo.NetId;
                    nodeObject.SelectedImageIndex = nodeObject.ImageIndex = McDynPropObject2.GetObjectImageIndex(iImage);
                    // An object with a parent gets the connector image and is nested under its
                    // parent's node. It is attached only if the parent was mapped earlier in this
                    // network; otherwise it goes into the map but not into the tree.
                    if (objInfo.ParentNetId != 0)
                    {
                        nodeObject.SelectedImageIndex = nodeObject.ImageIndex
                            = McDynPropObject2.GetObjectImageIndex(DynPropTypes.DYNPROP_CONNECTOR);
                        TreeNode objParentNode = null;
                        if (m_mapSessionNetId2Nodes.TryGetValue(objInfo.ParentNetId, out objParentNode))
                        { objParentNode.Nodes.Add(nodeObject); }
                    }
                    else
                    { NodeGroup.Nodes.Add(nodeObject); }
                    // Dictionary.Add throws on a duplicate NetId. The error is logged and the
                    // first node stays mapped.
                    try
                    { m_mapSessionNetId2Nodes.Add(objInfo.NetId, nodeObject); }
                    catch (Exception subEx)
                    {
                        McContext.DebugOutputMessage(subEx);
                        Main.ErrorDebugMessage(string.Format(McContext.GetCulture(), "NetId <{0}> existed already!", objInfo.NetId));
                    }
                }
            }

            return (int)count;
        }

        private void treeViewSwitcher_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Also stops the recursive events raised when this handler or DeepCheckNodes changes
            // check states.
            if (m_bLocAfterCheckHandler)
                return;
            if (e.Node == null)
                return;
            // Only mouse and keyboard changes are handled; checks set in code arrive with another
            // action and are ignored here.
            if (e.Action != TreeViewAction.ByMouse && e.Action != TreeViewAction.ByKeyboard)
                return;
            // A user cannot uncheck a network node; it is checked again, so a network is always
            // marked as active.
            if (!e.Node.Checked)
            {
                if (e.Node.Name == m_sKeyNetwork)
                {
                    m_bLocAfterCheckHandler = true;
                    e.Node.Checked = true;
                    m_bLocAfterCheckHandler = false;
                    treeViewSwitcher.Update();
                    return;
                }
            }
            if (e.Node.Name == m_sKeyNetwork)
            {   // uncheck previous net checked
                // Unchecking the old node raises AfterCheck from code, which the action test above
                // ignores.
                if (m_NodeActiveNetwork != null)
                {
                    m_NodeActiveNetwork.Checked = false;
                    m_NodeActiveNetwork = null;
                }
                // set checked state for current net
                m_NodeActiveNetwork = e.Node;
                if (m_NodeActiveNetwork != null)
                {
                    // The Tag is unboxed as uint, which matches the network id stored in
                    // RebuildTab.
                    uint uActToSet = (uint)(m_NodeActiveNetwork.Tag);
                    // The new network is activated within the project of the current active
                    // manager.
                    Main.NetSwitcher.ActivateNetwork(Main.NetSwitcher.ActiveManager.ProjectID, uActToSet);
                }
                // unselect all marked nodes, clear set
                m_bLocAfterCheckHandler = true;
                // Checked objects belong to the old network, so they are all unchecked and the set
                // is emptied.
                foreach (TreeNode objNode in m_hsetCheckedNodes)
                { objNode.Checked = false; }
                m_hsetCheckedNodes.Clear();
                m_bLocAfterCheckHandler = false;
            }
            else
            {
                // find if node in active network
                bool bFoundInActiveNode = false;
                // Climbs the ancestors until it reaches the network node that owns the checked
                // object.
                TreeNode tn_par = e.Node.Parent;
                for (; tn_par.Name != m_sKeyNetwork; tn_par = tn_par.Parent)
                {
                }
                // A check inside an inactive network is reverted, and the flag then skips the
                // cascade.
                if (tn_par != m_NodeActiveNetwork)
                {
                    m_bLocAfterCheckHandler = true;
                    e.Node.Checked = false;
                    m_bLocAfterCheckHandler = false;
                    bFoundInActiveNode = true;
                }

                if (!bFoundInActiveNode)
                {
                    m_bLocAfterCheckHandler = true;
                    // Applies the new state to the node and its subtree with the handler locked.
                    DeepCheckNodes(e.Node, e.Node.Checked);
                    m_bLocAfterCheckHandler = false;
                }
            }
            treeViewSwitcher.Update();
        }

        /// <summary>
        /// Sets Node and its descendants to bCheck and adds or removes them in m_hsetCheckedNodes.
        /// A child is only recursed into when its own state changed, so the subtree of a child
        /// already in the target state is left untouched. The result is 1 plus the number of direct
        /// children changed: a node with three unchecked children returns 4, and nested counts are
        /// not added.
        /// </summary>
        private int DeepCheckNodes(TreeNode Node, bool bCheck)
        {
            if (Node == null)
                return 0;
            int iCount = 1;
            if (bCheck)
            {
                if (!Node.Checked)
                    Node.Checked = true;
                m_hsetCheckedNodes.Add(Node);
                foreach (TreeNode objNode in Node.Nodes)
                {
                    m_hsetCheckedNodes.Add(objNode);
                    if (!objNode.Checked)
                    {
                        iCount++;
                        objNode.Checked = true;
                        m_hsetCheckedNodes.Contains(objNode);
                        if (objNode.Nodes.Count > 0)
                        { DeepCheckNodes(objNode, bCheck); }
                    }
                }
            }
            else
            {
                if (Node.Checked)
                    Node.Checked = false;
                m_hsetCheckedNodes.Remove(Node);
                foreach (TreeNode objNode in Node.Nodes)
                {
                    m_hsetCheckedNodes.Remove(objNode);
                    if (objNode.Checked)
                    {
                        iCount++;
                        objNode.Checked = false;
                        if (objNode.Nodes.Count > 0)
                        { DeepCheckNodes(objNode, bCheck); }
                    }
                }
            }
            return iCount;
        }

        private void treeViewSwitcher_MouseUp(object sender, MouseEventArgs e)
        {
            // Only a right-button release opens the menu.
            if (MouseButtons.Right != e.Button)
            { return; }
            // Screen coordinates are kept for showing the menu and converted to client coordinates
            // for the hit test.
            Point objMousePoint = Control.MousePosition;
            TreeViewHitTestInfo objHiTest = treeViewSwitcher.HitTest(treeViewSwitcher.PointToClient(objMousePoint));
            if (objHiTest == null)
                return;
            m_NodeContextMenu = objHiTest.Node;

            // A new menu is built on each right-click; its item Tags are the command ids read in
            // menu_ItemClicked.
            ContextMenuStrip objMenu = new ContextMenuStrip();

            if (m_TreeState == SwitchTreeStates.NetWorks)
            {
                // add network
                ToolStripMenuItem objMenuNewNet = new ToolStripMenuItem(Resources.IDS_CREATE_NEW_NETWORK);
                objMenuNewNet.Tag = NetTreeViewSwitchCommands.CreateNewNetwork;
                objMenu.Items.Add(objMenuNewNet);
                // edit checked objects
                ToolStripMenuItem objMenuEditObjects = new ToolStripMenuItem(Resources.IDS_EDIT_CHECKED_OBJECTD);
                objMenuEditObjects.Tag = NetTreeViewSwitchCommands.EditCheckedObjects;
                // Editing is enabled only when at least one object is checked.
                objMenuEditObjects.Enabled = m_hsetCheckedNodes.Count > 0;
                objMenu.Items.Add(objMenuEditObjects);

                objMenu.Items.Add(new ToolStripSeparator());
                // add refresh command
                ToolStripMenuItem objMenuRefresh = new ToolStripMenuItem(Resources.IDS_REFRESH);
                objMenuRefresh.Tag = NetTreeViewSwitchCommands.RebuildTree;
                objMenu.Items.Add(objMenuRefresh);
            }
            // Tracing is offered only when the click hits a network node.
            if (objHiTest.Node != null && objHiTest.Node.Name == m_sKeyNetwork)
            {
                objMenu.Items.Add(new ToolStripSeparator());
                ToolStripMenuItem objMenuMakeTrace = new ToolStripMenuItem(Resources.IDS_MAKE_TRACING);
                objMenuMakeTrace.Tag = NetTreeViewSwitchCommands.TracingAdd;
                objMenu.Items.Add(objMenuMakeTrace);
            }
            // With no items, for example an empty tree clicked off any network node, no menu is
            // shown.
            if (objMenu.Items.Count > 0)
            {
                objMenu.ItemClicked += new ToolStripItemClickedEventHandler(menu_ItemClicked);
                objMenu.Show(objMousePoint);
            }
        }

        /// <summary>
        /// Handle menu item clicked events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == null)
            { return; }
            bool bRep = false;
            // Each Tag is unboxed as int and compared with the command ids; bRep marks commands
            // that end in a rebuild.
            if (NetTreeViewSwitchCommands.RebuildTree == (int)e.ClickedItem.Tag)
            {
                bRep = true;
            }
            else if (NetTreeViewSwitchCommands.CreateNewNetwork == (int)e.ClickedItem.Tag)
            {   // create new network
                // The new network is created in the active project and activated before the tree
                // is rebuilt.
                McTopManager MgrNew = Main.NetSwitcher.CreateNetwork(Main.NetSwitcher.ActiveManager.ProjectID);
                if (MgrNew != null)
                {
                    Main.NetSwitcher.ActivateNetwork(MgrNew.ProjectID, MgrNew.NetId);
                    bRep = true;
                }
            }
            else if (NetTreeViewSwitchCommands.EditCheckedObjects == (int)e.ClickedItem.Tag)
            {	// edit checked objects
                // get custom HASHES
                Dictionary<uint, McNetCustomInfo> hashCustomEq = null;
                // Custom info per element type is fetched lazily, at most once each, and only if a
                // checked node needs it.
                Dictionary<uint, McNetCustomInfo> hashCustomTrace = null;
                Dictionary<uint, McNetCustomInfo> hashCustomConn = null;

                HashSet<McObjectId> setIdsForEdit = new HashSet<McObjectId>();

                // First pass: object ids of checked equipment and trace nodes are collected.
                foreach (TreeNode objNode in m_hsetCheckedNodes)
                {
                    Dictionary<uint, McNetCustomInfo> hashCustomUse = null;
                    if (objNode.Name == m_sKeyEquipment)
                    {
                        if (hashCustomEq == null)
                            hashCustomEq = Main.NetSwitcher.ActiveManager.MgrProject.
                                GetNetObjectsCustomInfo(QueryNetObjects.AllEquipment, false);
                        hashCustomUse = hashCustomEq;
                    }
                    else if (objNode.Name == m_sKeyTrace)
                    {
                        if (hashCustomTrace == null)
                            hashCustomTrace = Main.NetSwitcher.ActiveManager.MgrProject.
                                GetNetObjectsCustomInfo(QueryNetObjects.AllTraces, false);
                        hashCustomUse = hashCustomTrace;
                    }
                    if (hashCustomUse != null)
                    {
                        McNetCustomInfo infoNet = null;
                        if (hashCustomUse.TryGetValue((uint)(objNode.Tag),
                            out infoNet))
                        { setIdsForEdit.Add(infoNet.ObjectId); }
                    }
                }

                // Second pass, after the first: a connector is added only if its entity's ParentId
                // isn't already in the set. Connectors of a checked equipment are therefore left
                // out, and the order of the passes matters.
                foreach (TreeNode objNode in m_hsetCheckedNodes)
                {
                    Dictionary<uint, McNetCustomInfo> hashCustomUse = null;
                    if (objNode.Name == m_sKeyConnector)
                    {
                        if (hashCustomConn == null)
                            hashCustomConn = Main.NetSwitcher.ActiveManager.MgrProject.
                                GetNetObjectsCustomInfo(QueryNetObjects.AllConnectors, false);
                        hashCustomUse = hashCustomConn;
                    }
                    if (hashCustomUse != null)
                    {
                        McNetCustomInfo infoNet = null;
                        if (hashCustomUse.TryGetValue((uint)(objNode.Tag),
                            out infoNet))
                        {
                            McDynPropObject2 dpoEquip = (infoNet.ObjectId.GetObject() as McDynPropObject2);
                            if (dpoEquip != null)
                            {
                                if (!setIdsForEdit.Contains(dpoEquip.DbEntity.ParentId))
                                { setIdsForEdit.Add(infoNet.ObjectId); }
                            }
                        }
                    }
                }

                // The edit dialog opens only if there is something to edit and its InitTask
                // succeeds.
                if (setIdsForEdit.Count > 0)
                {
                    UniversalObjectTemplateForm frmObjectsList = new UniversalObjectTemplateForm();
                    if (frmObjectsList.InitTask(UniversalObjectTemplateForm.TaskModes.EditObjects,
                        setIdsForEdit))
                    { frmObjectsList.ShowDialog(McContext.MainWindow()); }
                }
            }
            else if (NetTreeViewSwitchCommands.TracingAdd == (int)e.ClickedItem.Tag)
            {
                // Tracing runs only with an active manager, and then the tree is rebuilt.
                if (Main.NetSwitcher.ActiveManager != null)
                {
                    Main.cmd_MakeTracing();
                    bRep = true;
                }
            }
            m_NodeContextMenu = null;
            // The tree is rebuilt after a refresh, a new network or tracing. Rebuilding replaces
            // every node, so the checked set is emptied and only the active network node is found
            // again.
            if (bRep)
                RebuildTab();
        }

        private void treeViewSwitcher_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            if (e.Node == null)
            { return; }
            // Editing is refused by default and allowed only for the case below.
            e.CancelEdit = true;
            // Only network nodes, whose Tag is a UInt32, can be renamed. Group nodes and object
            // nodes are excluded.
            if (e.Node.Tag is UInt32 && e.Node.Name == m_sKeyNetwork)
            { e.CancelEdit = false; }
        }

        private void treeViewSwitcher_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // The new text is rejected unless the rename is saved; Label is null when the user
            // made no change.
            e.CancelEdit = true;
            if (e.Node == null || e.Label == null)
            { return; }
            if (e.Node.Tag is UInt32 && e.Node.Name == m_sKeyNetwork)
            {
                uint uNetId = (uint)(e.Node.Tag);
                // The network is looked up in the active manager's project by the id stored in the
                // node.
                McTopManager objMgrTop = Main.NetSwitcher.FindNetwork(Main.NetSwitcher.ActiveManager.ProjectID,
                    uNetId);
                if (objMgrTop != null)
                {
                    // The name is written back through the manager; if no manager is found the old
                    // text stays.
                    objMgrTop.NetName = e.Label;
                    objMgrTop.WriteNetProperties();
                    e.CancelEdit = false;
                }
            }
        }
        private void treeViewSwitcher_KeyDown(object sender, KeyEventArgs e)
        {
            // F2 starts editing on the selected node; BeforeLabelEdit still decides whether it may
            // go on.
            if (Keys.F2 == e.KeyCode && treeViewSwitcher.SelectedNode != null)
            {
                treeViewSwitcher.SelectedNode.BeginEdit();
            }
        }

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are disposed, and only on an explicit Dispose call.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetPrjSwitchTabForm));
            this.treeViewSwitcher = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // treeViewSwitcher
            // 
            this.treeViewSwitcher.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.treeViewSwitcher.CheckBoxes = true;
            resources.ApplyResources(this.treeViewSwitcher, "treeViewSwitcher");
            this.treeViewSwitcher.FullRowSelect = true;
            this.treeViewSwitcher.HideSelection = false;
            this.treeViewSwitcher.LabelEdit = true;
            this.treeViewSwitcher.Name = "treeViewSwitcher";
            this.treeViewSwitcher.ShowNodeToolTips = true;
            this.treeViewSwitcher.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeViewSwitcher_AfterCheck);
            this.treeViewSwitcher.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeViewSwitcher_AfterLabelEdit);
            this.treeViewSwitcher.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeViewSwitcher_MouseUp);
            this.treeViewSwitcher.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeViewSwitcher_BeforeLabelEdit);
            this.treeViewSwitcher.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeViewSwitcher_KeyDown);
            // 
            // NetPrjSwitchTabForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeViewSwitcher);
            this.Name = "NetPrjSwitchTabForm";
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Same layout as InitializeComponent, but resources are read through McCompResMan, so they
        /// follow the culture from McContext.GetCulture().
        /// </summary>
        private void McInitializeComponent()
        {
            // component res manager
            NetPrjSwitchTabForm.McCompResMan resources = new NetPrjSwitchTabForm.McCompResMan(typeof(NetPrjSwitchTabForm));
            // instantiate UI components
            this.treeViewSwitcher = new System.Windows.Forms.TreeView();
            this.SuspendLayout();

            // initialize UI components
            // treeViewSwitcher
            this.treeViewSwitcher.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.treeViewSwitcher.CheckBoxes = true;
            resources.ApplyResources(this.treeViewSwitcher, "treeViewSwitcher");
            this.treeViewSwitcher.FullRowSelect = true;
            this.treeViewSwitcher.HideSelection = false;
            this.treeViewSwitcher.LabelEdit = true;
            this.treeViewSwitcher.Name = "treeViewSwitcher";
            this.treeViewSwitcher.ShowNodeToolTips = true;
            this.treeViewSwitcher.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeViewSwitcher_AfterCheck);
            this.treeViewSwitcher.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeViewSwitcher_AfterLabelEdit);
            this.treeViewSwitcher.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeViewSwitcher_MouseUp);
            this.treeViewSwitcher.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeViewSwitcher_BeforeLabelEdit);
            this.treeViewSwitcher.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeViewSwitcher_KeyDown);
            // NetPrjSwitchTabForm
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

            this.Controls.Add(this.treeViewSwitcher);
            this.Name = "NetPrjSwitchTabForm";
            this.ResumeLayout(false);
        }

        // ResVariant manager class for CurrentCulture
        private class McCompResMan : System.ComponentModel.ComponentResourceManager
        {
            /// <summary>
            /// Read on each call, so a culture change in McContext applies to later lookups.
            /// </summary>
            private System.Globalization.CultureInfo Culture
            {
                get { return McContext.GetCulture(); }
            }

            public McCompResMan(System.Type t) : base(t) { }

            /// <summary>
            /// Tries the context culture first; on any exception it falls back to the default
            /// culture lookup.
            /// </summary>
            public override object GetObject(string name)
            {
                try { return base.GetObject(name, Culture); }
                catch { }
                return base.GetObject(name);
            }

            /// <summary>
            /// Same fallback as GetObject, applied to stream resources.
            /// </summary>
            public System.IO.UnmanagedMemoryStream GetStream(string name)
            {
                try { return base.GetStream(name, Culture); }
                catch { }
                return base.GetStream(name);
            }

            /// <summary>
            /// Same fallback as GetObject, applied to string resources.
            /// </summary>
            public override string GetString(string name)
            {
                try { return base.GetString(name, Culture); }
                catch { }
                return base.GetString(name);
            }

            /// <summary>
            /// The culture argument is ignored in favour of Culture. If applying fails, the
            /// invariant culture is tried, and a second failure leaves the control's current
            /// values.
            /// </summary>
            public override void ApplyResources(object value, string objectName,
                System.Globalization.CultureInfo culture)
            {
                try { base.ApplyResources(value, objectName, Culture); }
                catch 
                { 
                    try
                    { base.ApplyResources(value, objectName, System.Globalization.CultureInfo.InvariantCulture); }
                    catch { }
                }
            }
        }
    }

    /// <summary>
    /// Contains command tags for context menu
    /// </summary>
    public static class NetTreeViewSwitchCommands
    {
        /// <summary>
        /// Command ids stored in context menu item Tags and compared after unboxing in
        /// menu_ItemClicked.
        /// </summary>
        public static int CreateNewNetwork = 1;
        public static int EditCheckedObjects = 2;
        public static int RebuildTree = 3;
        public static int TracingAdd = 4;
    }
}
