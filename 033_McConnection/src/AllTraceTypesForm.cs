/*
 * Shows a modal dialog in which connection types are top-level checkable tree nodes, each holding
 * its tracing templates as child nodes. The caller assigns ConnectTypes and TraceTemplates before
 * showing the form, and every check change is written straight into those dictionaries and the
 * template objects in them, so the caller reads the result from the same objects after OK. On Load
 * the tree is built in sorted order and each type's check is reconciled with its templates'
 * checks. The AfterCheck handler then keeps the two levels consistent. The controls load localized
 * resources in the application's culture.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Renlelia;
using Renlelia.GUI.Controls;
using Renlelia.McCommandForms;
using McUnits;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.Geometry;
using Pelvira.WinForms;

namespace McConnection
{
    // the global-namespace TreeNode of the engine stand-ins would hide the WinForms one
    using TreeNode = System.Windows.Forms.TreeNode;
    /// <summary>
    /// A list row that also carries one source net id and two lists of target ids.
    /// </summary>
    internal class ListViewItemExTag : ListViewItem
    {
        internal uint NetIdFrom;
        internal List<uint> IdsNetTo = new List<uint>();
        internal List<uint> IdsCustomTo = new List<uint>();
    }

    public class ConnectTypesForm : System.Windows.Forms.Form
    {
        protected RealModify m_FormRegSaver;

        //Типы соединения TRUE=Разрешено False=Запрещено
        private Dictionary<string, bool> m_mapConnectTypes;
        private Dictionary<string, List<McTracingTemplateData>> m_mapTraceTemplates;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button buttonOk;
        private McToolStrip toolStripBottom;
        private System.Windows.Forms.ToolStripButton toolStripButtonHelp;
        private System.Windows.Forms.TreeView treeView1;

        public ConnectTypesForm()
        {
            // The key is the module's registry path followed by a backslash and this form's type
            // name, and RealModify receives it together with the form.
            string key = Main.RegGetModulePath() + "\\" + Main.GetSystemTypeName(this);
            m_FormRegSaver = new RealModify(key, this);
            // Builds the same controls as InitializeComponent, but loads resources through
            // McCompResMan so they follow McContext's culture.
            McInitializeComponent();
        }

        private void ConnectTypesForm_Load(object sender, EventArgs e)
        {
            Icon = McContext.MainIcon;
            toolStripBottom.ImageList = McContext.GetImageList(true);
            toolStripButtonHelp.ImageIndex = 0;

            Text = Properties.Resources.IDS_CONNECT_TYPES;

            // With no data assigned, the tree stays empty.
            if (m_mapConnectTypes == null || m_mapTraceTemplates == null)
                return;

            //КБ
            DbTypeTemplates kbTemplates = null;
            Main.mapDbTemplates.TryGetValue(ObjectTemplateTypes.OTT_BUSINESS, out kbTemplates);

            var arrNames = new List<string>();
            foreach (var typeName in m_mapConnectTypes.Keys)
            {
                arrNames.Add(typeName);
            }
            // Sorts the type names so the tree lists types alphabetically whatever the
            // dictionary's order.
            arrNames.Sort();

            treeView1.Nodes.Clear();
            foreach (var typeName in arrNames)
            {
                var typeNode = new TreeNode();

                typeNode.Text = typeName;
                typeNode.Name = typeName;
                // An empty string in Tag marks a type node, and AfterCheck tells node kinds apart
                // by Tag's runtime type.
                typeNode.Tag = string.Empty;

                typeNode.Checked = m_mapConnectTypes[typeName];

                int nCountChecked = 0;
                // Every key in ConnectTypes needs a list in TraceTemplates, or the indexer throws
                // here.
                foreach (var temp in m_mapTraceTemplates[typeName])
                {
                    var tempNode = new TreeNode();
                    tempNode.Text = temp.sTemplateName;
                    tempNode.Name = temp.sTemplateName;
                    // Template nodes carry the template uid in Tag, which AfterCheck uses to find
                    // the matching record.
                    tempNode.Tag = temp.uidTemplate;

                    tempNode.Checked = temp.bChecked;
                    typeNode.Nodes.Add(tempNode);
                    if (temp.bChecked)
                        ++nCountChecked;
                }
                // A type counts as enabled only if at least one of its templates is checked, and
                // the corrected state is written back to the caller's dictionary. For example, a
                // checked type with three unchecked templates (or no templates at all) becomes
                // unchecked, and an unchecked type with one checked template becomes checked.
                if (typeNode.Checked && nCountChecked == 0)
                {
                    m_mapConnectTypes[typeName] = typeNode.Checked = false;
                }
                else if (!typeNode.Checked && 0 < nCountChecked)
                {
                    m_mapConnectTypes[typeName] = typeNode.Checked = true;
                }
                treeView1.Nodes.Add(typeNode);

            }
            treeView1.ExpandAll();
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void toolStripButtonHelp_Click(object sender, EventArgs e)
        {
            McContext.CallHelp("MCS_HELP_ENGINEER_NETS_CONNECT_TYPES");
        }

        /// <summary>
        /// Marks the request as handled so the default F1 handling does not also run, then reuses
        /// the help button's handler.
        /// </summary>
        private void ConnectTypesForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            hlpevent.Handled = true;
            toolStripButtonHelp_Click(null, null);
        }

        private void ConnectTypesForm_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            //Горячие клавиши
            if (Main.ProcessCmdKey(msg, this))
                return true;
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Set while AfterCheck is changing other nodes, because setting Checked on a node raises
        /// AfterCheck again.
        /// </summary>
        private bool m_bLockAfterCheckHandler = false;
        //Галочки
        private void treeView1_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Nested events raised by this handler's own Checked assignments return here, which is
            // why the handler updates the dictionaries itself rather than relying on those events.
            if (m_bLockAfterCheckHandler)
                return;

            if (m_mapConnectTypes == null || m_mapTraceTemplates == null)
                return;

            m_bLockAfterCheckHandler= true;

            if (e.Node.Tag is string)
            {
                // A type node was toggled, so its state and the same value for every child node
                // and template record are all written.
                m_mapConnectTypes[e.Node.Text] = e.Node.Checked;
                
                List<McTracingTemplateData> traces;
                if (m_mapTraceTemplates.TryGetValue(e.Node.Text, out traces))
                {
                    foreach (TreeNode subNode in e.Node.Nodes)
                    {
                        subNode.Checked = e.Node.Checked;
                    }
                    foreach (var temp in traces)
                        temp.bChecked = e.Node.Checked;
                }
            }
            else if (e.Node.Tag is Int64)
            {
                var tempId = (Int64)e.Node.Tag;
                List<McTracingTemplateData> traces;
                // Only the first template with the matching uid in the parent type's list is
                // updated.
                if (m_mapTraceTemplates.TryGetValue(e.Node.Parent.Text, out traces))
                {
                    foreach (var temp in traces)
                    {
                        if (temp.uidTemplate == tempId)
                        {
                            temp.bChecked = e.Node.Checked;
                            break;
                        }
                    }
                }
                // Checking any template forces its type on, and unchecking the last checked
                // template turns the type off. For example, with templates A and B both checked,
                // unchecking A leaves the type checked, while then unchecking B unchecks it.
                // Because of the lock, changing the parent here does not cascade to the siblings.
                if (e.Node.Checked && !e.Node.Parent.Checked)
                {
                    m_mapConnectTypes[e.Node.Parent.Text] = true;
                    e.Node.Parent.Checked = true;
                }
                else if (!e.Node.Checked && e.Node.Parent.Checked)
                {
                    bool bGroupCheck = false;
                    foreach (TreeNode subNode in e.Node.Parent.Nodes)
                    {
                        if (subNode.Checked)
                        {
                            bGroupCheck = true;
                            break;
                        }
                    }
                    if (!bGroupCheck)
                    {
                        m_mapConnectTypes[e.Node.Parent.Text] = false;
                        e.Node.Parent.Checked = false;
                    }
                }
            }
            m_bLockAfterCheckHandler = false;
        }

        //Типы соединения
        public Dictionary<string, bool> ConnectTypes
        {
            get { return m_mapConnectTypes; }
            set { m_mapConnectTypes = value; }
        }

        public Dictionary<string, List<McTracingTemplateData>> TraceTemplates
        {
            get { return m_mapTraceTemplates; }
            set { m_mapTraceTemplates = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectTypesForm));
            this.buttonOk = new System.Windows.Forms.Button();
            this.toolStripBottom = new McToolStrip();
            this.toolStripButtonHelp = new System.Windows.Forms.ToolStripButton();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.toolStripBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // toolStripBottom
            // 
            resources.ApplyResources(this.toolStripBottom, "toolStripBottom");
            this.toolStripBottom.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripBottom.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonHelp});
            this.toolStripBottom.Location = new System.Drawing.Point(9, 330);
            this.toolStripBottom.Name = "toolStripBottom";
            // 
            // toolStripButtonHelp
            // 
            this.toolStripButtonHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonHelp, "toolStripButtonHelp");
            this.toolStripButtonHelp.Name = "toolStripButtonHelp";
            this.toolStripButtonHelp.Click += new System.EventHandler(this.toolStripButtonHelp_Click);
            // 
            // treeView1
            // 
            resources.ApplyResources(this.treeView1, "treeView1");
            this.treeView1.CheckBoxes = true;
            this.treeView1.Name = "treeView1";
            this.treeView1.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterCheck);
            // 
            // ConnectTypesForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Controls.Add(this.treeView1);
            this.Controls.Add(this.toolStripBottom);
            this.Controls.Add(this.buttonOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConnectTypesForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.ConnectTypesForm_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ConnectTypesForm_FormClosed);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ConnectTypesForm_HelpRequested);
            this.toolStripBottom.ResumeLayout(false);
            this.toolStripBottom.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Wires the Load, FormClosed and HelpRequested handlers and the tree's check boxes and
        /// AfterCheck handler, and gives all controls their localized text and layout.
        /// </summary>
        private void McInitializeComponent()
        {
            McCompResMan resources = new McCompResMan(typeof(ConnectTypesForm));
            this.buttonOk = new System.Windows.Forms.Button();
            this.toolStripBottom = new McToolStrip();
            this.toolStripButtonHelp = new System.Windows.Forms.ToolStripButton();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.toolStripBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // toolStripBottom
            // 
            resources.ApplyResources(this.toolStripBottom, "toolStripBottom");
            this.toolStripBottom.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripBottom.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonHelp});
            this.toolStripBottom.Location = new System.Drawing.Point(9, 330);
            this.toolStripBottom.Name = "toolStripBottom";
            // 
            // toolStripButtonHelp
            // 
            this.toolStripButtonHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonHelp, "toolStripButtonHelp");
            this.toolStripButtonHelp.Name = "toolStripButtonHelp";
            this.toolStripButtonHelp.Click += new System.EventHandler(this.toolStripButtonHelp_Click);
            // 
            // treeView1
            // 
            resources.ApplyResources(this.treeView1, "treeView1");
            this.treeView1.CheckBoxes = true;
            this.treeView1.Name = "treeView1";
            this.treeView1.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterCheck);
            // 
            // ConnectTypesForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Controls.Add(this.treeView1);
            this.Controls.Add(this.toolStripBottom);
            this.Controls.Add(this.buttonOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConnectTypesForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.ConnectTypesForm_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ConnectTypesForm_FormClosed);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ConnectTypesForm_HelpRequested);
            this.toolStripBottom.ResumeLayout(false);
            this.toolStripBottom.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Each lookup first tries the culture from McContext and falls back to the base lookup if
        /// that throws.
        /// </summary>
        private class McCompResMan : System.ComponentModel.ComponentResourceManager
        {
            private CultureInfo Culture
            {
                get { return McContext.GetCulture(); }
            }

            public McCompResMan(Type t) : base(t)
            {
            }

            public override object GetObject(string name)
            {
                try
                {
                    return base.GetObject(name, Culture);
                }
                catch
                {
                }
                return base.GetObject(name);
            }

            /// <summary>
            /// Declared with new rather than override, so it takes effect only when called through
            /// a McCompResMan reference.
            /// </summary>
            public new UnmanagedMemoryStream GetStream(string name)
            {
                try
                {
                    return base.GetStream(name, Culture);
                }
                catch
                {
                }
                return base.GetStream(name);
            }

            public override string GetString(string name)
            {
                try
                {
                    return base.GetString(name, Culture);
                }
                catch
                {
                }
                return base.GetString(name);
            }

            /// <summary>
            /// The two-argument ApplyResources calls in McInitializeComponent reach this override,
            /// which uses McContext's culture whatever culture is passed. If that fails it retries
            /// with the invariant culture. A second failure is swallowed, and the control keeps the
            /// values it already had.
            /// </summary>
            public override void ApplyResources(object value, string objectName, CultureInfo culture)
            {
                try
                {
                    base.ApplyResources(value, objectName, Culture);
                }
                catch
                {
                    try
                    {
                        base.ApplyResources(value, objectName, CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
