using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace lanrovo
{
    [DesignerGenerated]
    internal partial class TypeLineSelectUI : Form
    {
        private System.ComponentModel.IContainer components;
        [AccessedThroughProperty("ToolTip1")]
        private ToolTip _ToolTip1;
        [AccessedThroughProperty("btLoadTypesLineSelect")]
        private Button _btLoadTypesLineSelect;
        [AccessedThroughProperty("btReferenceTypesLineSelect")]
        private Button _btReferenceTypesLineSelect;
        [AccessedThroughProperty("btRepealTypesLineSelect")]
        private Button _btRepealTypesLineSelect;
        [AccessedThroughProperty("btOKTypesLineSelect")]
        private Button _btOKTypesLineSelect;
        [AccessedThroughProperty("gbTypesLineSelect")]
        private GroupBox _gbTypesLineSelect;
        [AccessedThroughProperty("DataGridView1")]
        private DataGridView _DataGridView1;

        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && this.components != null)
                    this.components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TypeLineSelectUI));
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btLoadTypesLineSelect = new System.Windows.Forms.Button();
            this.btReferenceTypesLineSelect = new System.Windows.Forms.Button();
            this.btRepealTypesLineSelect = new System.Windows.Forms.Button();
            this.btOKTypesLineSelect = new System.Windows.Forms.Button();
            this.gbTypesLineSelect = new System.Windows.Forms.GroupBox();
            this.DataGridView1 = new System.Windows.Forms.DataGridView();
            this.gbTypesLineSelect.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DataGridView1)).BeginInit();
            this.SuspendLayout();
            this.ToolTip1.IsBalloon = true;
            this.btLoadTypesLineSelect.AccessibleDescription = null;
            this.btLoadTypesLineSelect.AccessibleName = null;
            resources.ApplyResources(this.btLoadTypesLineSelect, "btLoadTypesLineSelect");
            this.btLoadTypesLineSelect.BackgroundImage = null;
            this.btLoadTypesLineSelect.Font = null;
            this.btLoadTypesLineSelect.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btLoadTypesLineSelect.Name = "btLoadTypesLineSelect";
            this.ToolTip1.SetToolTip(this.btLoadTypesLineSelect, resources.GetString("btLoadTypesLineSelect.ToolTip"));
            this.btLoadTypesLineSelect.UseVisualStyleBackColor = true;
            this.btReferenceTypesLineSelect.AccessibleDescription = null;
            this.btReferenceTypesLineSelect.AccessibleName = null;
            resources.ApplyResources(this.btReferenceTypesLineSelect, "btReferenceTypesLineSelect");
            this.btReferenceTypesLineSelect.BackgroundImage = null;
            this.btReferenceTypesLineSelect.Font = null;
            this.btReferenceTypesLineSelect.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btReferenceTypesLineSelect.Name = "btReferenceTypesLineSelect";
            this.ToolTip1.SetToolTip(this.btReferenceTypesLineSelect, resources.GetString("btReferenceTypesLineSelect.ToolTip"));
            this.btReferenceTypesLineSelect.UseVisualStyleBackColor = true;
            this.btRepealTypesLineSelect.AccessibleDescription = null;
            this.btRepealTypesLineSelect.AccessibleName = null;
            resources.ApplyResources(this.btRepealTypesLineSelect, "btRepealTypesLineSelect");
            this.btRepealTypesLineSelect.BackgroundImage = null;
            this.btRepealTypesLineSelect.Font = null;
            this.btRepealTypesLineSelect.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btRepealTypesLineSelect.Name = "btRepealTypesLineSelect";
            this.ToolTip1.SetToolTip(this.btRepealTypesLineSelect, resources.GetString("btRepealTypesLineSelect.ToolTip"));
            this.btRepealTypesLineSelect.UseVisualStyleBackColor = true;
            this.btOKTypesLineSelect.AccessibleDescription = null;
            this.btOKTypesLineSelect.AccessibleName = null;
            resources.ApplyResources(this.btOKTypesLineSelect, "btOKTypesLineSelect");
            this.btOKTypesLineSelect.BackgroundImage = null;
            this.btOKTypesLineSelect.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOKTypesLineSelect.Font = null;
            this.btOKTypesLineSelect.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btOKTypesLineSelect.Name = "btOKTypesLineSelect";
            this.ToolTip1.SetToolTip(this.btOKTypesLineSelect, resources.GetString("btOKTypesLineSelect.ToolTip"));
            this.btOKTypesLineSelect.UseVisualStyleBackColor = true;
            this.gbTypesLineSelect.AccessibleDescription = null;
            this.gbTypesLineSelect.AccessibleName = null;
            resources.ApplyResources(this.gbTypesLineSelect, "gbTypesLineSelect");
            this.gbTypesLineSelect.BackColor = System.Drawing.SystemColors.Control;
            this.gbTypesLineSelect.BackgroundImage = null;
            this.gbTypesLineSelect.Controls.Add(this.DataGridView1);
            this.gbTypesLineSelect.Font = null;
            this.gbTypesLineSelect.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gbTypesLineSelect.Name = "gbTypesLineSelect";
            this.gbTypesLineSelect.TabStop = false;
            this.ToolTip1.SetToolTip(this.gbTypesLineSelect, resources.GetString("gbTypesLineSelect.ToolTip"));
            this.DataGridView1.AccessibleDescription = null;
            this.DataGridView1.AccessibleName = null;
            this.DataGridView1.AllowUserToAddRows = false;
            this.DataGridView1.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.DataGridView1, "DataGridView1");
            this.DataGridView1.BackgroundColor = System.Drawing.Color.White;
            this.DataGridView1.BackgroundImage = null;
            this.DataGridView1.Font = null;
            this.DataGridView1.Name = "DataGridView1";
            this.DataGridView1.ReadOnly = true;
            this.DataGridView1.RowTemplate.Height = 24;
            this.ToolTip1.SetToolTip(this.DataGridView1, resources.GetString("DataGridView1.ToolTip"));
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.btLoadTypesLineSelect);
            this.Controls.Add(this.btReferenceTypesLineSelect);
            this.Controls.Add(this.btRepealTypesLineSelect);
            this.Controls.Add(this.btOKTypesLineSelect);
            this.Controls.Add(this.gbTypesLineSelect);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = null;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TypeLineSelectUI";
            this.ToolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.gbTypesLineSelect.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DataGridView1)).EndInit();
            this.ResumeLayout(false);
        }

        internal virtual ToolTip ToolTip1
        {
            get
            {
                return this._ToolTip1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._ToolTip1 = value;
            }
        }

        internal virtual Button btLoadTypesLineSelect
        {
            get
            {
                return this._btLoadTypesLineSelect;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.btLoadTypesLineSelect_Click);
                if (this._btLoadTypesLineSelect != null)
                    this._btLoadTypesLineSelect.Click -= eventHandler;
                this._btLoadTypesLineSelect = value;
                if (this._btLoadTypesLineSelect == null)
                    return;
                this._btLoadTypesLineSelect.Click += eventHandler;
            }
        }

        internal virtual Button btReferenceTypesLineSelect
        {
            get
            {
                return this._btReferenceTypesLineSelect;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._btReferenceTypesLineSelect = value;
            }
        }

        internal virtual Button btRepealTypesLineSelect
        {
            get
            {
                return this._btRepealTypesLineSelect;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.btRepealTypesLineSelect_Click);
                if (this._btRepealTypesLineSelect != null)
                    this._btRepealTypesLineSelect.Click -= eventHandler;
                this._btRepealTypesLineSelect = value;
                if (this._btRepealTypesLineSelect == null)
                    return;
                this._btRepealTypesLineSelect.Click += eventHandler;
            }
        }

        internal virtual Button btOKTypesLineSelect
        {
            get
            {
                return this._btOKTypesLineSelect;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.btOKTypesLineSelect_Click);
                if (this._btOKTypesLineSelect != null)
                    this._btOKTypesLineSelect.Click -= eventHandler;
                this._btOKTypesLineSelect = value;
                if (this._btOKTypesLineSelect == null)
                    return;
                this._btOKTypesLineSelect.Click += eventHandler;
            }
        }

        internal virtual GroupBox gbTypesLineSelect
        {
            get
            {
                return this._gbTypesLineSelect;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._gbTypesLineSelect = value;
            }
        }

        internal virtual DataGridView DataGridView1
        {
            get
            {
                return this._DataGridView1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                DataGridViewCellEventHandler cellEventHandler = new DataGridViewCellEventHandler(this.DataGridView1_CellContentClick);
                if (this._DataGridView1 != null)
                    this._DataGridView1.CellContentClick -= cellEventHandler;
                this._DataGridView1 = value;
                if (this._DataGridView1 == null)
                    return;
                this._DataGridView1.CellContentClick += cellEventHandler;
            }
        }
    }
}
