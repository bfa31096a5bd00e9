/*
 * Shows a fixed dialog that reads multiline style names from a style file and imports the one the
 * user picks into the active drawing. On load, the list is filled from the file path held in
 * StyleMLineCom. The file button lets the user choose another .mln file, refills the list and
 * stores that path back into the same shared fields. Clicking a name enables the continue button,
 * which asks StyleMLine to import that style, may make it current, and then has the parent
 * StyleMLineUI refresh its list. The cancel button and the key checked in KeyDown close the
 * dialog.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Teigha.DatabaseServices;
using HostMgd.ApplicationServices;
using HostMgd.EditorInput;
using Application = HostMgd.ApplicationServices.Application;

namespace HostMgd
{
	/// <summary>
	/// Keeps the active document, its database and its editor from construction time, so
	/// transactions and the system variable change use the drawing that was active when the dialog
	/// was created.
	/// </summary>
	[Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	internal class StyleMLineLoadUI : System.Windows.Forms.Form
	{
		#region "Windows Form Designer generated code"
		//Form overrides dispose to clean up the component list.
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			try {
				if (disposing && components != null) {
					components.Dispose();
				}
			} finally {
				base.Dispose(disposing);
			}
		}
		
		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;
		internal virtual System.Windows.Forms.ToolTip ToolTip1
		{
			get;
			[MethodImpl(MethodImplOptions.Synchronized)]
			set;
		}
		/// <summary>
		/// Replacing the button through this setter detaches btFile_Click from the old control and
		/// attaches it to the new one, so the handler stays on one button only. InitializeComponent
		/// relies on this to wire the click, and the cancel button, continue button and list use
		/// the same pattern.
		/// </summary>
		internal virtual System.Windows.Forms.Button btFile
		{
			get { return _btFile; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler eventHandler = this.btFile_Click;
				if (this._btFile != null) {
					this._btFile.Click -= eventHandler;
				}
				this._btFile = value;
				if (this._btFile != null) {
					this._btFile.Click += eventHandler;
				}
			}
		}
		private System.Windows.Forms.Button _btFile;
		internal virtual System.Windows.Forms.Button btReferenceLoad
		{
			get;
			[MethodImpl(MethodImplOptions.Synchronized)]
			set;
		}
		internal virtual System.Windows.Forms.Button btRepealLoad
		{
			get { return _btRepealLoad; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler eventHandler = this.btRepealLoad_Click;
				if (this._btRepealLoad != null) {
					this._btRepealLoad.Click -= eventHandler;
				}
				this._btRepealLoad = value;
				if (this._btRepealLoad != null) {
					this._btRepealLoad.Click += eventHandler;
				}
			}
		}
		private System.Windows.Forms.Button _btRepealLoad;
		internal virtual System.Windows.Forms.Button btContinue
		{
			get { return _btContinue; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler eventHandler = this.btContinue_Click;
				if (this._btContinue != null) {
					this._btContinue.Click -= eventHandler;
				}
				this._btContinue = value;
				if (this._btContinue != null) {
					this._btContinue.Click += eventHandler;
				}
			}
		}
		private System.Windows.Forms.Button _btContinue;
		internal virtual System.Windows.Forms.Label labFileStyleMLine
		{
			get;
			[MethodImpl(MethodImplOptions.Synchronized)]
			set;
		}
		internal virtual System.Windows.Forms.Label labArchivMLineStyle
		{
			get;
			[MethodImpl(MethodImplOptions.Synchronized)]
			set;
		}
		internal virtual System.Windows.Forms.OpenFileDialog OpenFileDlg
		{
			get;
			[MethodImpl(MethodImplOptions.Synchronized)]
			set;
		}
		internal virtual System.Windows.Forms.ListBox lbNameMLineStyle
		{
			get { return _lbNameMLineStyle; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler eventHandler = this.lbNameMLineStyle_Click;
				if (this._lbNameMLineStyle != null) {
					this._lbNameMLineStyle.Click -= eventHandler;
				}
				this._lbNameMLineStyle = value;
				if (this._lbNameMLineStyle != null) {
					this._lbNameMLineStyle.Click += eventHandler;
				}
			}
		}
		private System.Windows.Forms.ListBox _lbNameMLineStyle;
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor. 
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(StyleMLineLoadUI));
			this.btFile = new System.Windows.Forms.Button();
			this.btReferenceLoad = new System.Windows.Forms.Button();
			this.btRepealLoad = new System.Windows.Forms.Button();
			this.btContinue = new System.Windows.Forms.Button();
			this.labFileStyleMLine = new System.Windows.Forms.Label();
			this.labArchivMLineStyle = new System.Windows.Forms.Label();
			this.OpenFileDlg = new System.Windows.Forms.OpenFileDialog();
			this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.lbNameMLineStyle = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			//
			//btFile
			//
			this.btFile.AccessibleDescription = null;
			this.btFile.AccessibleName = null;
			resources.ApplyResources(this.btFile, "btFile");
			this.btFile.BackgroundImage = null;
			this.btFile.Font = null;
			this.btFile.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btFile.Name = "btFile";
			this.ToolTip1.SetToolTip(this.btFile, resources.GetString("btFile.ToolTip"));
			this.btFile.UseVisualStyleBackColor = true;
			//
			//btReferenceLoad
			//
			this.btReferenceLoad.AccessibleDescription = null;
			this.btReferenceLoad.AccessibleName = null;
			resources.ApplyResources(this.btReferenceLoad, "btReferenceLoad");
			this.btReferenceLoad.BackgroundImage = null;
			this.btReferenceLoad.Font = null;
			this.btReferenceLoad.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btReferenceLoad.Name = "btReferenceLoad";
			this.ToolTip1.SetToolTip(this.btReferenceLoad, resources.GetString("btReferenceLoad.ToolTip"));
            this.btReferenceLoad.UseVisualStyleBackColor = true;
            //
            //btRepealLoad
            //
            this.btRepealLoad.AccessibleDescription = null;
			this.btRepealLoad.AccessibleName = null;
			resources.ApplyResources(this.btRepealLoad, "btRepealLoad");
			this.btRepealLoad.BackgroundImage = null;
			this.btRepealLoad.Font = null;
			this.btRepealLoad.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btRepealLoad.Name = "btRepealLoad";
			this.ToolTip1.SetToolTip(this.btRepealLoad, resources.GetString("btRepealLoad.ToolTip"));
			this.btRepealLoad.UseVisualStyleBackColor = true;
			//
			//btContinue
			//
			this.btContinue.AccessibleDescription = null;
			this.btContinue.AccessibleName = null;
			resources.ApplyResources(this.btContinue, "btContinue");
			this.btContinue.BackgroundImage = null;
			this.btContinue.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btContinue.Font = null;
			this.btContinue.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btContinue.Name = "btContinue";
			this.ToolTip1.SetToolTip(this.btContinue, resources.GetString("btContinue.ToolTip"));
			this.btContinue.UseVisualStyleBackColor = true;
			//
			//labFileStyleMLine
			//
			this.labFileStyleMLine.AccessibleDescription = null;
			this.labFileStyleMLine.AccessibleName = null;
			resources.ApplyResources(this.labFileStyleMLine, "labFileStyleMLine");
			this.labFileStyleMLine.BackColor = System.Drawing.SystemColors.Control;
			this.labFileStyleMLine.Name = "labFileStyleMLine";
			this.ToolTip1.SetToolTip(this.labFileStyleMLine, resources.GetString("labFileStyleMLine.ToolTip"));
			//
			//labArchivMLineStyle
			//
			this.labArchivMLineStyle.AccessibleDescription = null;
			this.labArchivMLineStyle.AccessibleName = null;
			resources.ApplyResources(this.labArchivMLineStyle, "labArchivMLineStyle");
			this.labArchivMLineStyle.BackColor = System.Drawing.SystemColors.Control;
			this.labArchivMLineStyle.Name = "labArchivMLineStyle";
			this.ToolTip1.SetToolTip(this.labArchivMLineStyle, resources.GetString("labArchivMLineStyle.ToolTip"));
            //
            //OpenFileDlg
            //
            this.OpenFileDlg.FileName = "OpenFileDialog1";
            resources.ApplyResources(this.OpenFileDlg, "OpenFileDlg");
            //
            //ToolTip1
            //
            this.ToolTip1.IsBalloon = true;
            //
            //lbNameMLineStyle
            //
            this.lbNameMLineStyle.AccessibleDescription = null;
            this.lbNameMLineStyle.AccessibleName = null;
            resources.ApplyResources(this.lbNameMLineStyle, "lbNameMLineStyle");
            this.lbNameMLineStyle.BackgroundImage = null;
            this.lbNameMLineStyle.Font = null;
            this.lbNameMLineStyle.FormattingEnabled = true;
            this.lbNameMLineStyle.Name = "lbNameMLineStyle";
            this.ToolTip1.SetToolTip(this.lbNameMLineStyle, resources.GetString("lbNameMLineStyle.ToolTip"));
            //
            //StyleMLineLoadUI
            //
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.btFile);
            this.Controls.Add(this.btReferenceLoad);
            this.Controls.Add(this.btRepealLoad);
            this.Controls.Add(this.btContinue);
            this.Controls.Add(this.labFileStyleMLine);
            this.Controls.Add(this.labArchivMLineStyle);
            this.Controls.Add(this.lbNameMLineStyle);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = null;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StyleMLineLoadUI";
            this.ShowInTaskbar = false;
            this.ToolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Owner dialog whose style list is refreshed when continue is pressed.
        /// </summary>
        private StyleMLineUI frmParent; 

        /// <summary>
        /// Last path chosen in the file dialog; only btFile_Click writes it.
        /// </summary>
        private string selectFileName;

        private Document curDoc;
        private Database curDb;
        private Editor ed;

        #region "Common subs"
        /// <summary>
        /// Это инструкциия конструктора класса
        /// </summary>
        /// <param name="p"></param>
        internal StyleMLineLoadUI(StyleMLineUI p)
		{
			// These two handlers are attached here in code. The button and list handlers are
			// attached by the property setters when InitializeComponent assigns the controls.
			this.KeyDown += StyleMLineLoadUI_KeyDown;
			this.Load += StyleMLineLoadUI_Load;
			// The document is read once, and curDb and ed keep pointing to it for the life of the
			// form.
			curDoc = HostMgd.ApplicationServices.Application.DocumentManager.MdiActiveDocument;

			curDb = curDoc.Database;
			ed = curDoc.Editor;

			InitializeComponent();

			frmParent = p;
		}

        private void StyleMLineLoadUI_Load(object sender, System.EventArgs e)
		{
			Text = HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.StyleMLineLoadUI_Text;
            ToolTip1.SetToolTip(labArchivMLineStyle, HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.labArchivMLineStyle_ToolTip);
			
			btFile.Text = HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.btFile_Text;
			btContinue.Text = HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.btContinue_Text;
			btRepealLoad.Text = HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.btRepealLoad_Text;
			btReferenceLoad.Text = HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.btReferenceLoad_Text;
			
			// The label shows fileMLineStyle while the list is read from pathFileMLineStyle;
			// btFile_Click sets both to the same path.
			labFileStyleMLine.Text = StyleMLineCom.fileMLineStyle;
			labArchivMLineStyle.Text = "";
			
			btContinue.Enabled = false;
			
			lbNameMLineStyle.Items.Clear();
			FillingListMLStyles(StyleMLineCom.pathFileMLineStyle);
			
			// Continue is enabled here only if the list has a selection after filling; otherwise
			// only a click on a name enables it.
			if (lbNameMLineStyle.SelectedIndex > -1) {
				btContinue.Enabled = true;
				btContinue.NotifyDefault(true);
			} else {
				btContinue.Enabled = false;
			}
			
			labFileStyleMLine.Focus();
		}
		#endregion

		/// <summary>
		/// Процедура вызывающая классовую процедуру заполнения списка стилей мультилиний в форме загрузки стилей мультилиний
		/// </summary>
		private void FillingListMLStyles(string fileName)
		{
			// i counts the lines read, starting at 1; k is the reader state; imax counts the names
			// added to the list.
			long i = 0;
			long imax;
			int k = 0;
			imax = 0;

			string strstr;
            string strName = "";
            if (System.IO.File.Exists(fileName))
			{
				try {
					// The list is emptied before reading, so a file with a bad header leaves it
					// empty instead of showing the previous file's names.
					lbNameMLineStyle.Items.Clear();
					// FileShare.ReadWrite lets the file be read while another process has it open
					// for writing.
					using (var fs = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
					{
						// The text encoding comes from a code page stored in a localized resource.
						using (var sr = new System.IO.StreamReader(fs, System.Text.Encoding.GetEncoding(HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.Code_page_for_the_localization)))
						{
							
							// The reader cycles through states. State 0 checks the header. State 1
							// waits for a group-code line (an even line) that is exactly "2", with
							// no trimming. State 2 takes the next line, trimmed, as a style name and
							// goes back to state 1. For example, the lines MLSTYLE, 2, A, 70, 2, B
							// list only A, as the second "2" is a value, and the count is 1.
							while (sr.EndOfStream == false) {
								i = i + 1;
								strstr = sr.ReadLine();
								
								if (k == 0) {
									// The first line, upper-cased and compared case-sensitively
									// with no trimming of the line itself, must equal MLSTYLE.
									// Anything else, an empty first line included, shows a warning
									// and returns without updating the count label.
									if (i == 1 & Conversions.ToBoolean((Strings.Trim(Conversions.ToString((Operators.CompareString(Strings.UCase(strstr), "MLSTYLE", false) == 0))))) )
									{
										k = 1;
									}else{
										MessageBox.Show(HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.FillingListMLStyles_Notice_1 + fileName + "\r" + HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.FillingListMLStyles_Notice_2, HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.Notice, MessageBoxButtons.OK, MessageBoxIcon.Warning);
										sr.Close();
										return;
									}

								} else if (k == 1 & i % 2 == 0 & Operators.CompareString(strstr, "2", false) == 0) {
									k = 2;
								} else if (k == 2) {
									strName = Strings.Trim(strstr);
									
									using (Transaction acTrans = curDb.TransactionManager.StartTransaction()) {
										DBDictionary acDBDict;
										acDBDict = (DBDictionary)acTrans.GetObject(curDb.MLStyleDictionaryId, OpenMode.ForRead);

										lbNameMLineStyle.Items.Add(strName);
										imax = imax + 1;
									}
									k = 1;
									
								}
							}
							sr.Close();
						}
						fs.Close();
					}
					// The count is shown only when reading reaches the end of the file. A header
					// failure returns before this line and leaves the old label text.
					labArchivMLineStyle.Text = Conversions.ToString(imax);
				} catch (Teigha.Runtime.Exception ex) {
					ProjectData.SetProjectError(ex);
					// The message reports i, which is the number of the last line read.
					MessageBox.Show(string.Format(HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.FillingListMLStyles_Handling_Exceptions, i, fileName), HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.Handling_Exceptions, MessageBoxButtons.OK, MessageBoxIcon.Stop);
					ProjectData.ClearProjectError();
				} catch (System.IO.IOException ex) {
					// For I/O errors the system message is added after the same localized text.
					MessageBox.Show(string.Format(HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.FillingListMLStyles_Handling_Exceptions, i, fileName) + "\r" + ex.Message, HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.Handling_Exceptions, MessageBoxButtons.OK, MessageBoxIcon.Stop);
				}
				
			}else{
                // A missing file shows a warning and leaves the list as it was; on form load the
                // list was already cleared.
                MessageBox.Show(string.Format(HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.FillingListMLStyles_Notice, fileName), HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.Notice, MessageBoxButtons.OK, MessageBoxIcon.Warning);

            }

		}

        private void btRepealLoad_Click(object sender, System.EventArgs e)
		{
			// Closes without importing anything or refreshing the parent.
			Close();
		}

        private void btFile_Click(object sender, System.EventArgs e)
		{
			// Only .mln files are offered, and the stored path and file name preselect the last
			// file used.
			OpenFileDlg.Filter = "*.mln|*.mln";
			OpenFileDlg.InitialDirectory = StyleMLineCom.pathFileMLineStyle;
			OpenFileDlg.RestoreDirectory = true;
			OpenFileDlg.Title = HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.btFile_Click_OpenFileDlg_Title;
			OpenFileDlg.FileName = StyleMLineCom.fileMLineStyle;
			// Cancelling the dialog leaves the list, the label and the shared paths unchanged.
			if (OpenFileDlg.ShowDialog() != DialogResult.OK) {
				return;
			}
			
			selectFileName = OpenFileDlg.FileName;
			
			FillingListMLStyles(selectFileName);
			
			labFileStyleMLine.Text = selectFileName;
			// Both shared fields take the chosen path whatever the fill outcome, so the next
			// opening of this form reads the same file.
			StyleMLineCom.pathFileMLineStyle = selectFileName;
			
			StyleMLineCom.fileMLineStyle = StyleMLineCom.pathFileMLineStyle;
		}

        private void btContinue_Click(object sender, System.EventArgs e)
		{
			// The import reads the selected name from the stored file path, so that path must
			// still be the file the list was filled from.
			StyleMLine cPathStandartFilesClass = new StyleMLine();
			
			if (!cPathStandartFilesClass.DbImportStyleMLineFile(lbNameMLineStyle.Text, StyleMLineCom.pathFileMLineStyle)) {
				MessageBox.Show(string.Format(HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.Import_of_style_of_multilines_was_finished_unsuccessfully, lbNameMLineStyle.Text, StyleMLineCom.pathFileMLineStyle), HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.Handling_Exceptions, MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}else{
				
				// If the imported name matches the current style name, CMLSTYLE is set to it
				// again, and the document is locked while the system variable changes.
				if (Operators.CompareString(StyleMLineCom.CurStyleMLine, lbNameMLineStyle.Text, false) == 0) {
					using (curDoc.LockDocument()) {
						Application.SetSystemVariable("CMLSTYLE", lbNameMLineStyle.Text);
					}
				}
				
				// A separate StyleMLineUI instance, not the owner form, is created and refreshed
				// with the argument 500.
				StyleMLineUI aaa = new StyleMLineUI();
				aaa.CompletingSpisokStyle(Conversions.ToString(500));
				
			}
			
			// Closing and the parent refresh with 400 run after both a failed and a successful
			// import.
			Close();
			frmParent.CompletingSpisokStyle(Conversions.ToString(400));
		}

        private void lbNameMLineStyle_Click(object sender, System.EventArgs e)
		{
			// NotifyDefault makes the enabled continue button show as the default button.
			if (lbNameMLineStyle.SelectedIndex > -1) {
				btContinue.Enabled = true;
				btContinue.NotifyDefault(true);
			}else{
				btContinue.Enabled = false;
			}
		}

        private void StyleMLineLoadUI_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// KeyPreview is set in InitializeComponent, so this handler sees keys before the
			// focused control. The key value is compared with a number parsed from a resource
			// string.
			if (e.KeyValue == Conversions.ToDouble(HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.Code_of_button_Esc)) {
				Close();
			}
		}

	}
}
