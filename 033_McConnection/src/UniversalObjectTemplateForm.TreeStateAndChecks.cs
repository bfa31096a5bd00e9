/*
 * Restores the template tree's check and expand state from the registry for the loaded template
 * file, and keeps two sets of checked nodes (template tree and object tree) in step with the
 * TreeNode.Checked flags as the user clicks. Mouse-down handlers change check state and then arm
 * one-shot timers. The timer ticks rebuild the object tabs, select the tab that fits the selected
 * node, refresh toolbar buttons from counts of checked nodes, and update the marker tree. The file
 * also owner-draws sub-object nodes in object-editing mode, reloads the property library after it
 * is edited, and erases a composite object's part.
 */
using Renlelia.GUI.Controls;
using Microsoft.Win32;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DataServices;
using static Pelvira.DataServices.Connection;
using static Pelvira.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace McConnection {
    // the global-namespace TreeNode of the engine stand-ins would hide the WinForms one
    using TreeNode = System.Windows.Forms.TreeNode;
	public partial class UniversalObjectTemplateForm : Form {

		/// <summary>
		/// Runs only in EditTemplates mode and returns true after walking every root. The saved
		/// state sits under sRegistryKeyTemplateTreeName plus the loaded file name. Each root is
		/// looked up by its Tag string. A root with no key, or with no default value, gets the
		/// default: its whole subtree is checked, expanded and added to m_hsetCheckedTemplateNodes.
		/// </summary>
		private bool TreeViewTemplate_LoadState() {
			if (m_TaskMode != UniversalObjectTemplateForm.TaskModes.EditTemplates) { return false; }

			string sLoadedFileName = McParamManager.GetStringParam(9);
			// Backslashes become colons so that the file path is not split into nested registry
			// keys. For example, "C:\lib\t.db" becomes "C::lib:t.db".
			sLoadedFileName = sLoadedFileName.Replace('\\', ':');

			string sKeyPath = sRegistryKeyTemplateTreeName + ":" + sLoadedFileName;

			RegistryKey HKregModule = Main.RegGetModuleKey(true);
			RegistryKey HKregTreeState = Main.RegGetSubKey(HKregModule, sKeyPath, false);

			foreach (TreeNode nodeLib in this.treeViewTemplate.Nodes) { // tree root
				string sFolderKey = ObjectToString(nodeLib.Tag);
				RegistryKey HKregNode = Main.RegGetSubKey(HKregTreeState, sFolderKey, false);

				if (HKregNode == null) { // default state - expanded
					RecursiveExpandNodes(nodeLib, true, this.m_hsetCheckedTemplateNodes);
					continue;
				}

				// The key's default (unnamed) value holds the node's state code, a ';'-separated
				// token list such as "c1;e0".
				object oStateCode = Main.RegGetKeyValue(HKregNode, "");
				if (oStateCode == null) { // default state - expanded
					Main.RegCloseKey(HKregNode);
					RecursiveExpandNodes(nodeLib, true, this.m_hsetCheckedTemplateNodes);
					continue;
				}

				// A default value that is not a string restores nothing for the root itself, but
				// the root's children are still read.
				if (oStateCode is string) { // root state
					RestoreNodeState(nodeLib, ObjectToString(oStateCode), this.m_hsetCheckedTemplateNodes);
				}

				// The child keys are read through HKregNode, so it is closed only after the
				// recursive call returns.
				LoadTreeState(HKregNode, nodeLib, this.m_hsetCheckedTemplateNodes); // tree recursive
				Main.RegCloseKey(HKregNode);
			}

			Main.RegCloseKey(HKregTreeState);
			Main.RegCloseKey(HKregModule);
			return true;
		}

		/// <summary>
		/// Walks one level of children and recurses only into folder nodes. Folders are keyed by
		/// their Text and objects by their Tag in hex. Children whose Name starts with neither the
		/// folder symbol nor the object symbol are skipped. Returns false only when an argument is
		/// null.
		/// </summary>
		private bool LoadTreeState(RegistryKey keyParent, TreeNode NodeParent, HashSet<TreeNode> hsetCheckedNodes) {
			if (keyParent == null || NodeParent == null || hsetCheckedNodes == null) { return false; }

			foreach (TreeNode NodeChild in NodeParent.Nodes) {
				if (NodeChild.Name.StartsWith(this.m_MgrDbTemplates.FolderNodeSymbol)) { // expect folder
					string sFolderKey = NodeChild.Text;
					RegistryKey HKregNode = Main.RegGetSubKey(keyParent, sFolderKey, false);

					if (HKregNode == null) { // default state - expanded
						RecursiveExpandNodes(NodeChild, true, hsetCheckedNodes);
						continue;
					}

					object oStateCode = Main.RegGetKeyValue(HKregNode, "");
					if (oStateCode == null) { // default state - expanded
						Main.RegCloseKey(HKregNode);
						RecursiveExpandNodes(NodeChild, true, hsetCheckedNodes);
						continue;
					}

					if (oStateCode is string) { // folder state
						RestoreNodeState(NodeChild, ObjectToString(oStateCode), hsetCheckedNodes);
					}

					LoadTreeState(HKregNode, NodeChild, hsetCheckedNodes); // folder recursive
					Main.RegCloseKey(HKregNode);

				} else if (NodeChild.Name.StartsWith(this.m_MgrDbTemplates.ObjectNodeSymbol)) { // expect object
					// The object's Tag must be a boxed long, or the cast throws. The key is the id
					// in uppercase hex: for example, a Tag of 255 gives the key "FF".
					string sObjectKey = string.Format(McContext.GetCulture(), "{0:X}", (long)NodeChild.Tag);
					RegistryKey HKregNode = Main.RegGetSubKey(keyParent, sObjectKey, false);

					if (HKregNode == null) { // default state - expanded
						RecursiveExpandNodes(NodeChild, true, hsetCheckedNodes);
						continue;
					}

					object oStateCode = Main.RegGetKeyValue(HKregNode, "");
					if (oStateCode == null) { // default state - expanded
						Main.RegCloseKey(HKregNode);
						RecursiveExpandNodes(NodeChild, true, hsetCheckedNodes);
						continue;
					}

					if (oStateCode is string) { // object state
						RestoreNodeState(NodeChild, ObjectToString(oStateCode), hsetCheckedNodes);
					}

					// Sub-objects have no key of their own. They are named values inside the
					// object's key, named by their int Tag in decimal (for example "3"). Only a
					// "c1" token changes them, by checking the node. Any other token, or a missing
					// value, leaves the node as it was, and sub-objects are never expanded here.
					foreach (TreeNode NodeSubObject in NodeChild.Nodes) {
						string sSubObjectKey = string.Format(McContext.GetCulture(), "{0}", (int)NodeSubObject.Tag);
						object oSubStateCode = Main.RegGetKeyValue(HKregNode, sSubObjectKey);
						if (!(oSubStateCode is string)) { continue; }
						string[] lines = (ObjectToString(oSubStateCode)).Split(';');
						foreach (string line in lines) {
							if (line == "c1") {
								NodeSubObject.Checked = true;
								hsetCheckedNodes.Add(NodeSubObject);
							}
						}
					}

					Main.RegCloseKey(HKregNode);
				}
			}

			return true;
		}

		/// <summary>
		/// Applies the tokens from left to right, and a later token wins over an earlier one. "c1"
		/// and "c0" check and uncheck the node and keep the set in step; "e1" and "e0" expand and
		/// collapse it; unknown tokens are ignored. For example, "c1;e1;c0" leaves the node
		/// unchecked and expanded. Each token acts only when the node's current state differs.
		/// </summary>
		private bool RestoreNodeState(TreeNode Node, string sStateCode, HashSet<TreeNode> hsetCheckedNodes) {
			if (Node == null || sStateCode == null || hsetCheckedNodes == null) { return false; }

			string[] lines = sStateCode.Split(';');
			foreach (string line in lines) {
				if (line == "c1" && !Node.Checked) {
					Node.Checked = true;
					hsetCheckedNodes.Add(Node);
				} else if (line == "c0" && Node.Checked) {
					Node.Checked = false;
					hsetCheckedNodes.Remove(Node);
				} else if (line == "e1" && !Node.IsExpanded) {
					Node.Expand();
				} else if (line == "e0" && Node.IsExpanded) {
					Node.Collapse();
				}
			}

			return true;
		}

		/// <summary>
		/// Shows or hides the template preview panel.
		/// </summary>
		private void toolStripButtonTemplatePreview_Click(object sender, EventArgs e) {
			this.splitContainerTemplate2View.Panel2Collapsed = !this.splitContainerTemplate2View.Panel2Collapsed;
		}


		private void toolStripButtonMarkerPreviw_Click(object sender, EventArgs e) {
			this.splitContainerMarker2View.Panel2Collapsed = !this.splitContainerMarker2View.Panel2Collapsed;
		}

		/// <summary>
		/// Maps a checked node to a tab tag. A sub-object takes the default class filter of its
		/// parent's child at index Node.Tag. An object takes its own filter. A category uses its
		/// int Tag directly. An object Tag is either an McObjectId (a live object) or a long (a
		/// template id fetched through m_MgrDbTemplates). The first tab page whose int Tag matches
		/// is selected. Returns false if the node is unchecked, if no tag was found (-1), or if no
		/// page matches.
		/// </summary>
		private bool ActivateObjectsPage(TreeNode Node) {
			if (Node == null) { return false; }
			if (!Node.Checked) { return false; } // activate only if checked

			int nTabTag = -1;
			if (Node.Name.StartsWith(this.m_MgrDbTemplates.SubObjectNodeSymbol)) {
				McDynPropObject2 obj = null;
				System.Type t = Node.Parent.Tag.GetType();
				if (t == typeof(McObjectId)) {
					McObjectId mcid = (McObjectId)Node.Parent.Tag;
					obj = mcid.GetObject() as McDynPropObject2;
				} else if (t == typeof(long)) {
					obj = m_MgrDbTemplates.GetTemplateObject((long)Node.Parent.Tag) as McDynPropObject2;
				}
				if (obj != null) {
					int nPartIndex = (int)Node.Tag;
					// Node.Tag is an index into the parent's ChildrenIds. With 3 children, only 0,
					// 1 and 2 pass.
					if (nPartIndex > -1 && nPartIndex < obj.DbEntity.ChildrenIds.Count) {
						McDynPropObject2 part = obj.DbEntity.ChildrenIds[nPartIndex].GetObject() as McDynPropObject2;
						if (part != null) {
							nTabTag = part.GetDefaultClassFilter();
						}
					}
				}
			} else if (Node.Name.StartsWith(this.m_MgrDbTemplates.ObjectNodeSymbol)) {
				McDynPropObject2 obj = null;
				System.Type t = Node.Tag.GetType();
				if (t == typeof(McObjectId)) {
					McObjectId mcid = (McObjectId)Node.Tag;
					obj = mcid.GetObject() as McDynPropObject2;
				} else if (t == typeof(long)) {
					obj = m_MgrDbTemplates.GetTemplateObject((long)Node.Tag) as McDynPropObject2;
				}
				if (obj != null) {
					nTabTag = obj.GetDefaultClassFilter();
				}
			} else if (Node.Name.StartsWith(this.m_MgrDbTemplates.CategoryNodeSymbol)) {
				nTabTag = (int)Node.Tag;
			}

			if (-1 == nTabTag) { return false; }

			for (int nTab = 0; nTab < this.tabControlObjects.TabPages.Count; nTab++) {
				// Every tab page's Tag must hold an int, or this cast throws.
				if (nTabTag == (int)this.tabControlObjects.TabPages[nTab].Tag) {
					this.tabControlObjects.SelectedTab = this.tabControlObjects.TabPages[nTab];
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Counts only object nodes. Each one is classified by the nearest ancestor whose Tag is an
		/// int, compared with DataTypeConnect, DataTypeEquipment and DataTypeTrace. Objects under
		/// any other category add only to the total. A null set returns false, with all counts left
		/// at zero.
		/// </summary>
		private bool GetCheckedNodesInfo(HashSet<TreeNode> hsetCheckedNodes, out int nTotalCheckedCount, out int nConCheckedCount, out int nEquipCheckedCount, out int nTraceCheckedCount) {
			nTotalCheckedCount = nConCheckedCount = nEquipCheckedCount = nTraceCheckedCount = 0;
			if (hsetCheckedNodes == null) { return false; }

			foreach (TreeNode node in hsetCheckedNodes) {
				if (node.Name.StartsWith(this.m_MgrDbTemplates.ObjectNodeSymbol)) {
					++nTotalCheckedCount;
					int nTab = GetParentTagInt32(node); // if exists
					if (DataTypeConnect == nTab) {
						++nConCheckedCount;
					} else if (DataTypeEquipment == nTab) {
						++nEquipCheckedCount;
					} else if (DataTypeTrace == nTab) {
						++nTraceCheckedCount;
					}
				}
			}

			return true;
		}
		/// <summary>
		/// Starts from the parent, so the node's own Tag is never tested. Climbs until an
		/// ancestor's Tag is an int, and returns 0 once it passes the root.
		/// </summary>
		private int GetParentTagInt32(TreeNode node) {
			if (node == null) { return 0; }
			if (node.Parent == null) { return 0; } // тег отсутствует - устанавливаем по умолчанию
			if (node.Parent.Tag is int) { return (int)node.Parent.Tag; }
			return GetParentTagInt32(node.Parent);
		}

		/// <summary>
		/// Outside EditObjects mode, disables the three object buttons and returns false. In
		/// EditObjects mode, save-as-template needs exactly one checked object, and the erase
		/// button is left unchanged. Select-graphics needs no checked traces, and checked objects
		/// that are all connections or all equipment. For example, 2 connections and 0 equipment
		/// enables it; 1 of each disables it.
		/// </summary>
		private bool UpdateObjectsTabButtons() {
			if (TaskModes.EditObjects != this.m_TaskMode) {
				this.toolStripButtonObjSaveAsTemplate.Enabled = false;
				this.toolStripButtonSelectObjectGraphics.Enabled = false;
				this.toolStripButtonEraseObject.Enabled = false;
				return false;
			}
			int nTotalCheckedCount, nConCheckedCount, nEquipCheckedCount, nTraceCheckedCount;
			GetCheckedNodesInfo(this.m_hsetCheckedObjectNodes, out nTotalCheckedCount, out nConCheckedCount, out nEquipCheckedCount, out nTraceCheckedCount);
			this.toolStripButtonObjSaveAsTemplate.Enabled = 1 == nTotalCheckedCount;
			this.toolStripButtonSelectObjectGraphics.Enabled = 0 == nTraceCheckedCount && ((0 == nConCheckedCount && 0 < nEquipCheckedCount) || (0 < nConCheckedCount && 0 == nEquipCheckedCount));
			return true;
		}

		/// <summary>
		/// Applies the same select-graphics rule to the template tree, in EditTemplates and
		/// CreateTemplate modes only.
		/// </summary>
		private bool UpdateTemplatesTabButtons() {
			if (TaskModes.EditTemplates != this.m_TaskMode && TaskModes.CreateTemplate != this.m_TaskMode) {
				this.toolStripButtonSelectTemplateGraphics.Enabled = false;
				return false;
			}
			int nTotalCheckedCount, nConCheckedCount, nEquipCheckedCount, nTraceCheckedCount;
			GetCheckedNodesInfo(this.m_hsetCheckedTemplateNodes, out nTotalCheckedCount, out nConCheckedCount, out nEquipCheckedCount, out nTraceCheckedCount);
			this.toolStripButtonSelectTemplateGraphics.Enabled = 0 == nTraceCheckedCount && ((0 == nConCheckedCount && 0 < nEquipCheckedCount) || (0 < nConCheckedCount && 0 == nEquipCheckedCount));
			return true;
		}

		/// <summary>
		/// Both toolbar buttons share the same selection logic.
		/// </summary>
		private void toolStripButtonSelectObjectGraphics_Click(object sender, EventArgs e) {
			OnSelectGraphicsClick();
		}
		private void toolStripButtonSelectTemplateGraphics_Click(object sender, EventArgs e) {
			OnSelectGraphicsClick();
		}
		


		/// <summary>
		/// Disables itself first, so it runs once each time the object tree's mouse-down handler
		/// arms it. The tabs are rebuilt before a page is activated, so the page being looked for
		/// already exists.
		/// </summary>
		private void timerTreeviewObject_Tick(object sender, EventArgs e) {
			timerTreeviewObject.Enabled = false;
			UpdateObjectsTabSet(true);
			if (this.treeViewObject.SelectedNode != null && this.treeViewObject.SelectedNode.Checked) {
				ActivateObjectsPage(this.treeViewObject.SelectedNode);
			}
			UpdateObjectsTabButtons();
			UpdateMarkerTreeView();
		}

		/// <summary>
		/// In EditObjects mode, a template may just have been applied or cancelled. The objects are
		/// refreshed and the object tree rebuilt before the tab set is updated, with false in place
		/// of true.
		/// </summary>
		private void timerTreeviewTemplate_Tick(object sender, EventArgs e) {
			timerTreeviewTemplate.Enabled = false;
			if (TaskModes.EditTemplates == this.m_TaskMode || TaskModes.CreateTemplate == this.m_TaskMode) {
				UpdateObjectsTabSet(true);
			} else if (TaskModes.EditObjects == this.m_TaskMode) {
				McObjectManager.UpdateAll();
				UpdateObjectTreeAfterChangeTemplate();
				UpdateObjectsTabSet(false);
			}

			if (this.treeViewTemplate.SelectedNode != null && this.treeViewTemplate.SelectedNode.Checked) {
				ActivateObjectsPage(this.treeViewTemplate.SelectedNode);
			}
			UpdateTemplatesTabButtons();
			UpdateMarkerTreeView();
		}

		/// <summary>
		/// Acts only in EditObjects mode. A click on the label or image selects the node. A click
		/// on the check box toggles membership for the node and its whole subtree, then arms the
		/// timer, so the heavy updates run after the click is handled.
		/// </summary>
		private void treeViewObject_MouseDown(object sender, MouseEventArgs e) {
			if (TaskModes.EditObjects != this.m_TaskMode) { return; }
			TreeViewHitTestInfo hit = this.treeViewObject.HitTest(e.Location);
			if (hit == null) { return; }
			if (hit.Node == null) { return; }

			if (hit.Location == TreeViewHitTestLocations.Label || hit.Location == TreeViewHitTestLocations.Image) {
				this.treeViewObject.SelectedNode = hit.Node;
			}

			if (hit.Location != TreeViewHitTestLocations.StateImage) { return; }

			// BeginUpdate and EndUpdate hold back redraws while many descendants change state.
			this.treeViewObject.BeginUpdate();

			// RecursiveCheckNodes sets Checked only on descendants. For the clicked node itself,
			// it changes only membership in the set.
			RecursiveCheckNodes(hit.Node, this.m_hsetCheckedObjectNodes, !hit.Node.Checked);

			this.treeViewObject.EndUpdate();

			timerTreeviewObject.Enabled = true;
		}

		/// <summary>
		/// A click on a sub-object's check box in EditObjects mode only selects the node, and its
		/// check state is not handled here. Other check-box clicks are handled by mode, and the
		/// template timer is then armed.
		/// </summary>
		private void treeViewTemplate_MouseDown(object sender, MouseEventArgs e) {
			TreeViewHitTestInfo hit = this.treeViewTemplate.HitTest(e.Location);
			if (hit == null) { return; }
			if (hit.Node == null) { return; }

			if (hit.Location == TreeViewHitTestLocations.Label || hit.Location == TreeViewHitTestLocations.Image
			|| (hit.Location == TreeViewHitTestLocations.StateImage && TaskModes.EditObjects == this.m_TaskMode && hit.Node.Name.StartsWith(this.m_MgrDbTemplates.SubObjectNodeSymbol))) {
				this.treeViewTemplate.SelectedNode = hit.Node;
			}

			if (hit.Location != TreeViewHitTestLocations.StateImage
				|| (TaskModes.EditObjects == this.m_TaskMode && hit.Node.Name.StartsWith(this.m_MgrDbTemplates.SubObjectNodeSymbol))) {
				return;
			}

			this.treeViewTemplate.BeginUpdate();
			// Toggles the whole subtree, then drops any checked nodes whose elements this user may
			// not edit.
			if (TaskModes.EditTemplates == this.m_TaskMode) {
				RecursiveCheckNodes(hit.Node, this.m_hsetCheckedTemplateNodes, !hit.Node.Checked);
				UncheckReadOnlyTemplateNodes();

			} else if (TaskModes.CreateTemplate == this.m_TaskMode) {
				// In CreateTemplate mode, objects and sub-objects toggle one at a time, with no
				// recursion. A category or folder that is checked at mouse-down is forced to
				// unchecked.
				if (hit.Node.Name.StartsWith(this.m_MgrDbTemplates.SubObjectNodeSymbol)) { // разрешаем выбирать подобъекты тела
					if (!hit.Node.Checked) {
						this.m_hsetCheckedTemplateNodes.Add(hit.Node);
					} else {
						this.m_hsetCheckedTemplateNodes.Remove(hit.Node);
					}
				} else if (hit.Node.Name.StartsWith(this.m_MgrDbTemplates.ObjectNodeSymbol)) {
					if (!hit.Node.Checked) {
						this.m_hsetCheckedTemplateNodes.Add(hit.Node);
					} else {
						this.m_hsetCheckedTemplateNodes.Remove(hit.Node);
					}
				} else if (hit.Node.Name.StartsWith(this.m_MgrDbTemplates.CategoryNodeSymbol) || hit.Node.Name.StartsWith(this.m_MgrDbTemplates.FolderNodeSymbol)) {
					if (hit.Node.Checked) {
						hit.Node.Checked = false;
					}
				}

			} else if (TaskModes.EditObjects == this.m_TaskMode) {
				// In EditObjects mode, this branch keeps at most one template object in the set:
				// the one currently applied. Checking a new object unchecks the previous one,
				// saves every object set's state, records the new node and applies its template.
				// Unchecking the applied node saves states, empties the set and cancels the
				// template. Unchecking any other node does nothing here.
				TreeNode NodeOld = null;
				if (this.m_hsetCheckedTemplateNodes.Count > 0) {
					NodeOld = this.m_hsetCheckedTemplateNodes.FirstOrDefault();
				}

				if (!hit.Node.Checked) {
					if (hit.Node.Name.StartsWith(this.m_MgrDbTemplates.ObjectNodeSymbol)) {

						if (NodeOld != null) { NodeOld.Checked = false; NodeOld = null; }
						this.m_hsetCheckedTemplateNodes.Clear();
						foreach (McNetObjectsSet objset in this.m_listObjSet) {
							objset.SaveState();
						}
						this.m_hsetCheckedTemplateNodes.Add(hit.Node);
						ApplyTemplate(hit.Node);
					} else {
						// A non-object node is just checked and never added to the set.
						hit.Node.Checked = true;
					}
				} else if (hit.Node == NodeOld) {
					foreach (McNetObjectsSet objset in this.m_listObjSet) {
						objset.SaveState();
					}
					this.m_hsetCheckedTemplateNodes.Clear();
					CancelTemplate();
				}
			}

			this.treeViewTemplate.EndUpdate();

			timerTreeviewTemplate.Enabled = true;
		}

		/// <summary>
		/// In EditTemplates mode, when a registered user checks an object by keyboard or mouse, the
		/// check is undone if the object's element is missing or not editable. For a sub-object,
		/// the parent's element is tested. Undoing it re-enters this handler with Checked false, so
		/// the first test stops the re-entry.
		/// </summary>
		private void treeViewTemplate_AfterCheck(object sender, TreeViewEventArgs e) { // если попытаться установить Checked из обработчика AfterCheck - возникнет бесконечный цикл
			if (TaskModes.EditTemplates != this.m_TaskMode) { return; }
			if (e.Node.Checked) {
				if ((e.Action == TreeViewAction.ByKeyboard) || (e.Action == TreeViewAction.ByMouse)) {
					UserRoleType role = UserRoleType.UnknownType;
					if (this.m_MgrDbTemplates.Connection != null) { role = m_MgrDbTemplates.Connection.GetUserRole(); }
					// Unregistered and unknown roles are left unrestricted, so only registered
					// users are limited here.
					if (UserRoleType.UnregisteredType == role || (int)UserRoleType.UnknownType == (int)role) { return; } // запрет только для зарегистрированного

					if (e.Node.Name.StartsWith(this.m_MgrDbTemplates.ObjectNodeSymbol)) { // заoptim запись от зарегистрированного пользователя запрещена
						Element element = this.m_MgrDbTemplates.GetNodeElement(e.Node);
						if (element == null || (!element.IsEditable())) { // запрет на выделение объекта для редактирования заoptim запись от зарегистрированного пользователя
							this.m_hsetCheckedTemplateNodes.Remove(e.Node);
							e.Node.Checked = false;
						}
					} else if (e.Node.Name.StartsWith(this.m_MgrDbTemplates.SubObjectNodeSymbol)) { // елеменrы тела
						Element element = this.m_MgrDbTemplates.GetNodeElement(e.Node.Parent);
						if (element == null || (!element.IsEditable())) { // запрет на выделение объекта для редактирования заoptim запись от зарегистрированного пользователя
							this.m_hsetCheckedTemplateNodes.Remove(e.Node);
							e.Node.Checked = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// Applies the same editability rule to every node already in m_hsetCheckedTemplateNodes.
		/// Nodes are collected first and removed afterwards, because a HashSet cannot be changed
		/// while it is being enumerated. A blocked sub-object also unchecks its parent if the
		/// parent is checked. Returns how many nodes were unchecked, or 0 outside EditTemplates
		/// mode or for unregistered or unknown roles.
		/// </summary>
		private int UncheckReadOnlyTemplateNodes() {
			if (TaskModes.EditTemplates != this.m_TaskMode) { return 0; }
			UserRoleType role = UserRoleType.UnknownType;
			if (this.m_MgrDbTemplates.Connection != null) {
				role = this.m_MgrDbTemplates.Connection.GetUserRole();
			}
			if (UserRoleType.UnregisteredType == role || (int)UserRoleType.UnknownType == (int)role) { return 0; } // запрет только для зарегистрированного

			HashSet<TreeNode> hsetUncheckedNodes = new HashSet<TreeNode>();

			foreach (TreeNode Node in this.m_hsetCheckedTemplateNodes) {
				if (Node.Name.StartsWith(this.m_MgrDbTemplates.ObjectNodeSymbol)) {
					Element element = this.m_MgrDbTemplates.GetNodeElement(Node);
					if (element == null || (!element.IsEditable())) { // запрет на выделение объекта для редактирования заoptim запись от зарегистрированного пользователя
						hsetUncheckedNodes.Add(Node);
					}
				} else if (Node.Name.StartsWith(this.m_MgrDbTemplates.SubObjectNodeSymbol)) { // елеменrы тела
					Element element = this.m_MgrDbTemplates.GetNodeElement(Node.Parent);
					if (element == null || (!element.IsEditable())) { // запрет на выделение объекта для редактирования заoptim запись от зарегистрированного пользователя
						hsetUncheckedNodes.Add(Node);
						if (Node.Parent.Checked) {
							hsetUncheckedNodes.Add(Node.Parent);
						}
					}
				}
			}

			foreach (TreeNode Node in hsetUncheckedNodes) {
				Node.Checked = false;
				this.m_hsetCheckedTemplateNodes.Remove(Node);
			}

			return hsetUncheckedNodes.Count;
		}

		/// <summary>
		/// Depth-first over all descendants. Each descendant is added or removed and its Checked
		/// flag is set. Children are handled twice, by the loop and by the recursion, which is
		/// harmless because a HashSet ignores duplicates and a missing entry on removal. Returns
		/// false on null input.
		/// </summary>
		private bool RecursiveCheckNodes(TreeNode Node, HashSet<TreeNode> hsetCheckedNodes, bool bCheck) {
			if (Node == null || hsetCheckedNodes == null) { return false; }
			if (bCheck) {
				hsetCheckedNodes.Add(Node);
				foreach (TreeNode child in Node.Nodes) {
					hsetCheckedNodes.Add(child);
					child.Checked = true;
					RecursiveCheckNodes(child, hsetCheckedNodes, bCheck);
				}
			} else {
				hsetCheckedNodes.Remove(Node);
				foreach (TreeNode child in Node.Nodes) {
					hsetCheckedNodes.Remove(child);
					child.Checked = false;
					RecursiveCheckNodes(child, hsetCheckedNodes, bCheck);
				}
			}
			return true;
		}

		/// <summary>
		/// Sets the check state and set membership of the node and every descendant to bCheck.
		/// Every node is expanded whatever bCheck is. Loading uses this to give nodes with no saved
		/// state their default: fully checked and expanded.
		/// </summary>
		private bool RecursiveExpandNodes(TreeNode Node, bool bCheck, HashSet<TreeNode> hsetCheckedNodes) {
			if (Node == null || hsetCheckedNodes == null) { return false; }

			Node.Checked = bCheck;
			if (bCheck) {
				hsetCheckedNodes.Add(Node);
			} else {
				hsetCheckedNodes.Remove(Node);
			}
			Node.Expand();
			foreach (TreeNode child in Node.Nodes) {
				child.Expand();
				child.Checked = bCheck;
				if (bCheck) {
					hsetCheckedNodes.Add(child);
				} else {
					hsetCheckedNodes.Remove(child);
				}

				RecursiveExpandNodes(child, bCheck, hsetCheckedNodes);
			}

			return true;
		}

		/// <summary>
		/// Owner-draws only sub-object nodes, and only in EditObjects mode; every other node uses
		/// default drawing. Lines, image and text are laid out by hand, and no check box is drawn.
		/// The indent is 16 px per level plus one, and text starts 32 px further right: at Level 2,
		/// the indent is 48 and the text is at 80.
		/// </summary>
		private void treeViewTemplate_DrawNode(object sender, DrawTreeNodeEventArgs e) {
			if (this.m_TaskMode != TaskModes.EditObjects || !e.Node.Name.StartsWith(this.m_MgrDbTemplates.SubObjectNodeSymbol)) {
				e.DrawDefault = true; // default drawing
				return;
			}
			e.DrawDefault = false;

			// Draw the background and node text.
			int nAbsLocationX = 16 * (e.Node.Level + 1);
			int nLocationX = nAbsLocationX + 32;

			SizeF size = e.Graphics.MeasureString(e.Node.Text, treeViewTemplate.Font);

			// The whole row is filled with the control color. When the node is selected, a
			// highlight band as wide as the measured text is drawn at the text position.
			e.Graphics.FillRectangle(SystemBrushes.Control, e.Bounds);
			if (e.Node.IsSelected) {
				Rectangle rect = e.Bounds;
				rect.X += nLocationX;
				rect.Width = (int)size.Width;
				e.Graphics.FillRectangle(SystemBrushes.Highlight, rect);
			}

			// Draw lines
			Point pt = e.Bounds.Location;
			pt.X += nAbsLocationX;
			Pen pen = new Pen(SystemBrushes.GrayText);
			pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
			
			Point ptTop = pt;
			// Draws the parent's connector line, 18 px left of the indent, over the full row
			// height.
			ptTop.X -= 18;
			ptTop.Y = e.Bounds.Top;
			Point ptBottom = ptTop;
			ptBottom.Y = e.Bounds.Bottom;
			e.Graphics.DrawLine(pen, ptTop, ptBottom);
			// trim
			bool bDrawUpToBottom = null != e.Node.NextNode && e.Node.NextNode.Name.StartsWith(this.m_MgrDbTemplates.SubObjectNodeSymbol);

			// The node's own vertical line, 16 px to the right, runs the full height if the next
			// sibling is also a sub-object. Otherwise it stops halfway, at the elbow.
			ptTop.X += 16; ptBottom.X += 16;
			ptTop.Y = e.Bounds.Top;
			if (bDrawUpToBottom) {
				ptBottom.Y = e.Bounds.Bottom;
			} else {
				ptBottom.Y = ptTop.Y + (e.Bounds.Height / 2);
			}
			e.Graphics.DrawLine(pen, ptTop, ptBottom);

			// A 12 px horizontal stub at mid-height joins the line to the image.
			ptTop.Y = ptTop.Y + (e.Bounds.Height / 2);
			ptBottom.Y = ptTop.Y;
			ptBottom.X += 12;
			e.Graphics.DrawLine(pen, ptTop, ptBottom);
			pen.Dispose();

			// Draw image
			Point ptImg = e.Bounds.Location;
			// The image sits 12 px right of the indent, between the elbow and the text.
			ptImg.X += nAbsLocationX + 12;
			if (null != treeViewTemplate.ImageList) {
				treeViewTemplate.ImageList.Draw(e.Graphics, ptImg, e.Node.ImageIndex);
			}

			Brush brush = null;
			if (e.Node.IsSelected) {
				brush = SystemBrushes.HighlightText;
			} else {
				brush = SystemBrushes.ControlText;
			}
			Point ptText = e.Bounds.Location;
			ptText.X += nLocationX;
			e.Graphics.DrawString(e.Node.Text, treeViewTemplate.Font, brush, ptText);
		}

		/// <summary>
		/// Opens the library editor while this form is hidden, and always restores the form
		/// afterwards. On OK, it rebuilds the library and system-record XML and the property tree.
		/// If a template search filter is set, it restarts timerLibrary to rerun the search.
		/// </summary>
		private void toolStripButtonEditLibrary_Click(object sender, EventArgs e) {
			DynPropLibraryForm DPL = new DynPropLibraryForm();
			DialogResult result = DialogResult.None;
			if (Main.HideModalForm(this)) {
				result = DPL.ShowDialog(this);
			}
			Main.RestoreModalForm(this);
			if (DialogResult.OK == result) {
				XTool xtool = new XTool();
				Main.XLibrary = xtool.InitLibraryXml(Main.LibraryData);
				Main.XRecords = xtool.InitSystemRecordsXml();
				InitLibraryPropTree();
				if (this.textBoxFindTemplate.Text.Length > 0) {
					this.timerLibrary.Start();
				}
			}

		}

		/// <summary>
		/// Only a sub-object node (int Tag) whose parent's Tag is an McObjectId can be erased. The
		/// part is found by index in the parent's ChildrenIds. A part that belongs to a document is
		/// erased through the object manager; otherwise it is only removed from its container. In
		/// both cases its database entity is then erased.
		/// </summary>
		private void toolStripButtonEraseObject_Click(object sender, EventArgs e) {
			if (this.treeViewObject.SelectedNode == null) { return; }

			if (this.treeViewObject.SelectedNode.Tag is int) {
				if (this.treeViewObject.SelectedNode.Parent == null || !(this.treeViewObject.SelectedNode.Parent.Tag is McObjectId)) { return; }
			} else {
				return;
			}

			if (this.treeViewObject.SelectedNode.Tag is int) {
				if (!(this.treeViewObject.SelectedNode.Parent.Tag is McObjectId)) { return; }
				McObjectId mcDynCompositeObjId = (McObjectId)this.treeViewObject.SelectedNode.Parent.Tag;
				McDynPropObject2 mcDynCompositeObj = mcDynCompositeObjId.GetObject() as McDynPropObject2;
				if (mcDynCompositeObj == null) { return; }
				int nTagIndex = (int)this.treeViewObject.SelectedNode.Tag;
				List<McObjectId> ids = mcDynCompositeObj.DbEntity.ChildrenIds;
				if (nTagIndex < 0 || nTagIndex >= ids.Count) { return; }
				McObjectId mcDynObjId = ids[nTagIndex];
				McDynPropObject2 mcDynPart = mcDynObjId.GetObject() as McDynPropObject2;
				if (mcDynPart == null) { return; }

				McObjectId mcDocId = mcDynPart.DbEntity.DocumentID;
				if (!mcDocId.IsNull) {
					McObjectManager.Erase(mcDynObjId);
				} else {
					McObjectManager.RemoveFromContainer(mcDynObjId);
				}
				mcDynPart.DbEntity.Erase();
			} else {
				return;
			}

			TreeNode node = this.treeViewObject.SelectedNode;

			// The parent is selected before the node is removed, so the selection never points at
			// a removed node and the renumbering below can use it.
			this.treeViewObject.SelectedNode = node.Parent;

			if (node.Checked) {
				this.m_hsetCheckedObjectNodes.Remove(node);
			}
			node.Remove();
			node = null;
			this.treeViewObject.Update();

			// Sibling Tags are indices into ChildrenIds, so the remaining nodes are renumbered,
			// and their Name and Text ("Name.CustomId") rebuilt. For example, after removing index
			// 1 of 3, the old index 2 becomes 1. The index advances only for parts that resolve.
			if (this.treeViewObject.SelectedNode.Tag is McObjectId) {
				// reassign children's indexes after removing
				McObjectId mcDynCompositeObjId = (McObjectId)this.treeViewObject.SelectedNode.Tag;
				List<McObjectId> ids = (mcDynCompositeObjId.GetObject() as McDynPropObject2).DbEntity.ChildrenIds;
				int i_node = 0;
				foreach (TreeNode subnode in this.treeViewObject.SelectedNode.Nodes) {
					McObjectId mcDynObjId = ids[i_node];
					McDynPropObject2 mcDynPart = mcDynObjId.GetObject() as McDynPropObject2;
					if (mcDynPart != null) {
						subnode.Tag = i_node;
						subnode.Text = string.Format(McContext.GetCulture(), "{0}.{1}", mcDynPart.GetProperty("Name").GetValue().ObjectToString(), mcDynPart.CustomId.ObjectToString());
						subnode.Name = this.m_MgrDbTemplates.SubObjectNodeSymbol + i_node.ToString(McContext.GetCulture());
						++i_node;
					}
				}
			}

			UpdateObjectsTabSet(true);
		}

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			// Detaches the bottom toolbar's image list before the base class disposes the form.
			this.toolStripBottom.ImageList = null;
			base.Dispose(disposing);
		}
	}
}
