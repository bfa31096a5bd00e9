using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using lanrovo.My.XBind.Resources;

namespace lanrovo
{
    /// <summary>
    /// The Xbind dialog (missing from the part, written from Xbind and Xbind_Com): a tree of the
    /// drawing's loaded xrefs with their blocks, layers, text styles and linetypes, a list of the
    /// items chosen for binding, and OK, which brings each chosen item into the drawing under a
    /// free name and reports how many of each type came in.
    /// </summary>
    internal class XbindUI : Form
    {
        /// <summary>
        /// The tree holds four levels: a root node, one node per xref, a group per item type, and
        /// the item names at the bottom.
        /// </summary>
        private readonly TreeView TreeView1 = new TreeView { Dock = DockStyle.Left, Width = 260 };
        private readonly ListBox ListBox1 = new ListBox { Dock = DockStyle.Fill };
        private readonly Button AddButton = new Button(), OutButton = new Button(), OKButton = new Button(), Cancel_Button = new Button();
        private readonly Xbind clXbind = new Xbind();

        public XbindUI()
        {
            Text = XBind_Resources.XbindUI_Text;
            Width = 640; Height = 420;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36 };
            AddButton.Text = XBind_Resources.AddButton_Text;
            OutButton.Text = XBind_Resources.OutButton_Text;
            OKButton.Text = XBind_Resources.OKButton_Text;
            Cancel_Button.Text = XBind_Resources.Cancel_Button_Text;
            buttons.Controls.AddRange(new Control[] { AddButton, OutButton, OKButton, Cancel_Button });
            // The Fill list is added first so it is docked last, taking only the space the bottom
            // buttons and the left tree leave.
            Controls.AddRange(new Control[] { ListBox1, TreeView1, buttons });
            AcceptButton = OKButton;
            CancelButton = Cancel_Button;
            Load += XbindUI_Load;
            AddButton.Click += AddButton_Click;
            OutButton.Click += OutButton_Click;
            OKButton.Click += OKButton_Click;
        }

        private void XbindUI_Load(object sender, EventArgs e)
        {
            // All binding state lives in static Xbind_Com fields, so it is taken from the document
            // that is active when the dialog loads.
            Xbind_Com.curDoc = HostMgd.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Xbind_Com.curDb = Xbind_Com.curDoc.Database;
            Xbind_Com.ed = Xbind_Com.curDoc.Editor;
            // The report after OK shows these totals, so they start from zero for each dialog.
            Xbind_Com.countIntroducedBlocks = Xbind_Com.countIntroducedDimStyles = Xbind_Com.countIntroducedLayers = 0;
            Xbind_Com.countIntroducedTextStyles = Xbind_Com.countIntroducedLineTypes = 0;
            // Names present before binding.
            clXbind.GetBlocks(Xbind_Com.arrlstInitialBlocks);
            clXbind.GetLayers(Xbind_Com.arrlstInitialLayers);
            clXbind.GetTextStyles(Xbind_Com.arrlstInitialTextStyles);
            clXbind.GetLineTypes(Xbind_Com.arrlstInitialLineTypes);
            clXbind.GetMLineStyle(Xbind_Com.arrlstInitialMLineStyle);
            var xrefs = new ArrayList();
            // On failure the message is shown and the tree is still built from whatever the list
            // holds, possibly nothing.
            if (!clXbind.GetXrefs(xrefs))
                MessageBox.Show(XBind_Resources.FillTreeViewDWG_GetXrefs_strMessage_Error, XBind_Resources.Notice);
            var root = new TreeNode(XBind_Resources.FillTreeViewDWG_subNode_Text);
            TreeView1.Nodes.Add(root);
            foreach (string path in xrefs)
            {
                var xrefNode = new TreeNode(Path.GetFileNameWithoutExtension(path)) { Tag = path };
                root.Nodes.Add(xrefNode);
                // The code below relies on this making four groups in this order: blocks, layers,
                // text styles, linetypes. OK maps the group index back to the type.
                clXbind.EnumerateTopNode(xrefNode);
                try
                {
                    FillGroup(xrefNode.Nodes[0], l => clXbind.GetXrefBlocks(l, path));
                    FillGroup(xrefNode.Nodes[1], l => clXbind.GetXrefLayers(l, path));
                    FillGroup(xrefNode.Nodes[2], l => clXbind.GetXrefTextStyles(l, path));
                    FillGroup(xrefNode.Nodes[3], l => clXbind.GetXrefLineTypes(l, path));
                }
                catch (System.Exception ex)
                {
                    // One failing group drops all groups of this xref, including those already
                    // filled, so none of its items can be chosen.
                    xrefNode.Nodes.Clear();
                    MessageBox.Show(XBind_Resources.Xref_Not_found + " " + path + "\r" + ex.Message, XBind_Resources.Notice);
                }
            }
            root.Expand();
        }

