/*
 * Lets the user edit, in a grid, a table that the caller supplies as parallel lists of column
 * names, column types and per-column value lists. Before showing the form, the caller fills
 * ColumnNames, ColumnTypes, ColumnValues and optionally SyncIndex. On load the grid is built from
 * those lists. On OK every column list is cleared and refilled from the grid, and the current row
 * is written back to SyncIndex. Typed edits and clipboard pastes share one path: the cell's old
 * text is captured, the new value is written, and FormatCellValue reparses it by column type,
 * restoring the captured text or a type default when parsing fails.
 */
namespace McConnection
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Text;
	using System.Windows.Forms;

	using Pelvira;
	using Pelvira.DatabaseServices;
	using Pelvira.Runtime;
	using Pelvira.AplicationServices;

	using Pelvira.DataBaseServicesNet;
	using Pelvira.GeometryNet;
	using Pelvira.DatabaseServices.StandardObjects;

	using SinHelper;
	using Pelvira.CadObjects.Engineering;
	using McConnection.Properties;
	using Pelvira.GeometryNet.Integrator;
	using Pelvira.Constants;
	using Pelvira.WinForms;
	using McUnits;

	public class DynTableItemsForm : Form
	{
		/// <summary>
		/// Created in the constructor from a path that joins the module registry path with this
		/// form's type name, and handed the form itself.
		/// </summary>
		protected RealModify m_FormRegSaver;

		/// <summary>
		/// One value list per column; the outer index must line up with ColumnNames and
		/// ColumnTypes, while the inner lists may differ in length.
		/// </summary>
		protected List<List<object>> m_listColumnValues = null;
		protected List<string> m_listColumnNames = null;
		protected List<Type> m_listColumnTypes = null;
		protected string m_NameEditedTable = string.Empty;
		/// <summary>
		/// Row to select when the grid opens; -1 selects nothing. After OK it holds the current row
		/// index, or 0 when no row was current.
		/// </summary>
		protected int m_SyncIndex = -1;

		/// <summary>
		/// Cell captured when an edit or paste starts, together with its text before the change; -1
		/// and an empty string mean nothing is captured.
		/// </summary>
		protected int m_idxEditCellRow = -1;
		protected int m_idxEditCellColumn = -1;
		protected string m_sEditCellValue = string.Empty;

		public List<List<object>> ColumnValues
		{
			get { return m_listColumnValues; }
			set { m_listColumnValues = value; }
		}

		public List<string> ColumnNames
		{
			get { return m_listColumnNames; }
			set { m_listColumnNames = value; }
		}

		public List<Type> ColumnTypes
		{
			get { return m_listColumnTypes; }
			set { m_listColumnTypes = value; }
		}

		public string EditedTableName
		{
			get { return m_NameEditedTable; }
			set { m_NameEditedTable = value; }
		}

		public int SyncIndex
		{
			get { return m_SyncIndex; }
			set { m_SyncIndex = value; }
		}

        /// <summary>
        /// The controls are built through McInitializeComponent, which loads its resources via
        /// McCompResMan.
        /// </summary>
        public DynTableItemsForm()
        {
               string sRegPath = Main.RegGetModulePath() + "\\" + Main.GetSystemTypeName(this);
               m_FormRegSaver = new RealModify(sRegPath, this);

               McInitializeComponent();
        }

        /// <summary>
        /// Resets DialogResult so the dialog stays open until OK or Cancel sets it, then titles the
        /// window with the edited table name and fills the grid.
        /// </summary>
        private void DynTableItemsForm_Load(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.None;

            this.Text = Resources.IDS_TABLE_EDITOR + " - [" + m_NameEditedTable + "]";
            this.Icon = McContext.MainIcon;

            toolStripBottom.ImageList = McContext.GetImageList(true);
            toolStripButtonHelp.ImageIndex = 0;
            toolStripButtonErase.ImageIndex = 584;

            InitTable();
        }

        /// <summary>
        /// The three lists must all be non-null, non-empty and of equal length, one entry per
        /// column; InitTable, the CellEndEdit handler and the RowsAdded handler check this before
        /// touching them.
        /// </summary>
        private bool IsValidTableLists()
        {
            if (null == m_listColumnNames || null == m_listColumnTypes || null == m_listColumnValues)
                return false;
            
            if (0 == m_listColumnNames.Count || 0 == m_listColumnTypes.Count || 0 == m_listColumnValues.Count)
                return false;

            if (m_listColumnNames.Count != m_listColumnValues.Count || m_listColumnNames.Count != m_listColumnTypes.Count ||
                m_listColumnValues.Count != m_listColumnTypes.Count)
                return false;

            return true;
        }

        /// <summary>
        /// When the lists are invalid nothing is built and no grid handlers are attached; the Load
        /// handler ignores the false result, so the grid stays empty.
        /// </summary>
        private bool InitTable()
        {
            if (!IsValidTableLists())
                return false;

            dataGridView.ColumnCount = m_listColumnNames.Count;

            for (int i = 0; i < m_listColumnNames.Count; i++)
            {
                string sColumnName = m_listColumnNames[i];

                dataGridView.Columns[i].Name = sColumnName;
                dataGridView.Columns[i].HeaderText = sColumnName;
                dataGridView.Columns[i].MinimumWidth = 20;
                // Each column starts with an equal share of the width; with 4 columns each
                // FillWeight is 25, so Fill mode keeps them equal as the form resizes.
                dataGridView.Columns[i].Width = dataGridView.ClientSize.Width / dataGridView.ColumnCount;
                dataGridView.Columns[i].FillWeight = 100.0f / m_listColumnNames.Count;
                dataGridView.Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;

            // The row count is the length of the longest column list; shorter columns are padded
            // with the type default. For example, lists of 3 and 1 values give 3 rows, with the
            // second column's rows 2 and 3 holding the default.
            int nMaxRows = 0;

            foreach (List<object> tableColumnValues in m_listColumnValues)
            {
                if (tableColumnValues.Count > nMaxRows)
                    nMaxRows = tableColumnValues.Count;
            }

            // Every value is shown as text, and defaults are text too, so numbers are later read
            // back by parsing the cell strings.
            string[] TableLine = new string[m_listColumnNames.Count];

            for (int row = 0; row < nMaxRows; row++)
            {
                for (int col = 0; col < m_listColumnValues.Count; col++)
                {
                    List<object> columnValues = m_listColumnValues[col];
                    if (row < columnValues.Count )
                        TableLine[col] = Util.ObjectToString(columnValues[row]);
                    else
                        TableLine[col] = Util.ObjectToString(GetDefaultCellValue(col));
                }

                dataGridView.Rows.Add(TableLine);
            }

            // An out-of-range index, including the default -1, leaves the grid's own initial
            // selection.
            if (m_SyncIndex > -1 && m_SyncIndex < dataGridView.Rows.Count)
            {
                dataGridView.ClearSelection();
                dataGridView.Rows[m_SyncIndex].Selected = true;
                if (dataGridView.Rows[m_SyncIndex].Cells.Count > 0)
                    dataGridView.CurrentCell = dataGridView.Rows[m_SyncIndex].Cells[0];
            }

            // Handlers are attached only after the initial rows are added, so loading runs neither
            // the default-filling nor the edit-validation logic.
            dataGridView.RowsAdded += new DataGridViewRowsAddedEventHandler(dataGridView_RowsAdded);
            dataGridView.CellBeginEdit += new DataGridViewCellCancelEventHandler(dataGridView_CellBeginEdit);
            dataGridView.CellEndEdit += new DataGridViewCellEventHandler(dataGridView_CellEndEdit);

            return true;
        }

        /// <summary>
        /// Records the cell's current text as the fallback that FormatCellValue restores when new
        /// input fails to parse; an out-of-range cell clears the capture instead.
        /// </summary>
        private bool PrepareEditedCellValue(int idxRow, int idxColumn)
        {
            if (idxRow < 0 || idxRow >= dataGridView.Rows.Count || idxColumn < 0 || idxColumn >= dataGridView.Columns.Count)
            {
                ResetEditedCellValue();
                return false;
            }

            m_idxEditCellRow = idxRow;
            m_idxEditCellColumn = idxColumn;
            m_sEditCellValue = Util.ObjectToString(dataGridView.Rows[idxRow].Cells[idxColumn].Value);

            return true;
        }

        /// <summary>
        /// A captured empty string counts as no capture, so an empty cell falls back to the column
        /// default rather than staying empty.
        /// </summary>
        private bool IsValidEditedCellValue()
        {
            if (-1 == m_idxEditCellRow || -1 == m_idxEditCellColumn || m_sEditCellValue == string.Empty)
                return false;

            return true;
        }

        private void ResetEditedCellValue()
        {
            m_idxEditCellRow = -1;
            m_idxEditCellColumn = -1;
            m_sEditCellValue = string.Empty;
        }

        /// <summary>
        /// Any earlier capture is cleared first; the grid's new-row placeholder is never captured,
        /// so failed input there falls back to the type default.
        /// </summary>
        private void dataGridView_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            ResetEditedCellValue();

            if (null == e)
                return;

            if (e.RowIndex < 0 || e.RowIndex >= dataGridView.Rows.Count)
                return;

            if (e.ColumnIndex < 0 || e.ColumnIndex >= dataGridView.Columns.Count)
                return;

            if (!dataGridView.Rows[e.RowIndex].IsNewRow)
                PrepareEditedCellValue(e.RowIndex, e.ColumnIndex);
        }

        /// <summary>
        /// Reformats only when the cell and the column lists are valid; the capture is cleared
        /// either way so it cannot carry over into the next edit.
        /// </summary>
        private void dataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            bool bValid = false;

            if (null != e && e.RowIndex >= 0 && e.RowIndex < dataGridView.Rows.Count && e.ColumnIndex >= 0 &&
                e.ColumnIndex < dataGridView.Columns.Count && IsValidTableLists())
                bValid = true;

            if (!bValid)
            {
                ResetEditedCellValue();
                return;
            }

            FormatCellValue(e.RowIndex, e.ColumnIndex);
            ResetEditedCellValue();
        }

        /// <summary>
        /// Normalises a cell to its column type. A null value becomes the default; for Int32 and
        /// double columns, text is parsed and rewritten in the culture each branch names. String
        /// columns and any other type keep the text as typed.
        /// </summary>
        private bool FormatCellValue(int idxRow, int idxColumn)
        {
            if (idxRow < 0 || idxRow >= dataGridView.Rows.Count)
                return false;

            if (idxColumn < 0 || idxColumn >= dataGridView.Columns.Count)
                return false;

            Type type = m_listColumnTypes[idxColumn];

            DataGridViewCell cell = dataGridView.Rows[idxRow].Cells[idxColumn];

            if (null == cell.Value)
                cell.Value = GetDefaultCellValue(idxColumn);
            else if (typeof(string) != type && cell.Value is string)
            {
                bool bParsed = true;

                if (typeof(Int32) == type)
                {
                    int nValue = 0;
                    // The assignment inside the condition records the parse result for the
                    // fallback below.
                    if (bParsed = Int32.TryParse((string)cell.Value, out nValue))
                        cell.Value = nValue.ToString(McContext.GetCulture());
                }
                else if (typeof(double) == type)
                {
                    double dValue = 0.0;
                    if (bParsed = Util.ToDoubleEx((string)cell.Value, out dValue))
                        cell.Value = dValue.ToString(Util.GetCulture());
                }

                // Unparseable input reverts: typing "abc" into an Int32 cell that held "5"
                // restores "5", and with no capture the cell gets "0".
                if (!bParsed)
                {
                    if (IsValidEditedCellValue())
                        cell.Value = m_sEditCellValue;
                    else
                        cell.Value = GetDefaultCellValue(idxColumn);
                }
            }

            return true;
        }

        /// <summary>
        /// Defaults are strings like the rest of the grid: the IDS_STRING resource for string
        /// columns, "0" for Int32 and "0.0" for double. Any other type, or an index outside the
        /// type list, yields null.
        /// </summary>
        private object GetDefaultCellValue(int idxCell)
        {
            if (null == m_listColumnTypes)
                return null;

            if (idxCell < 0 || idxCell >= m_listColumnTypes.Count)
                return null;

            Type type = m_listColumnTypes[idxCell];

            if (typeof(string) == type)
                return Resources.IDS_STRING;
            if (typeof(Int32) == type)
                return "0";
            if (typeof(double) == type)
                return "0.0";

            return null;
        }

        /// <summary>
        /// Fills each non-placeholder row in the reported range with column defaults, starting one
        /// row above e.RowIndex and walking e.RowCount rows down.
        /// </summary>
        private void dataGridView_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            if (null == e)
                return;

            if (e.RowIndex < 0 || e.RowIndex >= dataGridView.Rows.Count)
                return;

            if (e.RowCount < 1)
                return;

            if (!IsValidTableLists())
                return;

            for (int i = 0, iterRow = e.RowIndex - 1; i < e.RowCount; i++, iterRow++)
            {
                DataGridViewRow row = dataGridView.Rows[iterRow];

                if (null != row)
                {
                    if (!row.IsNewRow)
                    {
                        for (int idxCell = 0; idxCell < row.Cells.Count; idxCell++)
                            row.Cells[idxCell].Value = GetDefaultCellValue(idxCell);
                    }
                }
            }
        }

        /// <summary>
        /// Only passes keys on to the base form; Ctrl+C and Ctrl+V are handled in the grid's
        /// KeyDown.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Writes the grid back into the caller's lists in place: each column list is cleared and
        /// refilled, so list references the caller kept see the edited data.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            for (int idxColumn = 0; idxColumn < dataGridView.Columns.Count; idxColumn++)
            {
                Type type = m_listColumnTypes[idxColumn];
                bool bStringType = (typeof(string) == type);
                bool bIntType = (typeof(Int32) == type);
                bool bDoubleType = (typeof(double) == type);

                List<object> columnValues = m_listColumnValues[idxColumn];
                columnValues.Clear();

                // The last grid row is left out, being treated as the grid's new-row placeholder.
                for (int idxRow = 0; idxRow < (dataGridView.Rows.Count - 1); idxRow++)
                {
                    string text = dataGridView.Rows[idxRow].Cells[idxColumn].Value as string;

                    if (bStringType)
                        columnValues.Add(text);
                    else if (bIntType)
                    {
                        int nValue = 0;
                        Int32.TryParse(text, out nValue);
                        columnValues.Add(nValue);
                    }
                    else if (bDoubleType)
                    {
                        double dValue = 0.0;
                        Util.ToDoubleEx(text, out dValue);
                        columnValues.Add(dValue);
                    }
                }
            }

            // Handed back to the caller through SyncIndex; 0 when no row is current.
            if (null != dataGridView.CurrentRow)
                m_SyncIndex = dataGridView.CurrentRow.Index;
            else
                m_SyncIndex = 0;

            // Setting DialogResult closes the form when it is shown modally.
            this.DialogResult = DialogResult.OK;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void toolStripButtonHelp_Click(object sender, EventArgs e)
        {
            McContext.CallHelp("MCS_HELP_ENGINEER_NETS_DYNTABLE_VALUES");
        }

        /// <summary>
        /// Marks F1 help as handled so it is not passed on to parent controls, and opens the same
        /// topic as the toolbar button.
        /// </summary>
        private void DynTableItemsForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            hlpevent.Handled = true;
            toolStripButtonHelp_Click(null, null);
        }

        /// <summary>
        /// Removes every selected row except the new-row placeholder.
        /// </summary>
        private void toolStripButtonErase_Click(object sender, EventArgs e)
        {
            if (0 == dataGridView.SelectedRows.Count)
                return;

            foreach (DataGridViewRow row in dataGridView.SelectedRows)
            {
                if (!row.IsNewRow)
                    dataGridView.Rows.Remove(row);
            }
        }

        /// <summary>
        /// Ctrl+C copies and Ctrl+V pastes the selection as tab-separated text, with each row on
        /// its own CRLF-terminated line.
        /// </summary>
        private void dataGridView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.C && e.Control && null != dataGridView.SelectedCells &&
                dataGridView.SelectedCells.Count > 0)
            {
                // The copy covers the bounding rectangle of the selected cells, so unselected
                // cells inside it become empty fields. Selecting (row 1, col 0) holding "a" and
                // (row 2, col 1) holding "b" yields the 2x2 block "a\t\r\n\tb\r\n".
                int nMinRow = int.MaxValue;
                int nMaxRow = int.MinValue;
                int nMinColumn = int.MaxValue;
                int nMaxColumn = int.MinValue;

                foreach (DataGridViewCell cell in dataGridView.SelectedCells)
                {
                    if (cell.RowIndex < nMinRow)
                        nMinRow = cell.RowIndex;

                    if (cell.RowIndex > nMaxRow)
                        nMaxRow = cell.RowIndex;

                    if (cell.ColumnIndex < nMinColumn)
                        nMinColumn = cell.ColumnIndex;

                    if (cell.ColumnIndex > nMaxColumn)
                        nMaxColumn = cell.ColumnIndex;
                }

                int nRowCount = nMaxRow - nMinRow + 1;
                int nColumnCount = nMaxColumn - nMinColumn + 1;

                if (nRowCount < 1 || nColumnCount < 1)
                    return;

                // Содержимое таблицы для копирования в буфер
                string[,] Table = new string[nRowCount, nColumnCount];

                foreach (DataGridViewCell cell in dataGridView.SelectedCells)
                {
                    Table[cell.RowIndex - nMinRow, cell.ColumnIndex - nMinColumn] = Util.ObjectToString(cell.Value);
                }

                StringBuilder sb = new StringBuilder();

                for (int idxRow = 0; idxRow < nRowCount; idxRow++)
                {
                    for (int idxColumn = 0; idxColumn < nColumnCount; idxColumn++)
                    {
                        if (null != Table[idxRow, idxColumn])
                            sb.Append(Util.ObjectToString(Table[idxRow, idxColumn]));
                        if (idxColumn < (nColumnCount - 1)) // Последний столбец без табуляции
                            sb.Append("\t");
                    }

                    // Every row, including the last, ends in CRLF.
                    sb.Append("\r\n");
                }

                Clipboard.SetText(sb.ToString(), TextDataFormat.UnicodeText);
            } //  Copy
            else if (e.KeyCode == Keys.V && e.Control && null != dataGridView.SelectedCells &&
                     dataGridView.SelectedCells.Count > 0)
            {
                if (!Clipboard.ContainsText())
                    return;

                string str = Clipboard.GetText(TextDataFormat.UnicodeText);

                if (str == string.Empty)
                    return;

                // Pasting starts at the smallest selected row and the smallest selected column,
                // each taken separately; no rows or columns are added, so text beyond the grid's
                // edge is dropped.
                int nMinRow = int.MaxValue;
                int nMinColumn = int.MaxValue;

                foreach (DataGridViewCell cell in dataGridView.SelectedCells)
                {
                    if (cell.RowIndex < nMinRow)
                        nMinRow = cell.RowIndex;

                    if (cell.ColumnIndex < nMinColumn)
                        nMinColumn = cell.ColumnIndex;
                }

                int rowIndex = nMinRow;
                int colIndex = nMinColumn;

                // Each piece up to the next tab or carriage return goes to one cell.
                // "1\t2\r\n3\t4" pasted at (0,0) fills (0,0)=1, (0,1)=2, (1,0)=3 and (1,1)=4. Text
                // copied with Ctrl+C ends in CRLF, so the loop ends on an empty string.
                while (str.Length > 0)
                {
                    if (rowIndex >= dataGridView.Rows.Count || colIndex >= dataGridView.Columns.Count)
                        break;

                    DataGridViewRow row = dataGridView.Rows[rowIndex];

                    int indTab = str.IndexOf('\t');
                    int indCarRet = str.IndexOf('\r');

                    if (-1 == indTab && -1 == indCarRet) //и окончание вставки - последняя ячейка
                    {
                        // Each pasted cell runs the same capture, write, reformat and reset cycle
                        // as a typed edit, so unparseable numbers revert to the cell's old text.
                        PrepareEditedCellValue(rowIndex, colIndex);

                        row.Cells[colIndex].Value = str;

                        FormatCellValue(rowIndex, colIndex);

                        ResetEditedCellValue();
                        return;
                    }
                    else
                    if (-1 < indTab && (-1 == indCarRet || indCarRet > indTab)) // цикл вставки  - если оставили последнюю  ячейку в строке,
                    {                                                           //  в которую будем вставлять
                        PrepareEditedCellValue(rowIndex, colIndex);

                        row.Cells[colIndex].Value = str.Substring(0, indTab);

                        FormatCellValue(rowIndex, colIndex);

                        colIndex += 1;
                        str = str.Remove(0, indTab + 1);

                        ResetEditedCellValue();
                    }
                    else if (-1 < indCarRet && ((-1 == indTab) || indTab > indCarRet))
                    {     //каретка возврата до последней ячейки табуляции, которую будем вставлять,
                        //переходим на новую строку в начальную ячейку для вставки
                        //или цикл вставки - конец строки

                        PrepareEditedCellValue(rowIndex, colIndex);

                        row.Cells[colIndex].Value = str.Substring(0, indCarRet);

                        FormatCellValue(rowIndex, colIndex);

                        rowIndex += 1;
                        colIndex = nMinColumn;
                        // Skips the carriage return and the character after it, so lines are
                        // expected to end in CRLF.
                        str = str.Remove(0, indCarRet + 2);

                        ResetEditedCellValue();
                    }
                    else
                        break;
                }
            }

        }

		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Disposes the designer-created components before the base form releases the rest.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Standard designer layout of the controls, using the plain resource manager; the
		/// constructor calls McInitializeComponent.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DynTableItemsForm));
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.toolStripBottom = new Renlelia.GUI.Controls.McToolStrip();
			this.toolStripButtonHelp = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonErase = new System.Windows.Forms.ToolStripButton();
			this.dataGridView = new System.Windows.Forms.DataGridView();
			this.toolStripBottom.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
			this.SuspendLayout();
			// 
			// buttonOk
			// 
			resources.ApplyResources(this.buttonOk, "buttonOk");
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// toolStripBottom
			// 
			resources.ApplyResources(this.toolStripBottom, "toolStripBottom");
			this.toolStripBottom.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStripBottom.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripButtonHelp,
			this.toolStripSeparator1,
			this.toolStripButtonErase});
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
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// toolStripButtonErase
			// 
			this.toolStripButtonErase.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonErase, "toolStripButtonErase");
			this.toolStripButtonErase.Name = "toolStripButtonErase";
			this.toolStripButtonErase.Click += new System.EventHandler(this.toolStripButtonErase_Click);
			// 
			// dataGridView
			// 
			this.dataGridView.AllowUserToResizeRows = false;
			resources.ApplyResources(this.dataGridView, "dataGridView");
			this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView.Name = "dataGridView";
			this.dataGridView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dataGridView_KeyDown);
			// 
			// DynTableItemsForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.Controls.Add(this.dataGridView);
			this.Controls.Add(this.toolStripBottom);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOk);
			this.MinimizeBox = false;
			this.Name = "DynTableItemsForm";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.DynTableItemsForm_Load);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DynTableItemsForm_HelpRequested);
			this.toolStripBottom.ResumeLayout(false);
			this.toolStripBottom.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Same layout as InitializeComponent, except that resources come from McCompResMan so they
		/// follow McContext's culture.
		/// </summary>
		private void McInitializeComponent()
		{
			McCompResMan resources = new McCompResMan(typeof(DynTableItemsForm));
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.toolStripBottom = new Renlelia.GUI.Controls.McToolStrip();
			this.toolStripButtonHelp = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonErase = new System.Windows.Forms.ToolStripButton();
			this.dataGridView = new System.Windows.Forms.DataGridView();
			this.toolStripBottom.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
			this.SuspendLayout();
			// 
			// buttonOk
			// 
			resources.ApplyResources(this.buttonOk, "buttonOk");
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// toolStripBottom
			// 
			resources.ApplyResources(this.toolStripBottom, "toolStripBottom");
			this.toolStripBottom.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStripBottom.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripButtonHelp,
			this.toolStripSeparator1,
			this.toolStripButtonErase});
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
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// toolStripButtonErase
			// 
			this.toolStripButtonErase.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonErase, "toolStripButtonErase");
			this.toolStripButtonErase.Name = "toolStripButtonErase";
			this.toolStripButtonErase.Click += new System.EventHandler(this.toolStripButtonErase_Click);
			// 
			// dataGridView
			// 
			this.dataGridView.AllowUserToResizeRows = false;
			resources.ApplyResources(this.dataGridView, "dataGridView");
			this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView.Name = "dataGridView";
			this.dataGridView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dataGridView_KeyDown);
			// 
			// DynTableItemsForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.Controls.Add(this.dataGridView);
			this.Controls.Add(this.toolStripBottom);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOk);
			this.MinimizeBox = false;
			this.Name = "DynTableItemsForm";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.DynTableItemsForm_Load);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DynTableItemsForm_HelpRequested);
			this.toolStripBottom.ResumeLayout(false);
			this.toolStripBottom.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Resource manager that looks resources up in McContext's culture first and, if that
		/// throws, retries with the base manager's default lookup.
		/// </summary>
		private class McCompResMan : System.ComponentModel.ComponentResourceManager
		{
			private System.Globalization.CultureInfo Culture
			{
				get { return McContext.GetCulture(); }
			}

			public McCompResMan(Type t)
				: base(t)
			{ }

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
			/// Declared with new rather than override, so a call through a ComponentResourceManager
			/// reference reaches the base GetStream, not this one.
			/// </summary>
			public new System.IO.UnmanagedMemoryStream GetStream(string name)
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
			/// The culture argument is ignored: McContext's culture is tried first, then the
			/// invariant culture. If both fail, the exception is swallowed so that building the
			/// form continues.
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
					catch
					{
					}
				}
			}
		}

		#endregion

		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Button buttonCancel;
		private Renlelia.GUI.Controls.McToolStrip toolStripBottom;
		private System.Windows.Forms.ToolStripButton toolStripButtonHelp;
		private System.Windows.Forms.DataGridView dataGridView;
		private System.Windows.Forms.ToolStripButton toolStripButtonErase;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
	}
}
