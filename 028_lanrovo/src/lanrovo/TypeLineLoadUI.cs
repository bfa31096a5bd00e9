/*
 * Lists the line types found in a .lin file and loads the one the user picks into the active
 * drawing's database. On load, the grid is filled from the path kept in StyleMLineCom and the
 * shared result strings are cleared. Browsing reads another file and stores its path back into
 * StyleMLineCom. Clicking a cell's text records its row and enables OK. OK copies that row's name
 * and description into StyleMLineCom, loads the line type inside a transaction, and closes; the
 * shared strings stay empty after cancelling or after a failed load.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic.FileIO;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;

using HostMgd.ApplicationServices;
using HostMgd.EditorInput;
using Teigha.Runtime;
using Teigha.DatabaseServices;
using OpenMode = Teigha.DatabaseServices.OpenMode;

namespace lanrovo
{
	/// <summary>
	/// The form keeps no result of its own: callers read the chosen line type from
	/// StyleMLineCom.strLoadLineType and strCommentLoadLineType.
	/// </summary>
	[DesignerGenerated()]
	internal class TypeLineLoadUI : Form
	{
		#region "#Region 'Windows Form Designer generated code'"

		// Form overrides Dispose to clean up the component list.
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			try
			{
				// The component container is disposed only on an explicit dispose, not from a
				// finalizer; the finally block still lets the base form release its handle if that
				// throws.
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

		// NOTE: The following procedure is required by the Windows Form Designer
		// It can be modified using the Windows Form Designer.  
		// Do not modify it using the code editor.
		[DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TypeLineLoadUI));
            ToolTip1 = new System.Windows.Forms.ToolTip(components);
            labArchivLine = new System.Windows.Forms.Label();
            tbFile = new System.Windows.Forms.TextBox();
            btFileTypeLineLoad = new System.Windows.Forms.Button();
            DataGridView1 = new System.Windows.Forms.DataGridView();
            btReferenceTypeLineLoad = new System.Windows.Forms.Button();
            btRepealTypeLineLoad = new System.Windows.Forms.Button();
            btOKTypeLineLoad = new System.Windows.Forms.Button();
            gbLoadedLineTypes = new System.Windows.Forms.GroupBox();
            OpenFileDlg = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)DataGridView1).BeginInit();
            gbLoadedLineTypes.SuspendLayout();
            SuspendLayout();
            // 
            // ToolTip1
            // 
            ToolTip1.IsBalloon = true;
            // 
            // labArchivLine
            // 
            labArchivLine.AccessibleDescription = null;
            labArchivLine.AccessibleName = null;
            resources.ApplyResources(labArchivLine, "labArchivLine");
            labArchivLine.BackColor = Color.FromKnownColor(KnownColor.Control);
            labArchivLine.Name = "labArchivLine";
            ToolTip1.SetToolTip(labArchivLine, resources.GetString("labArchivLine.ToolTip"));
            // 
            // tbFile
            // 
            tbFile.AccessibleDescription = null;
            tbFile.AccessibleName = null;
            resources.ApplyResources(tbFile, "tbFile");
            tbFile.BackgroundImage = null;
            tbFile.Font = null;
            tbFile.Name = "tbFile";
            ToolTip1.SetToolTip(tbFile, resources.GetString("tbFile.ToolTip"));
            // 
            // btFileTypeLineLoad
            // 
            btFileTypeLineLoad.AccessibleDescription = null;
            btFileTypeLineLoad.AccessibleName = null;
            resources.ApplyResources(btFileTypeLineLoad, "btFileTypeLineLoad");
            btFileTypeLineLoad.BackgroundImage = null;
            btFileTypeLineLoad.Font = null;
            btFileTypeLineLoad.ForeColor = Color.FromKnownColor(KnownColor.ControlText);
            btFileTypeLineLoad.Name = "btFileTypeLineLoad";
            ToolTip1.SetToolTip(btFileTypeLineLoad, resources.GetString("btFileTypeLineLoad.ToolTip"));
            btFileTypeLineLoad.UseVisualStyleBackColor = true;
            // 
            // DataGridView1
            // 
            DataGridView1.AccessibleDescription = null;
            DataGridView1.AccessibleName = null;
            DataGridView1.AllowUserToAddRows = false;
            DataGridView1.AllowUserToDeleteRows = false;
            resources.ApplyResources(DataGridView1, "DataGridView1");
            DataGridView1.BackgroundColor = Color.White;
            DataGridView1.BackgroundImage = null;
            DataGridView1.Font = null;
            DataGridView1.Name = "DataGridView1";
            DataGridView1.ReadOnly = true;
            DataGridView1.RowTemplate.Height = 24;
            ToolTip1.SetToolTip(DataGridView1, resources.GetString("DataGridView1.ToolTip"));
            // 
            // btReferenceTypeLineLoad
            // 
            btReferenceTypeLineLoad.AccessibleDescription = null;
            btReferenceTypeLineLoad.AccessibleName = null;
            resources.ApplyResources(btReferenceTypeLineLoad, "btReferenceTypeLineLoad");
            btReferenceTypeLineLoad.BackgroundImage = null;
            btReferenceTypeLineLoad.Font = null;
            btReferenceTypeLineLoad.ForeColor = Color.FromKnownColor(KnownColor.ControlText);
            btReferenceTypeLineLoad.Name = "btReferenceTypeLineLoad";
            ToolTip1.SetToolTip(btReferenceTypeLineLoad, resources.GetString("btReferenceTypeLineLoad.ToolTip"));
            btReferenceTypeLineLoad.UseVisualStyleBackColor = true;
            // 
            // btRepealTypeLineLoad
            // 
            btRepealTypeLineLoad.AccessibleDescription = null;
            btRepealTypeLineLoad.AccessibleName = null;
            resources.ApplyResources(btRepealTypeLineLoad, "btRepealTypeLineLoad");
            btRepealTypeLineLoad.BackgroundImage = null;
            btRepealTypeLineLoad.Font = null;
            btRepealTypeLineLoad.ForeColor = Color.FromKnownColor(KnownColor.ControlText);
            btRepealTypeLineLoad.Name = "btRepealTypeLineLoad";
            ToolTip1.SetToolTip(btRepealTypeLineLoad, resources.GetString("btRepealTypeLineLoad.ToolTip"));
            btRepealTypeLineLoad.UseVisualStyleBackColor = true;
            // 
            // btOKTypeLineLoad
            // 
            btOKTypeLineLoad.AccessibleDescription = null;
            btOKTypeLineLoad.AccessibleName = null;
            resources.ApplyResources(btOKTypeLineLoad, "btOKTypeLineLoad");
            btOKTypeLineLoad.BackgroundImage = null;
            btOKTypeLineLoad.DialogResult = DialogResult.OK;
            btOKTypeLineLoad.Font = null;
            btOKTypeLineLoad.ForeColor = Color.FromKnownColor(KnownColor.ControlText);
            btOKTypeLineLoad.Name = "btOKTypeLineLoad";
            ToolTip1.SetToolTip(btOKTypeLineLoad, resources.GetString("btOKTypeLineLoad.ToolTip"));
            btOKTypeLineLoad.UseVisualStyleBackColor = true;
            // 
            // gbLoadedLineTypes
            // 
            gbLoadedLineTypes.AccessibleDescription = null;
            gbLoadedLineTypes.AccessibleName = null;
            resources.ApplyResources(gbLoadedLineTypes, "gbLoadedLineTypes");
            gbLoadedLineTypes.BackColor = Color.FromKnownColor(KnownColor.Control);
            gbLoadedLineTypes.BackgroundImage = null;
            gbLoadedLineTypes.Controls.Add(DataGridView1);
            gbLoadedLineTypes.Controls.Add(labArchivLine);
            gbLoadedLineTypes.Font = null;
            gbLoadedLineTypes.ForeColor = Color.FromKnownColor(KnownColor.ControlText);
            gbLoadedLineTypes.Name = "gbLoadedLineTypes";
            gbLoadedLineTypes.TabStop = false;
            ToolTip1.SetToolTip(gbLoadedLineTypes, resources.GetString("gbLoadedLineTypes.ToolTip"));
            // 
            // OpenFileDlg
            // 
            OpenFileDlg.FileName = "OpenFileDialog1";
            resources.ApplyResources(OpenFileDlg, "OpenFileDlg");
            // 
            // TypeLineLoadUI
            // 
            AccessibleDescription = null;
            AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            BackgroundImage = null;
            Controls.Add(btFileTypeLineLoad);
            Controls.Add(tbFile);
            Controls.Add(btReferenceTypeLineLoad);
            Controls.Add(btRepealTypeLineLoad);
            Controls.Add(btOKTypeLineLoad);
            Controls.Add(gbLoadedLineTypes);
            Font = null;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = null;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            Name = "TypeLineLoadUI";
            ToolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
            ((System.ComponentModel.ISupportInitialize)DataGridView1).EndInit();
            gbLoadedLineTypes.ResumeLayout(false);
            gbLoadedLineTypes.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        internal virtual ToolTip ToolTip1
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

		/// <summary>
		/// Assigning the button through this setter moves the Click handler from the old control to
		/// the new one, so the assignment in InitializeComponent is what wires the browse handler.
		/// </summary>
		internal virtual Button btFileTypeLineLoad
		{
			get
			{
				return _btFileTypeLineLoad;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler clickHandler = btFileTypeLineLoad_Click;
				if (_btFileTypeLineLoad != null)
				{
					_btFileTypeLineLoad.Click -= clickHandler;
				}

				_btFileTypeLineLoad = value;
				if (_btFileTypeLineLoad != null)
				{
					_btFileTypeLineLoad.Click += clickHandler;
				}
			}
		}

		/// <summary>
		/// CellContentClick fires only when the text inside a cell is clicked, not the empty area
		/// of a cell, so only such a click can enable OK.
		/// </summary>
		internal virtual DataGridView DataGridView1
		{
			get
			{
				return _DataGridView1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				DataGridViewCellEventHandler clickHandler = DataGridView1_CellContentClick;
				if (_DataGridView1 != null)
				{
					_DataGridView1.CellContentClick -= clickHandler;
				}

				_DataGridView1 = value;
				if (_DataGridView1 != null)
				{
					_DataGridView1.CellContentClick += clickHandler;
				}
			}
		}

		internal virtual TextBox tbFile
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

		internal virtual Button btReferenceTypeLineLoad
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

		internal virtual Button btRepealTypeLineLoad
		{
			get
			{
				return _btRepealTypeLineLoad;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler clickHandler = btRepealTypeLineLoad_Click;
				if (_btRepealTypeLineLoad != null)
				{
					_btRepealTypeLineLoad.Click -= clickHandler;
				}

				_btRepealTypeLineLoad = value;
				if (_btRepealTypeLineLoad != null)
				{
					_btRepealTypeLineLoad.Click += clickHandler;
				}
			}
		}

		internal virtual Label labArchivLine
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

		internal virtual Button btOKTypeLineLoad
		{
			get
			{
				return _btOKTypeLineLoad;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler clickHandler = btOKTypeLineLoad_Click;
				if (_btOKTypeLineLoad != null)
				{
					_btOKTypeLineLoad.Click -= clickHandler;
				}

				_btOKTypeLineLoad = value;
				if (_btOKTypeLineLoad != null)
				{
					_btOKTypeLineLoad.Click += clickHandler;
				}
			}
		}

		internal virtual OpenFileDialog OpenFileDlg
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

		internal virtual GroupBox gbLoadedLineTypes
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
		#endregion
		/// <summary>
		/// The tooltip is created with this container, so disposing it in Dispose also disposes the
		/// tooltip.
		/// </summary>
		private System.ComponentModel.IContainer components;
		[System.Runtime.CompilerServices.AccessedThroughProperty("ToolTip1")]
		private System.Windows.Forms.ToolTip _ToolTip1;
		[System.Runtime.CompilerServices.AccessedThroughProperty("btFileTypeLineLoad")]
		private System.Windows.Forms.Button _btFileTypeLineLoad;
		[System.Runtime.CompilerServices.AccessedThroughProperty("DataGridView1")]
		private System.Windows.Forms.DataGridView _DataGridView1;
		[System.Runtime.CompilerServices.AccessedThroughProperty("tbFile")]
		private System.Windows.Forms.TextBox _tbFile;
		[System.Runtime.CompilerServices.AccessedThroughProperty("btReferenceTypeLineLoad")]
		private System.Windows.Forms.Button _btReferenceTypeLineLoad;
		[System.Runtime.CompilerServices.AccessedThroughProperty("btRepealTypeLineLoad")]
		private System.Windows.Forms.Button _btRepealTypeLineLoad;
		[System.Runtime.CompilerServices.AccessedThroughProperty("labArchivLine")]
		private System.Windows.Forms.Label _labArchivLine;
		[System.Runtime.CompilerServices.AccessedThroughProperty("btOKTypeLineLoad")]
		private System.Windows.Forms.Button _btOKTypeLineLoad;
		[System.Runtime.CompilerServices.AccessedThroughProperty("OpenFileDlg")]
		private System.Windows.Forms.OpenFileDialog _OpenFileDlg;
		[System.Runtime.CompilerServices.AccessedThroughProperty("gbLoadedLineTypes")]
		private System.Windows.Forms.GroupBox _gbLoadedLineTypes;
		internal TypeLineLoadUI(TypeLineSelectUI p)
		{
			Load += TypeLineLoadUI_Load;
			KeyDown += TypeLineLoadUI_KeyDown;
			// Construction needs an open active document, because its Database and Editor are read
			// immediately.
			curDoc = HostMgd.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
			curDb = curDoc.Database;
			ed = curDoc.Editor;

			// Этот вызов является обязательным для конструктора.
			InitializeComponent();

			// Добавить все инициализирующие действия после вызова InitializeComponent()
			frmParent = p;
		}
		/// <summary>
		/// The form is stored here but not otherwise used by the code shown.
		/// </summary>
		private TypeLineSelectUI frmParent;
		private int i;
		/// <summary>
		/// Holds the description text of the most recent header line read by ReadFileLine.
		/// </summary>
		private string strArchivLineTypes;
		private string pathFileMLineStyle; //путь к файлу стиля
		private string fileMLineStyle; //имя файла стиля
		/// <summary>
		/// Row index of the last clicked cell; OK reads the name and description from this row.
		/// </summary>
		private int y;
		private int x;
		private HostMgd.ApplicationServices.Document curDoc;
		private Teigha.DatabaseServices.Database curDb;
		private HostMgd.EditorInput.Editor ed;

		private void TypeLineLoadUI_Load(object sender, EventArgs e)
		{
			this.Text = My.StyleMLine.Resources.StyleMLine_Resources.TypeLineLoadUI_Text;
			this.ToolTip1.SetToolTip(this.tbFile, My.StyleMLine.Resources.StyleMLine_Resources.tbFile_ToolTip);
			this.btFileTypeLineLoad.Text = My.StyleMLine.Resources.StyleMLine_Resources.btFileTypeLineLoad_Text;
			this.gbLoadedLineTypes.Text = My.StyleMLine.Resources.StyleMLine_Resources.gbLoadedLineTypes_Text;
			this.btOKTypeLineLoad.Text = My.StyleMLine.Resources.StyleMLine_Resources.btOKTypeLineLoad_Text;
			this.btRepealTypeLineLoad.Text = My.StyleMLine.Resources.StyleMLine_Resources.btRepealTypeLineLoad_Text;
			this.btReferenceTypeLineLoad.Text = My.StyleMLine.Resources.StyleMLine_Resources.btReferenceTypeLineLoad_Text;

			FileInfo file = new FileInfo(StyleMLineCom.pathFileTypeLine);
			// The box shows the stored file name, while the grid is read from the stored path;
			// ReadFileLine treats the two as the same file.
			this.tbFile.Text = StyleMLineCom.fileTypeLine;
			ReadFileLine(StyleMLineCom.pathFileTypeLine);
			// Clearing the results here means that closing without OK leaves them empty for the
			// caller.
			StyleMLineCom.strLoadLineType = "";
			StyleMLineCom.strCommentLoadLineType = "";

			// OK stays disabled until a cell is clicked, so it can never read a row index left
			// over from an earlier grid.
			this.btOKTypeLineLoad.Enabled = false;

			this.tbFile.Focus();
			this.tbFile.Select(0, this.tbFile.Text.Length);
		}
		private void btRepealTypeLineLoad_Click(object sender, EventArgs e)
		{
			this.Close();
		}
		private void btFileTypeLineLoad_Click(object sender, EventArgs e)
		{
			this.OpenFileDlg.Filter = "*.lin|*.lin";
			// RestoreDirectory puts the process's current directory back after the dialog, so
			// browsing does not change where relative paths resolve.
			this.OpenFileDlg.InitialDirectory = StyleMLineCom.pathFileTypeLine;
			this.OpenFileDlg.RestoreDirectory = true;
			this.OpenFileDlg.Title = My.StyleMLine.Resources.StyleMLine_Resources.OpenFileDlg_Title;
			this.OpenFileDlg.FileName = StyleMLineCom.fileTypeLine;
			// The path is taken from FileName only when the dialog returns OK. FileName was preset
			// to the current file just above.
			if (this.OpenFileDlg.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			string strPath = OpenFileDlg.FileName;
			this.tbFile.Text = strPath;

			ReadFileLine(strPath);
			// The grid was rebuilt, so any earlier row choice no longer applies.
			this.btOKTypeLineLoad.Enabled = false;

			// Both fields receive the full path, so the comparison in ReadFileLine and the one in
			// the OK handler both match this file afterwards.
			StyleMLineCom.pathFileTypeLine = strPath;
			StyleMLineCom.fileTypeLine = StyleMLineCom.pathFileTypeLine;
		} 
		private void ReadFileLine(string fileName)
		{
			long i = 0;
			long j = 0;

			// Nulls compare as empty strings. If the caller passes the stored short name, the
			// stored full path is read instead.
			if (string.CompareOrdinal(StyleMLineCom.fileTypeLine ?? "", fileName ?? "") == 0)
			{
				fileName = StyleMLineCom.pathFileTypeLine;
			}
			strArchivLineTypes = "";

			//===============шрифт для ячеек===============
			System.Drawing.Font f = new System.Drawing.Font("Arial", 8, System.Drawing.FontStyle.Regular);

			// Removing every column also removes every row, so each call rebuilds the grid from
			// nothing.
			DataGridView1.Columns.Clear();

			//------------------- 1 колонка -----------------
			DataGridViewTextBoxColumn nameColumn;
			nameColumn = new DataGridViewTextBoxColumn();
			nameColumn.HeaderText = My.StyleMLine.Resources.StyleMLine_Resources.FillDataGridView_Name;
			nameColumn.Name = "Name";
			nameColumn.ReadOnly = true;
			nameColumn.Width = 120;
			DataGridView1.Columns.Add(nameColumn);

			//-----------------2 колонка------------------
			DataGridViewTextBoxColumn clarificationColumn;
			clarificationColumn = new DataGridViewTextBoxColumn();
			clarificationColumn.HeaderText = My.StyleMLine.Resources.StyleMLine_Resources.FillDataGridView_Clarification;
			clarificationColumn.Name = "Clarification";
			clarificationColumn.ReadOnly = true;
			clarificationColumn.Width = 360;
			DataGridView1.Columns.Add(clarificationColumn);

			//-------------------3 колонка-------------------
			DataGridViewTextBoxColumn reserveColumn;
			reserveColumn = new DataGridViewTextBoxColumn();
			reserveColumn.HeaderText = " ";
			reserveColumn.Name = "Reserve";
			reserveColumn.ReadOnly = true;
			reserveColumn.Width = 160;
			DataGridView1.Columns.Add(reserveColumn);

			// When the file is missing, the grid keeps only its empty columns and a warning is
			// shown.
			if (File.Exists(fileName))
			{
				try
				{
					DataGridViewCell nameCell;
					DataGridViewCell descriptionCell;                    
					string strName;

					using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
					using (StreamReader aReader = new StreamReader(fs, System.Text.Encoding.Default))
					{
						// Lines that do not begin with an asterisk are skipped; blank lines give
						// an empty Mid result and never match.
						while (!aReader.EndOfStream)
						{
							string strText = aReader.ReadLine();

							if (string.Compare(Strings.Mid(strText, 1, 1), "*") == 0)
							{
								strArchivLineTypes = "";
								// The style name is the text between the leading asterisk and the
								// first comma. For "*AB,xyz" InStr gives 4, so the length is 4 - 2
								// = 2 and the name is "AB". With no comma the rest of the line is
								// the name and the description is empty.
								int comma = Strings.InStr(strText, ",");
								// For "*,x", InStr gives 2, so the length is 0 and the name is
								// empty; any comma sits at position 2 or later, so the length is
								// never negative.
								strName = comma > 0 ? Strings.Mid(strText, 2, checked(comma - 2)) : Strings.Mid(strText, 2);
								// Everything after the first comma is kept, so "*AB,x,y" gets the
								// description "x,y".
								strArchivLineTypes = comma > 0 ? Strings.Mid(strText, comma + 1) : "";

								nameCell = new DataGridViewTextBoxCell();
								descriptionCell = new DataGridViewTextBoxCell();
								DataGridViewRow row = new DataGridViewRow();
								nameCell.Value = strName;
								descriptionCell.Value = strArchivLineTypes;
								// Only the name and description cells are filled; the third column
								// is not given a value.
								row.Cells.AddRange(new DataGridViewCell[] { nameCell, descriptionCell });
								DataGridView1.Rows.Add(row);

								// Counts the rows added; the total is shown in labArchivLine once
								// reading ends.
								j = checked(j + 1L);
							}
						}

						this.DataGridView1.DefaultCellStyle.Font = f;
						this.DataGridView1.GridColor = Color.White;
						this.DataGridView1.RowHeadersVisible = false; //скрыть ячейки идентификации строк
						this.DataGridView1.AllowUserToAddRows = false; //запрещено добавлять строки
						this.DataGridView1.AllowUserToDeleteRows = false; //запрещено удалять строки
						this.DataGridView1.ReadOnly = true; //ячейки записи запрещены 
						this.DataGridView1.AllowUserToResizeColumns = true; //разрешается менять ширину столбца    
						DataGridView1.AllowUserToOrderColumns = true; //разрешена перестановка столбцов  
						this.DataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
						this.DataGridView1.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.EnableResizing; //разрешено менять размер ячейки идентификации строк

						// No row appears selected after a reload, which matches OK being disabled.
						DataGridView1.ClearSelection();

						fs.Close();
						aReader.Close();
					}

					// This label is updated only after a successful read; a missing file leaves
					// the previous count.
					this.labArchivLine.Text = Conversions.ToString(j);
					this.tbFile.Focus();
					this.tbFile.Select(0, this.tbFile.Text.Length);
				}
				catch (Teigha.Runtime.Exception ex)
				{
					ProjectData.SetProjectError(ex);
					Teigha.Runtime.Exception readException = ex;

					MessageBox.Show(string.Format(My.StyleMLine.Resources.StyleMLine_Resources.ReadFileLine_Notice, 
						i, fileName), My.StyleMLine.Resources.StyleMLine_Resources.Notice, MessageBoxButtons.OK, 
						MessageBoxIcon.Error);
					ProjectData.ClearProjectError();
				}
			}
			else
			{
				MessageBox.Show(string.Format(My.StyleMLine.Resources.StyleMLine_Resources.ReadFileLine_File_Not_Exist_Notice, 
					fileName), My.StyleMLine.Resources.StyleMLine_Resources.Notice, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private void DataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			y = DataGridView1.CurrentCellAddress.Y;
			x = DataGridView1.CurrentCellAddress.X;

			// OK can only be pressed after a cell is clicked, because Load and each browse disable it. This means
			// y always points at a row chosen in the current grid.
			this.btOKTypeLineLoad.Enabled = true;
			// NotifyDefault gives OK the default-button look once a row has been chosen.
			this.btOKTypeLineLoad.NotifyDefault(true);
		} 
		private void btOKTypeLineLoad_Click(object sender, EventArgs e)
		{
			// If the box no longer holds the stored file name, for example because a path was
			// typed, its text becomes the path used for the load. If it is unchanged, the stored
			// full path is kept.
			if (string.Compare(tbFile.Text, StyleMLineCom.fileTypeLine) != 0)
			{
				StyleMLineCom.pathFileTypeLine = tbFile.Text;
			}
			DataGridView1.ClearSelection();
			//записать существующую ячейку 
			try
			{
				// The line type name and description come from columns 0 and 1 of the row recorded
				// by the last content click.
				StyleMLineCom.strLoadLineType = Conversions.ToString(DataGridView1.Rows[y].Cells[0].Value);
				StyleMLineCom.strCommentLoadLineType = Conversions.ToString(DataGridView1.Rows[y].Cells[1].Value);

				using (var tr = curDb.TransactionManager.StartTransaction())
				{
					// The line type table is opened for write inside the transaction before
					// LoadLineTypeFile reads the named entry from the file. Committing keeps the
					// change; if an exception occurs first, disposing the uncommitted transaction
					// discards it.
					var lt = (LinetypeTable)tr.GetObject(curDb.LinetypeTableId, OpenMode.ForWrite);
					curDb.LoadLineTypeFile(StyleMLineCom.strLoadLineType, StyleMLineCom.pathFileTypeLine);
					tr.Commit();
				}
            }
			catch (Teigha.Runtime.Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Teigha.Runtime.Exception ex1 = ex;
				// The message shows the line type name, the file path and the full exception text.
				MessageBox.Show(string.Format(My.StyleMLine.Resources.StyleMLine_Resources.btOKTypeLineLoad_Click_Handling_Exceptions, 
					StyleMLineCom.strLoadLineType, StyleMLineCom.pathFileTypeLine) + "\r" + ex1.ToString(), My.StyleMLine.Resources.StyleMLine_Resources.Handling_Exceptions, 
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				// Clearing the shared strings after a failure tells the caller that nothing was
				// loaded.
				StyleMLineCom.strLoadLineType = "";
				StyleMLineCom.strCommentLoadLineType = "";
				ProjectData.ClearProjectError();
			}
			// The form closes after either a successful load or a handled failure.
			this.Close();
		}
		private void TypeLineLoadUI_KeyDown(object sender, KeyEventArgs e)
		{
			//отмена
			if ((int)e.KeyCode == Conversions.ToDouble(My.StyleMLine.Resources.StyleMLine_Resources.Code_of_button_Esc))
			{
				this.Close();
			}
		}
	}
}
