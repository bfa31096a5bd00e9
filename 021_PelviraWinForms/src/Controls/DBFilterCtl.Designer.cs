using Pelvira.WinForms.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Pelvira.WinForms.Controls
{
  partial class DBFilterCtl
  {

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      if (disposing)
      {
        propertyGrid1.SelectedObject = null;
        listView1.ListViewItemSorter = null;
        listView1.SmallImageList = null;
        toolStrip1.ImageList = null;

        if (m_PrjFilterPropertySource != null)
          m_PrjFilterPropertySource.Dispose();
        m_PrjFilterPropertySource = null;

        if (m_DbFilterPropertySource != null)
          m_DbFilterPropertySource.Dispose();
        m_DbFilterPropertySource = null;

        m_FilterProperties.Dispose();

      }

      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.Windows.Forms.ColumnHeader columnHeader1;
      this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
      this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
      this.listView1 = new System.Windows.Forms.ListView();
      this.listView2 = new System.Windows.Forms.ListView();
      this.toolStrip1 = new System.Windows.Forms.ToolStrip();
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.splitContainer1 = new System.Windows.Forms.SplitContainer();
      this.splitContainer3 = new System.Windows.Forms.SplitContainer();
      this.splitContainer2 = new System.Windows.Forms.SplitContainer();
      this.textBoxDesc = new System.Windows.Forms.RichTextBox();
      this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
      this.m_StateList = new System.Windows.Forms.ImageList(this.components);
      columnHeader1 = new System.Windows.Forms.ColumnHeader();
      this.tableLayoutPanel1.SuspendLayout();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      this.splitContainer3.Panel1.SuspendLayout();
      this.splitContainer3.Panel2.SuspendLayout();
      this.splitContainer3.SuspendLayout();
      this.splitContainer2.Panel1.SuspendLayout();
      this.splitContainer2.Panel2.SuspendLayout();
      this.splitContainer2.SuspendLayout();
      this.SuspendLayout();
      // 
      // toolStripProgressBar1
      // 
      this.toolStripProgressBar1.Enabled = false;
      this.toolStripProgressBar1.Name = "toolStripProgressBar1";
      this.toolStripProgressBar1.Size = new System.Drawing.Size(100, 22);
      this.toolStripProgressBar1.Visible = false;
      // 
      // propertyGrid1
      // 
      this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.propertyGrid1.HelpVisible = false;
      this.propertyGrid1.LineColor = System.Drawing.SystemColors.ControlLight;
      this.propertyGrid1.Location = new System.Drawing.Point(0, 0);
      this.propertyGrid1.Name = "propertyGrid1";
      this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.Categorized;
      this.propertyGrid1.Size = new System.Drawing.Size(169, 40);
      this.propertyGrid1.TabIndex = 3;
      this.propertyGrid1.ToolbarVisible = false;
      this.propertyGrid1.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid1_PropertyValueChanged);
      // 
      // columnHeader1
      // 
      columnHeader1.Width = 25;
      // 
      // listView1
      // 
      this.listView1.CheckBoxes = true;
      this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.listView1.FullRowSelect = true;
      this.listView1.GridLines = true;
      this.listView1.HideSelection = false;
      this.listView1.Location = new System.Drawing.Point(0, 0);
      this.listView1.Name = "listView1";
      this.listView1.Size = new System.Drawing.Size(316, 69);
      this.listView1.TabIndex = 1;
      this.listView1.UseCompatibleStateImageBehavior = false;
      this.listView1.View = System.Windows.Forms.View.Details;
      this.listView1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseDoubleClick);
      this.listView1.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listView1_ItemChecked);
      this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
      this.listView1.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listView1_ItemCheck);
      this.listView1.BeforeLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listView1_BeforeLabelEdit);
      this.listView1.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listView1_ItemDrag);
      // 
      // listView2
      // 
      this.listView2.CheckBoxes = true;
      this.listView2.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            columnHeader1});
      this.listView2.Dock = System.Windows.Forms.DockStyle.Fill;
      this.listView2.FullRowSelect = true;
      this.listView2.GridLines = true;
      this.listView2.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;     
      this.listView2.Location = new System.Drawing.Point(0, 0);
      this.listView2.Name = "listView2";
      this.listView2.Size = new System.Drawing.Size(85, 40);
      this.listView2.TabIndex = 4;
      this.listView2.UseCompatibleStateImageBehavior = false;
      this.listView2.View = System.Windows.Forms.View.Details;
      this.listView2.ItemChecked += new ItemCheckedEventHandler(listView2_ItemChecked);
      // 
      // toolStrip1
      // 
      this.toolStrip1.Location = new System.Drawing.Point(0, 0);
      this.toolStrip1.Name = "toolStrip1";
      this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
      this.toolStrip1.Size = new System.Drawing.Size(584, 25);
      this.toolStrip1.TabIndex = 5;
      // 
      // tableLayoutPanel1
      // 
      this.tableLayoutPanel1.ColumnCount = 1;
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.Controls.Add(this.splitContainer1, 0, 1);
      this.tableLayoutPanel1.Controls.Add(this.toolStrip1, 0, 0);
      this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 2;
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tableLayoutPanel1.Size = new System.Drawing.Size(584, 100);
      this.tableLayoutPanel1.TabIndex = 6;
      // 
      // splitContainer1
      // 
      this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.splitContainer1.Location = new System.Drawing.Point(3, 28);
      this.splitContainer1.Name = "splitContainer1";
      // 
      // splitContainer1.Panel1
      // 
      this.splitContainer1.Panel1.Controls.Add(this.listView1);
      // 
      // splitContainer1.Panel2
      // 
      this.splitContainer1.Panel2.Controls.Add(this.splitContainer3);
      this.splitContainer1.Size = new System.Drawing.Size(578, 69);
      this.splitContainer1.SplitterDistance = 316;
      this.splitContainer1.TabIndex = 0;
      // 
      // splitContainer3
      // 
      this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
      this.splitContainer3.Location = new System.Drawing.Point(0, 0);
      this.splitContainer3.Name = "splitContainer3";
      this.splitContainer3.Orientation = System.Windows.Forms.Orientation.Horizontal;
      // 
      // splitContainer3.Panel1
      // 
      this.splitContainer3.Panel1.Controls.Add(this.splitContainer2);
      // 
      // splitContainer3.Panel2
      // 
      this.splitContainer3.Panel2.Controls.Add(this.textBoxDesc);
      this.splitContainer3.Size = new System.Drawing.Size(258, 69);
      this.splitContainer3.SplitterDistance = 40;
      this.splitContainer3.TabIndex = 1;
      // 
      // splitContainer2
      // 
      this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
      this.splitContainer2.Location = new System.Drawing.Point(0, 0);
      this.splitContainer2.Name = "splitContainer2";
      // 
      // splitContainer2.Panel1
      // 
      this.splitContainer2.Panel1.Controls.Add(this.listView2);
      // 
      // splitContainer2.Panel2
      // 
      this.splitContainer2.Panel2.Controls.Add(this.propertyGrid1);
      this.splitContainer2.Size = new System.Drawing.Size(258, 40);
      this.splitContainer2.SplitterDistance = 85;
      this.splitContainer2.TabIndex = 0;
      // 
      // textBoxDesc
      // 
      this.textBoxDesc.Dock = System.Windows.Forms.DockStyle.Fill;
      this.textBoxDesc.Location = new System.Drawing.Point(0, 0);
      this.textBoxDesc.Name = "textBoxDesc";
      this.textBoxDesc.ReadOnly = true;
      this.textBoxDesc.Size = new System.Drawing.Size(258, 25);
      this.textBoxDesc.TabIndex = 0;
      this.textBoxDesc.Text = "";
      this.textBoxDesc.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.textBoxDesc_LinkClicked);
      // 
      // toolStripLabel1
      // 
      this.toolStripLabel1.Name = "toolStripLabel1";
      this.toolStripLabel1.Size = new System.Drawing.Size(86, 22);
      // 
      // m_StateList
      // 
      this.m_StateList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
      this.m_StateList.ImageSize = new System.Drawing.Size(16, 16);
      this.m_StateList.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // DBFilterCtl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tableLayoutPanel1);
      this.MinimumSize = new System.Drawing.Size(200, 100);
      this.Name = "DBFilterCtl";
      this.Size = new System.Drawing.Size(584, 100);
      this.Load += new System.EventHandler(this.DBFilterCtl_Load);
      this.ParentChanged += new System.EventHandler(this.DBFilterCtl_ParentChanged);
      this.tableLayoutPanel1.ResumeLayout(false);
      this.tableLayoutPanel1.PerformLayout();
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel2.ResumeLayout(false);
      this.splitContainer1.ResumeLayout(false);
      this.splitContainer3.Panel1.ResumeLayout(false);
      this.splitContainer3.Panel2.ResumeLayout(false);
      this.splitContainer3.ResumeLayout(false);
      this.splitContainer2.Panel1.ResumeLayout(false);
      this.splitContainer2.Panel2.ResumeLayout(false);
      this.splitContainer2.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion

    private ToolStripProgressBar toolStripProgressBar1;
    private PropertyGrid propertyGrid1;
    private ListView listView1;
    private ListView listView2;
    private ToolStrip toolStrip1;
    private TableLayoutPanel tableLayoutPanel1;
    private SplitContainer splitContainer1;
    private SplitContainer splitContainer2;
    private SplitContainer splitContainer3;
    private RichTextBox textBoxDesc;
    private ToolStripLabel toolStripLabel1;
    private ImageList m_StateList;
  }
}
