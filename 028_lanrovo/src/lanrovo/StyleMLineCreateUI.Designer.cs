using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using HostMgd.ApplicationServices;
using HostMgd.EditorInput;
using Teigha.DatabaseServices;
using lanrovo.My.StyleMLine.Resources;

namespace lanrovo
{
	[DesignerGenerated]
	internal class StyleMLineCreateUI : Form
	{
		private IContainer components;

		[AccessedThroughProperty("cbBazaStyleMLine")]
		private ComboBox _cbBazaStyleMLine;

		[AccessedThroughProperty("btReferenceCreate")]
		private Button _btReferenceCreate;

		[AccessedThroughProperty("btRepealCreate")]
		private Button _btRepealCreate;

		[AccessedThroughProperty("btContinueCreate")]
		private Button _btContinueCreate;

		[AccessedThroughProperty("labBazaStyleMLine")]
		private Label _labBazaStyleMLine;

		[AccessedThroughProperty("tbNewNameStyleMLine")]
		private TextBox _tbNewNameStyleMLine;

		[AccessedThroughProperty("labNewNameStyleMLine")]
		private Label _labNewNameStyleMLine;

		[DebuggerNonUserCode]
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && components != null)
				{
					components.Dispose();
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
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(StyleMLineCreateUI));
			cbBazaStyleMLine = new ComboBox();
			btReferenceCreate = new Button();
			btRepealCreate = new Button();
			btContinueCreate = new Button();
			labBazaStyleMLine = new Label();
			tbNewNameStyleMLine = new TextBox();
			labNewNameStyleMLine = new Label();
			SuspendLayout();
			cbBazaStyleMLine.FormattingEnabled = true;
			componentResourceManager.ApplyResources(cbBazaStyleMLine, "cbBazaStyleMLine");
			cbBazaStyleMLine.Name = "cbBazaStyleMLine";
			btReferenceCreate.ForeColor = SystemColors.ControlText;
			componentResourceManager.ApplyResources(btReferenceCreate, "btReferenceCreate");
			btReferenceCreate.Name = "btReferenceCreate";
			btReferenceCreate.UseVisualStyleBackColor = true;
			btRepealCreate.ForeColor = SystemColors.ControlText;
			componentResourceManager.ApplyResources(btRepealCreate, "btRepealCreate");
			btRepealCreate.Name = "btRepealCreate";
			btRepealCreate.UseVisualStyleBackColor = true;
			btContinueCreate.DialogResult = DialogResult.OK;
			btContinueCreate.ForeColor = SystemColors.ControlText;
			componentResourceManager.ApplyResources(btContinueCreate, "btContinueCreate");
			btContinueCreate.Name = "btContinueCreate";
			btContinueCreate.UseVisualStyleBackColor = true;
			labBazaStyleMLine.BackColor = SystemColors.Control;
			componentResourceManager.ApplyResources(labBazaStyleMLine, "labBazaStyleMLine");
			labBazaStyleMLine.Name = "labBazaStyleMLine";
			componentResourceManager.ApplyResources(tbNewNameStyleMLine, "tbNewNameStyleMLine");
			tbNewNameStyleMLine.Name = "tbNewNameStyleMLine";
			labNewNameStyleMLine.BackColor = SystemColors.Control;
			componentResourceManager.ApplyResources(labNewNameStyleMLine, "labNewNameStyleMLine");
			labNewNameStyleMLine.Name = "labNewNameStyleMLine";
			componentResourceManager.ApplyResources(this, "$this");
			base.AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(cbBazaStyleMLine);
			Controls.Add(btReferenceCreate);
			Controls.Add(btRepealCreate);
			Controls.Add(btContinueCreate);
			Controls.Add(labBazaStyleMLine);
			Controls.Add(tbNewNameStyleMLine);
			Controls.Add(labNewNameStyleMLine);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			KeyPreview = true;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "StyleMLineCreateUI";
			ResumeLayout(false);
			PerformLayout();
		}

		internal virtual ComboBox cbBazaStyleMLine
		{
			get
			{
				return _cbBazaStyleMLine;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_cbBazaStyleMLine = value;
			}
		}

		internal virtual Button btReferenceCreate
		{
			get
			{
				return _btReferenceCreate;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_btReferenceCreate = value;
			}
		}

		internal virtual Button btRepealCreate
		{
			get
			{
				return _btRepealCreate;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler val = new EventHandler(btRepealCreate_Click);
				Button val2 = _btRepealCreate;
				if (val2 != null)
				{
					val2.Click -= val;
				}
				_btRepealCreate = value;
				val2 = _btRepealCreate;
				if (val2 != null)
				{
					val2.Click += val;
				}
			}
		}

		internal virtual Button btContinueCreate
		{
			get
			{
				return _btContinueCreate;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler val = new EventHandler(btContinueCreate_Click);
				Button val2 = _btContinueCreate;
				if (val2 != null)
				{
					val2.Click -= val;
				}
				_btContinueCreate = value;
				val2 = _btContinueCreate;
				if (val2 != null)
				{
					val2.Click += val;
				}
			}
		}

		internal virtual Label labBazaStyleMLine
		{
			get
			{
				return _labBazaStyleMLine;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_labBazaStyleMLine = value;
			}
		}

		internal virtual TextBox tbNewNameStyleMLine
		{
			get
			{
				return _tbNewNameStyleMLine;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler val = new EventHandler(tbNewNameStyleMLine_GotFocus);
				KeyPressEventHandler val2 = new KeyPressEventHandler(tbNewNameStyleMLine_KeyPress);
				EventHandler val3 = new EventHandler(tbNewNameStyleMLine_LostFocus);
				TextBox val4 = _tbNewNameStyleMLine;
				if (val4 != null)
				{
					val4.GotFocus -= val;
					val4.KeyPress -= val2;
					val4.LostFocus -= val3;
				}
				_tbNewNameStyleMLine = value;
				val4 = _tbNewNameStyleMLine;
				if (val4 != null)
				{
					val4.GotFocus += val;
					val4.KeyPress += val2;
					val4.LostFocus += val3;
				}
			}
		}

		internal virtual Label labNewNameStyleMLine
		{
			get
			{
				return _labNewNameStyleMLine;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_labNewNameStyleMLine = value;
			}
		}

		private StyleMLineUI frmParent;

		private int countLength;

		private Document curDoc;

		private Teigha.DatabaseServices.Database curDb;

		private Editor ed;

		internal StyleMLineCreateUI(StyleMLineUI p)
		{
			Load += new EventHandler(StyleMLineCreateUI_Load);
			KeyDown += new KeyEventHandler(StyleMLineCreateUI_KeyDown);
			curDoc = HostMgd.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
			curDb = curDoc.Database;
			ed = curDoc.Editor;
			InitializeComponent();
			frmParent = p;
		}

		private void StyleMLineCreateUI_Load(object sender, EventArgs e)
		{
			Text = StyleMLine_Resources.StyleMLineCreateUI_Text;
			labNewNameStyleMLine.Text = StyleMLine_Resources.labNewNameStyleMLine_Text;
			labBazaStyleMLine.Text = StyleMLine_Resources.labBazaStyleMLine_Text;
			btContinueCreate.Text = StyleMLine_Resources.btContinueCreate_Text;
			btRepealCreate.Text = StyleMLine_Resources.btRepealCreate_Text;
			btReferenceCreate.Text = StyleMLine_Resources.btReferenceCreate_Text;
			tbNewNameStyleMLine.Text = "";
			btContinueCreate.Enabled = false;
			cbBazaStyleMLine.Items.Clear();
			int num = StyleMLineCom.arrlstListStyle.Count - 1;
			int num2 = 0;
			while (num2 <= num)
			{
				cbBazaStyleMLine.Items.Add(RuntimeHelpers.GetObjectValue(StyleMLineCom.arrlstListStyle[num2]));
				num2++;
			}
			cbBazaStyleMLine.Text = StyleMLineCom.CurrentSample;
			if (cbBazaStyleMLine.Items.Count == 1)
			{
				cbBazaStyleMLine.Enabled = false;
			}
			else
			{
				cbBazaStyleMLine.Enabled = true;
			}
			tbNewNameStyleMLine.Focus();
		}

		private void btRepealCreate_Click(object sender, EventArgs e)
		{
			StyleMLineCom.flgStyleMLineNewUI = false;
			tbNewNameStyleMLine.Text = "";
			StyleMLineCom.MLNewStyleMLine = tbNewNameStyleMLine.Text;
			Close();
		}

		private void tbNewNameStyleMLine_GotFocus(object sender, EventArgs e)
		{
			countLength = tbNewNameStyleMLine.TextLength;
			tbNewNameStyleMLine.SelectionStart = tbNewNameStyleMLine.TextLength;
			tbNewNameStyleMLine.SelectionLength = 0;
		}

		private void tbNewNameStyleMLine_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				btContinueCreate.Focus();
			}
			else
			{
				if (Operators.CompareString(Conversions.ToString(e.KeyChar), " ", false) == 0)
				{
					e.KeyChar = '\0';
				}
				else if (e.KeyChar == '\b')
				{
					countLength = checked(countLength - 1);
				}
				else
				{
					countLength = checked(countLength + 1);
					if (countLength == 33)
					{
						MessageBox.Show(StyleMLine_Resources.tbNewNameStyleMLine_KeyPress_Warning, StyleMLine_Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						e.KeyChar = '\0';
						countLength = 32;
					}
				}
				btContinueCreate.Cursor = Cursors.Default;
			}
			if (countLength > 0 & Operators.CompareString(Conversions.ToString(e.KeyChar), " ", false) != 0)
			{
				using (Transaction tr = curDb.TransactionManager.StartTransaction())
				{
					if (((DBDictionary)tr.GetObject(curDb.MLStyleDictionaryId, OpenMode.ForRead)).Contains(tbNewNameStyleMLine.Text + Conversions.ToString(e.KeyChar)))
					{
						btContinueCreate.Enabled = false;
					}
					else
					{
						btContinueCreate.Enabled = true;
						btContinueCreate.NotifyDefault(true);
					}
				}
			}
			else
			{
				btContinueCreate.Enabled = false;
			}
		}

		private void tbNewNameStyleMLine_LostFocus(object sender, EventArgs e)
		{
			StyleMLineCom.MLNewStyleMLine = tbNewNameStyleMLine.Text;
		}

		private void btContinueCreate_Click(object sender, EventArgs e)
		{
			StartNewMLineStyle();
		}

		private void StartNewMLineStyle()
		{
			using (Transaction tr = curDb.TransactionManager.StartTransaction())
			{
				if (((DBDictionary)tr.GetObject(curDb.MLStyleDictionaryId, OpenMode.ForRead)).Contains(tbNewNameStyleMLine.Text))
				{
					StyleMLineCom.flgStyleMLineNewUI = false;
					MessageBox.Show(string.Format(StyleMLine_Resources.StartNewMLineStyle_Warning, tbNewNameStyleMLine.Text), StyleMLine_Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
				else
				{
					StyleMLineCom.flgStyleMLineNewUI = true;
					StyleMLineCom.flgKindOperationStyle = "Creation";
					StyleMLineCom.nameStyleMLineNewUI = StyleMLine_Resources.nameStyleMLineNewUI_NewSML_Text;
					StyleMLineCom.BazaStyleMLine = cbBazaStyleMLine.Text;
					Close();
				}
			}
		}

		private void StyleMLineCreateUI_KeyDown(object sender, KeyEventArgs e)
		{
			if ((int)e.KeyCode == Conversions.ToDouble(StyleMLine_Resources.Code_of_button_Esc))
			{
				Close();
			}
		}
	}
}
