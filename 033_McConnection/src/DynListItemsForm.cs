/*
 * Dialog that lets the user edit a list of strings, integers or doubles as plain text, one item
 * per line. The caller assigns Items, and optionally ReadOnly, before showing the form. The Load
 * handler writes the list into the rich text box. The OK handler parses the text back into the
 * very same list object, so the caller sees the edits in place. Control texts and layout are
 * loaded through a nested resource manager that looks in the application culture first.
 */
using System;
using System.Collections.Generic;
using Renlelia.GUI.Controls;
using System.Windows.Forms;
using Pelvira;
using Pelvira.AplicationServices;

namespace McConnection
{
	public class DynListItemsForm : System.Windows.Forms.Form
	{
		#region Поля для хранения компонентов формы

		/// <summary>
		/// Created in the constructor with a key path made of the module path plus this form's type
		/// name.
		/// </summary>
		protected Pelvira.WinForms.RealModify m_FormRegSaver;
		/// <summary>
		/// Only a List&lt;String&gt;, List&lt;Int32&gt; or List&lt;Double&gt; is shown and written
		/// back; any other collection is left untouched and the text box stays empty.
		/// </summary>
		protected System.Collections.ICollection m_items;
		/// <summary>
		/// When true, Load locks and greys the text box and disables OK, so the list cannot be
		/// changed from this dialog.
		/// </summary>
		private bool m_ReadOnly;



		#endregion

		#region   Конструкторы, обработчики событий формы

		
		public DynListItemsForm()
		{
			System.String sRegKeyFindTypePath = Main.RegGetModulePath() + @"\" + Main.GetSystemTypeName(this);
			m_FormRegSaver = new Pelvira.WinForms.RealModify(sRegKeyFindTypePath, this);
			
			//
			// Required for Windows Form Designer support
			//
			McInitializeComponent();

			// Set after component initialization so it replaces whatever font the resources
			// applied.
			richTextBoxItems.Font = new System.Drawing.Font("CS Standart", 10.0F);			
		}
        

		public System.Collections.ICollection Items
		{
			get { return m_items;}
			set { m_items = value;}
		}

		public bool ReadOnly
		{
			get { return m_ReadOnly; }
			set {m_ReadOnly = value;}
		}

		
		private void DynListItemsForm_Load(object sender, System.EventArgs e)
		{
			// Reset so the dialog starts with no result; only OK or Cancel set one.
			this.DialogResult = DialogResult.None;	

			this.Text = McConnection.Properties.Resources.IDS_LISTITEMS_COLLECTION;
			this.Icon = McContext.MainIcon;
			
			//панель с кнопками
			toolStripBottom.ImageList = McContext.GetImageList(true);
			toolStripButtonHelp.ImageIndex = 0;


			// With a null Items the text box stays empty, and OK then changes nothing.
			if (m_items != null)
			{
				// Each item is followed by CRLF, so [1, 2] becomes "1\r\n2\r\n", with a line break
				// after the last item too.
				System.String sOrder = "\r\n";
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				if (m_items is System.Collections.Generic.List<System.String>)
				{
					foreach (String itm in m_items)
					{
						sb.Append(itm + sOrder);
					}
				}
				else if (m_items is System.Collections.Generic.List<System.Int32>)
				{
					foreach (Int32 itm in m_items)
					{
						// Numbers are formatted with McContext's culture rather than the thread
						// culture.
						sb.Append(itm.ToString(McContext.GetCulture()) + sOrder);
					}
				}
				else if (m_items is System.Collections.Generic.List<System.Double>)
				{
					foreach (Double itm in m_items)
					{
						sb.Append(itm.ToString(McContext.GetCulture()) + sOrder);
					}
				}

				richTextBoxItems.Text = sb.ToString();
			}


			if (m_ReadOnly)
			{
				richTextBoxItems.ReadOnly = true;
				richTextBoxItems.ForeColor = System.Drawing.SystemColors.GrayText;
				buttonOK.Enabled = false;
			}

		}

		/// <summary>
		/// Main.ProcessCmdKey sees every command key first; if it returns true, the key counts as
		/// handled and base processing is skipped.
		/// </summary>
		protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
		{
			if (Main.ProcessCmdKey(msg, this)) return true;

			return base.ProcessCmdKey(ref msg, keyData);
		}


		#endregion

		#region   Обработчики событий формы


		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			System.String sOrder = "\r\n";
			// Split treats '\r' and '\n' as separate delimiters, so "a\r\nb" yields "a", "", "b".
			// The empty pieces are dropped below, by the length check for strings and by failed
			// parsing for numbers.
			System.String[] sNewItems = richTextBoxItems.Text.Split(sOrder.ToCharArray());

			if (m_items != null)
			{
				// The list is cleared and refilled rather than replaced, because the caller holds
				// a reference to this same instance.
				if (m_items is System.Collections.Generic.List<System.String>)
				{
					(m_items as System.Collections.Generic.List<System.String>).Clear();
					foreach (String itm in sNewItems)
					{
						if (itm.Length > 0) (m_items as System.Collections.Generic.List<System.String>).Add(itm);
					}
				}
				else if (m_items is System.Collections.Generic.List<System.Int32>)
				{
					(m_items as System.Collections.Generic.List<System.Int32>).Clear();
					foreach (String itm in sNewItems)
					{
						Int32 n = -1;
						// Lines that do not parse as Int32 are skipped, so "1\r\nabc\r\n3" becomes
						// [1, 3].
						if (Int32.TryParse(itm, out n)) (m_items as System.Collections.Generic.List<System.Int32>).Add(n);
					}
				} 
				else if (m_items is System.Collections.Generic.List<System.Double>)
				{
					(m_items as System.Collections.Generic.List<System.Double>).Clear();
					foreach (String itm in sNewItems)
					{
						Double d = -1;
						if (Util.ToDoubleEx(itm, out d)) (m_items as System.Collections.Generic.List<System.Double>).Add(d);
					}
				}
			}


