/*
 * A modal dialog that asks for the name of a new multiline style and the existing style to base it
 * on. On load it fills the base-style list from StyleMLineCom.arrlstListStyle, preselects
 * StyleMLineCom.CurrentSample and disables Continue. While the user types, the name box counts
 * characters, drops spaces and stops at 32 characters. After each key it looks the candidate name
 * up in the drawing's multiline style dictionary and enables Continue only for a name that is not
 * already there. Results go out through the static StyleMLineCom fields rather than return values:
 * flgStyleMLineNewUI, MLNewStyleMLine, flgKindOperationStyle, nameStyleMLineNewUI and
 * BazaStyleMLine.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using HostMgd.My;
using Teigha.DatabaseServices;
using HostMgd.ApplicationServices;
using HostMgd.EditorInput;

namespace HostMgd
{
	[DesignerGenerated]
	internal class StyleMLineCreateUI : Form
	{
		///------Диалоговое окно создания имени нового МЛ-стиля
		/// 
		private System.ComponentModel.IContainer components;
		[AccessedThroughProperty("cbBazaStyleMLine")]
		private System.Windows.Forms.ComboBox _cbBazaStyleMLine;
		[AccessedThroughProperty("btReferenceCreate")]
		private System.Windows.Forms.Button _btReferenceCreate;
		[AccessedThroughProperty("btRepealCreate")]
		private System.Windows.Forms.Button _btRepealCreate;
		[AccessedThroughProperty("btContinueCreate")]
		private System.Windows.Forms.Button _btContinueCreate;
		[AccessedThroughProperty("labBazaStyleMLine")]
		private System.Windows.Forms.Label _labBazaStyleMLine;
		[AccessedThroughProperty("tbNewNameStyleMLine")]
		private System.Windows.Forms.TextBox _tbNewNameStyleMLine;
		[AccessedThroughProperty("labNewNameStyleMLine")]
		private System.Windows.Forms.Label _labNewNameStyleMLine;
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
    /// <summary>
    /// Controls are assigned through the properties below, so these assignments are also what
    /// attach the Click, KeyPress and focus handlers. btContinueCreate gets DialogResult.OK, so a
    /// modal show ends with OK whenever it is clicked. StyleMLineCom.flgStyleMLineNewUI, not the
    /// dialog result, tells whether a name was accepted.
    /// </summary>
    [DebuggerStepThrough]
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(HostMgd.StyleMLineCreateUI));
			this.cbBazaStyleMLine = new global::System.Windows.Forms.ComboBox();
			this.btReferenceCreate = new global::System.Windows.Forms.Button();
			this.btRepealCreate = new global::System.Windows.Forms.Button();
			this.btContinueCreate = new global::System.Windows.Forms.Button();
			this.labBazaStyleMLine = new global::System.Windows.Forms.Label();
			this.tbNewNameStyleMLine = new global::System.Windows.Forms.TextBox();
			this.labNewNameStyleMLine = new global::System.Windows.Forms.Label();
			base.SuspendLayout();
			this.cbBazaStyleMLine.FormattingEnabled = true;
			resources.ApplyResources(this.cbBazaStyleMLine, "cbBazaStyleMLine");
			this.cbBazaStyleMLine.Name = "cbBazaStyleMLine";
			this.btReferenceCreate.ForeColor = global::System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.btReferenceCreate, "btReferenceCreate");
			this.btReferenceCreate.Name = "btReferenceCreate";
			this.btReferenceCreate.UseVisualStyleBackColor = true;
			this.btRepealCreate.ForeColor = global::System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.btRepealCreate, "btRepealCreate");
			this.btRepealCreate.Name = "btRepealCreate";
			this.btRepealCreate.UseVisualStyleBackColor = true;
			this.btContinueCreate.DialogResult = global::System.Windows.Forms.DialogResult.OK;
			this.btContinueCreate.ForeColor = global::System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.btContinueCreate, "btContinueCreate");
			this.btContinueCreate.Name = "btContinueCreate";
			this.btContinueCreate.UseVisualStyleBackColor = true;
			this.labBazaStyleMLine.BackColor = global::System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.labBazaStyleMLine, "labBazaStyleMLine");
			this.labBazaStyleMLine.Name = "labBazaStyleMLine";
			resources.ApplyResources(this.tbNewNameStyleMLine, "tbNewNameStyleMLine");
			this.tbNewNameStyleMLine.Name = "tbNewNameStyleMLine";
			this.labNewNameStyleMLine.BackColor = global::System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.labNewNameStyleMLine, "labNewNameStyleMLine");
			this.labNewNameStyleMLine.Name = "labNewNameStyleMLine";
			resources.ApplyResources(this, "$this");
			base.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
			base.Controls.Add(this.cbBazaStyleMLine);
			base.Controls.Add(this.btReferenceCreate);
			base.Controls.Add(this.btRepealCreate);
			base.Controls.Add(this.btContinueCreate);
			base.Controls.Add(this.labBazaStyleMLine);
			base.Controls.Add(this.tbNewNameStyleMLine);
			base.Controls.Add(this.labNewNameStyleMLine);
			base.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedDialog;
			base.KeyPreview = true;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "StyleMLineCreateUI";
			base.ResumeLayout(false);
			base.PerformLayout();
		}
		internal virtual System.Windows.Forms.ComboBox cbBazaStyleMLine
		{
			get
			{
				return this._cbBazaStyleMLine;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._cbBazaStyleMLine = value;
			}
		}

		internal virtual System.Windows.Forms.Button btReferenceCreate
		{
			get
			{
				return this._btReferenceCreate;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._btReferenceCreate = value;
			}
		}

		internal virtual System.Windows.Forms.Button btRepealCreate
		{
			get
			{
				return this._btRepealCreate;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// The handler is removed from the previous button before the field is replaced and
				// added to the new one, so reassigning the property never leaves a doubled or
				// orphaned Click subscription.
				EventHandler value2 = new EventHandler(this.btRepealCreate_Click);
				if (this._btRepealCreate != null)
				{
					this._btRepealCreate.Click -= value2;
				}
				this._btRepealCreate = value;
				if (this._btRepealCreate != null)
				{
					this._btRepealCreate.Click += value2;
				}
			}
		}

		internal virtual System.Windows.Forms.Button btContinueCreate
		{
			get
			{
				return this._btContinueCreate;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value2 = new EventHandler(this.btContinueCreate_Click);
				if (this._btContinueCreate != null)
				{
					this._btContinueCreate.Click -= value2;
				}
				this._btContinueCreate = value;
				if (this._btContinueCreate != null)
				{
					this._btContinueCreate.Click += value2;
				}
			}
		}

		internal virtual System.Windows.Forms.Label labBazaStyleMLine
		{
			get
			{
				return this._labBazaStyleMLine;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._labBazaStyleMLine = value;
			}
		}

		internal virtual System.Windows.Forms.TextBox tbNewNameStyleMLine
		{
			get
			{
				return this._tbNewNameStyleMLine;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// Same swap as for the buttons, done for all three text-box handlers at once.
				EventHandler value2 = new EventHandler(this.tbNewNameStyleMLine_LostFocus);
				KeyPressEventHandler value3 = new KeyPressEventHandler(this.tbNewNameStyleMLine_KeyPress);
				EventHandler value4 = new EventHandler(this.tbNewNameStyleMLine_GotFocus);
				if (this._tbNewNameStyleMLine != null)
				{
					this._tbNewNameStyleMLine.LostFocus -= value2;
					this._tbNewNameStyleMLine.KeyPress -= value3;
					this._tbNewNameStyleMLine.GotFocus -= value4;
				}
				this._tbNewNameStyleMLine = value;
				if (this._tbNewNameStyleMLine != null)
				{
					this._tbNewNameStyleMLine.LostFocus += value2;
					this._tbNewNameStyleMLine.KeyPress += value3;
					this._tbNewNameStyleMLine.GotFocus += value4;
				}
			}
		}

		internal virtual System.Windows.Forms.Label labNewNameStyleMLine
		{
			get
			{
				return this._labNewNameStyleMLine;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._labNewNameStyleMLine = value;
			}
		}


		///---------Действия по началу создания нового МЛ-стиля--------------------------------------------
    private StyleMLineUI frmParent;
		/// <summary>
		/// Character count kept by KeyPress itself rather than read back from the box. GotFocus
		/// resets it to the real TextLength.
		/// </summary>
		private int countLength;
		private Document curDoc;
		private Database curDb;
		private Editor ed;

    /// <summary>
    /// Captures the active document, its database and editor before the controls are built. Both
    /// name checks read the multiline style dictionary from curDb.
    /// </summary>
    internal StyleMLineCreateUI(StyleMLineUI p)
		{
			base.Load += new EventHandler(StyleMLineCreateUI_Load);
			base.KeyDown += new KeyEventHandler(StyleMLineCreateUI_KeyDown);
			this.curDoc = HostMgd.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
			this.curDb = this.curDoc.Database;
			this.ed = this.curDoc.Editor;
			this.InitializeComponent();
			this.frmParent = p;
		}

		/// <summary>
		/// Texts come from the localized resources. The name box starts empty and Continue stays
		/// disabled until a valid name is typed.
		/// </summary>
		private void StyleMLineCreateUI_Load(object sender, EventArgs e)
		{
			this.Text = HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.StyleMLineCreateUI_Text;
			this.labNewNameStyleMLine.Text = HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.labNewNameStyleMLine_Text;
			this.labBazaStyleMLine.Text = HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.labBazaStyleMLine_Text;
			this.btContinueCreate.Text = HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.btContinueCreate_Text;
			this.btRepealCreate.Text = HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.btRepealCreate_Text;
			this.btReferenceCreate.Text = HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.btReferenceCreate_Text;
			this.tbNewNameStyleMLine.Text = "";
			this.btContinueCreate.Enabled = false;
			this.cbBazaStyleMLine.Items.Clear();
			int firstIndex = 0;
			int num = checked(StyleMLineCom.arrlstListStyle.Count - 1);
			int i = firstIndex;
			while (i <= num)
			{
				this.cbBazaStyleMLine.Items.Add(RuntimeHelpers.GetObjectValue(StyleMLineCom.arrlstListStyle[i]));
				i = checked(i + 1);
			}
			this.cbBazaStyleMLine.Text = StyleMLineCom.CurrentSample;
			// With only one style in the list there is nothing to choose, so the combo box is
			// locked on it.
			if (this.cbBazaStyleMLine.Items.Count == 1)
			{
				this.cbBazaStyleMLine.Enabled = false;
			}
			else
			{
				this.cbBazaStyleMLine.Enabled = true;
			}
			this.tbNewNameStyleMLine.Focus();
		}

		/// <summary>
		/// Cancel clears both the accepted-flag and the shared new-name field, so nothing from a
		/// half-typed name leaks to later readers.
		/// </summary>
		private void btRepealCreate_Click(object sender, EventArgs e)
		{
			StyleMLineCom.flgStyleMLineNewUI = false;
			this.tbNewNameStyleMLine.Text = "";
			StyleMLineCom.MLNewStyleMLine = this.tbNewNameStyleMLine.Text;
			base.Close();
		}

		/// <summary>
		/// Puts the caret at the end, which matches the KeyPress check that appends the pressed key
		/// to the end of the current text.
		/// </summary>
		private void tbNewNameStyleMLine_GotFocus(object sender, EventArgs e)
		{
			this.countLength = this.tbNewNameStyleMLine.TextLength;
			this.tbNewNameStyleMLine.SelectionStart = this.tbNewNameStyleMLine.TextLength;
			this.tbNewNameStyleMLine.SelectionLength = 0;
		}

		/// <summary>
		/// Enter only moves focus to Continue. A space is swallowed by replacing KeyChar with '\0'.
		/// Backspace lowers the counter and any other key raises it.
		/// </summary>
		private void tbNewNameStyleMLine_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				this.btContinueCreate.Focus();
			}
			else
			{
				if (Operators.CompareString(Conversions.ToString(e.KeyChar), " ", false) == 0)
				{
					e.KeyChar = '\0';
				}
				else
				{
					if (e.KeyChar == '\u0008')
					{
						this.countLength = checked(this.countLength - 1);
					}
					else
					{
						this.countLength = checked(this.countLength + 1);
						// The 33rd character is refused. For example, with 32 characters already
						// typed, the next key shows the warning, is dropped, and the counter
						// returns to 32.
						if (this.countLength == 33)
						{
							MessageBox.Show(HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.tbNewNameStyleMLine_KeyPress_Warning, HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							e.KeyChar = '\0';
							this.countLength = 32;
						}
					}
				}
				this.btContinueCreate.Cursor = Cursors.Default;
			}
			// KeyPress fires before the box updates, so the candidate name is the current text
			// plus the pressed character. For example, "Wall" plus "A" is looked up as "WallA".
			if (this.countLength > 0 & Operators.CompareString(Conversions.ToString(e.KeyChar), " ", false) != 0)
			{
				// The transaction only reads the dictionary and is disposed without a commit.
				Transaction tr = this.curDb.TransactionManager.StartTransaction();
				checked
				{
					using (tr)
					{
						DBDictionary styleDict = (DBDictionary)tr.GetObject(this.curDb.MLStyleDictionaryId, OpenMode.ForRead, false);
						if (styleDict.Contains(this.tbNewNameStyleMLine.Text + Conversions.ToString(e.KeyChar)))
						{
							this.btContinueCreate.Enabled = false;
						}
						else
						{
							this.btContinueCreate.Enabled = true;
							// Shows Continue as the default button once the name is free.
							this.btContinueCreate.NotifyDefault(true);
						}
					}
				}
			}
			else
			{
				this.btContinueCreate.Enabled = false;
			}
		}

		/// <summary>
		/// Copies the typed name to the shared field whenever focus leaves the box, including when
		/// focus moves to a button.
		/// </summary>
		private void tbNewNameStyleMLine_LostFocus(object sender, EventArgs e)
		{
			StyleMLineCom.MLNewStyleMLine = this.tbNewNameStyleMLine.Text;
		}

		private void btContinueCreate_Click(object sender, EventArgs e)
		{
			this.StartNewMLineStyle();
		}

		/// <summary>
		/// Rechecks the full final text, because the per-key check only tested a predicted name. On
		/// a duplicate it shows the warning with the name formatted in and leaves the flag false;
		/// it does not call Close itself.
		/// </summary>
		private void StartNewMLineStyle()
		{
			Transaction tr = this.curDb.TransactionManager.StartTransaction();
			using (tr)
			{
				DBDictionary styleDict = (DBDictionary)tr.GetObject(this.curDb.MLStyleDictionaryId, OpenMode.ForRead, false);
				if (styleDict.Contains(this.tbNewNameStyleMLine.Text))
				{
					StyleMLineCom.flgStyleMLineNewUI = false;
					MessageBox.Show(string.Format(HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.StartNewMLineStyle_Warning, this.tbNewNameStyleMLine.Text), HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
				else
				{
					checked
					{
						StyleMLineCom.flgStyleMLineNewUI = true;
						// Marks the pending operation as a creation for code that later reads
						// flgKindOperationStyle. The chosen base style is taken from the combo box
						// text.
						StyleMLineCom.flgKindOperationStyle = "Creation";
						StyleMLineCom.nameStyleMLineNewUI = HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.nameStyleMLineNewUI_NewSML_Text;
						StyleMLineCom.BazaStyleMLine = this.cbBazaStyleMLine.Text;
						base.Close();
					}
				}
			}
		}

		private void StyleMLineCreateUI_KeyDown(object sender, KeyEventArgs e)
		{
			// KeyPreview is on, so the form sees keys before its controls. The key code is
			// compared with a number parsed from a resource string, and a match closes the form
			// without touching any shared field.
			if ((int)e.KeyCode == Conversions.ToDouble(HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.Code_of_button_Esc))
			{
				base.Close();
			}
		}
	}
}
