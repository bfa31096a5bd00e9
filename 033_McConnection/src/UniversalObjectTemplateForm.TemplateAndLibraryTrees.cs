/*
 * Builds and keeps in step the form's two trees: the database template tree and the property
 * library tree. It also handles dragging library properties onto the property grid and text search
 * in the library tree. InitDbTemplateTree fills the template tree through m_MgrDbTemplates and
 * refills m_listTemplateObjects and, by task mode, m_listInputObjects; the add and erase toolbar
 * handlers later update those lists, the tree and m_hsetCheckedTemplateNodes together. Dragging
 * turns the selected library nodes into text, and dropping turns it back into properties added to
 * every active object. Typing in the search box enables timerLibrary, whose tick fills
 * m_listFoundPropTemplates for the back/next buttons.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DataServices;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Renlelia.GUI.Controls.McsPropertyGrid.Base;
using Renlelia.GUI.Controls.McsPropertyGrid.GridItem;
using MapiBaseTypes;
using System.Collections.Generic;

namespace McConnection
{
    // the global-namespace TreeNode of the engine stand-ins would hide the WinForms one
    using TreeNode = System.Windows.Forms.TreeNode;
	/// <summary>
	/// Summary description for UniversalObjectTemplateForm.
	/// </summary>
	public partial class UniversalObjectTemplateForm : Form
	{
		/// <summary>
		/// Rebuilds the template tree from scratch. The checked-node set is emptied together with
		/// the tree so it holds no nodes from the discarded tree. In CreateTemplate mode the
		/// template being created is swapped for the copy reloaded from its database element, so
		/// both lists end up holding just that reloaded object. In the other modes the template
		/// list is refilled from the database, and the input list is refilled only for
		/// EditTemplates.
		/// </summary>
		protected void InitDbTemplateTree()
		{
			if (!IsValidTask())
				return;
			treeViewTemplate.Nodes.Clear();
			m_hsetCheckedTemplateNodes.Clear();
			m_MgrDbTemplates.Init(treeViewTemplate, m_hsetDbTemplateTypes);
			if (m_TaskMode == TaskModes.CreateTemplate)
			{
				// Expects m_listTemplateObjects to hold the template being created at index 0.
				Element hostTemplate = m_MgrDbTemplates.Connection.GetElement(m_listTemplateObjects[0].TemplateUId);
				object templateObj = m_MgrDbTemplates.LoadElement(hostTemplate, -1, null);
				// If the reload yields no McDynPropObject2, the method returns before sorting and
				// leaves both lists untouched.
				if (!(templateObj is McDynPropObject2))
					return;
				// The old in-memory object leaves its container before the lists drop it, so only
				// the reloaded instance stays alive in the form.
				McObjectManager.RemoveFromContainer(m_listTemplateObjects[0].ID);
				m_listTemplateObjects.Clear();
				m_listTemplateObjects.Add((McDynPropObject2)templateObj);
				m_listInputObjects.Clear();
				m_listInputObjects.Add((McDynPropObject2)templateObj);
			}
			else
			{
				m_listTemplateObjects.Clear();
				// In EditObjects mode the input objects are kept; only the template list is
				// rebuilt.
				if (m_TaskMode == TaskModes.EditTemplates)
					m_listInputObjects.Clear();
				List<McEntity> databaseObjects = m_MgrDbTemplates.LoadFromDatabase();
				if (databaseObjects != null)
				{
					foreach (McDynPropObject2 obj in databaseObjects)
					{
						// Null entries are skipped, and entries with a parent are sub-objects,
						// which the tree code reaches through their parent's ChildrenIds instead
						// of listing them as templates.
						if (obj != null)
						{
							if (obj.DbEntity.ParentId.IsNull)
							{
								m_listTemplateObjects.Add(obj);
								if (m_TaskMode == TaskModes.EditTemplates)
									m_listInputObjects.Add(obj);
							}
						}
					}
				}
			}
			// Sorting and expanding act on whatever nodes the manager put into the tree during
			// Init and the loads above.
			treeViewTemplate.Sort();
			treeViewTemplate.ExpandAll();
		}
		/// <summary>
		/// Refreshes checked template nodes after their objects changed, without reloading the
		/// database. Checked nodes are split by name prefix into top objects and sub-objects. A
		/// checked top object gets its sub-node texts renamed, or its sub-nodes rebuilt when their
		/// count no longer matches. Sub-nodes whose parent was not checked are renamed one by one
		/// afterwards. EditObjects mode and an empty tree or empty checked set leave the tree as it
		/// is.
		/// </summary>
		internal void UpdateDbTemplateTreeAfterChangeTemplate()
		{
			if (!IsValidTask())
				return;
			if (m_TaskMode == TaskModes.EditObjects)
				return;
			// task - EditTemplates or CreateTemplate
			if (treeViewTemplate.Nodes.Count == 0 || m_hsetCheckedTemplateNodes.Count == 0)
				return;
			List<TreeNode> objectNodes = new List<TreeNode>();
			List<TreeNode> subobjectNodes = new List<TreeNode>();
			foreach (TreeNode node in m_hsetCheckedTemplateNodes)
			{
				// Checked nodes whose name has neither prefix are ignored by the rest of the
				// method.
				if (node.Name.StartsWith(m_MgrDbTemplates.SubObjectNodeSymbol))
					subobjectNodes.Add(node);
				else if (node.Name.StartsWith(m_MgrDbTemplates.ObjectNodeSymbol))
					objectNodes.Add(node);
			}
			if (objectNodes.Count == 0 && subobjectNodes.Count == 0)
				return;
			// 1) update subobjects for selected template nodes
			treeViewTemplate.BeginUpdate();

			// The BeginUpdate above is paired with the EndUpdate at the end; no return lies
			// between them, so the tree's redraw is always resumed.
			foreach (TreeNode nodeTop in objectNodes)
			{
				if (nodeTop.Nodes.Count > 0)
				{
					// remove sub-nodes from "subobjectNodes"
					for (int i = 0; i < nodeTop.Nodes.Count; i++)
					{
						// Sub-nodes of a checked top node are handled with their parent, so they
						// are taken out of the leftover list and not processed twice.
						subobjectNodes.Remove(nodeTop.Nodes[i]);
					}
				}
				// A top template node keeps its element id as a long in Tag, which is the key
				// GetTemplateObject looks up.
				McDynPropObject2 top = m_MgrDbTemplates.GetTemplateObject((long)nodeTop.Tag) as McDynPropObject2;
				if (top != null)
				{
					// correct subobjects
					if (top.DbEntity.ChildrenIds.Count == nodeTop.Nodes.Count)
					{
						for (int i = 0; i < top.DbEntity.ChildrenIds.Count; i++)
						{
							McObjectId childId = top.DbEntity.ChildrenIds[i];
							McDynPropObject2 child = childId.GetObject() as McDynPropObject2;
							if (child != null)
							{
								nodeTop.Nodes[i].Text = Util.ObjectToString(child.GetProperty("Name").GetValue());
							}
						}
					}
					else // the number of nodes and subobjects are different - rebuild all
					{
						// remove selected subobjects from "m_hsetCheckedTemplateNodes"
						for (int i = 0; i < nodeTop.Nodes.Count; i++)
						{
							// The old sub-nodes are removed from the checked set before Clear, so
							// the set keeps no detached nodes.
							m_hsetCheckedTemplateNodes.Remove(nodeTop.Nodes[i]);
						}
						nodeTop.Nodes.Clear();
						for (int i = 0; i < top.DbEntity.ChildrenIds.Count; i++)
						{
							McObjectId childId = top.DbEntity.ChildrenIds[i];
							McDynPropObject2 child = childId.GetObject() as McDynPropObject2;
							if (child != null)
							{
								// Each rebuilt node stores its child index in Tag and after
								// SubObjectNodeSymbol in its Name; the second child gets Tag 1 and
								// Name symbol+"1". A null child is skipped without shifting i, so
								// Tags follow positions in ChildrenIds, not positions among the
								// nodes.
								int filter = child.GetDefaultClassFilter();
								TreeNode node = new TreeNode();
								node.Text = Util.ObjectToString(child.GetProperty("Name").GetValue());
								node.Tag = i;
								node.Name = m_MgrDbTemplates.SubObjectNodeSymbol + i.ToString(McContext.GetCulture());
								node.SelectedImageIndex = node.ImageIndex = McDynPropObject2.GetObjectImageIndex(filter);
								// Rebuilt sub-nodes start checked and join the checked set, in
								// line with their checked parent.
								node.Checked = true;
								nodeTop.Nodes.Add(node);
								m_hsetCheckedTemplateNodes.Add(node);
							}
						}
					}
				}
			}
			// остались не сопоставленные "листья"
			if (subobjectNodes.Count > 0)
			{
				// Leftover sub-nodes are renamed through their parent's element id and the child
				// index in their own Tag. An index outside ChildrenIds leaves the node unchanged.
				foreach (TreeNode subobjectNode in subobjectNodes)
				{
					McDynPropObject2 top = m_MgrDbTemplates.GetTemplateObject((long)subobjectNode.Parent.Tag) as McDynPropObject2;
					if (top != null)
					{
						int iSubobject = (int)subobjectNode.Tag;
						if (iSubobject > -1 && iSubobject < top.DbEntity.ChildrenIds.Count)
						{
							McObjectId childId = top.DbEntity.ChildrenIds[iSubobject];
							McDynPropObject2 child = childId.GetObject() as McDynPropObject2;
							if (child != null)
							{
								subobjectNode.Text = Util.ObjectToString(child.GetProperty("Name").GetValue());
							}
						}
					}
				}
			}
			treeViewTemplate.EndUpdate();
		}
		/// <summary>
		/// Clears and refills the library tree from the virtual root's sub-nodes. m_nTotalPropCount
		/// is reset here and raised by InitLibraryTreeNode for each property leaf, so the label and
		/// the return value count properties only, not groups or tables. With no library or root
		/// loaded, the tree stays empty and 0 is returned.
		/// </summary>
		protected int InitLibraryPropTree()
		{
			m_nTotalPropCount = 0;
			treeViewLibrary.BeginUpdate();
			if (treeViewLibrary.SelectedNode != null)
				treeViewLibrary.SelectedNode = null;
			treeViewLibrary.Nodes.Clear();
			if (Main.XLibrary != null && Main.XLibrary.VirtualRoot != null)
			{
				foreach (McXLibNode libNode in Main.XLibrary.VirtualRoot.SubNodes)
					InitLibraryTreeNode(libNode, null);
			}
			treeViewLibrary.ExpandAll();
			treeViewLibrary.EndUpdate();
			labelFoundResult.Text = m_nTotalPropCount.ToString(McContext.GetCulture());
			labelFoundResult.Update();

			return m_nTotalPropCount;
		}
		/// <summary>
		/// Recursively adds one tree node for a library node, under topTreeNode, or at the top
		/// level when it is null. "group" and "table" nodes recurse into their sub-nodes. Every
		/// other node counts as a property and gets an image index by its ctrlType attribute,
		/// keeping index 0 for an unlisted type. Returns false only for a null libNode.
		/// </summary>
		protected bool InitLibraryTreeNode(McXLibNode libNode, TreeNode topTreeNode)
		{
			if (libNode == null)
				return false;
			TreeNode newNode = new TreeNode(libNode.DisplayName);
			// Tag carries the library node's tag, which GetSelectedLibNodeList later casts to long
			// and passes to GetLibraryNode.
			newNode.Tag = libNode.tag;
			newNode.ImageIndex = 0;
			if (libNode.xNode.Name == "group")
			{// group
				newNode.ImageIndex = 207;
				if (libNode.SubNodes != null)
				{
					// Children are attached to newNode before newNode itself is added to its
					// parent or the tree.
					foreach (McXLibNode libNodeChild in libNode.SubNodes)
						InitLibraryTreeNode(libNodeChild, newNode);
				}
			}
			else if (libNode.xNode.Name == "table")
			{// table
				newNode.ImageIndex = 661;
				if (libNode.SubNodes != null)
				{
					foreach (McXLibNode libNodeChild in libNode.SubNodes)
						InitLibraryTreeNode(libNodeChild, newNode);
				}
			}
			else // property
			{
				m_nTotalPropCount++;

				string ctrlType = XTool.GetAttributeValue(libNode.xNode, "ctrlType");
				string ctrlTypeFixed = XTool.GetAttributeValue(libNode.xNode, "fixed");

				if (ctrlType == "EditBox")
					newNode.ImageIndex = 322;
				else if (ctrlType == "CheckBox")
					newNode.ImageIndex = 321;
				else if (ctrlType == "ComboBox")
				{
					// The "fixed" attribute is compared case-insensitively, so "True", "TRUE" and
					// "true" pick the same image.
					if (ctrlTypeFixed.ToLower() == "true")
						newNode.ImageIndex = 320;
					else
						newNode.ImageIndex = 346;
				}
				else if (ctrlType == "SystemComboBox")
					newNode.ImageIndex = 320;
				else if (ctrlType == "StaticBox")
					newNode.ImageIndex = 347;
			}
			// The selected image matches the normal image, so the icon does not change when the
			// node is selected.
			newNode.SelectedImageIndex = newNode.ImageIndex;
			if (topTreeNode == null)
				treeViewLibrary.Nodes.Add(newNode);
			else
				topTreeNode.Nodes.Add(newNode);

			return true;
		}
		private void treeViewLibrary_ItemDrag(object sender, ItemDragEventArgs e)
		{
			// A drag starts only when the library is loaded, some nodes qualify, and LibNodes2Text
			// reports at least one node written into strData.
			List<McXLibNode> libNodes = GetSelectedLibNodeList();
			if (Main.XLibrary != null && libNodes != null)
			{
				string strData = string.Empty;
				int nCount = McXPropLibrary.LibNodes2Text(libNodes, ref strData);
				if (nCount > 0)
				{// объекты
					treeViewLibrary.DoDragDrop(strData, DragDropEffects.Copy);
				}
			}
		}
		/// <summary>
		/// Expands the selection with every leaf below each selected node, removes duplicates by
		/// the long id in Tag, and resolves each id to its library node, dropping groups. For
		/// example, selecting a table that holds properties P1 and P2 yields the table, P1 and P2;
		/// selecting a group yields only its leaves. Returns null, not an empty list, when nothing
		/// qualifies.
		/// </summary>
		private List<McXLibNode> GetSelectedLibNodeList()
		{
			List<TreeNode> selectedNodes = treeViewLibrary.SelectedNodes;
			if (Main.XLibrary == null || selectedNodes.Count == 0)
				return null;
			// add chl nodes recursively
			List<TreeNode> nodes2Add = new List<TreeNode>();
			for (int i = 0; i < selectedNodes.Count; i++)
			{
				List<TreeNode> childrenNodes = GetChildrenNodesRecursive(selectedNodes[i]);
				nodes2Add.AddRange(childrenNodes);
			}
			// Descendants are appended after the selected nodes, so selected nodes keep the front
			// of the result order.
			if (nodes2Add.Count > 0)
				selectedNodes.AddRange(nodes2Add);
			HashSet<Int64> hsetProcessed = new HashSet<long>();
			List<McXLibNode> libNodes = null;
			for (int i = 0; i < selectedNodes.Count; i++)
			{
				long idLibNode = (long)selectedNodes[i].Tag;
				// A node that is both selected and reached as a leaf of another selected node is
				// resolved only once.
				if (!hsetProcessed.Contains(idLibNode))
				{
					hsetProcessed.Add(idLibNode);
					McXLibNode libNode = Main.XLibrary.GetLibraryNode(idLibNode);
					if (libNode != null && libNode.xNode != null)
					{
						if (libNode.xNode.Name == "group") // !!! пропускаем группы при Drag & Drop
							continue;
						if (libNodes == null)
							libNodes = new List<McXLibNode>();
						libNodes.Add(libNode);
					}
				}
			}
			return libNodes;
		}
		/// <summary>
		/// Returns only leaves. A child with descendants gives its leaves, a childless child gives
		/// itself, and a childless nodeTop returns itself. For example, group G holding table T
		/// (P1, P2) and property P3 yields [P1, P2, P3], and P3 alone yields [P3]. A null node
		/// yields an empty list.
		/// </summary>
		private List<TreeNode> GetChildrenNodesRecursive(TreeNode nodeTop)
		{
			List<TreeNode> childrenNodes = new List<TreeNode>();

			if (nodeTop == null)
				return childrenNodes;
			foreach (TreeNode node in nodeTop.Nodes)
			{
				List<TreeNode> childrenSubnodes = GetChildrenNodesRecursive(node);
				if (childrenSubnodes.Count > 0)
					childrenNodes.AddRange(childrenSubnodes);
				else
					childrenNodes.Add(node);
			}
			if (nodeTop.Nodes.Count == 0)
				childrenNodes.Add(nodeTop);

			return childrenNodes;
		}
		private void propertyGridObject_DragEnter(object sender, DragEventArgs e)
		{
			// Only data that ReadDragData can read, such as the library's own drag text, shows a
			// drop cursor; anything else gets None.
			string strObjectLibNodes = McXPropLibrary.ReadDragData(e);
			if (strObjectLibNodes != null)
				e.Effect = DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Scroll;
			else
				e.Effect = DragDropEffects.None;
		}
		/// <summary>
		/// Turns the dropped text back into library nodes and, for each dropped property and each
		/// active object, builds a separate property. OnSetNewPropertyValue runs only when
		/// AddProperty accepts it. For example, 2 properties dropped on 3 objects make 6
		/// MakeDynProperty calls. The grid is refreshed once at the end.
		/// </summary>
		private void propertyGridObject_DragDrop(object sender, DragEventArgs e)
		{
			if (m_ObjSetActive == null)
				return;
			string text = McXPropLibrary.ReadDragData(e);
			if (Main.XLibrary == null || text == null)
				return;
			McXLibNode rootMasterObject = McXPropLibrary.Text2LibNodes(text);
			if (rootMasterObject == null)
				return;
			for (int i = 0; i < rootMasterObject.SubNodes.Count; i++)
			{
				foreach (McDynPropObject2 objActive in m_ObjSetActive.Objects)
				{
					McXLibNode nodeProp = rootMasterObject.SubNodes[i];
					McDynPropertyImpl2 newProperty = XTool.MakeDynProperty(nodeProp, objActive);
					if (objActive.AddProperty(newProperty, nodeProp.tag))
					{
						objActive.OnSetNewPropertyValue(newProperty);
					}
				}
			}
			m_ObjSetActive.UpdateObjectPropGrid();
		}
		private void propertyGrid_PropertyMouseClick(PropertyMouseClickEventArgs e)
		{
			// Both the click and the mouse-up handler open the active object set's context menu
			// for the property under the mouse, and only for the right button.
			if (m_ObjSetActive == null)
				return;
			if (e.Button == MouseButtons.Right)
				m_ObjSetActive.OnContextMenu(e.Descriptor);
		}
		private void propertyGrid_PropertyMouseUp(PropertyMouseUpEventArgs e)
		{
			if (m_ObjSetActive == null)
				return;
			if (e.Button == MouseButtons.Right)
				m_ObjSetActive.OnContextMenu(e.Descriptor);
		}
		/// <summary>
		/// Turns an image or label click into an exclusive check while
		/// m_bEnableSimulateCheckAfterSelect is set: every checked node is unchecked, a synthetic
		/// left click is sent to the MouseDown handler, and then only this node is checked.
		/// Afterwards the preview picture follows the selection, and in EditTemplates mode the
		/// Delete button is enabled only for object and sub-object nodes.
		/// </summary>
		private void treeViewTemplate_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if(!e.Node.IsSelected)
				return;
			// AfterSelect carries no coordinates, so the cursor is hit-tested. A selection made
			// with the keyboard triggers the simulated check only if the cursor happens to rest on
			// a node's image or label.
			Point pt = treeViewTemplate.PointToClient(Cursor.Position);
			TreeViewHitTestInfo ht = treeViewTemplate.HitTest(pt);
			if (m_bEnableSimulateCheckAfterSelect && ht != null && ht.Node != null)
			{
				if (ht.Location == TreeViewHitTestLocations.Image || ht.Location == TreeViewHitTestLocations.Label)
				{
					foreach (TreeNode nodeTop in m_hsetCheckedTemplateNodes)
						nodeTop.Checked = false;
					m_hsetCheckedTemplateNodes.Clear();
					// set click in node area
					int x = ht.Node.Bounds.Left - 24;
					int y = ht.Node.Bounds.Top + 8;
					this.treeViewTemplate_MouseDown(this.treeViewTemplate,
						new System.Windows.Forms.MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
					ht.Node.Checked = true;
					m_hsetCheckedTemplateNodes.Add(ht.Node);

					// Read-only templates are unchecked after the click, so they do not stay in
					// the checked set.
					UncheckReadOnlyTemplateNodes();
				}
			}
			// A sub-object node shows its parent template's picture.
			if (e.Node.Name.StartsWith(m_MgrDbTemplates.SubObjectNodeSymbol))
				this.UpdatePainterTemplatePicture(e.Node.Parent);
			else
				this.UpdatePainterTemplatePicture(e.Node);
			// "Delete" button state
			if (m_TaskMode != TaskModes.EditTemplates)
				return;
			if (e.Node.Name.StartsWith(m_MgrDbTemplates.ObjectNodeSymbol) ||
				e.Node.Name.StartsWith(m_MgrDbTemplates.SubObjectNodeSymbol))
				this.toolStripButtonEraseTemplate.Enabled = true;
			else
				this.toolStripButtonEraseTemplate.Enabled = false;
		}
		/// <summary>
		/// Same click-to-check behaviour for the object tree. A deselected node disables the object
		/// Delete button, and a selected node enables it only when its name has the sub-object
		/// prefix.
		/// </summary>
		private void treeViewObject_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (!e.Node.IsSelected)
			{
				this.toolStripButtonEraseObject.Enabled = false;
				return;
			}
			Point pt = treeViewObject.PointToClient(Cursor.Position);
			TreeViewHitTestInfo ht = treeViewObject.HitTest(pt);
			if (m_bEnableSimulateCheckAfterSelect && ht != null && ht.Node != null)
			{
				if (ht.Location == TreeViewHitTestLocations.Image || ht.Location == TreeViewHitTestLocations.Label)
				{
					foreach (TreeNode nodeTop in m_hsetCheckedObjectNodes)
						nodeTop.Checked = false;
					m_hsetCheckedObjectNodes.Clear();
					// set click in node area
					int x = ht.Node.Bounds.Left - 24;
					int y = ht.Node.Bounds.Top + 8;
					this.treeViewObject_MouseDown(this.treeViewTemplate,
						new System.Windows.Forms.MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
					ht.Node.Checked = true;
				}
			}
			if (e.Node.Name.StartsWith(m_MgrDbTemplates.SubObjectNodeSymbol))
				this.toolStripButtonEraseObject.Enabled = true;
			else
				this.toolStripButtonEraseObject.Enabled = false;
		}
		// ADD OBJECT
		private void toolStripButtonNewTemplate_Click(object sender, EventArgs e)
		{
			// Adds a new template. The object type comes from the nearest node, starting at the
			// selection and walking up, whose Tag is an int and whose name lacks the sub-object
			// prefix; it stays -1 if none is found. A cancelled path prompt or a type with no
			// dynamic object ends the method without changes.
			if (this.treeViewTemplate.SelectedNode == null)
				return;
      // check object type - top node must be "ObjectNode"
      int objectType = -1;
			TreeNode topNode = this.treeViewTemplate.SelectedNode;
			while (topNode != null)
			{
				if (topNode.Tag is int && !topNode.Name.StartsWith(m_MgrDbTemplates.SubObjectNodeSymbol))
				{
					objectType = (int)topNode.Tag;
					break;
				}
				topNode = topNode.Parent;
			}
			// topNode is non-null here only when the loop broke on it, so this repeats the loop's
			// assignment.
			if (topNode != null && topNode.Tag is int)
			{
				objectType = (int)topNode.Tag;
			}
			string objectName = McDynPropObject2.GetObjectLocalName(objectType);
			string sDbTemplateFolder = McDynPropObject2.GetDbFolder4Template(objectType);
			Element elmNew = m_MgrDbTemplates.AskTemplatePath(this, objectName, sDbTemplateFolder);
			if (elmNew == null)
				return;
			// create DYNAMIC OBJECT
			McDynPropObject2 objDynNew = McDynPropObject2.CreateObject4DataType(objectType);
			if (objDynNew == null)
				return;
			// update element (set "objectType")
			elmNew.DataType = objectType;
			// The element gets its type and is updated before the object data is saved into it.
			elmNew.Update();
			// save data
			objDynNew.CustomName = elmNew.Name;
			objDynNew.Save2Element(m_MgrDbTemplates.Connection, elmNew, true);
			// release memory before load template
			objDynNew = null;
			// make element path
			List<string> elementLocationPath = new List<string>();
			Folder rootFolder = m_MgrDbTemplates.Connection.GetRoot();
			Folder folderObjectRoot = m_MgrDbTemplates.Connection.GetRoot(sDbTemplateFolder);
			elementLocationPath.Add(folderObjectRoot.Name);
			int idRootObjectFolder = folderObjectRoot.ID;
			int idRootFolder = rootFolder.ID;
			int idParent = elmNew.FolderID;
			// Builds the folder path from the object root down. The root object folder's name
			// comes first, and each parent found while walking up is inserted at index 1. For an
			// element in Root/A/B: [Root], then B gives [Root, B], then A gives [Root, A, B]. The
			// walk stops at the root object folder or the database root.
			while (idParent != idRootObjectFolder && idParent != idRootFolder)
			{
				Pelvira.DataServices.Folder parentFolder = m_MgrDbTemplates.Connection.GetFolder(idParent);
				elementLocationPath.Insert(1, parentFolder.Name);
				idParent = parentFolder.ParentID;
			}
			// load dinamic object from Pelvira DB tree
			objDynNew = m_MgrDbTemplates.LoadElement(elmNew, -1, elementLocationPath) as McDynPropObject2;
			if (objDynNew == null)
				return;
			// assign current Window handle
			this.UpdateObjectHandle(objDynNew, this.Handle);
			// update list
			m_listTemplateObjects.Add(objDynNew);
			// Only the template modes also treat the new template as an input object.
			if(m_TaskMode == TaskModes.EditTemplates||
				m_TaskMode == TaskModes.CreateTemplate)
				m_listInputObjects.Add(objDynNew);
			// select new object node
			TreeNode nodeNew = m_MgrDbTemplates.GetTemplateNode(objDynNew.TemplateUId);
			if (nodeNew != null)
			{
				// Earlier checks are cleared, so the new node becomes the only checked and
				// selected node.
				foreach (TreeNode node in m_hsetCheckedTemplateNodes)
					node.Checked = false;
				m_hsetCheckedTemplateNodes.Clear();
				nodeNew.EnsureVisible();
				nodeNew.Checked = true;
				m_hsetCheckedTemplateNodes.Add(nodeNew);
				this.treeViewTemplate.SelectedNode = nodeNew;

        DbTypeTemplates dbTemplateFolder = null;
        // The new template is registered in Main only when mapDbTemplates already has an entry for
        // its class filter.
        if (Main.mapDbTemplates.TryGetValue(objDynNew.GetDefaultClassFilter(), out dbTemplateFolder))
        {
          Main.AddDatabaseTemplate(dbTemplateFolder, elmNew, objDynNew.GetDefaultClassFilter());
        }
        UpdatePainterTemplatePicture(nodeNew);
				timerTreeviewTemplate.Start();
			}
			this.treeViewTemplate.Sort();
			this.treeViewTemplate.Update();
		}
		/// <summary>
		/// Deletes the selected template node. A long Tag marks a top template, which is erased
		/// through the manager and removed from the lists and from Main's registry. An int Tag
		/// under a parent with a long Tag marks a sub-object at that index in the parent's
		/// ChildrenIds. Its temporary network id is released, it is erased when it belongs to a
		/// document or else removed from its container, and then the parent is marked modified.
		/// </summary>
		private void toolStripButtonEraseTemplate_Click(object sender, EventArgs e)
		{
			if (this.treeViewTemplate.SelectedNode == null)
				return;
			if (this.treeViewTemplate.SelectedNode.Tag is long)
			{// remove top node
				long elementId = (long)this.treeViewTemplate.SelectedNode.Tag;
				McDynPropObject2 objToDel = m_MgrDbTemplates.GetTemplateObject(elementId) as McDynPropObject2;
				if (objToDel == null)
					return;
				// erase template element from database
				if (!m_MgrDbTemplates.EraseTemplate(elementId))
					return;
				// update list
				m_listTemplateObjects.Remove(objToDel);
				if (m_TaskMode == TaskModes.EditTemplates||
					m_TaskMode == TaskModes.CreateTemplate)
					m_listInputObjects.Remove(objToDel);
				Main.RemoveDatabaseTemplate(elementId, objToDel.GetDefaultClassFilter());
			}
			else if (this.treeViewTemplate.SelectedNode.Tag is int)
			{// remove subobject
				if (this.treeViewTemplate.SelectedNode.Parent == null)// restricted to delete
					return;
				if (!(this.treeViewTemplate.SelectedNode.Parent.Tag is long))
					return;
				long elementId = (long)this.treeViewTemplate.SelectedNode.Parent.Tag;
				McDynPropObject2 parentObj = m_MgrDbTemplates.GetTemplateObject(elementId) as McDynPropObject2;
				if (parentObj == null)
					return;
				int iSubobject = (int)this.treeViewTemplate.SelectedNode.Tag;
				List<McObjectId> subids = parentObj.DbEntity.ChildrenIds;
				if (iSubobject < 0 || iSubobject >= subids.Count)
					return;
				McObjectId objIdSub = subids[iSubobject];
				McDynPropObject2 objToDel = objIdSub.GetObject() as McDynPropObject2;
				if (objToDel == null)
					return;
				// remove temporary networkID
				Main.NetSwitcher.ActiveManager.MgrPhys.RemoveChildTempId(objToDel.ObjNetId);
				// erase the object
				if (!objToDel.DbEntity.DocumentID.IsNull)
					McObjectManager.Erase(objIdSub);
				else
					McObjectManager.RemoveFromContainer(objIdSub);
				objToDel.DbEntity.Erase();
				parentObj.TryModify();
			}
			else
				return;
			// 3) remove node from treeview
			TreeNode nodeDel = this.treeViewTemplate.SelectedNode;
			// Selection moves off the node before it is removed: to the previous sibling, or else
			// the parent, for a top node, and always to the parent for a sub-node.
			if (this.treeViewTemplate.SelectedNode.Tag is long)
			{
				if (nodeDel.PrevNode != null)
					this.treeViewTemplate.SelectedNode = nodeDel.PrevNode;
				else
					this.treeViewTemplate.SelectedNode = nodeDel.Parent;
			}
			else if (this.treeViewTemplate.SelectedNode.Tag is int)
			{
				this.treeViewTemplate.SelectedNode = nodeDel.Parent;
			}
			// A checked node also leaves the checked set, so the set keeps no removed nodes.
			if (nodeDel.Checked)
				m_hsetCheckedTemplateNodes.Remove(nodeDel);
			nodeDel.Remove();
			nodeDel = null;
			this.treeViewTemplate.Update();
			// update indices of subnodes
			if (this.treeViewTemplate.SelectedNode.Tag is long)
			{
				int subIndex = 0;
				foreach (TreeNode subnode in this.treeViewTemplate.SelectedNode.Nodes)
				{
					subnode.Tag = subIndex;
					subnode.Name = subnode.Name[0].ToString() + subIndex.ToString(McContext.GetCulture());
					subIndex++;
				}
			}
			UpdateObjectsTabSet(true);
		}
		private void textBoxFindTemplate_TextChanged(object sender, EventArgs e)
		{
			// Typing only enables the timer. The search itself runs in timerLibrary_Tick, which
			// disables the timer again, so each enable runs one search.
			this.timerLibrary.Enabled = true;
		}
		private void toolStripButtonBackResult_Click(object sender, EventArgs e)
		{
			if (m_listFoundPropTemplates.Count == 0)
				return;
			// Stepping back wraps around; with 4 results, index 0 goes to 3.
			m_idxSelFoundPropTemplate--;
			if (m_idxSelFoundPropTemplate < 0)
				m_idxSelFoundPropTemplate = m_listFoundPropTemplates.Count - 1;
			this.OnTemplateResultButton();
		}
		private void toolStripButtonNextResult_Click(object sender, EventArgs e)
		{
			if (m_listFoundPropTemplates.Count == 0)
				return;
			// Stepping forward wraps from the last result back to 0.
			m_idxSelFoundPropTemplate++;
			if (m_idxSelFoundPropTemplate >= m_listFoundPropTemplates.Count)
				m_idxSelFoundPropTemplate = 0;
			this.OnTemplateResultButton();
		}
		/// <summary>
		/// Selects and reveals the current result and shows a 1-based position; index 2 of 5
		/// results reads "3", IDS_FROM, "5".
		/// </summary>
		private void OnTemplateResultButton()
		{
			treeViewLibrary.SelectedNodes.Clear();
			if (m_idxSelFoundPropTemplate >= 0 && m_idxSelFoundPropTemplate < m_listFoundPropTemplates.Count)
			{
				treeViewLibrary.SelectedNode = m_listFoundPropTemplates[m_idxSelFoundPropTemplate];
				m_listFoundPropTemplates[m_idxSelFoundPropTemplate].EnsureVisible();
			}
			treeViewLibrary.Update();
			labelFoundResult.Text = (m_idxSelFoundPropTemplate + 1).ToString(McContext.GetCulture()) +
				" " + Properties.Resources.IDS_FROM + " " + m_listFoundPropTemplates.Count.ToString(McContext.GetCulture());
		}
		private void timerLibrary_Tick(object sender, EventArgs e)
		{
			this.timerLibrary.Enabled = false;
			HighlightTreeViewItems(this.treeViewLibrary, this.textBoxFindTemplate.Text);
		}
		/// <summary>
		/// An empty search text clears any highlight and shows the total property count again.
		/// Otherwise old results are cleared without a repaint, nodes matching the lower-cased text
		/// are found, and the first match is selected. With no match the label turns red, the index
		/// becomes -1, and the back/next buttons stay disabled by the unhighlight call. Returns the
		/// number of matches.
		/// </summary>
		private int HighlightTreeViewItems(McTreeViewEx treeView, string sSelText)
		{
			if (treeView == null)
				return 0;
			if (sSelText == string.Empty)
			{
				UnhighlightTreeViewItems(treeView /*библиотека*/, true/*обновить сразу*/);
				return 0;
			}
			// (1) Удаляем старое выделение
			UnhighlightTreeViewItems(treeView /*библиотека*/, false/*не обновлять сразу*/);
			// (2) Выделяем заново
			treeView.FindNodes(sSelText.ToLowerInvariant());
			m_listFoundPropTemplates = treeView.FoundNodes;
			if (m_listFoundPropTemplates.Count > 0)
			{
				m_idxSelFoundPropTemplate = 0;
				treeView.SelectedNode = m_listFoundPropTemplates[0];
				m_listFoundPropTemplates[0].EnsureVisible();
				labelFoundResult.Text = "1 " + Properties.Resources.IDS_FROM + " " + m_listFoundPropTemplates.Count.ToString(McContext.GetCulture());
				labelFoundResult.BackColor = BackColor;
				this.toolStripButtonBackResult.Enabled = true;
				this.toolStripButtonNextResult.Enabled = true;
			}
			else
			{
				labelFoundResult.Text = "0 " + Properties.Resources.IDS_FROM + " " + "0";
				labelFoundResult.BackColor = Color.Red;
				m_idxSelFoundPropTemplate = -1;
				treeView.SelectedNodes = null;
			}
			labelFoundResult.Update();
			treeView.Update();

			return m_listFoundPropTemplates.Count;
		}
		/// <summary>
		/// Resets search state: no found or multi-selected nodes, the total property count with
		/// default colour in the label, disabled back/next buttons and index -1. bUpdateNow false
		/// lets the caller repaint once after a new search. Returns the count of top-level nodes.
		/// </summary>
		private int UnhighlightTreeViewItems(McTreeViewEx treeView, bool bUpdateNow)
		{
			if (treeView == null)
				return 0;
			// (1) Удаляем старое выделение
			treeView.FoundNodes = null;
			// сбрасываем множественное выделение узлов
			treeView.SelectedNodes = null;
			labelFoundResult.Text = m_nTotalPropCount.ToString(McContext.GetCulture());
			labelFoundResult.BackColor = BackColor;
			this.toolStripButtonBackResult.Enabled = false;
			this.toolStripButtonNextResult.Enabled = false;
			m_idxSelFoundPropTemplate = -1;
			m_listFoundPropTemplates.Clear();
			if (bUpdateNow)
			{
				treeView.Update();
				labelFoundResult.Update();
			}
			return treeView.Nodes.Count;
		}
	}
}
