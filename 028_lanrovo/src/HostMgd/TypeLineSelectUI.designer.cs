using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using HostMgd.ApplicationServices;
using HostMgd.EditorInput;
using HostMgd.My.StyleMLine.Resources;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Teigha.DatabaseServices;

namespace HostMgd
{
	[DesignerGenerated]
	internal class TypeLineSelectUI : Form
	{
		[DebuggerNonUserCode]
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && this.components != null)
				{
					this.components.Dispose();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		[DebuggerStepThrough]
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(TypeLineSelectUI));
			this.ToolTip1 = new ToolTip(this.components);
			this.btLoadTypesLineSelect = new Button();
			this.btReferenceTypesLineSelect = new Button();
			this.btRepealTypesLineSelect = new Button();
			this.btOKTypesLineSelect = new Button();
			this.gbTypesLineSelect = new GroupBox();
			this.DataGridView1 = new DataGridView();
			this.gbTypesLineSelect.SuspendLayout();
			((ISupportInitialize)this.DataGridView1).BeginInit();
			this.SuspendLayout();
			this.ToolTip1.IsBalloon = true;
			this.btLoadTypesLineSelect.AccessibleDescription = null;
			this.btLoadTypesLineSelect.AccessibleName = null;
			componentResourceManager.ApplyResources(this.btLoadTypesLineSelect, "btLoadTypesLineSelect");
			this.btLoadTypesLineSelect.BackgroundImage = null;
			this.btLoadTypesLineSelect.Font = null;
			this.btLoadTypesLineSelect.ForeColor = SystemColors.ControlText;
			this.btLoadTypesLineSelect.Name = "btLoadTypesLineSelect";
			this.ToolTip1.SetToolTip(this.btLoadTypesLineSelect, componentResourceManager.GetString("btLoadTypesLineSelect.ToolTip"));
			this.btLoadTypesLineSelect.UseVisualStyleBackColor = true;
			this.btReferenceTypesLineSelect.AccessibleDescription = null;
			this.btReferenceTypesLineSelect.AccessibleName = null;
			componentResourceManager.ApplyResources(this.btReferenceTypesLineSelect, "btReferenceTypesLineSelect");
			this.btReferenceTypesLineSelect.BackgroundImage = null;
			this.btReferenceTypesLineSelect.Font = null;
			this.btReferenceTypesLineSelect.ForeColor = SystemColors.ControlText;
			this.btReferenceTypesLineSelect.Name = "btReferenceTypesLineSelect";
			this.ToolTip1.SetToolTip(this.btReferenceTypesLineSelect, componentResourceManager.GetString("btReferenceTypesLineSelect.ToolTip"));
			this.btReferenceTypesLineSelect.UseVisualStyleBackColor = true;
			this.btRepealTypesLineSelect.AccessibleDescription = null;
			this.btRepealTypesLineSelect.AccessibleName = null;
			componentResourceManager.ApplyResources(this.btRepealTypesLineSelect, "btRepealTypesLineSelect");
			this.btRepealTypesLineSelect.BackgroundImage = null;
			this.btRepealTypesLineSelect.Font = null;
			this.btRepealTypesLineSelect.ForeColor = SystemColors.ControlText;
			this.btRepealTypesLineSelect.Name = "btRepealTypesLineSelect";
			this.ToolTip1.SetToolTip(this.btRepealTypesLineSelect, componentResourceManager.GetString("btRepealTypesLineSelect.ToolTip"));
			this.btRepealTypesLineSelect.UseVisualStyleBackColor = true;
			this.btOKTypesLineSelect.AccessibleDescription = null;
			this.btOKTypesLineSelect.AccessibleName = null;
			componentResourceManager.ApplyResources(this.btOKTypesLineSelect, "btOKTypesLineSelect");
			this.btOKTypesLineSelect.BackgroundImage = null;
			this.btOKTypesLineSelect.DialogResult = DialogResult.OK;
			this.btOKTypesLineSelect.Font = null;
			this.btOKTypesLineSelect.ForeColor = SystemColors.ControlText;
			this.btOKTypesLineSelect.Name = "btOKTypesLineSelect";
			this.ToolTip1.SetToolTip(this.btOKTypesLineSelect, componentResourceManager.GetString("btOKTypesLineSelect.ToolTip"));
			this.btOKTypesLineSelect.UseVisualStyleBackColor = true;
			this.gbTypesLineSelect.AccessibleDescription = null;
			this.gbTypesLineSelect.AccessibleName = null;
			componentResourceManager.ApplyResources(this.gbTypesLineSelect, "gbTypesLineSelect");
			this.gbTypesLineSelect.BackColor = SystemColors.Control;
			this.gbTypesLineSelect.BackgroundImage = null;
			this.gbTypesLineSelect.Controls.Add(this.DataGridView1);
			this.gbTypesLineSelect.Font = null;
			this.gbTypesLineSelect.ForeColor = SystemColors.ControlText;
			this.gbTypesLineSelect.Name = "gbTypesLineSelect";
			this.gbTypesLineSelect.TabStop = false;
			this.ToolTip1.SetToolTip(this.gbTypesLineSelect, componentResourceManager.GetString("gbTypesLineSelect.ToolTip"));
			this.DataGridView1.AccessibleDescription = null;
			this.DataGridView1.AccessibleName = null;
			this.DataGridView1.AllowUserToAddRows = false;
			this.DataGridView1.AllowUserToDeleteRows = false;
			componentResourceManager.ApplyResources(this.DataGridView1, "DataGridView1");
			this.DataGridView1.BackgroundColor = Color.White;
			this.DataGridView1.BackgroundImage = null;
			this.DataGridView1.Font = null;
			this.DataGridView1.Name = "DataGridView1";
			this.DataGridView1.ReadOnly = true;
			this.DataGridView1.RowTemplate.Height = 24;
			this.ToolTip1.SetToolTip(this.DataGridView1, componentResourceManager.GetString("DataGridView1.ToolTip"));
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			componentResourceManager.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.Controls.Add(this.btLoadTypesLineSelect);
			this.Controls.Add(this.btReferenceTypesLineSelect);
			this.Controls.Add(this.btRepealTypesLineSelect);
			this.Controls.Add(this.btOKTypesLineSelect);
			this.Controls.Add(this.gbTypesLineSelect);
			this.Font = null;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Icon = null;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TypeLineSelectUI";
			this.ToolTip1.SetToolTip(this, componentResourceManager.GetString("$this.ToolTip"));
			this.gbTypesLineSelect.ResumeLayout(false);
			((ISupportInitialize)this.DataGridView1).EndInit();
			base.ResumeLayout(false);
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
				EventHandler value2 = new EventHandler(this.btLoadTypesLineSelect_Click);
				if (this._btLoadTypesLineSelect != null)
				{
					this._btLoadTypesLineSelect.Click -= value2;
				}
				this._btLoadTypesLineSelect = value;
				if (this._btLoadTypesLineSelect != null)
				{
					this._btLoadTypesLineSelect.Click += value2;
				}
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
				EventHandler value2 = new EventHandler(this.btRepealTypesLineSelect_Click);
				if (this._btRepealTypesLineSelect != null)
				{
					this._btRepealTypesLineSelect.Click -= value2;
				}
				this._btRepealTypesLineSelect = value;
				if (this._btRepealTypesLineSelect != null)
				{
					this._btRepealTypesLineSelect.Click += value2;
				}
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
				EventHandler value2 = new EventHandler(this.btOKTypesLineSelect_Click);
				if (this._btOKTypesLineSelect != null)
				{
					this._btOKTypesLineSelect.Click -= value2;
				}
				this._btOKTypesLineSelect = value;
				if (this._btOKTypesLineSelect != null)
				{
					this._btOKTypesLineSelect.Click += value2;
				}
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
				DataGridViewCellEventHandler value2 = new DataGridViewCellEventHandler(this.DataGridView1_CellContentClick);
				if (this._DataGridView1 != null)
				{
					this._DataGridView1.CellContentClick -= value2;
				}
				this._DataGridView1 = value;
				if (this._DataGridView1 != null)
				{
					this._DataGridView1.CellContentClick += value2;
				}
			}
		}

		internal TypeLineSelectUI(StyleMLineNewUI p)
		{
			base.KeyDown += this.TypeLineSelectUI_KeyDown;
			base.Load += this.TypeLineSelectUI_Load;
			this.arrNameLineType = new ArrayList();
			this.arrCommentLineType = new ArrayList();
			this.curDoc = HostMgd.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
			this.curDb = this.curDoc.Database;
			this.ed = this.curDoc.Editor;
			this.InitializeComponent();
			this.frmParent = p;
		}

		private void TypeLineSelectUI_Load(object sender, EventArgs e)
		{
			Text = StyleMLine_Resources.TypeLineSelectUI_Text;
			this.gbTypesLineSelect.Text = StyleMLine_Resources.gbTypesLineSelect_Text;
			this.btOKTypesLineSelect.Text = StyleMLine_Resources.btOKTypesLineSelect_Text;
			this.btRepealTypesLineSelect.Text = StyleMLine_Resources.btRepealTypesLineSelect_Text;
			this.btLoadTypesLineSelect.Text = StyleMLine_Resources.btLoadTypesLineSelect_Text;
			this.btReferenceTypesLineSelect.Text = StyleMLine_Resources.btReferenceTypesLineSelect_Text;
			try
			{
				using (Transaction transaction = this.curDb.TransactionManager.StartTransaction())
				{
					LinetypeTable linetypeTable = (LinetypeTable)transaction.GetObject(this.curDb.LinetypeTableId, OpenMode.ForRead);
					IEnumerator enumerator = linetypeTable.GetEnumerator();
					while (enumerator.MoveNext())
					{
						object current = enumerator.Current;
						ObjectId item = (current == null) ? default(ObjectId) : ((ObjectId)current);
						LinetypeTableRecord linetypeTableRecord = (LinetypeTableRecord)transaction.GetObject(item, OpenMode.ForRead);
						this.arrNameLineType.Add(linetypeTableRecord.Name);
						this.arrCommentLineType.Add(linetypeTableRecord.Comments);
					}
				}
			}
			catch (Teigha.Runtime.Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Teigha.Runtime.Exception ex2 = ex;
				MessageBox.Show(StyleMLine_Resources.TypeLineSelectUI_Load_Handling_Exceptions + "\r" + ex2.ToString(), StyleMLine_Resources.Handling_Exceptions, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				ProjectData.ClearProjectError();
			}
			Font defaultCellStyle = new Font("Arial", 8f, FontStyle.Regular);
			this.DataGridView1.Columns.Clear();
			this.DataGridView1.Rows.Clear();
			DataGridViewTextBoxColumn dataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
			dataGridViewTextBoxColumn.HeaderText = StyleMLine_Resources.FillDataGridView_Name;
			dataGridViewTextBoxColumn.Name = "Name";
			dataGridViewTextBoxColumn.ReadOnly = true;
			dataGridViewTextBoxColumn.Width = 120;
			this.DataGridView1.Columns.Add(dataGridViewTextBoxColumn);
			DataGridViewTextBoxColumn dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
			dataGridViewTextBoxColumn2.HeaderText = StyleMLine_Resources.FillDataGridView_Clarification;
			dataGridViewTextBoxColumn2.Name = "Clarification";
			dataGridViewTextBoxColumn2.ReadOnly = true;
			dataGridViewTextBoxColumn2.Width = 360;
			this.DataGridView1.Columns.Add(dataGridViewTextBoxColumn2);
			DataGridViewTextBoxColumn dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
			dataGridViewTextBoxColumn3.HeaderText = " ";
			dataGridViewTextBoxColumn3.Name = "Reserve";
			dataGridViewTextBoxColumn3.ReadOnly = true;
			dataGridViewTextBoxColumn3.Width = 160;
			this.DataGridView1.Columns.Add(dataGridViewTextBoxColumn3);
			this.i = 0;
			if (this.arrNameLineType.Count > 0)
			{
				IEnumerator enumerator2 = this.arrNameLineType.GetEnumerator();
				while (enumerator2.MoveNext())
				{
					string text = Conversions.ToString(enumerator2.Current);
					DataGridViewCell dataGridViewCell = new DataGridViewTextBoxCell();
					DataGridViewCell dataGridViewCell2 = new DataGridViewTextBoxCell();
					DataGridViewRow dataGridViewRow = new DataGridViewRow();
					dataGridViewCell.Value = text;
					dataGridViewCell2.Value = RuntimeHelpers.GetObjectValue(this.arrCommentLineType[this.i]);
					dataGridViewRow.Cells.AddRange(new DataGridViewCell[]
					{
						dataGridViewCell,
						dataGridViewCell2
					});
					this.DataGridView1.Rows.Add(dataGridViewRow);
					this.i = checked(this.i + 1);
				}
			}
			this.DataGridView1.DefaultCellStyle.Font = defaultCellStyle;
			this.DataGridView1.GridColor = Color.White;
			this.DataGridView1.RowHeadersVisible = false;
			this.DataGridView1.AllowUserToAddRows = false;
			this.DataGridView1.AllowUserToDeleteRows = false;
			this.DataGridView1.ReadOnly = true;
			this.DataGridView1.AllowUserToResizeColumns = true;
			this.DataGridView1.AllowUserToOrderColumns = true;
			this.DataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
			this.DataGridView1.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.EnableResizing;
			this.DataGridView1.ClearSelection();
			this.btOKTypesLineSelect.Enabled = false;
		}

		private void btRepealTypesLineSelect_Click(object sender, EventArgs e)
		{
			base.Close();
		}

		private void btOKTypesLineSelect_Click(object sender, EventArgs e)
		{
			StyleMLineCom.MLTypeLine = Conversions.ToString(this.DataGridView1.Rows[this.y].Cells[0].Value);
			this.DataGridView1.ClearSelection();
			StyleMLineCom.flgChangedMLTypeLine = true;
			this.frmParent.TimerRenewal.Start();
			base.Close();
		}

		private void btLoadTypesLineSelect_Click(object sender, EventArgs e)
		{
			TypeLineLoadUI typeLineLoadUI = new TypeLineLoadUI(this);
			HostMgd.ApplicationServices.Application.ShowModalDialog(typeLineLoadUI);
			if (typeLineLoadUI.DialogResult == DialogResult.OK)
			{
				if (Operators.CompareString(StyleMLineCom.strLoadLineType, "", false) != 0)
				{
					DataGridViewCell dataGridViewCell = new DataGridViewTextBoxCell();
					DataGridViewCell dataGridViewCell2 = new DataGridViewTextBoxCell();
					DataGridViewRow dataGridViewRow = new DataGridViewRow();
					dataGridViewCell.Value = StyleMLineCom.strLoadLineType;
					dataGridViewCell2.Value = StyleMLineCom.strCommentLoadLineType;
					dataGridViewRow.Cells.AddRange(new DataGridViewCell[]
					{
						dataGridViewCell,
						dataGridViewCell2
					});
					this.DataGridView1.Rows.Add(dataGridViewRow);
				}
				typeLineLoadUI.Dispose();
				this.btRepealTypesLineSelect.Focus();
			}
		}

		private void DataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			this.y = this.DataGridView1.CurrentCellAddress.Y;
			this.x = this.DataGridView1.CurrentCellAddress.X;
			this.btOKTypesLineSelect.Enabled = true;
			this.btOKTypesLineSelect.NotifyDefault(true);
		}

		private void TypeLineSelectUI_KeyDown(object sender, KeyEventArgs e)
		{
			if ((double)(int)e.KeyCode == Conversions.ToDouble(StyleMLine_Resources.Code_of_button_Esc))
			{
				base.Close();
			}
		}

		private IContainer components;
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
		private StyleMLineNewUI frmParent;
		private int i;
		private string strLoadedLineTypes;
		private int y;
		private int x;
		private ArrayList arrNameLineType;
		private ArrayList arrCommentLineType;
		private Document curDoc;
		private Database curDb;
		private Editor ed;
	}
}