			// Setting DialogResult on a modal form closes it and returns OK to the ShowDialog
			// caller.
			DialogResult = DialogResult.OK;
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		private void toolStripButtonHelp_Click(object sender, EventArgs e)
		{
			McContext.CallHelp("MCS_HELP_ENGINEER_NETS_DYNLIST_STRINGS");
		}

		private void DynListItemsForm_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			// Marking the event handled stops it from bubbling further, so F1 opens the same help
			// topic as the toolbar button.
			hlpevent.Handled = true;
			toolStripButtonHelp_Click(null, null);
		}

		#endregion

		#region  Методы для работы с компонентами формы

		/// <summary>
		/// Resource manager that looks each resource up in McContext's culture first and falls back
		/// to the default lookup if that throws.
		/// </summary>
		private class McCompResMan : System.ComponentModel.ComponentResourceManager
		{
			private System.Globalization.CultureInfo Culture
			{
				get { return McContext.GetCulture(); }
			}

			public McCompResMan(System.Type t) : base(t) {}


			public override object GetObject(string name)
			{
				try
				{
					return base.GetObject(name, Culture);
				}
				catch {}
				return base.GetObject(name);
			}

			public System.IO.UnmanagedMemoryStream GetStream(string name)
			{
				try
				{
					return base.GetStream(name, Culture);
				}
				catch {}
				return base.GetStream(name);
			}

			public override string GetString(string name)
			{
				try
				{
					return base.GetString(name, Culture);
				}
				catch {}
				return base.GetString(name);
			}


			/// <summary>
			/// The culture argument is ignored. The application culture is tried first, then the
			/// invariant culture, and a failure there is swallowed so the control keeps its
			/// defaults.
			/// </summary>
			public override void ApplyResources(object value, string objectName, System.Globalization.CultureInfo culture)
			{				
				try
				{
					base.ApplyResources(value, objectName, Culture);
				}
				catch 
				{
					try
					{
						base.ApplyResources(value, objectName, System.Globalization.CultureInfo.InvariantCulture);
					}
					catch {}
				}
			}

		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}


		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.RichTextBox richTextBoxItems;
		private McToolStrip toolStripBottom;
		private ToolStripButton toolStripButtonHelp;
		private System.ComponentModel.IContainer components = null;
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DynListItemsForm));
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.richTextBoxItems = new System.Windows.Forms.RichTextBox();
			this.toolStripBottom = new Renlelia.GUI.Controls.McToolStrip();
			this.toolStripButtonHelp = new System.Windows.Forms.ToolStripButton();
			this.toolStripBottom.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// richTextBoxItems
			// 
			resources.ApplyResources(this.richTextBoxItems, "richTextBoxItems");
			this.richTextBoxItems.Name = "richTextBoxItems";
			// 
			// toolStripBottom
			// 
			resources.ApplyResources(this.toolStripBottom, "toolStripBottom");
			this.toolStripBottom.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStripBottom.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonHelp});
			this.toolStripBottom.Location = new System.Drawing.Point(9, 428);
			this.toolStripBottom.Name = "toolStripBottom";
			// 
			// toolStripButtonHelp
			// 
			this.toolStripButtonHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonHelp, "toolStripButtonHelp");
			this.toolStripButtonHelp.Name = "toolStripButtonHelp";
			this.toolStripButtonHelp.Click += new System.EventHandler(this.toolStripButtonHelp_Click);
			// 
			// DynListItemsForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.Controls.Add(this.toolStripBottom);
			this.Controls.Add(this.richTextBoxItems);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.MinimizeBox = false;
			this.Name = "DynListItemsForm";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.DynListItemsForm_Load);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DynListItemsForm_HelpRequested);
			this.toolStripBottom.ResumeLayout(false);
			this.toolStripBottom.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

        /// <summary>
        /// Same control setup as InitializeComponent but done through McCompResMan, so texts and
        /// layout follow the application culture; the constructor calls this one.
        /// </summary>
        private void McInitializeComponent()
        {
            McCompResMan resources = new McCompResMan(typeof(DynListItemsForm));
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.richTextBoxItems = new System.Windows.Forms.RichTextBox();
            this.toolStripBottom = new Renlelia.GUI.Controls.McToolStrip();
            this.toolStripButtonHelp = new System.Windows.Forms.ToolStripButton();
            this.toolStripBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // richTextBoxItems
            // 
            resources.ApplyResources(this.richTextBoxItems, "richTextBoxItems");
            this.richTextBoxItems.Name = "richTextBoxItems";
            // 
            // toolStripBottom
            // 
            resources.ApplyResources(this.toolStripBottom, "toolStripBottom");
            this.toolStripBottom.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripBottom.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonHelp});
            this.toolStripBottom.Location = new System.Drawing.Point(9, 428);
            this.toolStripBottom.Name = "toolStripBottom";
            // 
            // toolStripButtonHelp
            // 
            this.toolStripButtonHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonHelp, "toolStripButtonHelp");
            this.toolStripButtonHelp.Name = "toolStripButtonHelp";
            this.toolStripButtonHelp.Click += new System.EventHandler(this.toolStripButtonHelp_Click);
            // 
            // DynListItemsForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Controls.Add(this.toolStripBottom);
            this.Controls.Add(this.richTextBoxItems);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.MinimizeBox = false;
            this.Name = "DynListItemsForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.DynListItemsForm_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DynListItemsForm_HelpRequested);
            this.toolStripBottom.ResumeLayout(false);
            this.toolStripBottom.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

		#endregion
	}
}
