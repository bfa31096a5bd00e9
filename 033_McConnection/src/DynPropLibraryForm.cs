/*
 * Implements a dialog that edits the attribute library, an XML document of groups, tables and
 * property templates. The library is shown as a tree, and the selected nodes are shown as editable
 * property sources in a grid. Load builds or reuses m_XLibrary, and InitLibraryPropTree walks it
 * depth-first, creating for each library node a TreeNode and a VelraRixPropertySource that are
 * kept in two mirror dictionaries. Grid edits arrive in PropertiesValueChangedEventHandler, which
 * adjusts dependent properties and then writes attributes back into the XML through
 * UpdateXmlAttributes. Drag-drop, Ctrl+C/Ctrl+V and the add/erase buttons change the XML directly
 * and then rebuild or patch the tree. OK saves the XML to the default library path and to the
 * database.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.AplicationServices;
using Pelvira.Geometry;
using Pelvira.Netservices;
using Pelvira.Customization;
using Pelvira.GraphicsInterface;
using Pelvira.XmlExchange;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Pelvira.Symbols;
using Renlelia.GUI.Controls;
using PelviRa.GUIWinforms;
using PelviRa.GUIWinforms.Forms;
using Renlelia.GUI.Controls.McsPropertyGrid.Base;
using System.Linq;

using Pelvira.Units;
using McConnection.Properties;


namespace McConnection
{
    // the global-namespace TreeNode of the engine stand-ins would hide the WinForms one
    using TreeNode = System.Windows.Forms.TreeNode;
	/// <summary>
	/// Every tree node stores its library node tag, a long, in Tag. Lookups go Tag to
	/// m_XLibrary.GetLibraryNode for the XML side, and through the two dictionaries below for the
	/// property-source side. Image index 207 is used throughout as the mark of a group node and 661
	/// as the mark of a table node.
	/// </summary>
	public class DynPropLibraryForm : System.Windows.Forms.Form
	{
		#region ==== Implementation ====================================================
		/// <summary>
		/// The library being edited. It is null until Load creates it from Main.LibraryData, and
		/// DropProcessing replaces it with a freshly reloaded instance after every drop or paste.
		/// </summary>
		protected McXPropLibrary m_XLibrary = null;
		/// <summary>
		/// Counts property nodes only, not groups or tables. MakeTreeNode increments it and
		/// InitLibraryPropTree resets it. It is shown in labelFoundResult whenever no search is
		/// active.
		/// </summary>
		protected int m_nTotalPropCount = 0;

		/// <summary>
		/// The two maps must stay in step. MakeLibPropertySource adds each pair to both, erase
		/// removes from both, and rebuild or close clears both. Lookups go either way: tree node to
		/// source for the grid, and source to tree node when a table sync must touch column nodes.
		/// </summary>
		protected Dictionary<TreeNode, VelraRixPropertySource> m_mapNode2PropSource = new Dictionary<TreeNode, VelraRixPropertySource>();
		protected Dictionary<VelraRixPropertySource, TreeNode> m_mapPropSource2Node = new Dictionary<VelraRixPropertySource, TreeNode>();

		/// <summary>
		/// Filled by Ctrl+C through GetSelectedLibNodeList and consumed by Ctrl+V. After a paste it
		/// is refilled with the originals' new tags, so the same content can be pasted again.
		/// </summary>
		HashSet<long> m_hsetCopiedLibNodeTags = new HashSet<long>();
		/// <summary>
		/// Tags of the nodes being dragged or pasted. ItemDrag or Ctrl+V fills it, DragEnter uses
		/// it to refuse drops onto dragged nodes, and DropProcessing trims it to topmost nodes and
		/// then empties it.
		/// </summary>
		HashSet<long> m_hsetSelLibNodeTags = new HashSet<long>();
		/// <summary>
		/// UniqueId attribute values of the copied nodes, gathered on paste. After the library is
		/// rebuilt, their new tags can be found again from these values.
		/// </summary>
		HashSet<string> m_hsetUniqueIds = new HashSet<string>();
		/// <summary>
		/// UniqueIds of expanded nodes, saved just before DropProcessing rebuilds the tree and
		/// cleared once expansion has been restored.
		/// </summary>
		HashSet<string> m_hsetExpandedNodesUIds = new HashSet<string>();
		/// <summary>
		/// UniqueId of the node that was at the top of the visible tree before a rebuild. It is
		/// empty when there is none.
		/// </summary>
		String	   m_sUIdTopNode = String.Empty;

		/// <summary>
		/// Drop parent: the hit group node, or the parent of a hit non-group node. Null means the
		/// library root.
		/// </summary>
		private TreeNode			m_nodeDragDropTarget = null;
		/// <summary>
		/// Effect of the last drop, or Copy for a paste. The deferred drop timer skips its work
		/// when this is None.
		/// </summary>
		private DragDropEffects m_DragDropEffect = DragDropEffects.None;
		/// <summary>
		/// True only when the database library element reports itself editable. It gates both the
		/// OK button and the save in buttonOk_Click.
		/// </summary>
		private bool			    m_bEnableEditLibrary = false;
		/// <summary>
		/// Index into m_listFoundPropTemplates, or -1 when no search result is current.
		/// </summary>
		private int			    m_idxSelFoundPropTemplate = -1;
		/// <summary>
		/// Nodes found by the last search, stepped through by the Back and Next buttons.
		/// </summary>
		protected List<TreeNode> m_listFoundPropTemplates = new List<TreeNode>();

		/// <summary>
		/// Created in the constructor with this form's registry section and the form itself.
		/// </summary>
		protected Pelvira.WinForms.RealModify m_FormRegSaver = null;
		#endregion ==================================================== Implementation ====
		/// <summary>
		/// Holds the two timers, which Dispose releases.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#region ==== Designer visible controls ==========================================
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Button buttonCancel;
		private McToolStrip toolStripBottom;
    private ToolStripButton toolStripButtonHelp;
    private SplitContainer splitContainer1;
    /// <summary>
    /// A multi-select tree. SelectedNodes, FindNodes and FoundNodes are used by the search, grid,
    /// drag and erase code.
    /// </summary>
    private McTreeViewEx treeViewLibrary;
    private Renlelia.GUI.Controls.McsPropertyGrid.Base.McsPropertyGrid propertyGridAttributes;
    private Label labelFoundResult;
    private TextBox textBoxFindTemplate;
    private Label labelFind;
    private McToolStrip toolStripFind;
    private ToolStripButton toolStripButtonBackResult;
    private ToolStripButton toolStripButtonNextResult;
    /// <summary>
    /// Debounces the search. TextChanged enables it, and its first Tick disables it and runs the
    /// search on the text as it is at that moment.
    /// </summary>
    private System.Windows.Forms.Timer timerLibrary;
    private McToolStrip toolStripTools;
    private ToolStripButton toolStripButtonAddEditBox;
    private ToolStripButton toolStripButtonAddCheckBox;
    private ToolStripButton toolStripButtonAddCombobox;
    private ToolStripButton toolStripButtonAddGroup;
    private ToolStripSeparator toolStripSeparator1;
    private ToolStripButton toolStripButtonEraseSelected;
    /// <summary>
    /// Defers drop processing out of the DragDrop event so the drag operation can finish before the
    /// XML and tree are rebuilt.
    /// </summary>
    private System.Windows.Forms.Timer timerOnDrop;
    private ToolStripButton toolStripButtonAddTable;
		#endregion ==================================================== Designer visible controls ====
		#region ==== Constructor & Destructor ===========================================
		/// <summary>
		/// The registry section is the module path plus this form's type name, so each form type
		/// keeps its own stored state.
		/// </summary>
		public DynPropLibraryForm()
		{
      //
      // Required for Windows Form Designer support
      //

      string sRegSection = Main.RegGetModulePath() + @"\" + Main.GetSystemTypeName(this);
      m_FormRegSaver = new Pelvira.WinForms.RealModify(sRegSection, this);
      
      // Uses the PelviRa variant of designer initialization so that resources follow the
      // application culture instead of the thread culture.
      McInitializeComponent();
    }
		#endregion =============================================== Constructor & Destructor ====
		#region ==== Form callback handlers =============================================
		/// <summary>
		/// Runs each time the dialog is shown. It loads the library only when m_XLibrary is still
		/// null, sets up icons and the grid, builds the tree, and enables OK only when the database
		/// library source is editable.
		/// </summary>
		private void DynPropLibraryForm_Load(object sender, EventArgs e)
		{
			// Stops any deferred drop left from an earlier showing before the tree is rebuilt.
			timerOnDrop.Enabled = false;
			if (m_XLibrary == null)
			{
				XTool xtool = new XTool();
				// The library and the system records are loaded together, and the records are
				// stored globally in Main.XRecords.
				m_XLibrary = xtool.InitLibraryXml(Main.LibraryData);
				Main.XRecords = xtool.InitSystemRecordsXml();
			}

			// The maps are also cleared in InitLibraryPropTree. Clearing them here keeps a reused
			// form from holding stale node and source pairs if no tree is built.
			m_mapNode2PropSource.Clear();
			m_mapPropSource2Node.Clear();


			// None keeps the modal dialog open until OK or Cancel assigns a result.
			DialogResult = DialogResult.None;
			this.Text = Resources.IDS_ATTRIBUTE_LIBRARY_EDITOR;
			this.Icon = McContext.MainIcon;

      // One shared small-icon list serves the tool strips and the tree, so a button and the node
      // it creates show the same index.
      ImageList smallIcons = McContext.GetImageList(true);

			// Init support icons for toolStrips
			toolStripBottom.ImageList = smallIcons;
			// The indices match those MakeTreeNode assigns: group 207, table 661, edit box 322,
			// check box 321, combo box 346.
			toolStripButtonHelp.ImageIndex = 0;
			toolStripFind.ImageList = smallIcons;
			toolStripButtonBackResult.ImageIndex = 258;
			toolStripButtonNextResult.ImageIndex = 259;
			toolStripTools.ImageList = smallIcons;
			toolStripButtonAddGroup.ImageIndex = 207;
			toolStripButtonAddTable.ImageIndex = 661;
			toolStripButtonAddEditBox.ImageIndex = 322;
			toolStripButtonAddCheckBox.ImageIndex = 321;
			toolStripButtonAddCombobox.ImageIndex = 346;
			toolStripButtonEraseSelected.ImageIndex = 584;

			// Setup property grid
			this.propertyGridAttributes.NotNestedPropertiesTypes = new List<System.Type>();
			this.propertyGridAttributes.NotNestedPropertiesTypes.Add(typeof(Pelvira.Geometry.Point3d));
			this.propertyGridAttributes.NotNestedPropertiesTypes.Add(typeof(Pelvira.Geometry.Vector3d));
			this.propertyGridAttributes.NotNestedPropertiesTypes.Add(typeof(System.Guid));
			this.propertyGridAttributes.NotNestedPropertiesTypes.Add(typeof(Pelvira.McObjectId));
			this.propertyGridAttributes.ShowTextInBoolEditor = true;
			this.propertyGridAttributes.MandatoryNestedLevel = 1;
			this.propertyGridAttributes.ToolbarVisible = false;
			this.propertyGridAttributes.HelpVisible = false;
			// All grid edits come back through this single handler, which decides by the changed
			// property's name what else to update.
			this.propertyGridAttributes.PropertiesValueChanged += PropertiesValueChangedEventHandler;

			// Init library tree
			treeViewLibrary.AllowDrop = true;
			treeViewLibrary.ImageList = smallIcons;


			if (m_XLibrary != null)
			{
				// With true, the tree is built inside BeginUpdate/EndUpdate and fully expanded.
				InitLibraryPropTree(true);
			}
			else
			{
				// Without a library, every item on the bottom strip is disabled; in this form that
				// strip holds only the Help button.
				foreach (ToolStripButton btn in toolStripBottom.Items)
				{
					btn.Enabled = false;
				}
			}

			// Reset before probing the database, so if DatabaseGetLibrarySource fails or returns
			// no element, editing stays off.
			m_bEnableEditLibrary = false;
			Pelvira.DataServices.Connection db = null;
			Pelvira.DataServices.Element el = null;
			Pelvira.DataServices.Document doc = null;
			if (XTool.DatabaseGetLibrarySource(out db, out el, out doc))
			{
				if (el != null)
				{
					m_bEnableEditLibrary = el.IsEditable();
				}
			}
			// With editing off, OK is disabled. buttonOk_Click also checks the flag before saving.
			if (!m_bEnableEditLibrary)
			{
				buttonOk.Enabled = false;
			}
		}

		/// <summary>
		/// Unlinks every property source that is still mapped, so none stays attached after the
		/// dialog closes, and then empties both maps.
		/// </summary>
		private void DynPropLibraryForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			Dictionary<TreeNode, VelraRixPropertySource>.Enumerator ie = m_mapNode2PropSource.GetEnumerator();

			while (ie.MoveNext())
			{
				ie.Current.Value.UnLink();
			}
			m_mapNode2PropSource.Clear();
			m_mapPropSource2Node.Clear();

		}

		/// <summary>
		/// Main.ProcessCmdKey gets first look at each command key. When it handles the key, the
		/// form's default processing is skipped.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if( Main.ProcessCmdKey(msg, this) ) return true;
			return base.ProcessCmdKey(ref msg, keyData);
		}
		#endregion ========================================== Form callback handlers ====
		#region ==== Control callback handlers ==========================================
		/// <summary>
		/// Saves only when a library exists and editing is allowed. In every case the dialog then
		/// closes with OK.
		/// </summary>
		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			if (m_XLibrary != null && m_bEnableEditLibrary)
			{
				String sDefFileName = XTool.GetDefaultLibraryPath();
				if (System.IO.File.Exists(sDefFileName))
				{
					// Opening with FileMode.Truncate empties the existing file before
					// XmlDocument.Save writes the whole document to the same path.
					System.IO.FileStream fl = new System.IO.FileStream(sDefFileName, System.IO.FileMode.Truncate, System.IO.FileAccess.ReadWrite);
					if (fl != null)
					{
						fl.Close();
					}
				}
				// The file is written first and XTool.DatabaseWriteLibrary is called after it.
				m_XLibrary.Doc.Save(sDefFileName);
				XTool.DatabaseWriteLibrary();
			}

			DialogResult = DialogResult.OK;
			Close();
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void toolStripButtonHelp_Click(object sender, System.EventArgs e)
		{
			// Opens the help topic for this editor by its key.
			McContext.CallHelp("MCS_HELP_ENGINEER_NETS_EDIT_ATTRIBUTES");
		}

		/// <summary>
		/// Marks F1 as handled so the default help event goes no further, then shows the same topic
		/// as the Help button.
		/// </summary>
		private void DynPropLibraryForm_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			hlpevent.Handled = true;
			this.toolStripButtonHelp_Click(null, null);

		}

		/// <summary>
		/// Steps back with wraparound. With 3 results and index 0, the index becomes 2.
		/// </summary>
		private void toolStripButtonBackResult_Click(object sender, System.EventArgs e)
		{
			if (m_listFoundPropTemplates.Count == 0) return;
			m_idxSelFoundPropTemplate--;
			if (m_idxSelFoundPropTemplate < 0)
			{
				m_idxSelFoundPropTemplate = m_listFoundPropTemplates.Count - 1;
			}
			OnTemplateResultButton();
		}

		/// <summary>
		/// Steps forward with wraparound. With 3 results and index 2, the index becomes 0.
		/// </summary>
		private void toolStripButtonNextResult_Click(object sender, System.EventArgs e)
		{
			if (m_listFoundPropTemplates.Count == 0) return;
			m_idxSelFoundPropTemplate++;
			if (m_idxSelFoundPropTemplate >= m_listFoundPropTemplates.Count)
			{
				m_idxSelFoundPropTemplate = 0;
			}
			OnTemplateResultButton();
		}
		/// <summary>
		/// Selects the current result, scrolls it into view and writes the position as index plus
		/// one, the IDS_FROM text, and the count. Index 1 of 4 results shows "2", IDS_FROM, "4".
		/// </summary>
		private void OnTemplateResultButton()
		{
			if (m_idxSelFoundPropTemplate >= 0 && m_idxSelFoundPropTemplate < m_listFoundPropTemplates.Count)
			{
				treeViewLibrary.SelectedNode = m_listFoundPropTemplates[m_idxSelFoundPropTemplate];
				m_listFoundPropTemplates[m_idxSelFoundPropTemplate].EnsureVisible();
			}
			treeViewLibrary.Update();
			labelFoundResult.Text = (m_idxSelFoundPropTemplate + 1).ToString(McContext.GetCulture()) + " " + Resources.IDS_FROM + " " + m_listFoundPropTemplates.Count.ToString(McContext.GetCulture());
		}
		#endregion ======================================= Control callback handlers ====
		#region ==== Other handlers =====================================================
		/// <summary>
		/// Rebuilds the tree and both maps from m_XLibrary.VirtualRoot and returns the property
		/// count. When bInitAtLoad is false the caller, DropProcessing, wraps the call in its own
		/// BeginUpdate/EndUpdate and restores expansion itself instead of using ExpandAll.
		/// </summary>
		protected int InitLibraryPropTree(bool bInitAtLoad)
		{
			m_mapNode2PropSource.Clear();
			m_mapPropSource2Node.Clear();
			m_nTotalPropCount = 0;

			if (bInitAtLoad)
			{
				treeViewLibrary.BeginUpdate();
			}

			// Clears the selection before Nodes.Clear so no removed node remains the selected
			// node.
			if (treeViewLibrary.SelectedNode != null)
			{
				treeViewLibrary.SelectedNode = null;
			}


			treeViewLibrary.Nodes.Clear();
			// Each root-level library node starts a depth-first build of its subtree.
			foreach (McXLibNode rootNode in this.m_XLibrary.VirtualRoot.SubNodes)
			{
				InitLibraryTreeNode(rootNode, null);
			}

			// After a rebuild the label shows the total property count, the same text an empty
			// search shows.
			labelFoundResult.Text = m_nTotalPropCount.ToString(McContext.GetCulture());
			labelFoundResult.Update();

			if (bInitAtLoad)
			{
				treeViewLibrary.ExpandAll();
			}

			// Selects the first child of the first root node. If the first root has no children,
			// nothing is selected and the grid is left untouched.
			if (treeViewLibrary.Nodes.Count > 0 && treeViewLibrary.Nodes[0].Nodes.Count > 0)
			{
				treeViewLibrary.SelectedNode = treeViewLibrary.Nodes[0].Nodes[0];
			}
			if (bInitAtLoad)
			{
				treeViewLibrary.EndUpdate();
			}
			if (treeViewLibrary.SelectedNode != null)
			{
				// Fills the grid for the initial selection made just above.
				UpdatePropertyGrid();
			}

			return m_nTotalPropCount;
		}

		/// <summary>
		/// Builds the node and its source first, then recurses into the children, and attaches the
		/// node to its parent or to the tree only afterwards. The node is already in
		/// m_mapNode2PropSource when its children are built, which is how a table column finds its
		/// table's source in MakeLibPropertySource.
		/// </summary>
		protected bool InitLibraryTreeNode(McXLibNode libNode, TreeNode topTreeNode)
		{
			if (libNode == null) return false;

			TreeNode newTreeNode = null;
			VelraRixPropertySource psrcLibNode = null;

			// MakeLibPropertySource fails only when the library node has no XML node, and then the
			// whole subtree is skipped.
			if (!MakeLibPropertySource(libNode, topTreeNode, out newTreeNode, out psrcLibNode))
			{
				return false;
			}

			if (libNode.SubNodes != null)
			{
				foreach (McXLibNode subLibNode in libNode.SubNodes)
				{
					InitLibraryTreeNode(subLibNode, newTreeNode);
				}
			}

			if (topTreeNode == null) // root item
			{
				treeViewLibrary.Nodes.Add(newTreeNode);
			}
			else
			{
				topTreeNode.Nodes.Add(newTreeNode);
			}

			return true;
		}

		/// <summary>
		/// The label comes from DisplayName and Tag from libNode.tag. The icon is chosen by XML
		/// element name and, for properties, by ctrlType. Each node that is neither a group nor a
		/// table adds one to m_nTotalPropCount.
		/// </summary>
		protected TreeNode MakeTreeNode(McXLibNode libNode)
		{
			if (libNode == null || libNode.xNode == null) return null;

			TreeNode treeNode = new TreeNode(libNode.DisplayName);
			treeNode.Tag = libNode.tag;
			// Index 0 remains for any property whose ctrlType matches none of the cases below.
			treeNode.ImageIndex = 0;

			string nodeName = libNode.xNode.Name;


			if (nodeName == "group")
			{
				treeNode.ImageIndex = 207;
			}
			else if (nodeName == "table")
			{
				treeNode.ImageIndex = 661;
			}
			else
			{
				// execute when(!) node is a property - not a group and not a table
				m_nTotalPropCount++;

				// Attribute values are compared as exact strings, so the ctrlType case must match;
				// "fixed" is compared after ToLower.
				String sCtrlType = XTool.GetAttributeValue(libNode.xNode, "ctrlType");
				String sCtrlFixed = XTool.GetAttributeValue(libNode.xNode, "fixed");


				if (sCtrlType == "EditBox")
				{
					treeNode.ImageIndex = 322; // "EditField.ico"
				}
				else if (sCtrlType == "CheckBox")
				{
					treeNode.ImageIndex = 321; // "CheckBox.ico"
				}
				else if (sCtrlType == "ComboBox")
				{
					// A ComboBox with fixed "true" or "TRUE" gets 320, the same icon as
					// SystemComboBox, and any other value gets 346.
					if (sCtrlFixed.ToLower() == "true")
					{
						treeNode.ImageIndex = 320; // "ComboBox_2.ico";
					}
					else
					{
						treeNode.ImageIndex = 346; // "ComboBox.ico"
					}
				}
				else if (sCtrlType == "SystemComboBox")
				{
					treeNode.ImageIndex = 320; // "ComboBox_2.ico";
				}
				else if (sCtrlType == "StaticBox")
				{
					treeNode.ImageIndex = 347; // "StaticText.ico"
				}
			}
			// The selected image mirrors the normal image, so the icon does not change when the
			// node is selected.
			treeNode.SelectedImageIndex = treeNode.ImageIndex;

			return treeNode;


		}

		/// <summary>
		/// Creates the tree node and a new VelraRixPropertySource whose properties mirror the
		/// node's XML attributes. A group gets userName. A table gets sysName, userName, an empty
		/// "table" row, a sync index and a row count. A prop gets five main keys plus list, range
		/// and unit settings. The pair is registered in both maps. It returns false only when
		/// MakeTreeNode returns null.
		/// </summary>
		protected bool MakeLibPropertySource(McXLibNode libNode, TreeNode parentTreeNode, out TreeNode node, out VelraRixPropertySource source)
		{
			// The out parameters are cleared first, so callers see nulls when the method fails.
			source = null; node = null;
			node = MakeTreeNode(libNode);
			if (node == null) return false;

			// make property source for current node
			source = new VelraRixPropertySource();
			// Starts from an empty property set, so the grid shows only the properties added
			// below.
			source.RemoveSystemProperties();
			source.RemoveCustomProperties();
			source.ClearTakeData();

			// Setup main information
			source.TypeName = libNode.xNode.Name;
			// Built for every node type, but only the prop branch reads it, for the value list,
			// fixed flag, limits and units.
			McDynPropertyImpl2 dptempl = XTool.MakeDynProperty(libNode, source);


			string nameMainCat = Resources.IDS_MAIN_PARAMETERS;
			string nameAddtCat = Resources.IDS_ADDITIONAL_PARAMETERS;

			if (libNode.xNode.Name == "group")
			{
				string userName = XTool.GetAttributeValue(libNode.xNode, "name");
				// The group's XML attribute is "name", but the grid property is keyed "userName".
				// UpdateXmlAttributes maps it back to "name".
				string userKey = McDynPropObject2.SystemKey2UserName("userName");
				McDynPropertyImpl2 propUserName = new McDynPropertyImpl2(source, nameMainCat,
					"userName", userKey, userName);
				source.AddProperty(propUserName);
			}
			else if (libNode.xNode.Name == "table")
			{
				// A table shows its sysName and userName from XML. The "table" row carries no
				// value; editing it triggers the row sync in the change handler.
				string keyAttr = "sysName";
				string sValAttr = XTool.GetAttributeValue(libNode.xNode, keyAttr);
				McDynPropertyImpl2 propSysName = new McDynPropertyImpl2(source, nameMainCat,
					keyAttr, McDynPropObject2.SystemKey2UserName(keyAttr), sValAttr);
				source.AddProperty(propSysName);

				keyAttr = "userName";
				sValAttr = XTool.GetAttributeValue(libNode.xNode, keyAttr);
				McDynPropertyImpl2 propUserName = new McDynPropertyImpl2(source, nameMainCat,
					keyAttr, McDynPropObject2.SystemKey2UserName(keyAttr), sValAttr);
				source.AddProperty(propUserName);

				keyAttr = "table";
				McDynPropertyImpl2 addtScopeTable = new McDynPropertyImpl2(source, nameAddtCat,
					keyAttr, McDynPropObject2.SystemKey2UserName(keyAttr), string.Empty);
				source.AddProperty(addtScopeTable);

				// A missing or non-numeric syncIndex or rowCount leaves the source's own default
				// values.
				string sSyncIndex = XTool.GetAttributeValue(libNode.xNode, "syncIndex");
				if (sSyncIndex != string.Empty)
				{
					int idxSyncIndex = 0;
					if (Int32.TryParse(sSyncIndex, out idxSyncIndex))
					{
						source.TableSyncIndex = idxSyncIndex;
					}
				}

				string sRowCount = XTool.GetAttributeValue(libNode.xNode, "rowCount");
				if (sRowCount != string.Empty)
				{
					int nRowCount = 0;
					if (Int32.TryParse(sRowCount, out nRowCount))
					{
						source.TableRowCount = nRowCount;
					}
				}
			}
			else if (libNode.xNode.Name == "prop")
			{

				string sCtrlType = XTool.GetAttributeValue(libNode.xNode, "ctrlType");
				bool bIsTableColumn = false;
				// Only a ComboBox directly under a table counts as a column. Its TypeName becomes
				// "column", and its ctrlType and fixed flag are locked below.
				if( sCtrlType == "ComboBox")
				{
					bIsTableColumn = (libNode.xNode.ParentNode.Name == "table");
				}
				if (bIsTableColumn)
				{
					source.TypeName = "column";
				}
				// Each key becomes one main-category property, initialised from the raw XML
				// attribute string and then adjusted per key.
				foreach(string key in new string[]{"sysName", "userName", "ctrlType", "dataType", "value"})
				{
					string val = XTool.GetAttributeValue(libNode.xNode, key);
					string keyUser = McDynPropObject2.SystemKey2UserName(key);
					McDynPropertyImpl2 prop = new McDynPropertyImpl2(source, nameMainCat,
						key, keyUser, val);
					if( sCtrlType == "SystemComboBox")
					{
						// Every property of a SystemComboBox is read-only.
						prop.SetReadOnly(true);
					}
					if( sCtrlType == "CheckBox" && key == "value")
					{
						// A check box value is stored as a bool so the grid uses its bool editor;
						// "True" and "true" both give true.
						prop.Value = val.ToLower() == "true"; // make System Type value !!!
					}
					// The template's list items are copied into the property's own list. Without a
					// template list the value still gets an empty list, so later code can rely on
					// a non-null list for combo boxes.
					if( sCtrlType == "ComboBox" && key == "value")
					{
						if( dptempl.SubValuesList != null)
						{
							if( prop.SubValuesList == null)
							{
								prop.SubValuesList = new List<object>();
							}
							else
							{
								prop.SubValuesList.Clear();
							}
							prop.SubValuesList.AddRange(dptempl.SubValuesList);
							prop.IsFixedList = dptempl.IsFixedList;
						}
						else
						{
							if (prop.SubValuesList == null)
							{
								prop.SubValuesList = new List<object>();
							}
							else
							{
								prop.SubValuesList.Clear();
							}
							prop.IsFixedList = dptempl.IsFixedList;
						}
					}

					if (key == "value")
					{
						// A column whose template value is not a string takes that typed value,
						// for example an int or double. It then compares equal to the typed list
						// items when the row index is looked up.
						if (bIsTableColumn && dptempl.Value.GetType() != typeof(string))
						{
							prop.Value = dptempl.Value;
						}
					}
					else if( key == "ctrlType")
					{
						// Shown by user name. The list offers EditBox, CheckBox and ComboBox, and
						// adds SystemComboBox only when it is already the current type, so it
						// cannot be chosen otherwise.
						prop.Value = McDynPropObject2.SystemKey2UserName(val); // make user input symbols control type
						prop.IsFixedList = true;
						prop.SubValuesList = new List<object>();
						prop.SubValuesList.Add(McDynPropObject2.SystemKey2UserName("EditBox"));
						prop.SubValuesList.Add(McDynPropObject2.SystemKey2UserName("CheckBox"));
						prop.SubValuesList.Add(McDynPropObject2.SystemKey2UserName("ComboBox"));
						if (val == "SystemComboBox")
						{
							prop.SubValuesList.Add(McDynPropObject2.SystemKey2UserName("SystemComboBox"));
						}
						// A table column cannot change its control type.
						if (bIsTableColumn)
						{
							prop.SetReadOnly(true);
						}
					}
					else if( key == "dataType")
					{
						// A CheckBox is locked to bool. Other controls offer string, int and real,
						// plus a special type such as layer, color, linetype or lineweight only
						// when it is the current value.
						prop.Value = McDynPropObject2.SystemKey2UserName(val); // make user input symbols control type
						prop.IsFixedList = true;
						prop.SubValuesList = new List<object>();
						if (sCtrlType == "CheckBox")
						{
							prop.SetReadOnly(true);
							prop.SubValuesList.Add(McDynPropObject2.SystemKey2UserName("bool"));
						}
						else
						{
							prop.SubValuesList.Add(McDynPropObject2.SystemKey2UserName("string"));
							prop.SubValuesList.Add(McDynPropObject2.SystemKey2UserName("int"));
							prop.SubValuesList.Add(McDynPropObject2.SystemKey2UserName("real"));
							if (val == "layer")
							{
								prop.SubValuesList.Add(McDynPropObject2.SystemKey2UserName("layer"));
							}
							else if (val == "color")
							{
								prop.SubValuesList.Add(McDynPropObject2.SystemKey2UserName("color"));
							}
							else if (val == "linetype")
							{
								prop.SubValuesList.Add(McDynPropObject2.SystemKey2UserName("linetype"));
							}
							else if (val == "lineweight")
							{
								prop.SubValuesList.Add(McDynPropObject2.SystemKey2UserName("lineweight"));
							}
						}
					}
					source.AddProperty(prop);

				}

				// The additional category starts with ListItems, a copy of the template's items or
				// an empty list. The change handler and UpdateXmlAttributes read it by this key.
				string keyAddt = "ListItems";
				string keyAddtUser = McDynPropObject2.SystemKey2UserName(keyAddt);
				McDynPropertyImpl2 addtPropListItems = new McDynPropertyImpl2(source, nameAddtCat,
					keyAddt, keyAddtUser, string.Empty);
				if (dptempl.SubValuesList != null)
				{
					if (addtPropListItems.SubValuesList == null)
					{
						addtPropListItems.SubValuesList = new List<object>();
					}
					else
					{
						addtPropListItems.SubValuesList.Clear();
					}
					addtPropListItems.SubValuesList.AddRange(dptempl.SubValuesList);
				}
				else
				{
					addtPropListItems.SubValuesList = new List<object>();
				}
				source.AddProperty(addtPropListItems);

				// Holds a bool that the "fixed" branch of the change handler copies into the value
				// property's IsFixedList. It is read-only for columns.
				keyAddt = "fixed";
				keyAddtUser = McDynPropObject2.SystemKey2UserName(keyAddt);
				McDynPropertyImpl2 addtPropFixedList = new McDynPropertyImpl2(source, nameAddtCat,
					keyAddt, keyAddtUser, dptempl.IsFixedList);
				if (bIsTableColumn)
				{
					addtPropFixedList.SetReadOnly(true);
				}
				source.AddProperty(addtPropFixedList);

				// maxCount, min and max fall back to empty strings when the template has none, so
				// these rows are always present. Empty ones are later left out of the XML.
				keyAddt = "maxCount";
				keyAddtUser = McDynPropObject2.SystemKey2UserName(keyAddt);
				McDynPropertyImpl2 addtPropMaxCountList = new McDynPropertyImpl2(source, nameAddtCat,
					keyAddt, keyAddtUser, dptempl.SubValuesMaxCount == null ? string.Empty : dptempl.SubValuesMaxCount);
				source.AddProperty(addtPropMaxCountList);

				keyAddt = "min";
				keyAddtUser = McDynPropObject2.SystemKey2UserName(keyAddt);
				McDynPropertyImpl2 addtMinValue = new McDynPropertyImpl2(source, nameAddtCat,
					keyAddt, keyAddtUser, dptempl.MinValue == null ? string.Empty : dptempl.MinValue);
				source.AddProperty(addtMinValue);

				keyAddt = "max";
				keyAddtUser = McDynPropObject2.SystemKey2UserName(keyAddt);
				McDynPropertyImpl2 addtMaxValue = new McDynPropertyImpl2(source, nameAddtCat,
					keyAddt, keyAddtUser, dptempl.MaxValue == null ? string.Empty : dptempl.MaxValue);
				source.AddProperty(addtMaxValue);

				// The category list holds the supported categories by user name. The unit list
				// below holds only the current category's units; the change handler refills it
				// when the category changes.
				keyAddt = "measureCategory";
				keyAddtUser = McDynPropObject2.SystemKey2UserName(keyAddt);
				McDynPropertyImpl2 addtPropMeasureCategoryList = new McDynPropertyImpl2(source, nameAddtCat,
					keyAddt, keyAddtUser, McDynPropObject2.SystemKey2UserName(dptempl.UnitCategory.ToString()));
				addtPropMeasureCategoryList.IsFixedList = true;
				addtPropMeasureCategoryList.SubValuesList = new List<object>();
				foreach (MeasureCategory meascategory in XTool.GetSupportedMeasureCategories())
				{
					addtPropMeasureCategoryList.SubValuesList.Add(McDynPropObject2.SystemKey2UserName(meascategory.ToString()));
				}
				source.AddProperty(addtPropMeasureCategoryList);

				keyAddt = "measureUnit";
				keyAddtUser = McDynPropObject2.SystemKey2UserName(keyAddt);
				McDynPropertyImpl2 addtPropMeasureUnitList = new McDynPropertyImpl2(source, nameAddtCat,
					keyAddt, keyAddtUser, UnitUtils.GetUnitString(dptempl.UnitCategory, dptempl.UnitName, false));
				addtPropMeasureUnitList.IsFixedList = true;
				addtPropMeasureUnitList.SubValuesList = new List<object>();
				foreach (Name unitname in XTool.GetMeasureCategoryUnitsList(dptempl.UnitCategory))
				{
					string sUnitName = UnitUtils.GetUnitString(dptempl.UnitCategory, unitname, false);
					addtPropMeasureUnitList.SubValuesList.Add(sUnitName);
				}
				source.AddProperty(addtPropMeasureUnitList);

				// Links a column to its table's source in both directions. This needs the parent
				// tree node to be in the map already, which InitLibraryTreeNode and
				// OnAddNewLibraryNode both ensure.
				if (bIsTableColumn && parentTreeNode != null)
				{
					VelraRixPropertySource masterSrc = null;
					if( m_mapNode2PropSource.TryGetValue(parentTreeNode, out masterSrc))
					{
						source.SetParent(masterSrc);
						masterSrc.AddSubSource(source);
					}
				}
			}

			// Each call creates a new node and a new source, so Dictionary.Add never meets an
			// existing key here.
			m_mapNode2PropSource.Add(node, source);
			m_mapPropSource2Node.Add(source, node);

			return true;
		}

		private void textBoxFindTemplate_TextChanged(object sender, System.EventArgs e)
		{
			// Enabling an already running timer does not restart it; the search on its tick uses
			// the text as it is then.
			timerLibrary.Enabled = true;
		}

		private void timerLibrary_Tick(object sender, System.EventArgs e)
		{
			timerLibrary.Enabled = false;
			HighlightTreeViewItems(treeViewLibrary, textBoxFindTemplate.Text);
		}

		/// <summary>
		/// Empty text clears the search. Otherwise the old highlight is cleared without repainting,
		/// the lowercased text goes to FindNodes, and the first hit is selected with the navigation
		/// buttons enabled. No hits shows "0", IDS_FROM, "0" on a red background and clears the
		/// selection. Returns the hit count.
		/// </summary>
		private int HighlightTreeViewItems(McTreeViewEx treeView, string sSelText)
		{
			if (treeView == null)
			{
				return 0; // unprocessed
			}

			// если шаблон поиска нулевой, то снимаем якорь поиска и восстанавливаем 
			// нормальный стиль и выделение всех нодов, без фокуса.
			if (sSelText == string.Empty)
			{
				UnhighlightTreeViewItems(treeView, true);
				return 0;
			}
			// No repaint here because the new search repaints at the end.
			UnhighlightTreeViewItems(treeView, false);
			treeView.FindNodes(sSelText.ToLowerInvariant());
			m_listFoundPropTemplates = treeView.FoundNodes;

			if (m_listFoundPropTemplates.Count > 0)
			{
				// Index 0 matches the "1" written into the label just below.
				m_idxSelFoundPropTemplate = 0;
				treeView.SelectedNode = m_listFoundPropTemplates[0];
				m_listFoundPropTemplates[0].EnsureVisible();
				labelFoundResult.Text = "1 " + Resources.IDS_FROM + " " + m_listFoundPropTemplates.Count.ToString(McContext.GetCulture());
				labelFoundResult.BackColor = this.BackColor;
				toolStripButtonBackResult.Enabled = true;
				toolStripButtonNextResult.Enabled = true;
			}
			else
			{
				labelFoundResult.Text = "0 " + Resources.IDS_FROM + " 0";
				labelFoundResult.BackColor = System.Drawing.Color.Red;
				m_idxSelFoundPropTemplate = -1;
				treeView.SelectedNodes = null;
			}
			labelFoundResult.Update();
			treeView.Update();

			return m_listFoundPropTemplates.Count;
		}

		/// <summary>
		/// Resets all search state: no found or selected nodes, label back to the total property
		/// count and default color, navigation disabled, index -1. With bUpdateNow false the
		/// repaint is left to the caller. Returns the count of root nodes.
		/// </summary>
		private int UnhighlightTreeViewItems(McTreeViewEx treeView, bool bUpdateNow)
		{
			if (treeView == null)
			{
				return 0; // unprocessed
			}
			treeView.FoundNodes = null;
			treeView.SelectedNodes = null;
			labelFoundResult.Text = m_nTotalPropCount.ToString(McContext.GetCulture());
			labelFoundResult.BackColor = this.BackColor;
			toolStripButtonBackResult.Enabled = false;
			toolStripButtonNextResult.Enabled = false;
			m_idxSelFoundPropTemplate = -1;
			m_listFoundPropTemplates.Clear();
			if (bUpdateNow)
			{
				treeView.Update();
				labelFoundResult.Update();
			}

			return treeView.Nodes.Count;
		}

		/// <summary>
		/// Ignores events for nodes that are not selected, so only a real selection reloads the
		/// grid.
		/// </summary>
		private void treeViewLibrary_AfterSelect(object sender, TreeViewEventArgs e)
		{

			if (e == null || e.Node == null || !e.Node.IsSelected)
			{
				return;
			}
			UpdatePropertyGrid();
		}

		/// <summary>
		/// Resolves each grid owner through its source entity to a VelraRixPropertySource, then
		/// branches on the changed property's name to reset dependent properties on every edited
		/// source. It ends by writing all collected nodes back to XML.
		/// </summary>
		public void PropertiesValueChangedEventHandler(object sender, PropertiesValueChangedEventArgs e)
		{
			List<TreeNode> updatedNodes = new List<TreeNode>();

			// Starts from the whole selection so the edit reaches the XML of every selected node,
			// not just the one shown.
			if (treeViewLibrary.SelectedNodes != null && treeViewLibrary.SelectedNodes.Count > 0)
			{
				updatedNodes.AddRange(treeViewLibrary.SelectedNodes);
			}

			List<VelraRixPropertySource> EditedSources = new List<VelraRixPropertySource>();
			foreach (object objOwner in e.Owners)
			{
				McProperties owner = objOwner as McProperties;
				if (owner != null)
				{
					// The chain goes from the property object to its entity to the source it
					// wraps; owners of any other kind are ignored.
					McDbEntity entity = owner.Source.Cast<McDbEntity>();
					if (entity != null)
					{
						VelraRixPropertySource src = ((McDbObject)entity).Entity as VelraRixPropertySource;
						if( src != null)
						{
							EditedSources.Add(src);
						}
					}
				}
			}

			// if no source selected - no edit processing.
			if (EditedSources.Count == 0)
			{
				return;
			}

			// ==== Attribute control type Changed =============================
			if ("ctrlType" == e.ChangedItem.PropertyDescriptor.Name)
			{
				// The grid shows user names, so the value is converted back to its system key
				// before comparing.
				string stype = McDynPropObject2.UserName2SystemKey(e.ChangedItem.Value as string);
				// Switching to CheckBox locks dataType to bool and sets value to true without a
				// list. Nothing changes when dataType is already bool.
				if ("CheckBox" == stype)
				{
					foreach (VelraRixPropertySource prop in EditedSources)
					{
						McDynPropertyImpl2 propDataType = prop.GetProperty("dataType") as McDynPropertyImpl2;
						if (propDataType != null)
						{
							if ("bool" != McDynPropObject2.UserName2SystemKey(propDataType.Value as string))
							{
								propDataType.Value = McDynPropObject2.SystemKey2UserName("bool");
								propDataType.SetReadOnly(true);
								if (!propDataType.SubValuesList.Contains(McDynPropObject2.SystemKey2UserName("bool")))
								{
									propDataType.SubValuesList.Add(McDynPropObject2.SystemKey2UserName("bool"));
								}
								McDynPropertyImpl2 propValue = prop.GetProperty("value") as McDynPropertyImpl2;
								if (propValue != null)
								{
									propValue.Value = true; // System value type
									if( propValue.SubValuesList != null)
									{
										propValue.SubValuesList.Clear();
										propValue.SubValuesList = null;
										propValue.IsFixedList = false;
									}
								}
							}
						}
					}

				}
				else if ("EditBox" == stype)
				{
					foreach (VelraRixPropertySource prop in EditedSources)
					{
						McDynPropertyImpl2 propDataType = prop.GetProperty("dataType") as McDynPropertyImpl2;
						if (propDataType != null)
						{

							propDataType.Value = McDynPropObject2.SystemKey2UserName("string");
							propDataType.SetReadOnly(false);
							int idx = propDataType.SubValuesList.IndexOf(McDynPropObject2.SystemKey2UserName("bool"));
							if (-1 < idx)
							{
								propDataType.SubValuesList.RemoveAt(idx);
							}
							McDynPropertyImpl2 propValue = prop.GetProperty("value") as McDynPropertyImpl2;
							if (propValue != null)
							{
								propValue.Value = string.Empty;
								if (propValue.SubValuesList != null)
								{
									propValue.SubValuesList.Clear();
									propValue.SubValuesList = null;
									propValue.IsFixedList = false;
								}
							}
						}
					}
				}
				else if ("ComboBox" == stype)
				{
					foreach (VelraRixPropertySource prop in EditedSources)
					{
						McDynPropertyImpl2 propDataType = prop.GetProperty("dataType") as McDynPropertyImpl2;
						if (propDataType != null)
						{

							propDataType.Value = McDynPropObject2.SystemKey2UserName("string");
							propDataType.SetReadOnly(false);
							int idx = propDataType.SubValuesList.IndexOf(McDynPropObject2.SystemKey2UserName("bool"));
							if (-1 < idx)
							{
								propDataType.SubValuesList.RemoveAt(idx);
							}
							McDynPropertyImpl2 propFixed = prop.GetProperty("fixed") as McDynPropertyImpl2;
							if (propFixed != null)
							{
								propFixed.Value = true;

							}
							McDynPropertyImpl2 propValue = prop.GetProperty("value") as McDynPropertyImpl2;
							if (propValue != null)
							{
								if (propValue.SubValuesList == null)
								{
									propValue.SubValuesList = new List<object>();

								}
								else
								{
									propValue.SubValuesList.Clear();

								}
								propValue.SubValuesList.Add(Resources.IDS_STRING + "1");
								propValue.SubValuesList.Add(Resources.IDS_STRING + "2");
								propValue.Value = propValue.SubValuesList[0];
								propValue.IsFixedList = true;
							}
							McDynPropertyImpl2 propSubItems = prop.GetProperty("ListItems") as McDynPropertyImpl2;
							if (propSubItems != null)
							{
								if (propSubItems.SubValuesList == null)
								{
									propSubItems.SubValuesList = new List<object>();

								}
								else
								{
									propSubItems.SubValuesList.Clear();

								}
								propSubItems.SubValuesList.Add(Resources.IDS_STRING + "1");
								propSubItems.SubValuesList.Add(Resources.IDS_STRING + "2");
							}
						}
					}
				}
				// Both refreshes are needed because the node icon depends on ctrlType and the grid
				// rows changed.
				UpdateSelectedNodes();
				UpdatePropertyGrid();
			}
			// ==== Attributes category Altered =======================================
			else if ("measureCategory" == e.ChangedItem.PropertyDescriptor.Name)
			{
				// The unit is reset to the first unit of the new category and the unit list is
				// refilled. A source whose unit already matches is left alone.
				MeasureCategory measureCategory = XTool.GetMeasureCategoryFromString(McDynPropObject2.UserName2SystemKey(e.ChangedItem.Value as string));
				List<Name> measUnitsList = XTool.GetMeasureCategoryUnitsList(measureCategory);
				foreach (VelraRixPropertySource prop in EditedSources)
				{
					McDynPropertyImpl2 propDataType = prop.GetProperty("measureUnit") as McDynPropertyImpl2;
					if (propDataType != null)
					{
						string sMeasureUnitName = UnitUtils.GetUnitString(measureCategory, measUnitsList[0], false);
						if (sMeasureUnitName != ((string)propDataType.Value))
						{
							propDataType.Value = sMeasureUnitName;

							if (propDataType.SubValuesList == null)
							{
								propDataType.SubValuesList = new List<object>();

							}
							else
							{
								propDataType.SubValuesList.Clear();

							}
							foreach (Name unitname in measUnitsList)
							{
								string unitName = UnitUtils.GetUnitString(measureCategory, unitname, false);
								propDataType.SubValuesList.Add(unitName);
							}
						}
					}
				}
				UpdatePropertyGrid();
			}
			// ==== Attributes display list values constraint Changed =====================
			else if ("fixed" == e.ChangedItem.PropertyDescriptor.Name)
			{
				// Copies the new fixed flag onto each source's value property so the grid allows
				// or blocks free text.
				bool bFixed = (bool)e.ChangedItem.Value;
				foreach (VelraRixPropertySource prop in EditedSources)
				{
					McDynPropertyImpl2 propDataValue = prop.GetProperty("value") as McDynPropertyImpl2;
					if (propDataValue != null)
					{
						propDataValue.IsFixedList = bFixed;
					}

				}
				UpdateSelectedNodes();
				UpdatePropertyGrid();
			}
			// ==== Attributes data type Changed =======================================
			else if ("dataType" == e.ChangedItem.PropertyDescriptor.Name)
			{
				// Regenerates value and lists with sample values of the new type: int gives 1, 2;
				// real gives 1.1, 2.1; string gives IDS_STRING plus "1", "2". Other properties
				// always get 2 items, while columns keep their current count so a table's columns
				// keep matching row counts.
				string sActualDataType = McDynPropObject2.UserName2SystemKey(e.ChangedItem.Value as string);
				if (sActualDataType == "int")
				{
					foreach (VelraRixPropertySource prop in EditedSources)
					{
						McDynPropertyImpl2 propDataValue = prop.GetProperty("value") as McDynPropertyImpl2;
						if (propDataValue != null)
						{
							propDataValue.Value = 1;
							if (propDataValue.SubValuesList != null)
							{
								int nCount = propDataValue.SubValuesList.Count;
								if (prop.TypeName != "column") 
								{
									nCount = 2;
								}
								propDataValue.SubValuesList.Clear();
								for (int i = 0; i < nCount; i++)
								{
									propDataValue.SubValuesList.Add(i + 1);
								}
								// A column's value follows its table's row. For a 3-item column
								// with TableSyncIndex 2 switching to real, the list is 1.1, 2.1,
								// 3.1 and the value becomes 3.1.
								if (prop.TypeName == "column" && prop.ParentSource != null && prop.ParentSource.TypeName == "table"
									&& prop.ParentSource.TableSyncIndex > -1 && prop.ParentSource.TableSyncIndex < propDataValue.SubValuesList.Count)
								{
									propDataValue.Value = propDataValue.SubValuesList[prop.ParentSource.TableSyncIndex];
								}
							}
						}
						McDynPropertyImpl2 propListItems = prop.GetProperty("ListItems") as McDynPropertyImpl2;
						// ListItems is regenerated only when the value property has a list, using
						// the same count rule as the value list.
						if (propListItems != null && propDataValue.SubValuesList != null)
						{
							int nCount = propListItems.SubValuesList.Count;
							if (prop.TypeName != "column")
							{
								nCount = 2;
							}
							propListItems.SubValuesList.Clear();
							for (int i = 0; i < nCount; i++)
							{
								propListItems.SubValuesList.Add(i + 1);
							}
						}
					}
				}
				else if (sActualDataType == "real")
				{
					foreach (VelraRixPropertySource prop in EditedSources)
					{
						McDynPropertyImpl2 propDataValue = prop.GetProperty("value") as McDynPropertyImpl2;
						if (propDataValue != null)
						{
							propDataValue.Value = 1.1;
							if (propDataValue.SubValuesList != null)
							{
								int nCount = propDataValue.SubValuesList.Count;
								if (prop.TypeName != "column")
								{
									nCount = 2;
								}
								propDataValue.SubValuesList.Clear();
								for (int i = 0; i < nCount; i++)
								{
									propDataValue.SubValuesList.Add(1.1 + i);
								}
								if (prop.TypeName == "column" && prop.ParentSource != null && prop.ParentSource.TypeName == "table"
									&& prop.ParentSource.TableSyncIndex > -1 && prop.ParentSource.TableSyncIndex < propDataValue.SubValuesList.Count)
								{
									propDataValue.Value = propDataValue.SubValuesList[prop.ParentSource.TableSyncIndex];
								}
							}
						}
						McDynPropertyImpl2 propListItems = prop.GetProperty("ListItems") as McDynPropertyImpl2;
						if (propListItems != null && propDataValue.SubValuesList != null)
						{
							int nCount = propListItems.SubValuesList.Count;
							if (prop.TypeName != "column")
							{
								nCount = 2;
							}
							propListItems.SubValuesList.Clear();
							for (int i = 0; i < nCount; i++)
							{
								propListItems.SubValuesList.Add(1.1 + i);
							}
						}
					}
				}
				else if (sActualDataType == "string")
				{
					foreach (VelraRixPropertySource prop in EditedSources)
					{
						McDynPropertyImpl2 propDataValue = prop.GetProperty("value") as McDynPropertyImpl2;
						if (propDataValue != null)
						{
							propDataValue.Value = Resources.IDS_STRING + "1";
							if (propDataValue.SubValuesList != null)
							{
								int nCount = propDataValue.SubValuesList.Count;
								if (prop.TypeName != "column")
								{
									nCount = 2;
								}
								propDataValue.SubValuesList.Clear();
								for (int i = 0; i < nCount; i++)
								{
									propDataValue.SubValuesList.Add(Resources.IDS_STRING + (i + 1).ToString(McContext.GetCulture()));
								}
								if (prop.TypeName == "column" && prop.ParentSource != null && prop.ParentSource.TypeName == "table"
									&& prop.ParentSource.TableSyncIndex > -1 && prop.ParentSource.TableSyncIndex < propDataValue.SubValuesList.Count)
								{
									propDataValue.Value = propDataValue.SubValuesList[prop.ParentSource.TableSyncIndex];
								}
							}
						}
						McDynPropertyImpl2 propListItems = prop.GetProperty("ListItems") as McDynPropertyImpl2;
						if (propListItems != null && propDataValue.SubValuesList != null)
						{
							int nCount = propListItems.SubValuesList.Count;
							if (prop.TypeName != "column")
							{
								nCount = 2;
							}
							propListItems.SubValuesList.Clear();
							for (int i = 0; i < nCount; i++)
							{
								propListItems.SubValuesList.Add(Resources.IDS_STRING + (i + 1).ToString(McContext.GetCulture()));
							}
						}
					}
				}
				UpdatePropertyGrid();
			}
			// ==== Attribute column name Changed =============================
			else if ("userName" == e.ChangedItem.PropertyDescriptor.Name)
			{
				UpdateSelectedNodes();
			}
			// ==== Attribute value list Changed =============================
			else if ("ListItems" == e.ChangedItem.PropertyDescriptor.Name)
			{
				UpdatePropertyGrid();
			}

			// ==== Attributes current value Changed=========================================
			else if ("value" == e.ChangedItem.PropertyDescriptor.Name)
			{
				bool bUpdateProps = false;
				foreach (VelraRixPropertySource src in EditedSources)
				{
					if (src.ParentSource == null) continue;
					if (src.TypeName != "column") continue;
				    McDynPropertyImpl2 propDataValue = src.GetProperty("value") as McDynPropertyImpl2;
				    if (propDataValue == null) continue;
				    if (propDataValue.SubValuesList == null) continue;
				    // IndexOf compares with Equals, so a typed value such as int 2 matches a boxed
				    // 2 in the list.
				    int nSyncIndex =  propDataValue.SubValuesList.IndexOf(propDataValue.Value);
				    if (nSyncIndex < 0) continue; // unknown

				    TreeNode nodeTable = null;

				    if (m_mapPropSource2Node.TryGetValue(src.ParentSource, out nodeTable))
				    {
					    // The sync index is stored only when the table's tree node still resolves
					    // to a library node.
					    McXLibNode libTable = m_XLibrary.GetLibraryNode((long)nodeTable.Tag);
					    if (libTable != null)
					    {
						    src.ParentSource.TableSyncIndex = nSyncIndex;
						    updatedNodes.Add(nodeTable);
					    }
				    }
				    // A table with a single column has no other columns to move.
				    if (src.ParentSource.SubSources.Count > 1)
				    {
					    // sync all column values with table row values
					    foreach (VelraRixPropertySource srcSub in src.ParentSource.SubSources)
					    {
						    if (srcSub.ID == src.ID) continue;
						    McDynPropertyImpl2 propValue = srcSub.GetProperty("value") as McDynPropertyImpl2;
						    if (propValue == null) continue;
						    if (propValue.SubValuesList == null) continue;
						    if (nSyncIndex >= propValue.SubValuesList.Count) continue;
						    propValue.SetValue(propValue.SubValuesList[nSyncIndex]);

						    TreeNode nodeProp = null;
						    if (m_mapPropSource2Node.TryGetValue(srcSub, out nodeProp))
						    {
							    updatedNodes.Add(nodeProp);
						    }
					    }
				    }
				    bUpdateProps = true;
				    break;
				}
				if (bUpdateProps)
				{
					UpdatePropertyGrid();
				}
			}
			// ==== Table sync index changed ==========================
			else if ("table" == e.ChangedItem.PropertyDescriptor.Name)
			{
				foreach (VelraRixPropertySource src in EditedSources)
				{
					if (src.TypeName != "table") continue;
					int nSyncIndex = src.TableSyncIndex;
					if (src.SubSources.Count <= 1) break; // nothing to do - table must have minimum one column
					// sync all column values with table row values
					foreach (VelraRixPropertySource srcSub in src.SubSources)
					{
						McDynPropertyImpl2 propValue = srcSub.GetProperty("value") as McDynPropertyImpl2;
						if (propValue == null) continue;
						if (propValue.SubValuesList == null) continue;
						if (nSyncIndex >= propValue.SubValuesList.Count) continue;
						propValue.SetValue(propValue.SubValuesList[nSyncIndex]);

						TreeNode nodeProp = null;
						if (m_mapPropSource2Node.TryGetValue(srcSub, out nodeProp))
						{
							updatedNodes.Add(nodeProp);
						}
					}
					break;
				}
				UpdatePropertyGrid();
			}
			// Runs after every branch, including names that match none, so the selection is always
			// written back.
			UpdateXmlAttributes(updatedNodes);
		}

		/// <summary>
		/// For each node that has a source and an XML node: a group writes userName into "name"; a
		/// table writes name and sysName when those attributes exist and always writes syncIndex
		/// and rowCount; a prop rewrites its attributes from its properties.
		/// </summary>
		public void UpdateXmlAttributes(List<TreeNode> UpdatedNodes)
		{
			// update xml node attributes for selected nodes
			if (UpdatedNodes == null || UpdatedNodes.Count == 0)
			{
				return;
			}
			foreach (TreeNode nodeUpdated in UpdatedNodes)
			{
				VelraRixPropertySource psrcNode = null;
				if (m_mapNode2PropSource.TryGetValue(nodeUpdated, out psrcNode))
				{
					McXLibNode libNode = m_XLibrary.GetLibraryNode((long)nodeUpdated.Tag);
					if (libNode != null && libNode.xNode != null)
					{
						if (libNode.xNode.Name == "group")
						{
							McDynPropertyImpl2 propUserName = psrcNode.GetProperty("userName") as McDynPropertyImpl2;
							XmlAttribute attrName = XTool.GetAttribute(libNode.xNode, "name");
							if (attrName != null && propUserName != null)
							{
								// The casts expect userName and sysName to hold strings.
								attrName.Value = (string)propUserName.Value;
							}
						}
						else if (libNode.xNode.Name == "table")
						{
							McDynPropertyImpl2 propUserName = psrcNode.GetProperty("userName") as McDynPropertyImpl2;
							XmlAttribute attrName = XTool.GetAttribute(libNode.xNode, "name");
							if (attrName != null && propUserName != null)
							{
								attrName.Value = (string)propUserName.Value;
							}
							// add synchronize attributes
							McDynPropertyImpl2 propSysName = psrcNode.GetProperty("sysName") as McDynPropertyImpl2;
							XmlAttribute attrSysName = XTool.GetAttribute(libNode.xNode, "sysName");
							if (attrSysName != null && propSysName != null)
							{
								attrSysName.Value = (string)propSysName.Value;
							}
							// The numbers are written with McContext's culture, the same one used
							// when they are formatted elsewhere in this form.
							int nSyncIndex = psrcNode.TableSyncIndex;
							XmlAttribute attrSyncIndex = XTool.GetAttribute(libNode.xNode, "syncIndex");
							if (attrSyncIndex != null)
							{
								attrSyncIndex.Value = nSyncIndex.ToString(McContext.GetCulture());
							}
							else
							{
								XTool.AddCreateAttribute(libNode.xNode, "syncIndex", nSyncIndex.ToString(McContext.GetCulture()));
							}
							int nRowCount = psrcNode.TableRowCount;
							XmlAttribute attrRowCount = XTool.GetAttribute(libNode.xNode, "rowCount");
							if (attrRowCount != null)
							{
								attrRowCount.Value = nRowCount.ToString(McContext.GetCulture());
							}
							else
							{
								XTool.AddCreateAttribute(libNode.xNode, "rowCount", nRowCount.ToString(McContext.GetCulture()));
							}
						}
						else // prop
						{
							// All attributes are removed first, so only attributes that have a
							// matching property in the source end up on the element.
							libNode.xNode.Attributes.RemoveAll();

							foreach (McDynPropertyImpl2 prop in psrcNode.GetProperties())
							{
								string propValue = string.Empty;
								if (prop.Value != null)
								{
									// Non-null values are turned into strings. Bools become
									// lowercase "true" or "false", matching how check box values
									// and fixed are read back.
									propValue = Pelvira.Util.ObjectToString(prop.Value);
								}
								if (prop.Value is bool)
								{
									propValue = (bool)prop.Value ? "true" : "false";
								}
								// The attribute name is recovered from the property's display name
								// by the reverse key mapping.
								string keyAttr = McDynPropObject2.UserName2SystemKey(prop.DisplayName);
								// These fields are stored by system key, not by the user-facing
								// name shown in the grid.
								if (keyAttr == "ctrlType" ||
									keyAttr == "dataType" ||
									keyAttr == "measureCategory")
								{
									propValue = McDynPropObject2.UserName2SystemKey(propValue);
								}
								else if (keyAttr == "measureUnit")
								{
									McDynPropertyImpl2 propMeasureCategory =
										psrcNode.GetProperty("measureCategory") as McDynPropertyImpl2;
									if (propMeasureCategory != null)
									{
										MeasureCategory measureCategory = 
											XTool.GetMeasureCategoryFromString(McDynPropObject2.UserName2SystemKey(propMeasureCategory.Value as string));
										List<Name> listMeasureUnits = 
											XTool.GetMeasureCategoryUnitsList(measureCategory);
										foreach (Name measureUnit in listMeasureUnits)
										{
											if (propValue == UnitUtils.GetUnitString(measureCategory, measureUnit, false))
											{
												propValue = measureUnit.ToString();
												break;
											}
										}
									}
								}
								// Empty values are left out, except value and ListItems, so an
								// empty min or max is omitted while an empty value attribute is
								// still written.
								if (propValue != string.Empty || keyAttr == "value" || keyAttr == "ListItems")
								{
									if (keyAttr != "ListItems")
									{
										XmlAttribute attrName = XTool.GetAttribute(libNode.xNode, keyAttr);
										if (attrName == null)
										{
											attrName = XTool.AddCreateAttribute(libNode.xNode, keyAttr, propValue);
										}
										else
										{
											attrName.Value = propValue;
										}
									}
									if (keyAttr == "ListItems")
									{
										// Items go into a ListItems child element, reusing and
										// emptying one that already exists, with one item element
										// per entry. A new ListItems element is appended only
										// after it is filled.
										if (prop.SubValuesList != null)
										{
											bool bCreateListItemsNode = false;
											XmlNode nodeListItemsExist = libNode.xNode.SelectSingleNode("ListItems");

											if (nodeListItemsExist == null)
											{
												nodeListItemsExist = libNode.xNode.OwnerDocument.CreateElement("ListItems");
												bCreateListItemsNode = true;
											}
											else
											{
												nodeListItemsExist.RemoveAll();
											}
											for (int i = 0; i < prop.SubValuesList.Count; i++)
											{
												string sItem = Pelvira.Util.ObjectToString(prop.SubValuesList[i]);
												// Empty entries are skipped, and a single-space
												// entry in last position is dropped.
												if (sItem == string.Empty) continue;
												if (sItem == " " && i == prop.SubValuesList.Count - 1) continue;
												if (i == prop.SubValuesList.Count - 1 && sItem == " ") continue;
												XmlNode nodeNewItem = nodeListItemsExist.OwnerDocument.CreateElement("item");
												nodeNewItem.InnerText = sItem;
												nodeListItemsExist.AppendChild(nodeNewItem);
											}
											if (bCreateListItemsNode)
											{
												libNode.xNode.AppendChild(nodeListItemsExist);
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Refreshes the label and icon of the selected nodes from their sources, using the same
		/// index rules as MakeTreeNode. Group nodes keep their icon. Tables have no ctrlType
		/// property, so the empty type matches no case and their icon stays too.
		/// </summary>
		public void UpdateSelectedNodes()
		{
			List<TreeNode> updatedNodes = treeViewLibrary.SelectedNodes;
			if (updatedNodes.Count == 0)
			{
				return;
			}

			// update header string at selected node
			treeViewLibrary.BeginUpdate();
			foreach (TreeNode nodeSelected in updatedNodes)
			{
				VelraRixPropertySource psrcNode = null;
				if (m_mapNode2PropSource.TryGetValue(nodeSelected, out psrcNode))
				{
					McDynPropertyImpl2 propUserName = psrcNode.GetProperty("userName") as McDynPropertyImpl2;
					if (propUserName != null)
					{
						nodeSelected.Text = (string)propUserName.Value;
					}
					if (nodeSelected.ImageIndex != 207)
					{
						string sCtrlType = string.Empty;
						McDynPropertyImpl2 propCtrlType = psrcNode.GetProperty("ctrlType") as McDynPropertyImpl2;
						if (propCtrlType != null)
						{
							sCtrlType = McDynPropObject2.UserName2SystemKey((string)propCtrlType.Value);
						}
						if (sCtrlType == "EditBox")
						{
							nodeSelected.ImageIndex = 322;
						}
						else if (sCtrlType == "CheckBox")
						{
							nodeSelected.ImageIndex = 321;
						}
						else if (sCtrlType == "ComboBox")
						{
							bool bFixedList = false;
							McDynPropertyImpl2 propFixed = psrcNode.GetProperty("fixed") as McDynPropertyImpl2;
							if (propFixed != null)
							{
								// The fixed property holds a bool, as set up in
								// MakeLibPropertySource.
								bFixedList = (bool)propFixed.Value;
							}
							if (bFixedList)
							{
								nodeSelected.ImageIndex = 320;
							}
							else
							{
								nodeSelected.ImageIndex = 346;
							}
						}
						else if (sCtrlType == "SystemComboBox")
						{
							nodeSelected.ImageIndex = 320;
						}
						else if (sCtrlType == "StaticBox")
						{
							nodeSelected.ImageIndex = 347;
						}
						nodeSelected.SelectedImageIndex = nodeSelected.ImageIndex;
					}
				}
			}
			// Pairs with the BeginUpdate above so the tree repaints once for all selected nodes.
			treeViewLibrary.EndUpdate();
		}

		/// <summary>
		/// Puts one McProperties per selected node into the grid, in selection order; a node
		/// without a source leaves a null entry. No library or an empty selection clears the grid.
		/// </summary>
		public void UpdatePropertyGrid()
		{
			List<TreeNode> selNodes = treeViewLibrary.SelectedNodes;
			if (m_XLibrary == null || selNodes.Count == 0)
			{
				propertyGridAttributes.SelectedObjects = null;
				return;
			}

			McProperties[] propObjects = new McProperties[selNodes.Count];
			for (int i = 0; i < selNodes.Count; i++)
			{
				TreeNode selNode = selNodes[i];

				VelraRixPropertySource psrcNode = null;
				if (m_mapNode2PropSource.TryGetValue(selNode, out psrcNode))
				{
					propObjects[i] = psrcNode.DbEntity.ObjectProperties;
				}
			}
			propertyGridAttributes.SelectedObjects = propObjects;
		}
		#region ==== DragDrop ===========================================================
		/// <summary>
		/// Collects the selected nodes and all their leaf descendants into m_hsetSelLibNodeTags and
		/// turns them into drag text. A left-button drag offers Move and a right-button drag offers
		/// Copy; both also allow Scroll.
		/// </summary>
		private void treeViewLibrary_ItemDrag(object sender, ItemDragEventArgs e)
		{

			List<McXLibNode> listNodes = GetSelectedLibNodeList(ref m_hsetSelLibNodeTags);
			if (m_XLibrary != null && listNodes != null)
			{
				string sDragText = String.Empty;
				if (McXPropLibrary.LibNodes2Text(listNodes, ref sDragText) > 0)
				{
					DragDropEffects flags = DragDropEffects.Scroll | DragDropEffects.Move;
					if (e.Button == MouseButtons.Right)
					{
						flags = DragDropEffects.Scroll | DragDropEffects.Copy;
					}
					treeViewLibrary.DoDragDrop(sDragText, flags);
				}
			}
		}

		/// <summary>
		/// Accepts only drag data that McXPropLibrary can read and auto-scrolls near the edges. It
		/// refuses a drop onto a selected node or onto any dragged node. DragOver reuses this
		/// method.
		/// </summary>
		private void treeViewLibrary_DragEnter(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.None;
			String sText = McXPropLibrary.ReadDragData(e);
			if (m_XLibrary == null || sText == null)
			{
				return;
			}
			Point ptAtClient = treeViewLibrary.PointToClient(new Point(e.X, e.Y));
			TreeViewHitTestInfo hitInfo = treeViewLibrary.HitTest(ptAtClient);

			if (hitInfo == null)
			{
				return;
			}
			OnDragOver_AutoScroll(hitInfo.Node, ptAtClient, e.AllowedEffect);
			if (hitInfo.Node != null)
			{
				if (hitInfo.Node.IsSelected) return;
				if (m_hsetSelLibNodeTags.Contains((long)hitInfo.Node.Tag)) return;
			}
			// A point with no node under it also accepts the drop, which DragDrop resolves to the
			// library root.
			e.Effect = e.AllowedEffect;
		}
		/// <summary>
		/// Runs only when Scroll is allowed. Within 16 pixels of the top or bottom edge, it reveals
		/// the hidden previous or next sibling, or else the previous or next visible node. With a
		/// tree 300 pixels high, a point at y 290 is past 284 and scrolls downward.
		/// </summary>
		private bool OnDragOver_AutoScroll(TreeNode overNode, Point ptDrop, DragDropEffects Effect)
		{
			if (overNode == null || ((int)Effect & (int)DragDropEffects.Scroll) != (int)DragDropEffects.Scroll)
				return false;
			overNode.EnsureVisible(); // try scroll to end and beginbottom, has top
			if (ptDrop.Y < 16) // 16 pixels - standard feedback indent
			{
				if (overNode.PrevNode != null && !overNode.PrevNode.IsVisible)
				{
					overNode.PrevNode.EnsureVisible(); // try scroll to end and beginbottom, has top
				}
				else if (overNode.PrevVisibleNode != null && !overNode.PrevVisibleNode.IsVisible)
				{
					overNode.PrevVisibleNode.EnsureVisible(); // try scroll to end and beginbottom, has top
				}
			}
			else if (ptDrop.Y > treeViewLibrary.Height - 16)
			{
				if (overNode.NextNode != null && !overNode.NextNode.IsVisible)
				{
					overNode.NextNode.EnsureVisible(); // try scroll to end and beginbottom, has top
				}
				else if (overNode.NextVisibleNode != null && !overNode.NextVisibleNode.IsVisible)
				{
					overNode.NextVisibleNode.EnsureVisible(); // try scroll to end and beginbottom, has top
				}
			}

			return true;
		}
		private void treeViewLibrary_DragOver(object sender, DragEventArgs e)
		{
			treeViewLibrary_DragEnter(sender, e);
		}

		/// <summary>
		/// Records the effect and the target, then leaves the real work to timerOnDrop so the drag
		/// operation finishes first. The target is the hit group, or the hit node's parent
		/// otherwise. Dropping on empty space or on a top-level non-group gives null, the root.
		/// </summary>
		private void treeViewLibrary_DragDrop(object sender, DragEventArgs e)
		{
			m_DragDropEffect = e.Effect;
			m_nodeDragDropTarget = null;

			String sText = McXPropLibrary.ReadDragData(e);
			if (m_XLibrary == null || sText == null || m_hsetSelLibNodeTags.Count == 0)
			{
				return;
			}
			Point ptAtClient = treeViewLibrary.PointToClient(new Point(e.X, e.Y));
			TreeViewHitTestInfo hitInfo = treeViewLibrary.HitTest(ptAtClient);

			if (hitInfo == null)
			{
				return;
			}
			m_nodeDragDropTarget = null;
			if (hitInfo.Node != null)
			{
				m_nodeDragDropTarget = hitInfo.Node;
				if (hitInfo.Node.ImageIndex != 207)
				{
					m_nodeDragDropTarget = hitInfo.Node.Parent;
				}
			}
			timerOnDrop.Start();
		}

		/// <summary>
		/// Unique ids are set up only for the duration of DropProcessing and removed afterwards.
		/// Nothing happens when no nodes were dragged or the effect was None.
		/// </summary>
		private void timerOnDrop_Tick(object sender, System.EventArgs e)
		{
			timerOnDrop.Stop();
			if (m_hsetSelLibNodeTags.Count == 0 || m_DragDropEffect == DragDropEffects.None)
			{
				return;
			}
			m_XLibrary.InitializeUniqueId();
			DropProcessing();
			m_XLibrary.RemoveUniqueId();
		}
		/// <summary>
		/// Drop xml nodes to target node with move/copy/copy & rename options
		/// </summary>
		private void DropProcessing()
		{
			// Tag 0 is looked up as the library root when there is no target node.
			long lIDstart = m_nodeDragDropTarget != null ? (long)m_nodeDragDropTarget.Tag : 0; // 0 - root node
			McXLibNode nodeDropTarget = m_XLibrary.GetLibraryNode(lIDstart);
			if (nodeDropTarget == null)
			{
				return;
			}
			// Removes the descendants of every listed node from the set, so only the topmost nodes
			// are cloned and each takes its subtree along. Selecting group G and its property P
			// leaves only G, and P moves inside it.
			List<long> listLibNodeTags = m_hsetSelLibNodeTags.ToList();
			for (int i = 0; i < listLibNodeTags.Count; i++)
			{
				long libNodeTag = listLibNodeTags[i]; 
				McXLibNode libNodeExcl = m_XLibrary.GetLibraryNode(libNodeTag);
				ExcludeSubNodes(libNodeExcl); // remove groups that contains selected properties
			}
			if (m_hsetSelLibNodeTags.Count == 0)
			{
				return;
			}

			listLibNodeTags.Clear();
			// Set to ascending tag order, which fixes the order in which clones are appended under
			// the target.
			listLibNodeTags = m_hsetSelLibNodeTags.ToList();

			m_hsetSelLibNodeTags.Clear();

			listLibNodeTags.Sort(); // first sellected node must be first

			// read currently expanded state of all tree nodes according using unique ID of list items
			m_hsetExpandedNodesUIds.Clear();
			// Expansion and the top node are remembered by UniqueId, because the rebuild creates
			// new tree nodes and new tags.
			SaveNodesExpandedState(treeViewLibrary.Nodes);

			m_sUIdTopNode = String.Empty;
			if (treeViewLibrary.TopNode != null)
			{
				McXLibNode libNodeTop = m_XLibrary.GetLibraryNode((long)treeViewLibrary.TopNode.Tag);
				if (libNodeTop != null)
				{
					m_sUIdTopNode = XTool.GetAttributeValue(libNodeTop.xNode, "UniqueId");
				}
			}
			foreach (long tag in listLibNodeTags)
			{
				McXLibNode libNodeSrc = m_XLibrary.GetLibraryNode(tag);
				if (libNodeSrc == null)
				{
					continue;
				}
				// A deep clone is appended under the target. For Copy, the clone first gets
				// UniqueIds ending in "c" and free names so it does not collide with the original.
				XmlNode xnodeClone = libNodeSrc.xNode.CloneNode(true);
				if (xnodeClone != null)
				{
					if ((DragDropEffects)((int)m_DragDropEffect & (int)DragDropEffects.Copy) == DragDropEffects.Copy)
					{
						UpdateNamesAtClonedNode(xnodeClone);
					}
					nodeDropTarget.xNode.AppendChild(xnodeClone);

				}
				if ((DragDropEffects)((int)m_DragDropEffect & (int)DragDropEffects.Move) == DragDropEffects.Move)
				{
					// For Move, the original is emptied and detached only after its clone has been
					// appended.
					libNodeSrc.xNode.RemoveAll();
					libNodeSrc.xNode.ParentNode.RemoveChild(libNodeSrc.xNode);
				}
			}

			// A new library object over the same document is reloaded from the changed XML. If the
			// reload fails the method returns, keeping the old m_XLibrary object and tree.
			McXPropLibrary xmlNew = new McXPropLibrary(m_XLibrary.Doc, m_XLibrary.Root);
			if (!XTool.ReloadLibraryXml(xmlNew))
			{
				return;
			}

			// The old library is disposed only after the reload has succeeded.
			m_XLibrary.Dispose();
			m_XLibrary = xmlNew;
			treeViewLibrary.BeginUpdate();
			// False skips ExpandAll, so the saved expansion can be restored instead.
			InitLibraryPropTree(false);
			RestoreNodesExpandedState(treeViewLibrary.Nodes);
			// The saved top node is looked up by UniqueId in the rebuilt tree and made the top
			// again.
			if (treeViewLibrary.Nodes.Count > 0 && m_sUIdTopNode != String.Empty)
			{
				TreeNode nodeTopFound = GetNodeByUniqueId(treeViewLibrary.Nodes, m_sUIdTopNode);
				if (treeViewLibrary.TopNode != nodeTopFound)
				{
					treeViewLibrary.TopNode = nodeTopFound;
				}
			}
			m_hsetExpandedNodesUIds.Clear();
			m_sUIdTopNode = String.Empty;
			treeViewLibrary.EndUpdate();
		}

		/// <summary>
		/// A post-order walk that records the UniqueId of every expanded node whose tag still
		/// resolves. Returns how many were recorded.
		/// </summary>
		private int SaveNodesExpandedState(TreeNodeCollection Nodes)
		{
			if (Nodes == null || Nodes.Count == 0 )
			{
				return 0;
			}
			int nRes = 0;
			foreach (TreeNode node in Nodes)
			{
				SaveNodesExpandedState(node.Nodes);
				if (node.IsExpanded)
				{
					McXLibNode libNode = m_XLibrary.GetLibraryNode((long)node.Tag);
					if (libNode != null)
					{
						string strUniqueId = XTool.GetAttributeValue(libNode.xNode, "UniqueId");
						m_hsetExpandedNodesUIds.Add(strUniqueId);
						nRes++;
					}
				}
			}
			return nRes;
		}
		/// <summary>
		/// A post-order walk that expands nodes whose UniqueId, with one trailing "c" removed, was
		/// saved. If "A7" was expanded, both "A7" and its copy "A7c" are expanded.
		/// </summary>
		private int RestoreNodesExpandedState(TreeNodeCollection Nodes)
		{
			if (Nodes == null || Nodes.Count == 0)
			{
				return 0;
			}
			int nRes = 0;
			foreach (TreeNode node in Nodes)
			{
				RestoreNodesExpandedState(node.Nodes);
				McXLibNode libNode = m_XLibrary.GetLibraryNode((long)node.Tag);
				if (libNode != null)
				{
					string strUniqueId = XTool.GetAttributeValue(libNode.xNode, "UniqueId");
					// truncate 'c' char if exist
					if (strUniqueId.EndsWith("c"))
					{
						strUniqueId = strUniqueId.Remove(strUniqueId.Length - 1);
					}
					if (m_hsetExpandedNodesUIds.Contains(strUniqueId))
					{
						node.Expand();
						nRes++;
					}
				}
			}
			return nRes;
		}

		/// <summary>
		/// Searches depth-first, children before the node itself, and returns the first node whose
		/// UniqueId matches exactly, or null.
		/// </summary>
		private TreeNode GetNodeByUniqueId(TreeNodeCollection Nodes, string sUniqueId)
		{
			if (Nodes == null || Nodes.Count == 0)
			{
				return null;
			}
			foreach (TreeNode node in Nodes)
			{
				TreeNode nodeFound = GetNodeByUniqueId(node.Nodes, sUniqueId);
				if (nodeFound != null) return nodeFound;
				McXLibNode libNode = m_XLibrary.GetLibraryNode((long)node.Tag);
				if (libNode != null && 
					XTool.GetAttributeValue(libNode.xNode, "UniqueId") == sUniqueId)
				{
					return node;
				}
			}
			return null;
		}
		/// <summary>
		/// Walks the cloned XML. It appends "c" to each UniqueId and replaces names with free ones
		/// from the library: the group name, the table sysName and userName, the prop sysName and
		/// userName, creating any that are missing. Any other element, such as ListItems, returns
		/// false without recursing.
		/// </summary>
		private bool UpdateNamesAtClonedNode(XmlNode xNode)
		{
			if (xNode == null || m_XLibrary == null)
			{
				return false;
			}
			XmlAttribute attrUID = XTool.GetAttribute(xNode, "UniqueId");
			if (attrUID != null)
			{
				attrUID.Value += "c";
			}
			if (xNode.Name == "group")
			{
				XmlAttribute attrName = XTool.GetAttribute(xNode, "name");
				if (attrName != null)
				{
					attrName.Value = m_XLibrary.GetFreeGroupDisplayName(attrName.Value);
				}
				else
				{
					XTool.AddCreateAttribute(xNode, "name", 
						m_XLibrary.GetFreeGroupDisplayName(string.Empty));
				}
			}
			else if (xNode.Name == "table")
			{
				XmlAttribute attrSysName = XTool.GetAttribute(xNode, "sysName");
				if (attrSysName != null)
				{
					attrSysName.Value = m_XLibrary.GetFreePropertySystemName(attrSysName.Value);
				}
				else
				{
					XTool.AddCreateAttribute(xNode, "sysName", m_XLibrary.GetFreePropertySystemName("table"));
				}
				XmlAttribute attrUserName = XTool.GetAttribute(xNode, "userName");
				if (attrUserName != null)
				{
					attrUserName.Value = m_XLibrary.GetFreeTableDisplayName(attrUserName.Value);
				}
				else
				{
					XTool.AddCreateAttribute(xNode, "userName", m_XLibrary.GetFreeTableDisplayName(
						string.Empty));
				}
			}
			else if (xNode.Name == "prop")
			{
				XmlAttribute attrSysName = XTool.GetAttribute(xNode, "sysName");
				if (attrSysName != null)
				{
					attrSysName.Value = m_XLibrary.GetFreePropertySystemName(attrSysName.Value);
				}
				else
				{
					XTool.AddCreateAttribute(xNode, "sysName",
						m_XLibrary.GetFreePropertySystemName(string.Empty));
				}
				XmlAttribute attrUserName = XTool.GetAttribute(xNode, "userName");
				if (attrUserName != null)
				{
					attrUserName.Value = m_XLibrary.GetFreePropertyDisplayName(attrUserName.Value);
				}
				else
				{
					XTool.AddCreateAttribute(xNode, "userName", m_XLibrary.GetFreePropertyDisplayName(
						string.Empty));
				}
							}
			else
			{
				return false; // no processing other
			}

			if (xNode.HasChildNodes)
			{
				foreach (XmlNode nodeSub in xNode.ChildNodes)
				{
					UpdateNamesAtClonedNode(nodeSub);
				}
			}

			return true;
		}

		/// <summary>
		/// Recursively removes the tags of all descendants of libNode from m_hsetSelLibNodeTags and
		/// returns how many tags remain.
		/// </summary>
		private int ExcludeSubNodes(McXLibNode libNode)
		{
			foreach (McXLibNode subNode in libNode.SubNodes)
			{
				m_hsetSelLibNodeTags.Remove(subNode.tag);
				ExcludeSubNodes(subNode);
			}
			return m_hsetSelLibNodeTags.Count;
		}
		#endregion ======================================================= DragDrop ====
		#region ==== Attach/Detach Associated Attribute Sources to another property controls
		/// <summary>
		/// Clears the given set, then adds the selected nodes followed by their leaf descendants,
		/// skipping repeated tags. It returns the matching library nodes in that order, or null
		/// when none resolve. The set is passed by ref so callers can fill either the drag set or
		/// the copy set.
		/// </summary>
		private List<McXLibNode> GetSelectedLibNodeList(ref HashSet<long> hsetProcessNodes)
		{
			hsetProcessNodes.Clear();
			List<TreeNode> listSelNodes = treeViewLibrary.SelectedNodes;
			if (m_XLibrary == null || listSelNodes.Count == 0)
			{
				return null;
			}
			List<TreeNode> listSelChildNodes = new List<TreeNode>();
			for (int i = 0; i < listSelNodes.Count; i++)
			{
				List<TreeNode> listSelSubChildNodes = GetChildrenNodesRecursive(listSelNodes[i]);
				listSelChildNodes.AddRange(listSelSubChildNodes);
			}
			if (listSelChildNodes.Count > 0)
			{
				listSelNodes.AddRange(listSelChildNodes);
			}
			// Get library nodes in queue that contained in selected nodes
			List<McXLibNode> listLibNodes = null;
			for (int i = 0; i < listSelNodes.Count; i++)
			{
				long nTag = (long)listSelNodes[i].Tag;
				if (hsetProcessNodes.Contains(nTag))
				{
					continue;
				}
				hsetProcessNodes.Add(nTag);

				McXLibNode libNode = m_XLibrary.GetLibraryNode(nTag);
				if (libNode == null)
				{
					continue;
				}
				if (listLibNodes == null)
				{
					listLibNodes = new List<McXLibNode>();
				}
				listLibNodes.Add(libNode);
			}
			return listLibNodes;
		}

		/// <summary>
		/// Returns leaves only. A group G holding prop P and table T with column C gives P and C; a
		/// childless nodeTop gives itself.
		/// </summary>
		private List<TreeNode> GetChildrenNodesRecursive(TreeNode nodeTop)
		{
			List<TreeNode> listRes = new List<TreeNode>();
			if (nodeTop == null)
			{
				return listRes;
			}
			foreach (TreeNode nodeChild in nodeTop.Nodes)
			{
				List<TreeNode> listChildNodes = GetChildrenNodesRecursive(nodeChild);
				if (listChildNodes.Count > 0)
				{
					listRes.AddRange(listChildNodes);
				}
				else
				{
					listRes.Add(nodeChild);
				}
			}
			if (nodeTop.Nodes.Count == 0)
			{
				listRes.Add(nodeTop); // top node has not childs
			}
			return listRes;
		}
		#endregion =================== Attach/Detach Associated Attribute Sources to another property controls ====
		#region ==== CRUD ================================================================
		private void toolStripButtonAddGroup_Click(object sender, EventArgs e)
		{
			// Each add button passes the type name that OnAddNewLibraryNode accepts.
			this.OnAddNewLibraryNode("group");
		}

    private void toolStripButtonAddTable_Click(object sender, EventArgs e)
    {
      this.OnAddNewLibraryNode("table");
    }

		private void toolStripButtonAddEditBox_Click(object sender, EventArgs e)
		{
			this.OnAddNewLibraryNode("EditBox");
		}

		private void toolStripButtonAddCheckBox_Click(object sender, EventArgs e)
		{
			this.OnAddNewLibraryNode("CheckBox");
		}

		private void toolStripButtonAddCombobox_Click(object sender, EventArgs e)
		{
			this.OnAddNewLibraryNode("ComboBox");
		}

		private void toolStripButtonEraseSelected_Click(object sender, EventArgs e)
		{
			this.OnEraseLibraryNodes(treeViewLibrary.SelectedNodes);
		}

		/// <summary>
		/// Before removing anything, it selects the next sibling of the last node, or the previous
		/// one. Then for each node it removes the XML element, the library entry, the unlinked
		/// source with both map entries, and the tree node.
		/// </summary>
		private bool OnEraseLibraryNodes(List<TreeNode> Nodes)
		{
			if (Nodes == null) return false;
			if (Nodes.Count == 0) return false;

			treeViewLibrary.BeginUpdate();
			// Setup new selected node
			TreeNode nodeSelected = Nodes[Nodes.Count - 1].NextNode;
			if (nodeSelected == null)
			{
				nodeSelected = Nodes[Nodes.Count - 1].PrevNode;
			}
			treeViewLibrary.SelectedNode = nodeSelected;
			foreach (TreeNode nodeCurr in Nodes)
			{
				McXLibNode libNode = m_XLibrary.GetLibraryNode((long)nodeCurr.Tag);
				if (libNode != null)
				{
					// Erase from xml dom
					if (libNode.xNode.ParentNode != null)
					{
						libNode.xNode.ParentNode.RemoveChild(libNode.xNode);
					}
					// Erase from library collection
					m_XLibrary.RemoveLibraryNode(libNode);
				}
				// Erase tree node and close prop source
				VelraRixPropertySource psrcNode = null;
				if (m_mapNode2PropSource.TryGetValue(nodeCurr, out psrcNode))
				{
					psrcNode.UnLink();
					m_mapNode2PropSource.Remove(nodeCurr);
					m_mapPropSource2Node.Remove(psrcNode);
				}
				nodeCurr.Remove();
				
			}
			treeViewLibrary.EndUpdate();

			if (treeViewLibrary.SelectedNode != null)
			{
				treeViewLibrary.SelectedNode.EnsureVisible();
			}
			UpdatePropertyGrid();
			return true;
		}

		/// <summary>
		/// Rejects unknown types. Climbing from the selection, it stops at a group, and a ComboBox
		/// may also stop at a table and become its column; otherwise it ends at null, the root. It
		/// builds the XML element with defaults, appends it, wraps it in a McXLibNode, then creates
		/// its tree node and source and selects it.
		/// </summary>
		private bool OnAddNewLibraryNode(string sNodeType)
		{
			string[] arrNodeTypes = new string[] { "group", "table", "EditBox", "CheckBox", "ComboBox"};
			if (!arrNodeTypes.Contains(sNodeType))
			{
				return false;
			}
			bool bIsGroup = sNodeType == "group";
			bool bIsTable = sNodeType == "table";
			// Try get preffered position for new node
			TreeNode nodeDstParent = treeViewLibrary.SelectedNode;
			while (nodeDstParent != null)
			{
				if (nodeDstParent.ImageIndex == 207) // group node
					break;
						
				if (nodeDstParent.ImageIndex == 661) // table node
				{
					if ("ComboBox" == sNodeType)
					{
						break; // create node as column of selected table
					}
					nodeDstParent = nodeDstParent.Parent; // edit or check box can not be columns of table - shift to parent
					continue;
				}
				// property node
				nodeDstParent = nodeDstParent.Parent; // may be only group or library root node
			}

			// Create xml node
			XmlNode nodeNew = m_XLibrary.Doc.CreateElement((bIsGroup || bIsTable)? sNodeType : "prop");
			if (bIsGroup)
			{
				XTool.AddCreateAttribute(nodeNew, "name", 
					m_XLibrary.GetFreeGroupDisplayName(string.Empty));
			}
			else if (bIsTable)
			{
				// A new table starts with 2 rows and row index 0.
				XTool.AddCreateAttribute(nodeNew, "sysName", m_XLibrary.GetFreePropertySystemName("table")); 
				XTool.AddCreateAttribute(nodeNew, "userName", 
					m_XLibrary.GetFreeTableDisplayName(string.Empty));
				XTool.AddCreateAttribute(nodeNew, "rowCount", "2");
				XTool.AddCreateAttribute(nodeNew, "syncIndex", "0");
			}
			else 
			{
				XTool.AddCreateAttribute(nodeNew, "sysName", 
					m_XLibrary.GetFreePropertySystemName(string.Empty));
				XTool.AddCreateAttribute(nodeNew, "userName", 
					m_XLibrary.GetFreePropertyDisplayName(string.Empty));
				// A check box starts as bool with value "true", a combo box as a fixed string
				// list, and an edit box as a string with an empty value.
				XTool.AddCreateAttribute(nodeNew, "ctrlType", sNodeType);
				XTool.AddCreateAttribute(nodeNew, "dataType",
					"CheckBox" == sNodeType ? "bool" : "string");
				XTool.AddCreateAttribute(nodeNew, "depend", McDynPropertyImpl2.DependTypes.None.ToString());
				if ("ComboBox" == sNodeType)
				{
					XTool.AddCreateAttribute(nodeNew, "fixed", "true");
					XTool.AddCreateAttribute(nodeNew, "maxCount", string.Empty);
				} 
				if ("CheckBox" == sNodeType)
				{
					XTool.AddCreateAttribute(nodeNew, "value", "true");
				}
				else if ("ComboBox" == sNodeType)
				{
					XTool.AddCreateAttribute(nodeNew, "value", Resources.IDS_STRING + "1");
				}
				else
				{
					XTool.AddCreateAttribute(nodeNew, "value", string.Empty);
				}
				if ("ComboBox" == sNodeType)
				{
					// The combo list gets one item per table row. The table's rowCount is used,
					// and is set to 2 and written back when it is missing or below 1. The value
					// attribute is given again as the item at the table's syncIndex. With rowCount
					// 3 and syncIndex 1 the items are IDS_STRING plus "1", "2", "3" and the value
					// is IDS_STRING plus "2".
					int nRowCount = 2;
					List<string> listItems = new List<string>();
					if (nodeDstParent != null && nodeDstParent.ImageIndex == 661) // table node
					{
						McXLibNode libParentNode = m_XLibrary.GetLibraryNode((long)nodeDstParent.Tag);
						if (libParentNode.xNode == null)
						{
							return false;
						}
						string sRowCountAttr = XTool.GetAttributeValue(libParentNode.xNode, "rowCount");
						string sSyncIndex = XTool.GetAttributeValue(libParentNode.xNode, "syncIndex");

						int nTableRowCount = 0;
						if (!Int32.TryParse(sRowCountAttr, out nTableRowCount))
						{
							nTableRowCount = -1;
						}
						if (nTableRowCount < 1)
						{
							nTableRowCount = nRowCount; // пересохранение количества строк таблицы в списке столбцов
							XTool.AddCreateAttribute(libParentNode.xNode, "rowCount", nRowCount.ToString(McContext.GetCulture()));
						}
						nRowCount = nTableRowCount;
						if (sSyncIndex != string.Empty)
						{
							int nSyncIndex = -1;
							if (Int32.TryParse(sSyncIndex, out nSyncIndex) && nSyncIndex > -1 && nSyncIndex < nRowCount)
							{
								XTool.AddCreateAttribute(nodeNew, "value", Resources.IDS_STRING + (nSyncIndex + 1).ToString(McContext.GetCulture()));
							}
						}
					}
					for (int i = 1 /* property strings are from one.*/; i <= nRowCount; i++)
					{
						listItems.Add(Resources.IDS_STRING + i.ToString(McContext.GetCulture()));
					}
					XTool.AddCreateSubItems(nodeNew, listItems.ToArray());
				}
			}
			// Outside any group the element goes under the library root.
			if (nodeDstParent == null)
			{
				m_XLibrary.Root.AppendChild(nodeNew);
			}
			else
			{
				McXLibNode libParentNode = m_XLibrary.GetLibraryNode((long)nodeDstParent.Tag);
				if (libParentNode != null)
				{
					libParentNode.xNode.AppendChild(nodeNew);
				}
				else  // something wrong with tag
				{
					// Resetting the parent to null keeps the tree placement below in step with the
					// XML root.
					nodeDstParent = null;
					m_XLibrary.Root.AppendChild(nodeNew);
				}
			}

			// crete library and property nodes
			McXLibNode libNew = new McXLibNode();
			if (bIsGroup)
			{
				libNew.InitGroupNode(nodeNew, m_XLibrary);
			}
			else if (bIsTable)
			{
				libNew.InitTableNode(nodeNew, m_XLibrary);
			}
			else
			{
				libNew.InitPropNode(nodeNew, m_XLibrary);
			}
			// Registers the node so that later lookups by the new tree node's tag find it.
			m_XLibrary.AddLibraryNode(libNew);
			TreeNode newTreeNode = null;
			VelraRixPropertySource newPropSrc = null;

			// Passes the parent so a new column links to its table's source.
			if (!MakeLibPropertySource(libNew, nodeDstParent, out newTreeNode, out newPropSrc))
			{
				return false;
			}

			// update library tree
			treeViewLibrary.BeginUpdate();
			if (nodeDstParent == null) // root childs
			{
				treeViewLibrary.Nodes.Add(newTreeNode);
			}
			else
			{
				nodeDstParent.Nodes.Add(newTreeNode);
			}
			
			treeViewLibrary.SelectedNode = newTreeNode;
			treeViewLibrary.EndUpdate();
			newTreeNode.EnsureVisible();
			// Called directly to load the new node into the grid.
			treeViewLibrary_AfterSelect(treeViewLibrary, new TreeViewEventArgs(newTreeNode));
			return true;
		}
		#endregion =============================================================== CRUD ====
		#region ==== Shortcuts ===========================================================
		/// <summary>
		/// Ctrl+C records the selection and its leaf descendants. Ctrl+V pastes them as copies into
		/// the selected group, or the parent of the selected node, through DropProcessing. The copy
		/// set is then refilled with the originals' new tags found by UniqueId, so Ctrl+V can be
		/// repeated.
		/// </summary>
		private void treeViewLibrary_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.C && e.Control)
			{
				GetSelectedLibNodeList(ref m_hsetCopiedLibNodeTags);
			}
			else if (e.KeyCode == Keys.V && e.Control && 
				m_hsetCopiedLibNodeTags.Count > 0 &&
				treeViewLibrary.SelectedNode != null &&
				m_XLibrary != null)
			{
				m_XLibrary.InitializeUniqueId();
				m_hsetUniqueIds.Clear();
				m_hsetSelLibNodeTags.Clear();
				// Drops tags whose nodes have been erased since they were copied.
				m_hsetCopiedLibNodeTags.RemoveWhere(t => m_XLibrary.GetLibraryNode(t) == null);
				// save all child group and prop unique ids
				foreach (long copiedTag in m_hsetCopiedLibNodeTags)
				{
					m_hsetSelLibNodeTags.Add(copiedTag);
					String sUniqueId = XTool.GetAttributeValue(m_XLibrary.GetLibraryNode(copiedTag).xNode, 
						"UniqueId");
					m_hsetUniqueIds.Add(sUniqueId);
				}
				foreach (long tag in m_hsetCopiedLibNodeTags)
				{
					m_hsetSelLibNodeTags.Add(tag);
				}

				// Copy makes DropProcessing rename the clones and keep the originals in place.
				m_DragDropEffect = DragDropEffects.Copy;
				m_nodeDragDropTarget = treeViewLibrary.SelectedNode;
				if (m_nodeDragDropTarget.ImageIndex != 207)
				{
					m_nodeDragDropTarget = m_nodeDragDropTarget.Parent;
				}
				DropProcessing();
				
				m_hsetCopiedLibNodeTags.Clear();
				// may be paste properties do not move in tree because isn't move by unique ids at list (no change at list)
				foreach (string uniqueID in m_hsetUniqueIds)
				{
					long nTagPropNode = m_XLibrary.GetPropertyTag4UniqueId(uniqueID);
					if (nTagPropNode != -1)
					{
						m_hsetCopiedLibNodeTags.Add(nTagPropNode);
					}
				}
				m_XLibrary.RemoveUniqueId();
			}
		}
		#endregion ====================================================== Shortcuts ====
		#endregion ==================================================== Other handlers ====

		#region ==== Dispose ============================================================
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only managed components are released, and only when called from Dispose.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion ------------------------------------------------------------ Dispose --- 
		#region ==== Windows Form Designer generated code ===============================
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DynPropLibraryForm));
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.toolStripBottom = new Renlelia.GUI.Controls.McToolStrip();
			this.toolStripButtonHelp = new System.Windows.Forms.ToolStripButton();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.toolStripTools = new Renlelia.GUI.Controls.McToolStrip();
			this.toolStripButtonAddGroup = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonAddTable = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonAddEditBox = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonAddCheckBox = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonAddCombobox = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonEraseSelected = new System.Windows.Forms.ToolStripButton();
			this.toolStripFind = new Renlelia.GUI.Controls.McToolStrip();
			this.toolStripButtonBackResult = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonNextResult = new System.Windows.Forms.ToolStripButton();
			this.labelFoundResult = new System.Windows.Forms.Label();
			this.textBoxFindTemplate = new System.Windows.Forms.TextBox();
			this.labelFind = new System.Windows.Forms.Label();
			this.treeViewLibrary = new McConnection.McTreeViewEx();
			this.propertyGridAttributes = new Renlelia.GUI.Controls.McsPropertyGrid.Base.McsPropertyGrid();
			this.timerLibrary = new System.Windows.Forms.Timer(this.components);
			this.timerOnDrop = new System.Windows.Forms.Timer(this.components);
			this.toolStripBottom.SuspendLayout();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.toolStripTools.SuspendLayout();
			this.toolStripFind.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOk
			// 
			resources.ApplyResources(this.buttonOk, "buttonOk");
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// toolStripBottom
			// 
			resources.ApplyResources(this.toolStripBottom, "toolStripBottom");
			this.toolStripBottom.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStripBottom.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonHelp});
			this.toolStripBottom.Location = new System.Drawing.Point(9, 566);
			this.toolStripBottom.Name = "toolStripBottom";
			// 
			// toolStripButtonHelp
			// 
			this.toolStripButtonHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonHelp, "toolStripButtonHelp");
			this.toolStripButtonHelp.Name = "toolStripButtonHelp";
			this.toolStripButtonHelp.Click += new System.EventHandler(this.toolStripButtonHelp_Click);
			// 
			// splitContainer1
			// 
			resources.ApplyResources(this.splitContainer1, "splitContainer1");
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.toolStripTools);
			this.splitContainer1.Panel1.Controls.Add(this.toolStripFind);
			this.splitContainer1.Panel1.Controls.Add(this.labelFoundResult);
			this.splitContainer1.Panel1.Controls.Add(this.textBoxFindTemplate);
			this.splitContainer1.Panel1.Controls.Add(this.labelFind);
			this.splitContainer1.Panel1.Controls.Add(this.treeViewLibrary);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.propertyGridAttributes);
			// 
			// toolStripTools
			// 
			resources.ApplyResources(this.toolStripTools, "toolStripTools");
			this.toolStripTools.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStripTools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonAddGroup,
            this.toolStripButtonAddTable,
            this.toolStripButtonAddEditBox,
            this.toolStripButtonAddCheckBox,
            this.toolStripButtonAddCombobox,
            this.toolStripSeparator1,
            this.toolStripButtonEraseSelected});
			this.toolStripTools.Location = new System.Drawing.Point(3, 28);
			this.toolStripTools.Name = "toolStripTools";
			// 
			// toolStripButtonAddGroup
			// 
			this.toolStripButtonAddGroup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonAddGroup, "toolStripButtonAddGroup");
			this.toolStripButtonAddGroup.Name = "toolStripButtonAddGroup";
			this.toolStripButtonAddGroup.Click += new System.EventHandler(this.toolStripButtonAddGroup_Click);
			// 
			// toolStripButtonAddTable
			// 
			this.toolStripButtonAddTable.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonAddTable, "toolStripButtonAddTable");
			this.toolStripButtonAddTable.Name = "toolStripButtonAddTable";
			this.toolStripButtonAddTable.Click += new System.EventHandler(this.toolStripButtonAddTable_Click);
			// 
			// toolStripButtonAddEditBox
			// 
			this.toolStripButtonAddEditBox.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonAddEditBox, "toolStripButtonAddEditBox");
			this.toolStripButtonAddEditBox.Name = "toolStripButtonAddEditBox";
			this.toolStripButtonAddEditBox.Click += new System.EventHandler(this.toolStripButtonAddEditBox_Click);
			// 
			// toolStripButtonAddCheckBox
			// 
			this.toolStripButtonAddCheckBox.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonAddCheckBox, "toolStripButtonAddCheckBox");
			this.toolStripButtonAddCheckBox.Name = "toolStripButtonAddCheckBox";
			this.toolStripButtonAddCheckBox.Click += new System.EventHandler(this.toolStripButtonAddCheckBox_Click);
			// 
			// toolStripButtonAddCombobox
			// 
			this.toolStripButtonAddCombobox.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonAddCombobox, "toolStripButtonAddCombobox");
			this.toolStripButtonAddCombobox.Name = "toolStripButtonAddCombobox";
			this.toolStripButtonAddCombobox.Click += new System.EventHandler(this.toolStripButtonAddCombobox_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// toolStripButtonEraseSelected
			// 
			this.toolStripButtonEraseSelected.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonEraseSelected, "toolStripButtonEraseSelected");
			this.toolStripButtonEraseSelected.Name = "toolStripButtonEraseSelected";
			this.toolStripButtonEraseSelected.Click += new System.EventHandler(this.toolStripButtonEraseSelected_Click);
			// 
			// toolStripFind
			// 
			resources.ApplyResources(this.toolStripFind, "toolStripFind");
			this.toolStripFind.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStripFind.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonBackResult,
            this.toolStripButtonNextResult});
			this.toolStripFind.Location = new System.Drawing.Point(183, 3);
			this.toolStripFind.Name = "toolStripFind";
			// 
			// toolStripButtonBackResult
			// 
			this.toolStripButtonBackResult.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonBackResult, "toolStripButtonBackResult");
			this.toolStripButtonBackResult.Name = "toolStripButtonBackResult";
			this.toolStripButtonBackResult.Click += new System.EventHandler(this.toolStripButtonBackResult_Click);
			// 
			// toolStripButtonNextResult
			// 
			this.toolStripButtonNextResult.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonNextResult, "toolStripButtonNextResult");
			this.toolStripButtonNextResult.Name = "toolStripButtonNextResult";
			this.toolStripButtonNextResult.Click += new System.EventHandler(this.toolStripButtonNextResult_Click);
			// 
			// labelFoundResult
			// 
			resources.ApplyResources(this.labelFoundResult, "labelFoundResult");
			this.labelFoundResult.Name = "labelFoundResult";
			// 
			// textBoxFindTemplate
			// 
			resources.ApplyResources(this.textBoxFindTemplate, "textBoxFindTemplate");
			this.textBoxFindTemplate.Name = "textBoxFindTemplate";
			this.textBoxFindTemplate.TextChanged += new System.EventHandler(this.textBoxFindTemplate_TextChanged);
			// 
			// labelFind
			// 
			resources.ApplyResources(this.labelFind, "labelFind");
			this.labelFind.Name = "labelFind";
			// 
			// treeViewLibrary
			// 
			resources.ApplyResources(this.treeViewLibrary, "treeViewLibrary");
			this.treeViewLibrary.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
			this.treeViewLibrary.Name = "treeViewLibrary";
			this.treeViewLibrary.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeViewLibrary_DragDrop);
			this.treeViewLibrary.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewLibrary_AfterSelect);
			this.treeViewLibrary.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeViewLibrary_DragEnter);
			this.treeViewLibrary.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeViewLibrary_KeyDown);
			this.treeViewLibrary.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeViewLibrary_ItemDrag);
			this.treeViewLibrary.DragOver += new System.Windows.Forms.DragEventHandler(this.treeViewLibrary_DragOver);
			// 
			// propertyGridAttributes
			// 
			this.propertyGridAttributes.ActiveRowColor = System.Drawing.SystemColors.MenuBar;
			this.propertyGridAttributes.BackColor = System.Drawing.SystemColors.Control;
			this.propertyGridAttributes.CategoryTitleColor = System.Drawing.SystemColors.MenuBar;
			this.propertyGridAttributes.DescriptionPanelBorderColor = System.Drawing.SystemColors.Control;
			this.propertyGridAttributes.DescriptionPanelColor = System.Drawing.SystemColors.Control;
			this.propertyGridAttributes.DisplayCategories = true;
			resources.ApplyResources(this.propertyGridAttributes, "propertyGridAttributes");
			this.propertyGridAttributes.HelpVisible = false;
			this.propertyGridAttributes.MainPanelBorderColor = System.Drawing.SystemColors.Window;
			this.propertyGridAttributes.MainPanelColor = System.Drawing.SystemColors.Window;
			this.propertyGridAttributes.Name = "propertyGridAttributes";
			this.propertyGridAttributes.SelectedObject = null;
			this.propertyGridAttributes.TimerIntervalOnTextChanged = 400;
			this.propertyGridAttributes.ToolBarColor = System.Drawing.SystemColors.Control;
			this.propertyGridAttributes.ToolbarVisible = false;
			// 
			// timerLibrary
			// 
			this.timerLibrary.Tick += new System.EventHandler(this.timerLibrary_Tick);
			// 
			// timerOnDrop
			// 
			this.timerOnDrop.Tick += new System.EventHandler(this.timerOnDrop_Tick);
			// 
			// DynPropLibraryForm
			// 
			this.AcceptButton = this.buttonOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this.toolStripBottom);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOk);
			this.MinimizeBox = false;
			this.Name = "DynPropLibraryForm";
			this.ShowInTaskbar = false;
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DynPropLibraryForm_FormClosed);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DynPropLibraryForm_HelpRequested);
			this.Load += new System.EventHandler(this.DynPropLibraryForm_Load);
			this.toolStripBottom.ResumeLayout(false);
			this.toolStripBottom.PerformLayout();
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel1.PerformLayout();
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.toolStripTools.ResumeLayout(false);
			this.toolStripTools.PerformLayout();
			this.toolStripFind.ResumeLayout(false);
			this.toolStripFind.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion ==================================================== Windows Form Designer generated code ====
    #region ==== PelviRa specific =====================================================
    // Same layout as InitializeComponent, but resources are loaded with the application culture
    private void McInitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      McCompResMan resources = new McCompResMan(typeof(DynPropLibraryForm));
      this.buttonOk = new System.Windows.Forms.Button();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.toolStripBottom = new Renlelia.GUI.Controls.McToolStrip();
      this.toolStripButtonHelp = new System.Windows.Forms.ToolStripButton();
      this.splitContainer1 = new System.Windows.Forms.SplitContainer();
      this.toolStripTools = new Renlelia.GUI.Controls.McToolStrip();
      this.toolStripButtonAddGroup = new System.Windows.Forms.ToolStripButton();
      this.toolStripButtonAddTable = new System.Windows.Forms.ToolStripButton();
      this.toolStripButtonAddEditBox = new System.Windows.Forms.ToolStripButton();
      this.toolStripButtonAddCheckBox = new System.Windows.Forms.ToolStripButton();
      this.toolStripButtonAddCombobox = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.toolStripButtonEraseSelected = new System.Windows.Forms.ToolStripButton();
      this.toolStripFind = new Renlelia.GUI.Controls.McToolStrip();
      this.toolStripButtonBackResult = new System.Windows.Forms.ToolStripButton();
      this.toolStripButtonNextResult = new System.Windows.Forms.ToolStripButton();
      this.labelFoundResult = new System.Windows.Forms.Label();
      this.textBoxFindTemplate = new System.Windows.Forms.TextBox();
      this.labelFind = new System.Windows.Forms.Label();
      this.treeViewLibrary = new McConnection.McTreeViewEx();
      this.propertyGridAttributes = new Renlelia.GUI.Controls.McsPropertyGrid.Base.McsPropertyGrid();
      this.timerLibrary = new System.Windows.Forms.Timer(this.components);
      this.timerOnDrop = new System.Windows.Forms.Timer(this.components);
      this.toolStripBottom.SuspendLayout();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      this.toolStripTools.SuspendLayout();
      this.toolStripFind.SuspendLayout();
      this.SuspendLayout();

      resources.ApplyResources(this.buttonOk, "buttonOk");
      this.buttonOk.Name = "buttonOk";
      this.buttonOk.UseVisualStyleBackColor = true;
      this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);

      resources.ApplyResources(this.buttonCancel, "buttonCancel");
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.UseVisualStyleBackColor = true;
      this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);

      resources.ApplyResources(this.toolStripBottom, "toolStripBottom");
      this.toolStripBottom.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.toolStripBottom.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonHelp});
      this.toolStripBottom.Location = new System.Drawing.Point(9, 566);
      this.toolStripBottom.Name = "toolStripBottom";

      this.toolStripButtonHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolStripButtonHelp, "toolStripButtonHelp");
      this.toolStripButtonHelp.Name = "toolStripButtonHelp";
      this.toolStripButtonHelp.Click += new System.EventHandler(this.toolStripButtonHelp_Click);

      resources.ApplyResources(this.splitContainer1, "splitContainer1");
      this.splitContainer1.Name = "splitContainer1";
      this.splitContainer1.Panel1.Controls.Add(this.toolStripTools);
      this.splitContainer1.Panel1.Controls.Add(this.toolStripFind);
      this.splitContainer1.Panel1.Controls.Add(this.labelFoundResult);
      this.splitContainer1.Panel1.Controls.Add(this.textBoxFindTemplate);
      this.splitContainer1.Panel1.Controls.Add(this.labelFind);
      this.splitContainer1.Panel1.Controls.Add(this.treeViewLibrary);
      this.splitContainer1.Panel2.Controls.Add(this.propertyGridAttributes);

      resources.ApplyResources(this.toolStripTools, "toolStripTools");
      this.toolStripTools.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.toolStripTools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonAddGroup,
            this.toolStripButtonAddTable,
            this.toolStripButtonAddEditBox,
            this.toolStripButtonAddCheckBox,
            this.toolStripButtonAddCombobox,
            this.toolStripSeparator1,
            this.toolStripButtonEraseSelected});
      this.toolStripTools.Location = new System.Drawing.Point(3, 28);
      this.toolStripTools.Name = "toolStripTools";

      this.toolStripButtonAddGroup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolStripButtonAddGroup, "toolStripButtonAddGroup");
      this.toolStripButtonAddGroup.Name = "toolStripButtonAddGroup";
      this.toolStripButtonAddGroup.Click += new System.EventHandler(this.toolStripButtonAddGroup_Click);

      this.toolStripButtonAddTable.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolStripButtonAddTable, "toolStripButtonAddTable");
      this.toolStripButtonAddTable.Name = "toolStripButtonAddTable";
      this.toolStripButtonAddTable.Click += new System.EventHandler(this.toolStripButtonAddTable_Click);

      this.toolStripButtonAddEditBox.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolStripButtonAddEditBox, "toolStripButtonAddEditBox");
      this.toolStripButtonAddEditBox.Name = "toolStripButtonAddEditBox";
      this.toolStripButtonAddEditBox.Click += new System.EventHandler(this.toolStripButtonAddEditBox_Click);

      this.toolStripButtonAddCheckBox.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolStripButtonAddCheckBox, "toolStripButtonAddCheckBox");
      this.toolStripButtonAddCheckBox.Name = "toolStripButtonAddCheckBox";
      this.toolStripButtonAddCheckBox.Click += new System.EventHandler(this.toolStripButtonAddCheckBox_Click);

      this.toolStripButtonAddCombobox.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolStripButtonAddCombobox, "toolStripButtonAddCombobox");
      this.toolStripButtonAddCombobox.Name = "toolStripButtonAddCombobox";
      this.toolStripButtonAddCombobox.Click += new System.EventHandler(this.toolStripButtonAddCombobox_Click);

      this.toolStripSeparator1.Name = "toolStripSeparator1";
      resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");

      this.toolStripButtonEraseSelected.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolStripButtonEraseSelected, "toolStripButtonEraseSelected");
      this.toolStripButtonEraseSelected.Name = "toolStripButtonEraseSelected";
      this.toolStripButtonEraseSelected.Click += new System.EventHandler(this.toolStripButtonEraseSelected_Click);

      resources.ApplyResources(this.toolStripFind, "toolStripFind");
      this.toolStripFind.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.toolStripFind.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonBackResult,
            this.toolStripButtonNextResult});
      this.toolStripFind.Location = new System.Drawing.Point(183, 3);
      this.toolStripFind.Name = "toolStripFind";

      this.toolStripButtonBackResult.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolStripButtonBackResult, "toolStripButtonBackResult");
      this.toolStripButtonBackResult.Name = "toolStripButtonBackResult";
      this.toolStripButtonBackResult.Click += new System.EventHandler(this.toolStripButtonBackResult_Click);

      this.toolStripButtonNextResult.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolStripButtonNextResult, "toolStripButtonNextResult");
      this.toolStripButtonNextResult.Name = "toolStripButtonNextResult";
      this.toolStripButtonNextResult.Click += new System.EventHandler(this.toolStripButtonNextResult_Click);

      resources.ApplyResources(this.labelFoundResult, "labelFoundResult");
      this.labelFoundResult.Name = "labelFoundResult";

      resources.ApplyResources(this.textBoxFindTemplate, "textBoxFindTemplate");
      this.textBoxFindTemplate.Name = "textBoxFindTemplate";
      this.textBoxFindTemplate.TextChanged += new System.EventHandler(this.textBoxFindTemplate_TextChanged);

      resources.ApplyResources(this.labelFind, "labelFind");
      this.labelFind.Name = "labelFind";

      resources.ApplyResources(this.treeViewLibrary, "treeViewLibrary");
      this.treeViewLibrary.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
      this.treeViewLibrary.Name = "treeViewLibrary";
      this.treeViewLibrary.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeViewLibrary_DragDrop);
      this.treeViewLibrary.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewLibrary_AfterSelect);
      this.treeViewLibrary.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeViewLibrary_DragEnter);
      this.treeViewLibrary.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeViewLibrary_KeyDown);
      this.treeViewLibrary.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeViewLibrary_ItemDrag);
      this.treeViewLibrary.DragOver += new System.Windows.Forms.DragEventHandler(this.treeViewLibrary_DragOver);

      this.propertyGridAttributes.ActiveRowColor = System.Drawing.SystemColors.MenuBar;
      this.propertyGridAttributes.BackColor = System.Drawing.SystemColors.Control;
      this.propertyGridAttributes.CategoryTitleColor = System.Drawing.SystemColors.MenuBar;
      this.propertyGridAttributes.DescriptionPanelBorderColor = System.Drawing.SystemColors.Control;
      this.propertyGridAttributes.DescriptionPanelColor = System.Drawing.SystemColors.Control;
      this.propertyGridAttributes.DisplayCategories = true;
      resources.ApplyResources(this.propertyGridAttributes, "propertyGridAttributes");
      this.propertyGridAttributes.HelpVisible = false;
      this.propertyGridAttributes.MainPanelBorderColor = System.Drawing.SystemColors.Window;
      this.propertyGridAttributes.MainPanelColor = System.Drawing.SystemColors.Window;
      this.propertyGridAttributes.Name = "propertyGridAttributes";
      this.propertyGridAttributes.SelectedObject = null;
      this.propertyGridAttributes.TimerIntervalOnTextChanged = 400;
      this.propertyGridAttributes.ToolBarColor = System.Drawing.SystemColors.Control;
      this.propertyGridAttributes.ToolbarVisible = false;

      this.timerLibrary.Tick += new System.EventHandler(this.timerLibrary_Tick);
      this.timerOnDrop.Tick += new System.EventHandler(this.timerOnDrop_Tick);

      this.AcceptButton = this.buttonOk;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.CancelButton = this.buttonCancel;
      this.Controls.Add(this.splitContainer1);
      this.Controls.Add(this.toolStripBottom);
      this.Controls.Add(this.buttonCancel);
      this.Controls.Add(this.buttonOk);
      this.MinimizeBox = false;
      this.Name = "DynPropLibraryForm";
      this.ShowInTaskbar = false;
      this.Load += new System.EventHandler(this.DynPropLibraryForm_Load);
      this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DynPropLibraryForm_FormClosed);
      this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DynPropLibraryForm_HelpRequested);
      this.toolStripBottom.ResumeLayout(false);
      this.toolStripBottom.PerformLayout();
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel1.PerformLayout();
      this.splitContainer1.Panel2.ResumeLayout(false);
      this.splitContainer1.ResumeLayout(false);
      this.toolStripTools.ResumeLayout(false);
      this.toolStripTools.PerformLayout();
      this.toolStripFind.ResumeLayout(false);
      this.toolStripFind.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #region ==== PelviRa internationalization support =================================
    // Supporting internationalization load resources from mcs file  in dll directory
    private class McCompResMan : System.ComponentModel.ComponentResourceManager
    {
      /// <summary>
      /// Read on every lookup, so a change of the application culture affects later resource loads.
      /// </summary>
      private System.Globalization.CultureInfo Culture { get { return McContext.GetCulture(); } }
      public McCompResMan(System.Type t) : base(t) { }
      /// <summary>
      /// Tries the application culture first. If that throws, it falls back to the base lookup,
      /// which uses the thread's UI culture.
      /// </summary>
      public override object GetObject(string name)
      {
        try
        {
          return base.GetObject(name, this.Culture);
        }
        catch { }
        return base.GetObject(name);
      }
      /// <summary>
      /// Uses the same two-step fallback for stream resources.
      /// </summary>
      public System.IO.UnmanagedMemoryStream GetStream(string name)
      {
        try
        {
          return base.GetStream(name, this.Culture);
        }
        catch { }
        return base.GetStream(name);
      }
      /// <summary>
      /// Uses the same two-step fallback for string resources.
      /// </summary>
      public override string GetString(string name)
      {
        try
        {
          return base.GetString(name, this.Culture);
        }
        catch { }
        return base.GetString(name);
      }
      /// <summary>
      /// The culture argument is ignored. It tries the application culture, then the invariant
      /// culture, and if both throw the control keeps whatever it already had.
      /// </summary>
      public override void ApplyResources(object value, string objectName, System.Globalization.CultureInfo culture)
      {
        try
        {
          base.ApplyResources(value, objectName, this.Culture);
        }
        catch
        {
          try
          {
            base.ApplyResources(value, objectName, System.Globalization.CultureInfo.InvariantCulture);
          }
          catch { }
        }
      }
    }
    #endregion -------------------------------- PelviRa internationalization support ---
    #endregion -------------------------------------------- PelviRa specific ---
	}
}
