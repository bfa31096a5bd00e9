/*
 * Shows a modal dialog that lists the linetype definitions in a .lin file and loads the one the
 * user picks into the active drawing's database. On load it fills the grid from the path held in
 * StyleMLineCom and clears the two shared result strings. The browse button reads another file
 * into the grid and stores its path back in StyleMLineCom. Clicking a cell records its row and
 * enables OK. OK copies that row's name and description into StyleMLineCom.strLoadLineType and
 * strCommentLoadLineType, then loads the linetype inside a transaction. Both strings stay empty
 * when the dialog is cancelled or the load raises a Teigha exception, so they serve as the
 * dialog's result.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;

using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

using Teigha.DatabaseServices;
using Teigha.Runtime;
using HostMgd.ApplicationServices;
using Teigha.Geometry;
using HostMgd.EditorInput;

namespace HostMgd
{
	/// <summary>
	/// The form is built from a TypeLineSelectUI and returns its choice through static
	/// StyleMLineCom fields rather than through properties of its own.
	/// </summary>
	[DesignerGenerated()]
    internal class TypeLineLoadUI : System.Windows.Forms.Form
    {

#region "Windows Form Designer generated code"

        // Note: the following procedure Is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do Not modify it using the code editor.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // The finally block makes sure the base form is disposed even if disposing the
            // designer components throws.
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
        // Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        // NOTE: The following procedure Is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do Not modify it using the code editor.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TypeLineLoadUI));
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.labArchivLine = new System.Windows.Forms.Label();
            this.tbFile = new System.Windows.Forms.TextBox();
            this.btFileTypeLineLoad = new System.Windows.Forms.Button();
            this.DataGridView1 = new System.Windows.Forms.DataGridView();
            this.btReferenceTypeLineLoad = new System.Windows.Forms.Button();
            this.btRepealTypeLineLoad = new System.Windows.Forms.Button();
            this.btOKTypeLineLoad = new System.Windows.Forms.Button();
            this.gbLoadedLineTypes = new System.Windows.Forms.GroupBox();
            this.OpenFileDlg = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.DataGridView1)).BeginInit();
            this.gbLoadedLineTypes.SuspendLayout();
            this.SuspendLayout();
            //
            //ToolTip1
            //
            this.ToolTip1.IsBalloon = true;
            //
            //labArchivLine
            //
            this.labArchivLine.AccessibleDescription = null;
            this.labArchivLine.AccessibleName = null;
            resources.ApplyResources(this.labArchivLine, "labArchivLine");
            this.labArchivLine.BackColor = System.Drawing.SystemColors.Control;
            this.labArchivLine.Name = "labArchivLine";
            this.ToolTip1.SetToolTip(this.labArchivLine, resources.GetString("labArchivLine.ToolTip"));
            //
            //tbFile
            //
            this.tbFile.AccessibleDescription = null;
            this.tbFile.AccessibleName = null;
            resources.ApplyResources(this.tbFile, "tbFile");
            this.tbFile.BackgroundImage = null;
            this.tbFile.Font = null;
            this.tbFile.Name = "tbFile";
            this.ToolTip1.SetToolTip(this.tbFile, resources.GetString("tbFile.ToolTip"));
            //
            //btFileTypeLineLoad
            //
            this.btFileTypeLineLoad.AccessibleDescription = null;
            this.btFileTypeLineLoad.AccessibleName = null;
            resources.ApplyResources(this.btFileTypeLineLoad, "btFileTypeLineLoad");
            this.btFileTypeLineLoad.BackgroundImage = null;
            this.btFileTypeLineLoad.Font = null;
            this.btFileTypeLineLoad.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btFileTypeLineLoad.Name = "btFileTypeLineLoad";
            this.ToolTip1.SetToolTip(this.btFileTypeLineLoad, resources.GetString("btFileTypeLineLoad.ToolTip"));
            this.btFileTypeLineLoad.UseVisualStyleBackColor = true;
            //
            //DataGridView1
            //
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
            //
            //btReferenceTypeLineLoad
            //
            this.btReferenceTypeLineLoad.AccessibleDescription = null;
            this.btReferenceTypeLineLoad.AccessibleName = null;
            resources.ApplyResources(this.btReferenceTypeLineLoad, "btReferenceTypeLineLoad");
            this.btReferenceTypeLineLoad.BackgroundImage = null;
            this.btReferenceTypeLineLoad.Font = null;
            this.btReferenceTypeLineLoad.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btReferenceTypeLineLoad.Name = "btReferenceTypeLineLoad";
            this.ToolTip1.SetToolTip(this.btReferenceTypeLineLoad, resources.GetString("btReferenceTypeLineLoad.ToolTip"));
            this.btReferenceTypeLineLoad.UseVisualStyleBackColor = true;
            //
            //btRepealTypeLineLoad
            //
            this.btRepealTypeLineLoad.AccessibleDescription = null;
            this.btRepealTypeLineLoad.AccessibleName = null;
            resources.ApplyResources(this.btRepealTypeLineLoad, "btRepealTypeLineLoad");
            this.btRepealTypeLineLoad.BackgroundImage = null;
            this.btRepealTypeLineLoad.Font = null;
            this.btRepealTypeLineLoad.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btRepealTypeLineLoad.Name = "btRepealTypeLineLoad";
            this.ToolTip1.SetToolTip(this.btRepealTypeLineLoad, resources.GetString("btRepealTypeLineLoad.ToolTip"));
            this.btRepealTypeLineLoad.UseVisualStyleBackColor = true;
            //
            //btOKTypeLineLoad
            //
            this.btOKTypeLineLoad.AccessibleDescription = null;
            this.btOKTypeLineLoad.AccessibleName = null;
            resources.ApplyResources(this.btOKTypeLineLoad, "btOKTypeLineLoad");
            this.btOKTypeLineLoad.BackgroundImage = null;
            this.btOKTypeLineLoad.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOKTypeLineLoad.Font = null;
            this.btOKTypeLineLoad.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btOKTypeLineLoad.Name = "btOKTypeLineLoad";
            this.ToolTip1.SetToolTip(this.btOKTypeLineLoad, resources.GetString("btOKTypeLineLoad.ToolTip"));
            this.btOKTypeLineLoad.UseVisualStyleBackColor = true;
            //
            //gbLoadedLineTypes
            //
            this.gbLoadedLineTypes.AccessibleDescription = null;
            this.gbLoadedLineTypes.AccessibleName = null;
            resources.ApplyResources(this.gbLoadedLineTypes, "gbLoadedLineTypes");
            this.gbLoadedLineTypes.BackColor = System.Drawing.SystemColors.Control;
            this.gbLoadedLineTypes.BackgroundImage = null;
            this.gbLoadedLineTypes.Controls.Add(this.DataGridView1);
            this.gbLoadedLineTypes.Controls.Add(this.labArchivLine);
            this.gbLoadedLineTypes.Font = null;
            this.gbLoadedLineTypes.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gbLoadedLineTypes.Name = "gbLoadedLineTypes";
            this.gbLoadedLineTypes.TabStop = false;
            this.ToolTip1.SetToolTip(this.gbLoadedLineTypes, resources.GetString("gbLoadedLineTypes.ToolTip"));
            //
            //OpenFileDlg
            //
            this.OpenFileDlg.FileName = "OpenFileDialog1";
            resources.ApplyResources(this.OpenFileDlg, "OpenFileDlg");
            //
            //TypeLineLoadUI
            //
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.btFileTypeLineLoad);
            this.Controls.Add(this.tbFile);
            this.Controls.Add(this.btReferenceTypeLineLoad);
            this.Controls.Add(this.btRepealTypeLineLoad);
            this.Controls.Add(this.btOKTypeLineLoad);
            this.Controls.Add(this.gbLoadedLineTypes);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = null;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TypeLineLoadUI";
            this.ToolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
            ((System.ComponentModel.ISupportInitialize)(this.DataGridView1)).EndInit();
            this.gbLoadedLineTypes.ResumeLayout(false);
            this.gbLoadedLineTypes.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        internal virtual System.Windows.Forms.ToolTip ToolTip1
        {
            get
            {
                return _ToolTip1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ToolTip1 = value;
            }
        }
        private System.Windows.Forms.ToolTip _ToolTip1;
        /// <summary>
        /// The setter moves the Click handler from the old button to the new one, so whichever
        /// button is assigned (including the one InitializeComponent creates) is wired. The removal
        /// works because two delegates to the same method on the same instance compare equal.
        /// </summary>
        internal virtual System.Windows.Forms.Button btFileTypeLineLoad
        {
            get
            {
                return _btFileTypeLineLoad;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(btFileTypeLineLoad_Click);
                if (_btFileTypeLineLoad != null)
                {
                    _btFileTypeLineLoad.Click -= eventHandler;
                }
                _btFileTypeLineLoad = value;
                if (_btFileTypeLineLoad != null)
                {
                    _btFileTypeLineLoad.Click += eventHandler;
                }
            }
        }
        private System.Windows.Forms.Button _btFileTypeLineLoad;
        /// <summary>
        /// The same handler swap as the buttons, for CellContentClick; that event is the only thing
        /// that enables OK.
        /// </summary>
        internal virtual System.Windows.Forms.DataGridView DataGridView1
        {
            get
            {
                return _DataGridView1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                DataGridViewCellEventHandler eventHandler = new DataGridViewCellEventHandler(DataGridView1_CellContentClick);
                if (_DataGridView1 != null)
                {
                    _DataGridView1.CellContentClick -= eventHandler;
                }
                _DataGridView1 = value;
                if (_DataGridView1 != null)
                {
                    _DataGridView1.CellContentClick += eventHandler;
                }
            }
        }
        private System.Windows.Forms.DataGridView _DataGridView1;
        internal virtual System.Windows.Forms.TextBox tbFile
        {
            get
            {
                return _tbFile;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _tbFile = value;
            }
        }
        private System.Windows.Forms.TextBox _tbFile;
        /// <summary>
        /// Unlike the browse, cancel and OK buttons, this setter attaches no event handler.
        /// </summary>
        internal virtual System.Windows.Forms.Button btReferenceTypeLineLoad
        {
            get
            {
                return _btReferenceTypeLineLoad;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _btReferenceTypeLineLoad = value;
            }
        }
        private System.Windows.Forms.Button _btReferenceTypeLineLoad;
        internal virtual System.Windows.Forms.Button btRepealTypeLineLoad
        {
            get
            {
                return _btRepealTypeLineLoad;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(btRepealTypeLineLoad_Click);
                if (_btRepealTypeLineLoad != null)
                {
                    _btRepealTypeLineLoad.Click -= eventHandler;
                }
                _btRepealTypeLineLoad = value;
                if (_btRepealTypeLineLoad != null)
                {
                    _btRepealTypeLineLoad.Click += eventHandler;
                }
            }
        }
        private System.Windows.Forms.Button _btRepealTypeLineLoad;
        internal virtual System.Windows.Forms.Label labArchivLine
        {
            get
            {
                return _labArchivLine;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _labArchivLine = value;
            }
        }
        private System.Windows.Forms.Label _labArchivLine;
        internal virtual System.Windows.Forms.Button btOKTypeLineLoad
        {
            get
            {
                return _btOKTypeLineLoad;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(btOKTypeLineLoad_Click);
                if (_btOKTypeLineLoad != null)
                {
                    _btOKTypeLineLoad.Click -= eventHandler;
                }
                _btOKTypeLineLoad = value;
                if (_btOKTypeLineLoad != null)
                {
                    _btOKTypeLineLoad.Click += eventHandler;
                }
            }
        }
        private System.Windows.Forms.Button _btOKTypeLineLoad;
        internal virtual System.Windows.Forms.OpenFileDialog OpenFileDlg
        {
            get
            {
                return _OpenFileDlg;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _OpenFileDlg = value;
            }
        }
        private System.Windows.Forms.OpenFileDialog _OpenFileDlg;
        internal virtual System.Windows.Forms.GroupBox gbLoadedLineTypes
        {
            get
            {
                return _gbLoadedLineTypes;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _gbLoadedLineTypes = value;
            }
        }
        private System.Windows.Forms.GroupBox _gbLoadedLineTypes;
#endregion 
        /// <summary>
        /// Load and KeyDown are subscribed before the controls exist. The document, database and
        /// editor are captured once, so the dialog works on the drawing that was active when it was
        /// created. With no active document, curDoc is null and reading Database fails.
        /// </summary>
        internal TypeLineLoadUI(TypeLineSelectUI p)
        {
            Load += TypeLineLoadUI_Load;
            KeyDown += TypeLineLoadUI_KeyDown;

            curDoc = HostMgd.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            curDb = curDoc.Database;
            ed = curDoc.Editor;
            //This call is required by the Windows Form Designer.
            InitializeComponent();
            frmParent = p;

        }

        /// <summary>
        /// The parent form is stored but not read anywhere in this class.
        /// </summary>
        private TypeLineSelectUI frmParent;
        int i;
        /// <summary>
        /// Holds the description of the header line currently being turned into a row.
        /// </summary>
        string strArchivLineTypes;
        string pathFileMLineStyle;
        string fileMLineStyle;
        /// <summary>
        /// Holds the row index of the last clicked cell; OK reads this row. x holds the column and
        /// is only recorded.
        /// </summary>
        int y;
        int x;
        Document curDoc;
        Database curDb;
        Editor ed;


        private void TypeLineLoadUI_Load(object sender, System.EventArgs e)
        {
            this.Text = My.StyleMLine.Resources.StyleMLine_Resources.TypeLineLoadUI_Text;
            ToolTip1.SetToolTip(tbFile, My.StyleMLine.Resources.StyleMLine_Resources.tbFile_ToolTip);

            btFileTypeLineLoad.Text = My.StyleMLine.Resources.StyleMLine_Resources.btFileTypeLineLoad_Text;
            gbLoadedLineTypes.Text = My.StyleMLine.Resources.StyleMLine_Resources.gbLoadedLineTypes_Text;
            btOKTypeLineLoad.Text = My.StyleMLine.Resources.StyleMLine_Resources.btOKTypeLineLoad_Text;
            btRepealTypeLineLoad.Text = My.StyleMLine.Resources.StyleMLine_Resources.btRepealTypeLineLoad_Text;
            btReferenceTypeLineLoad.Text = My.StyleMLine.Resources.StyleMLine_Resources.btReferenceTypeLineLoad_Text;

      System.IO.FileInfo F = new System.IO.FileInfo(StyleMLineCom.pathFileTypeLine);
            tbFile.Text = StyleMLineCom.fileTypeLine;
            // Fills the grid from the full stored path, while the text box shows fileTypeLine.
            ReadFileLine(StyleMLineCom.pathFileTypeLine);
            // Clearing both result strings here means that closing the dialog any way other than a
            // successful OK leaves them empty.
            StyleMLineCom.strLoadLineType = "";
            StyleMLineCom.strCommentLoadLineType = "";
            // OK stays disabled until a cell is clicked, so y always refers to a row the user
            // picked.
            btOKTypeLineLoad.Enabled = false;
            tbFile.Focus();
            // Selects the whole path so that typing replaces it.
            tbFile.Select(0, StringType.FromObject(tbFile.Text).Length);

        }

        private void btRepealTypeLineLoad_Click(System.Object sender, System.EventArgs e)
        {
            // Closes without touching the result strings, which Load already cleared.
            Close();
        }

        private void btFileTypeLineLoad_Click(System.Object sender, System.EventArgs e)
        {

            OpenFileDlg.Filter = "*.lin|*.lin";
            // The full file path is passed as the initial directory, and RestoreDirectory puts the
            // process's current directory back after the dialog closes.
            OpenFileDlg.InitialDirectory = StyleMLineCom.pathFileTypeLine;
            OpenFileDlg.RestoreDirectory = true;
            OpenFileDlg.Title = My.StyleMLine.Resources.StyleMLine_Resources.OpenFileDlg_Title;
            OpenFileDlg.FileName = StyleMLineCom.fileTypeLine;

            // Cancel leaves the grid and the stored path as they are.
            if (OpenFileDlg.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            string fileName = OpenFileDlg.FileName;
            tbFile.Text = fileName;
            ReadFileLine(fileName);
            // A row of the new file must be clicked before OK.
            btOKTypeLineLoad.Enabled = false;

            // Both shared fields receive the same full path, so later fileTypeLine comparisons in
            // ReadFileLine and OK are made against it.
            StyleMLineCom.pathFileTypeLine = fileName;
            StyleMLineCom.fileTypeLine = StyleMLineCom.pathFileTypeLine;



        }
        /// <summary>
        /// Rebuilds the grid from a .lin file: one row per header line, with the count of rows
        /// shown in labArchivLine. A missing file leaves only the column headers and shows a
        /// notice.
        /// </summary>
        private void ReadFileLine(string fileName)
        {
            long k = 0L;
            long num = 0L;
            // A caller may pass the short name kept in fileTypeLine, which is swapped here for the
            // full path. Load passes pathFileTypeLine directly, so nothing changes in that case
            // unless the two are equal.
            if (StyleMLineCom.fileTypeLine == fileName)
            {
                fileName = StyleMLineCom.pathFileTypeLine;
            }

            strArchivLineTypes = "";

            Font font16 = new Font("Arial", 8.0F, System.Drawing.FontStyle.Bold);
            Font font17 = new Font("Arial", 8.0F, System.Drawing.FontStyle.Regular);

            // Rows and columns are both cleared so that reading a second file replaces the grid
            // instead of appending to it.
            DataGridView1.Rows.Clear();
            DataGridView1.Columns.Clear();

            DataGridViewTextBoxColumn column1 = new DataGridViewTextBoxColumn();
            column1.HeaderText = My.StyleMLine.Resources.StyleMLine_Resources.FillDataGridView_Name;
            column1.Name = "Name";
            column1.ReadOnly = true;
            column1.Width = 120;
            DataGridView1.Columns.Add(column1);

            DataGridViewTextBoxColumn column2 = new DataGridViewTextBoxColumn();
            column2.HeaderText = My.StyleMLine.Resources.StyleMLine_Resources.FillDataGridView_Clarification;
            column2.Name = "Clarification";
            column2.ReadOnly = true;
            column2.Width = 360;
            DataGridView1.Columns.Add(column2);

            // The rows built below set only the first two cells, so this column has no text from
            // the file.
            DataGridViewTextBoxColumn column3 = new DataGridViewTextBoxColumn();
            column3.HeaderText = " ";
            column3.Name = "Reserve";
            column3.ReadOnly = true;
            column3.Width = 160;
            DataGridView1.Columns.Add(column3);


            // When the file is missing, the grid keeps its empty columns and the label keeps its
            // previous count.
            if (File.Exists(fileName))
            {

                try
                {

                    // производим операцию чтения
                    using (var fStream = new FileStream(fileName,FileMode.Open, FileAccess.Read))
                    {
                        // Encoding.Default decodes the file with the system's default code page,
                        // not as UTF-8.
                        using (var sr = new StreamReader(fStream, Encoding.Default))
                        {
                        while (!sr.EndOfStream)
                    {
                        string sLine = sr.ReadLine();

						// Only lines starting with '*' are definition headers and become rows.
						// Pattern lines such as "A,.5,-.25" and comment lines are skipped.
						if (Strings.Mid(sLine, 1, 1) == "*")
						{
							strArchivLineTypes = "";
							// The name is the text between the leading '*' and the first comma.
							// For "*DASHED,..." the comma is at position 8, so Mid(sLine, 2, 6)
							// gives "DASHED". With no comma the rest of the line is the name and
							// the description is empty.
							int comma = Strings.InStr(sLine, ",", CompareMethod.Binary);
							string sName = comma > 0 ? Strings.Mid(sLine, 2, comma - 2) : Strings.Mid(sLine, 2);
							// The description is everything after the first comma. For
							// "*DASHED,Dashed __ __" the comma is at 8, so Mid(sLine, 9) gives
							// "Dashed __ __".
							strArchivLineTypes = comma > 0 ? Strings.Mid(sLine, comma + 1) : "";


							DataGridViewTextBoxCell iCell1 = new DataGridViewTextBoxCell();
							iCell1.Value = sName;
							DataGridViewTextBoxCell iCell2 = new DataGridViewTextBoxCell();
							iCell2.Value = strArchivLineTypes;
							DataGridViewRow row = new DataGridViewRow();
							row.Cells.AddRange(new DataGridViewCell[]
							{
								iCell1,
								iCell2
							});
							DataGridView1.Rows.Add(row);
							// k counts the header rows added. The checked addition throws rather
							// than wrapping on overflow.
							k = checked(k + 1L);
						}
					}

						//модифицируем DataGridView1 от текста
					DataGridView1.DefaultCellStyle.Font = font17;
					DataGridView1.GridColor = Color.White;//линий сетки
					DataGridView1.RowHeadersVisible = false;
					DataGridView1.AllowUserToAddRows = false;
					DataGridView1.AllowUserToDeleteRows = false;
					DataGridView1.ReadOnly = true;
					DataGridView1.AllowUserToResizeColumns = true;
					DataGridView1.AllowUserToOrderColumns = true;
					DataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
					DataGridView1.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.EnableResizing;

					// Clears the automatic first-row selection so that no linetype appears chosen
					// before the user clicks.
					DataGridView1.ClearSelection();

							// закрываем поток
                        fStream.Close();
                        sr.Close();
                        }
                    }

						//labArchivLine видно счётчик линий
					labArchivLine.Text = Conversions.ToString(k);
					// Returns focus to the path box with its text selected, as Load does.
					tbFile.Focus();
					tbFile.Select(0, tbFile.Text.Length);

				}

				catch (Teigha.Runtime.Exception ex)
				{
					// Only Teigha exceptions are caught here. The notice is formatted with num,
					// which is still 0 at this point, and with the path that was read.
					ProjectData.SetProjectError(ex);
					Teigha.Runtime.Exception exception1 = ex;
					MessageBox.Show(string.Format(My.StyleMLine.Resources.StyleMLine_Resources.ReadFileLine_Notice, num, fileName), My.StyleMLine.Resources.StyleMLine_Resources.Notice, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
					ProjectData.ClearProjectError();
				}


			}
			else
			{//проверка на существование файла
				// The notice names the resolved full path, not the short name.
				MessageBox.Show(string.Format(My.StyleMLine.Resources.StyleMLine_Resources.ReadFileLine_File_Not_Exist_Notice, fileName), My.StyleMLine.Resources.StyleMLine_Resources.Notice, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
			}


		}//private void ReadFileLine


        private void DataGridView1_CellContentClick(System.Object sender, DataGridViewCellEventArgs e)
        {
            // Stores the clicked cell's row for OK. Any column selects the row, because OK reads
            // cells 0 and 1 of that row.
            y = DataGridView1.CurrentCellAddress.Y;
            x = DataGridView1.CurrentCellAddress.X;
            btOKTypeLineLoad.Enabled = true;
            // Makes OK look like the default button, now that a row has been chosen.
            btOKTypeLineLoad.NotifyDefault(true);
        }

        private void btOKTypeLineLoad_Click(System.Object sender, System.EventArgs e)
        {

            // If the text box differs from fileTypeLine under a case-sensitive comparison, the
            // typed path becomes the file passed to LoadLineTypeFile.
            if (Operators.CompareString(tbFile.Text, StyleMLineCom.fileTypeLine, false) != 0)
            {
                StyleMLineCom.pathFileTypeLine = tbFile.Text;
            }

            DataGridView1.ClearSelection();

            try
            {
                // Reads the name and description from row y, which is set by the cell click that
                // enabled this button.
                StyleMLineCom.strLoadLineType = Conversions.ToString(DataGridView1.Rows[y].Cells[0].Value);
                StyleMLineCom.strCommentLoadLineType = Conversions.ToString(DataGridView1.Rows[y].Cells[1].Value);
                using (Transaction mtr = curDb.TransactionManager.StartTransaction())
                {
                    LinetypeTable acLinTbl;
                    // The linetype table is opened for write inside the transaction. If
                    // LoadLineTypeFile throws, the transaction is disposed without Commit and the
                    // table changes are discarded.
                    acLinTbl = (LinetypeTable)mtr.GetObject(curDb.LinetypeTableId, OpenMode.ForWrite);

                    // Loads only the linetype named in the chosen row, from the file at
                    // pathFileTypeLine.
                    curDb.LoadLineTypeFile(StyleMLineCom.strLoadLineType, StyleMLineCom.pathFileTypeLine);
                    // Load linetype-ов из файла линий со списком
                    mtr.Commit();
                }
            }
            // Обработка заявленных исключений
            catch (Teigha.Runtime.Exception exception2)
            {
                ProjectData.SetProjectError(exception2);
                Teigha.Runtime.Exception exception = exception2;
                MessageBox.Show(string.Format(My.StyleMLine.Resources.StyleMLine_Resources.btOKTypeLineLoad_Click_Handling_Exceptions, StyleMLineCom.strLoadLineType, StyleMLineCom.pathFileTypeLine) + "\r" + exception.ToString(), My.StyleMLine.Resources.StyleMLine_Resources.Handling_Exceptions, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                // Clearing both strings after a failed load lets them read as "nothing loaded",
                // the same as after cancel.
                StyleMLineCom.strLoadLineType = "";
                StyleMLineCom.strCommentLoadLineType = "";
                ProjectData.ClearProjectError();
            }
            // The form closes whether or not the load succeeded. The designer gives this button
            // DialogResult.OK, so a failed load still closes the dialog with OK.
            Close();
        }

        // обработка нажатия кнопок на клавиатуре
        private void TypeLineLoadUI_KeyDown(object sender, KeyEventArgs e)
        {
			if ((int)e.KeyCode == Conversions.ToDouble(My.StyleMLine.Resources.StyleMLine_Resources.Code_of_button_Esc))
			{
				Close();// закрываем данную форму
			}
		}


    }

}