        private static void FillGroup(TreeNode group, Func<ArrayList, bool> get)
        {
            var names = new ArrayList();
            get(names);
            foreach (string name in names)
                group.Nodes.Add(new TreeNode(name) { Name = group.Name + "\\" + name });
        }

        // A chosen item is a leaf under a type group under an xref node.
        private void AddButton_Click(object sender, EventArgs e)
        {
            TreeNode n = TreeView1.SelectedNode;
            // Level 3 is an item leaf, for example root\plan\group\Walls. Selecting a group or an
            // xref node is rejected.
            if (n == null || n.Level != 3)
                MessageBox.Show(XBind_Resources.AddButton_Click_strMessage_No_Object_Selected_Insertion_Definition, XBind_Resources.Notice);
            else if (!ListBox1.Items.Contains(n.FullPath))
                ListBox1.Items.Add(n.FullPath);
        }

        private void OutButton_Click(object sender, EventArgs e)
        {
            if (ListBox1.SelectedIndex < 0)
                MessageBox.Show(XBind_Resources.OutButton_Click_strMessage_Object_Not_Selected_Exclusion, XBind_Resources.Notice);
            else
                ListBox1.Items.RemoveAt(ListBox1.SelectedIndex);
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            foreach (string fullPath in ListBox1.Items)
            {
                // If several leaves share the key, the first one found is bound.
                TreeNode[] found = TreeView1.Nodes.Find(fullPath, true);
                if (found.Length == 0)
                {
                    MessageBox.Show(XBind_Resources.OKButton_Click_strMessage_Site_Not_Found_Xref + " " + fullPath, XBind_Resources.Notice);
                    continue;
                }
                TreeNode item = found[0], xrefNode = item.Parent.Parent;
                // For an xref named "plan" and an item "Walls", orgName is "plan|Walls".
                string path = (string)xrefNode.Tag, orgName = xrefNode.Text + "|" + item.Text;
                try
                {
                    // Any group index past 2 falls to linetypes.
                    switch (item.Parent.Index)
                    {
                        case 0: clXbind.ImplantXrefBlock(path, item.Text, orgName, 0); break;
                        case 1: clXbind.ImplantXrefLayer(path, item.Text, orgName, 0); break;
                        case 2: clXbind.ImplantXrefTextStyle(path, item.Text, orgName, 0); break;
                        default: clXbind.ImplantXrefLineType(path, item.Text, orgName, 0); break;
                    }
                }
                catch (System.Exception ex)
                {
                    // A failing item is reported and the remaining items are still bound.
                    MessageBox.Show(XBind_Resources.OKButton_Click_strMessage_Error + "\r" + ex.Message, XBind_Resources.Notice);
                }
            }
            MessageBox.Show(XBind_Resources.It_is_introduced_objects_of_type_the_Block + " " + Xbind_Com.countIntroducedBlocks + "\r"
                + XBind_Resources.It_is_introduced_objects_of_type_the_Layer + " " + Xbind_Com.countIntroducedLayers + "\r"
                + XBind_Resources.It_is_introduced_objects_of_type_Text_style + " " + Xbind_Com.countIntroducedTextStyles + "\r"
                + XBind_Resources.It_is_introduced_objects_of_type_Type_of_lines + " " + Xbind_Com.countIntroducedLineTypes, XBind_Resources.Notice);
            // The dialog closes with OK even when some items failed. The dim-style count is reset
            // in Load but not reported.
            DialogResult = DialogResult.OK;
        }
    }
}
