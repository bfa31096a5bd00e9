/*
 * Wraps a DataGridViewRichEdit grid of rich-edit cells and exposes its column widths, headers and
 * cell text as lists. The TableContent setter (FillTableContent) rebuilds the grid through
 * CreateNewTable, then fills cells with RTF or plain text. CreateNewTable clears columns and rows,
 * detaches and reattaches the grid handlers, and leaves the grid read-only. OnPasteTable runs when
 * the grid fires PasteTableFire; it either replaces the table from clipboard text that carries
 * column info, or merges headerless text into the current TableContent. Row and column commands
 * act at the lowest selected index, and the selection helpers export selected cells as element
 * lists or as tab- and newline-separated text.
 */
using Pelvira.AplicationServices;
using Pelvira.DataServices;
using Pelvira.Text;
using static Pelvira.WinForms.Controls.RichEdit;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Pelvira.WinForms
{
    /// <summary>
    /// Контрол записной книжки. Используется записной книжкой <see cref="NotebookForm"/>.
    /// </summary>
    public class NotebookTable : UserControl
    {
        #region Field
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Every member of this control reads or changes this grid directly.
        /// </summary>
        public DataGridViewRichEdit DataTable;

        /// <summary>
        /// Ширина колонок
        /// </summary>
        public List<int> ColumnsWidthList
        {
            get
            {
                // With no columns the getter returns null rather than an empty list.
                if (DataTable.Columns.Count > 0)
                {
                    List<int> widths = new List<int>();
                    for (int i = 0; i < DataTable.Columns.Count; i++)
                    {
                        widths.Add(DataTable.Columns[i].Width);
                    }
                    return widths;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // An empty list leaves widths unchanged. Otherwise value[i] goes to column i for
                // every column, so the list needs at least as many entries as there are columns.
                if (value.Count > 0)
                {
                    for (int i = 0; i < DataTable.Columns.Count; i++)
                    {
                        DataTable.Columns[i].Width = value[i];
                    }
                }
            }
        }
        /// <summary>
        /// Заголовки колонок
        /// </summary>
        public List<string> ColumnsHeadersList
        {
            get
            {
                if (DataTable.Columns.Count > 0)
                {
                    List<string> headers = new List<string>();
                    for (int i = 0; i < DataTable.Columns.Count; i++)
                    {
                        headers.Add(DataTable.Columns[i].HeaderText);
                    }
                    return headers;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Same rule as the widths setter: an empty list is ignored, otherwise entry i
                // becomes the header of column i.
                if (value.Count > 0)
                {
                    for (int i = 0; i < DataTable.Columns.Count; i++)
                    {
                        DataTable.Columns[i].HeaderText = value[i];
                    }
                }
            }
        }
        /// <summary>
        /// Режим редакирования содержания таблицы
        /// </summary>
        public bool ReadOnly
        {
            get { return DataTable.ReadOnly; }
            set
            {
                DataTable.ReadOnly = value;
                // Read-only also hides the grid's trailing blank entry row. Setting ReadOnly to
                // false brings that row back for typing new data.
                DataTable.AllowUserToAddRows = !value;
            }
        }

        /// <summary>
        /// Контент ячеек таблицы
        /// </summary>
        public List<List<string>> TableContent
        {
            get
            {
                // Returns null when the grid has no rows. It also returns null if any exported
                // cell is not a DataGridViewRichEditCell.
                if (DataTable.Rows != null)
                {
                    if (DataTable.Rows.Count > 0)
                    {
                        List<List<string>> content = new List<List<string>>();
                        bool valuableRow = false;
                        // The last row may be the grid's placeholder new row. It is exported only
                        // if one of its rich-edit cells has non-blank visible text.
                        DataGridViewRow lastRow = DataTable.Rows[DataTable.Rows.Count - 1];

                        // Проверка последней строки сетки на пустоту
                        if (lastRow.IsNewRow)
                        {
                            for (int i = 0; i < DataTable.Columns.Count; i++)
                            {
                                DataGridViewRichEditCell richEditCell = lastRow.Cells[i] as DataGridViewRichEditCell;
                                if (richEditCell != null && !richEditCell.VisibleText.IsNullOrWhiteSpace())
                                {
                                    valuableRow = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            valuableRow = true;
                        }

                        // Составление строки
                        int rowCount = valuableRow ? DataTable.Rows.Count : DataTable.Rows.Count - 1;
                        // Example: 4 grid rows whose last is an empty new row give rowCount 3. If
                        // that new row had text, all 4 rows would be exported.
                        for (int i = 0; i < rowCount; i++)
                        {
                            List<string> row = new List<string>();
                            for (int j = 0; j < DataTable.Columns.Count; j++)
                            {
                                var cell = DataTable.Rows[i].Cells[j] as DataGridViewRichEditCell;
                                if (cell == null)
                                {
                                    // One non-rich-edit cell makes the whole result null, not a
                                    // partial table.
                                    return null;
                                }
                                row.Add(cell.VisibleText);
                            }
                            content.Add(row);
                        }
                        return content;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }

            }
            set
            {
                FillTableContent(value);
            }
        }
        #endregion
        #region Construction/Destruction
        /// <summary>
        /// Инициализация контрола
        /// </summary>
        public NotebookTable()
        {
            InitializeComponent();
            // Forwards the grid's paste request to OnPasteTable, which reads the clipboard itself.
            // The sender and arguments are ignored.
            DataTable.PasteTableFire += new EventHandler((sen,args) => { OnPasteTable(); } );
        }

        /// <summary>
        /// Освобождение ресурсов
        /// </summary>
        /// <param name="disposing">Освободить управляемые ресурсы</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Operation
        /// <summary>
        /// Метод реализующий вставку таблицы в записную книжку
        /// </summary>
        public void OnPasteTable()
        {
            IDataObject clipData = Clipboard.GetDataObject();

            string clipboardText = string.Empty;

            // Unicode text is preferred over plain Text. With neither format on the clipboard the
            // method returns and the table is unchanged.
            if (clipData.GetDataPresent(DataFormats.UnicodeText))
            {
                clipboardText = clipData.GetData(DataFormats.UnicodeText).ToString();
            }
            else if (clipData.GetDataPresent(DataFormats.Text))
            {
                clipboardText = clipData.GetData(DataFormats.Text).ToString();
            }
            else
            {
                return;
            }
            List<int> columnsWidthsList = new List<int>();
            List<string> columnsHeadersList = new List<string>();
            NoteRtfConverter noteRtfConverter = new NoteRtfConverter();
            List<List<string>> tableContent = new List<List<string>>();

            // Проверка на содержание в clipboardText информации о таблице записной книжки
            if (noteRtfConverter.GetColumnInfo(clipboardText, out columnsWidthsList, out columnsHeadersList))
            {
                // GetColumnInfo succeeding means the text carries widths and headers. The content
                // is then split into as many columns as there are widths.
                tableContent = noteRtfConverter.GetTableContent(clipboardText, columnsWidthsList.Count);

                // Проверка на размерность clipboardText и записной книжки
                if (columnsWidthsList == null || tableContent == null || columnsWidthsList.Count != tableContent[0].Count)
                {
                    // Aborts when the first content row has a different cell count than the width
                    // list, for example 3 widths against 4 cells. Only the first row is compared.
                    return;
                }
                // Content is set first because it rebuilds the grid. Widths and headers set before
                // it would be lost with the old columns.
                TableContent = tableContent;
                ColumnsWidthList = columnsWidthsList;
                ColumnsHeadersList = columnsHeadersList;
            }
            else
            {
                // Получение content таблицы без информации о заголовках
                tableContent = noteRtfConverter.GetTableContentWithoutHeaders(clipboardText);
                // Text without column info is parsed into rows of cells. An empty or null result
                // leaves the table untouched.
                if (tableContent == null || tableContent.Count < 1)
                {
                    return;
                }

                // Вставляем текст в ячейку, сохраняя текст ячейки
                List<List<string>> content = noteRtfConverter.PasteTableOverTable(tableContent, TableContent);
                // The pasted rows are merged with the current TableContent, which is null when the
                // grid has no rows. An empty or null merge result is discarded.
                if (content == null || content.Count < 1)
                {
                    return;
                }
                TableContent = content;
            }

        }
        /// <summary>
        /// Заполнить таблицу данными
        /// </summary>
        /// <param name="content">Данные, представленные в виде List</param>
        public void FillTableContent(List<List<string>> content)
        {
            // A null argument is ignored. Otherwise content[0].Count sets the column count, so
            // every row needs that many cells, and the grid ends up read-only.
            if (content != null)
            {
                Invalidate();

                // Новая сетка
                CreateNewTable(content[0].Count, content.Count);

                // Заполняем данными
                for (int i = 0; i < DataTable.Rows.Count; i++)
                {
                    for (int j = 0; j < DataTable.Columns.Count; j++)
                    {
                        // Cells that already own a RichEdit take the string as RTF; other cells
                        // store it as visible text.
                        if ((DataTable.Rows[i].Cells[j] as DataGridViewRichEditCell).RichEdit != null)
                        {
                            (DataTable.Rows[i].Cells[j] as DataGridViewRichEditCell).RichEdit.Rtf = content[i][j];
                        }
                        else
                        {
                            (DataTable.Rows[i].Cells[j] as DataGridViewRichEditCell).VisibleText = content[i][j];
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Создать новую сетку для ввода данных
        /// </summary>
        /// <param name="columnCount">Количество столбцов</param>
        /// <param name="rowCount">Количество строк</param>
        public void CreateNewTable(int columnCount, int rowCount)
        {
            // Отписка  от событий
            DataTable.Columns.Clear();
            DataTable.Rows.Clear();
            // Handlers are removed before they are added again below, so repeated rebuilds do not
            // attach them twice.
            DataTable.CellBeginEdit -= dataTable_CellBeginEdit;
            DataTable.CellValidating -= dataTable_CellValidating;
            DataTable.ColumnHeaderMouseClick -= dataTable_ColumnHeaderMouseClick;
            DataTable.RowHeaderMouseClick -= dataTable_RowHeaderMouseClick;
            DataTable.MouseMove -= new MouseEventHandler(DataTable_MouseMove);
            DataTable.MouseDown -= new MouseEventHandler(DataTable_MouseDown);
            DataTable.SelectionChanged -= new EventHandler(DataTable_SelectionChanged);
            DataTable.CellMouseDown -= new DataGridViewCellMouseEventHandler(DataTable_CellMouseDown);

            // Создаем ячейку с типом DataGridViewRichEditCell
            DataGridViewRichEditCell cell = new DataGridViewRichEditCell();
            // One DataGridViewRichEditCell instance serves as the template of every column. The
            // grid clones the template when it creates cells.
            for (int i = 0; i < columnCount; i++)
            {
                // Columns start with empty names and headers. The ColumnsHeadersList setter or
                // RenameColumn supply headers later.
                DataTable.Columns.Add(String.Empty, String.Empty);
                DataTable.Columns[i].CellTemplate = cell;
                DataTable.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
            }
            // Rows are added while a placeholder new row may still exist. Setting ReadOnly to true
            // at the end removes it.
            for (int i = 0; i < rowCount; i++)
            {
                DataTable.Rows.Add();
            }
            // Подпишемся на события
            DataTable.CellBeginEdit += dataTable_CellBeginEdit;
            DataTable.CellValidating += dataTable_CellValidating;
            DataTable.ColumnHeaderMouseClick += dataTable_ColumnHeaderMouseClick;
            DataTable.RowHeaderMouseClick += dataTable_RowHeaderMouseClick;
            // Cell selection mode lets the header click handlers select a whole row or column cell
            // by cell.
            DataTable.SelectionMode = DataGridViewSelectionMode.CellSelect;
            DataTable.MouseMove += new MouseEventHandler(DataTable_MouseMove);
            DataTable.MouseDown += new MouseEventHandler(DataTable_MouseDown);
            DataTable.SelectionChanged += new EventHandler(DataTable_SelectionChanged);
            DataTable.CellMouseDown += new DataGridViewCellMouseEventHandler(DataTable_CellMouseDown);

            // Запретить редактирование
            ReadOnly = true;
        }

        private void DataTable_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            var selectedCells = DataTable.SelectedCells;
        }

        private void DataTable_SelectionChanged(object sender, EventArgs e)
        {
            var selectedCells = DataTable.SelectedCells;
        }

        private void DataTable_MouseDown(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// Raised while the left button is held and the grid reports a drag start. The mouse
        /// arguments are not forwarded.
        /// </summary>
        public event EventHandler CellsDrags;
        private void DataTable_MouseMove(object sender, MouseEventArgs e)
        {
            if ((e.Button == MouseButtons.Left) &&
                DataTable.DragDropStart && CellsDrags != null)
            {
                CellsDrags(sender, new EventArgs());
            }
        }
        /// <summary>
        /// Получить Elements ячейки
        /// </summary>
        /// <param name="rowIndex">Индекс строки</param>
        /// <param name="columnIndex">Индекс колонки</param>
        /// <returns>Elements содержимого ячейки</returns>
        private object getCellContentElements(int rowIndex, int columnIndex)
        {
            // Проверка типа ячейки
            List<Controls.RichEdit.Element> printTexts = new List<Controls.RichEdit.Element>();

            // Returns null for a non-rich-edit cell. It returns an empty list when a rich-edit
            // cell has no RichEdit yet. Callers treat null as a reason to abort.
            if (!(DataTable.Rows[rowIndex].Cells[columnIndex] is DataGridViewRichEditCell))
            {
                return null;
            }

            // Подсчет текста в ячейках
            TableRichEdit tableRichEdit = (DataTable.Rows[rowIndex].Cells[columnIndex] as
                DataGridViewRichEditCell).RichEdit;
            if (tableRichEdit != null)
            {
                // Keeps only the PrintText elements of the cell's document.
                printTexts = tableRichEdit.Document.Elements.FindAll((Controls.RichEdit.Element el) => { return el is Controls.RichEdit.PrintText; });
            }
            return printTexts;
        }
        /// <summary>
        /// Получить содержимое выделенных ячеек
        /// </summary>
        /// <returns>Содержимое в List выделенных ячеек</returns>
        public List<List<object>> GetSelectedCellsContent()
        {
            List<List<object>> content = new List<List<object>>();
            for (int i = 0; i < DataTable.Rows.Count; i++)
            {
                List<object> row = new List<object>();
                for (int j = 0; j < DataTable.Columns.Count; j++)
                {
                    // Rows are scanned in grid order. Each row with at least one selected cell
                    // adds a list of per-cell element lists; unselected rows add nothing.
                    if (DataTable.Rows[i].Cells[j].Selected)
                    {
                        List<Controls.RichEdit.Element> cellElements = getCellContentElements(i, j) as List<Controls.RichEdit.Element>;
                        if (cellElements != null)
                        {
                            row.Add(cellElements);
                        }
                        else
                        {
                            // One selected non-rich-edit cell makes the whole result null.
                            return null;
                        }
                    }
                }
                if (row != null && row.Count > 0)
                {
                    content.Add(row);
                }
            }
            return content;
        }
        /// <summary>
        /// Получить содержимое выделенных ячеек
        /// </summary>
        /// <returns>Текст из выделенных ячеек</returns>
        public string GetSelectedCellsText()
        {
            string result = "";
            for (int i = 0; i < DataTable.Rows.Count; i++)
            {
                bool newLine = false;
                for (int j = 0; j < DataTable.Columns.Count; j++)
                {
                    if (DataTable.Rows[i].Cells[j].Selected)
                    {
                        // getCellText prefers the RichEdit text and falls back to VisibleText. A
                        // null result concatenates as empty.
                        result += getCellText(i, j);
                        if (DataTable.Rows[i].Cells.Count > j + 1)
                        {
                            // A tab is added only when the cell immediately to the right is also
                            // selected. Selecting columns 0 and 1 with texts A and B gives A, tab,
                            // B; selecting columns 0 and 2 gives AC.
                            if (DataTable.Rows[i].Cells[j + 1].Selected)
                            {
                                result += "\t";
                            }
                        }
                        newLine = true;
                    }
                }
                // A newline follows each row that contributed text, but only when more than one
                // cell is selected in total. A single selected cell returns its text with no
                // newline; two selected cells A and B in separate rows give A, newline, B,
                // newline.
                if (newLine && DataTable.SelectedCells.Count > 1)
                {
                    result += "\n";
                    newLine = false;
                }
            }
            return result;
        }
        /// <summary>
        /// Получить текст ячейки
        /// </summary>
        /// <param name="rowIndex">Индекс строки</param>
        /// <param name="columnIndex">Индекс колонки</param>
        /// <returns>Текст из ячейки</returns>
        private string getCellText(int rowIndex, int columnIndex)
        {
            // Проверка типа ячейки
            List<Controls.RichEdit.Element> list = new List<Controls.RichEdit.Element>();

            // Non-rich-edit cells yield null. A rich-edit cell without a RichEdit falls back to
            // VisibleText below.
            if (!(DataTable.Rows[rowIndex].Cells[columnIndex] is DataGridViewRichEditCell))
            {
                return null;
            }

            // Подсчет текста в ячейках
            TableRichEdit tableRichEdit = (DataTable.Rows[rowIndex].Cells[columnIndex] as
                DataGridViewRichEditCell).RichEdit;
            if (tableRichEdit != null)
            {
                return tableRichEdit.Text;
            }

            return (DataTable.Rows[rowIndex].Cells[columnIndex] as DataGridViewRichEditCell).VisibleText;
        }

        #endregion

        #region Row,Column Edit
        /// <summary>
        /// Добавить строку
        /// </summary>
        public void AddRow()
        {
            // Определяем начало координат
            int rowIndex = -1;
            // The smallest row index among selected cells is the insertion point. Selecting cells
            // in rows 2 and 5 inserts the new row at 2 and shifts the old row 2 down. With no
            // selection the row is appended.
            if (DataTable.SelectedCells != null && DataTable.SelectedCells.Count > 0)
            {
                rowIndex = DataTable.SelectedCells[0].RowIndex;
                for (int i = 0; i < DataTable.SelectedCells.Count; i++)
                {
                    if (rowIndex > DataTable.SelectedCells[i].RowIndex)
                    {
                        rowIndex = DataTable.SelectedCells[i].RowIndex;
                    }
                }
            }
            // Добавляем строку
            if (rowIndex > -1)
            {
                DataTable.Rows.Insert(rowIndex, 1);
            }
            else
            {
                DataTable.Rows.Add();
            }
        }

        /// <summary>
        /// Добавить столбец
        /// </summary>
        public void AddColumn()
        {
            // The new column uses a fresh DataGridViewRichEditCell as template and has no header
            // text.
            DataGridViewColumn newCell = new DataGridViewColumn(new DataGridViewRichEditCell());

            // Определяем начало координат
            int columnIndex = -1;
            // Inserts at the leftmost selected column, or appends when nothing is selected.
            if (DataTable.SelectedCells != null && DataTable.SelectedCells.Count > 0)
            {
                columnIndex = DataTable.SelectedCells[0].ColumnIndex;
                for (int i = 0; i < DataTable.SelectedCells.Count; i++)
                {
                    if (columnIndex > DataTable.SelectedCells[i].ColumnIndex)
                    {
                        columnIndex = DataTable.SelectedCells[i].ColumnIndex;
                    }
                }
            }
            // Добавляем строку
            if (columnIndex > -1)
            {
                DataTable.Columns.Insert(columnIndex, newCell);
            }
            else
            {
                DataTable.Columns.Add(newCell);
            }
        }

        /// <summary>
        /// Удалить строку
        /// </summary>
        public void DeleteRow()
        {
            // Определяем начало координат
            int rowIndex = -1;
            // Only the topmost selected row is removed, even when cells in several rows are
            // selected. The grid's placeholder new row cannot be removed, so it is skipped.
            if (DataTable.SelectedCells != null && DataTable.SelectedCells.Count > 0)
            {
                rowIndex = DataTable.SelectedCells[0].RowIndex;
                for (int i = 0; i < DataTable.SelectedCells.Count; i++)
                {
                    if (rowIndex > DataTable.SelectedCells[i].RowIndex)
                    {
                        rowIndex = DataTable.SelectedCells[i].RowIndex;
                    }
                }
            }
            // Удаляем строку
            if (rowIndex > -1 && (!DataTable.Rows[rowIndex].IsNewRow))
            {
                DataTable.Rows.RemoveAt(rowIndex);
            }
        }

        /// <summary>
        /// Удалить столбец
        /// </summary>
        public void DeleteColumn()
        {
            // Определяем начало координат
            int columnIndex = -1;
            // Only the leftmost selected column is removed, however many columns the selection
            // spans.
            if (DataTable.SelectedCells != null && DataTable.SelectedCells.Count > 0)
            {
                columnIndex = DataTable.SelectedCells[0].ColumnIndex;
                for (int i = 0; i < DataTable.SelectedCells.Count; i++)
                {
                    if (columnIndex > DataTable.SelectedCells[i].ColumnIndex)
                    {
                        columnIndex = DataTable.SelectedCells[i].ColumnIndex;
                    }
                }
            }
            // Удаляем строку
            if (columnIndex > -1)
            {
                DataTable.Columns.RemoveAt(columnIndex);
            }
        }

        #endregion

        #region Operation with DataGridView
        /// <summary>
        /// Переименовать столбец
        /// </summary>
        public void RenameColumn()
        {
            // Works only when every selected cell lies in one column. A selection spanning columns
            // does nothing.
            if (DataTable.SelectedCells != null && DataTable.SelectedCells.Count > 0)
            {
                int columnIndex = DataTable.SelectedCells[0].ColumnIndex;
                for (int i = 0; i < DataTable.SelectedCells.Count; i++)
                {
                    if (DataTable.SelectedCells[i].ColumnIndex != columnIndex)
                    {
                        return;
                    }
                }
                // The dialog starts with the column's current width. Only an OK result applies the
                // returned width and header to that column.
                NotebookTableColumnPropertiesForm columnProperties = new NotebookTableColumnPropertiesForm(DataTable.SelectedCells[0].OwningColumn.Width);
                columnProperties.Icon = McContext.MainIcon;
                columnProperties.ShowDialog(this);

                if (columnProperties.DialogResult == DialogResult.Cancel)
                {
                    return;
                }
                if (columnProperties.DialogResult == DialogResult.OK)
                {
                    DataTable.SelectedCells[0].OwningColumn.Width = columnProperties.ColumnWidth;
                    DataTable.SelectedCells[0].OwningColumn.HeaderText = columnProperties.ColumnHeader;
                }
            }
        }

        /// <summary>
        /// Clicking a row header replaces the selection with every cell of that row.
        /// </summary>
        private void dataTable_RowHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            DataTable.ClearSelection();
            for (int i = 0; i < DataTable.Columns.Count; i++)
            {
                DataTable.Rows[e.RowIndex].Cells[i].Selected = true;
            }
        }

        /// <summary>
        /// Clicking a column header replaces the selection with every cell of that column.
        /// </summary>
        private void dataTable_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            DataTable.ClearSelection();
            for (int i = 0; i < DataTable.Rows.Count; i++)
            {
                DataTable.Rows[i].Cells[e.ColumnIndex].Selected = true;
            }
        }

        /// <summary>
        /// Метод устанавливает содержимое редактора в объект RichEdit
        /// </summary>
        /// <param name="sender">Объект,вызвавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void dataTable_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Stores the editing control as the cell value, then copies the editor's RTF into the
            // cell's own RichEdit, so the cell keeps the formatted text after editing ends.
            DataTable.CurrentCell.Value = DataTable.EditingControl;
            if (DataTable.CurrentCell is DataGridViewRichEditCell &&
                DataTable.EditingControl != null && DataTable.EditingControl is TableRichEdit)
            {
                (DataTable.CurrentCell as DataGridViewRichEditCell).RichEdit.Rtf = (DataTable.EditingControl as TableRichEdit).Rtf;
            }
        }

        /// <summary>
        /// Метод устанавливает редактор в ячейку
        /// </summary>
        /// <param name="sender">Объект,вызвавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void dataTable_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // At edit start the editing control becomes the cell value. RefreshEdit then reloads
            // the editor from that value.
            DataTable.CurrentCell.Value = DataTable.EditingControl;
            DataTable.RefreshEdit();
        }

        private void dataTable_CellParsing(object sender, DataGridViewCellParsingEventArgs e)
        {
            // Turns the parsed value into a new TableRichEdit by pasting its string form at the
            // caret. It then marks parsing as done so no further conversion is applied.
            string content = Util.ObjectToString(e.Value);
            e.Value = new TableRichEdit();
            (e.Value as TableRichEdit).Caret.Paste(content);
            (e.Value as TableRichEdit).Refresh();
            e.ParsingApplied = true;
        }
        #endregion

        #region Designer

        /// <summary>
        /// The grid is anchored on all four sides at the control's full initial size, so it resizes
        /// with the control.
        /// </summary>
        private void InitializeComponent()
        {
            this.DataTable = new DataGridViewRichEdit();
            ((System.ComponentModel.ISupportInitialize)(this.DataTable)).BeginInit();
            this.SuspendLayout();
            // 
            // DataTable
            // 
            this.DataTable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DataTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DataTable.Location = new System.Drawing.Point(0, 0);
            this.DataTable.Name = "dataTable";
            this.DataTable.Size = new System.Drawing.Size(408, 299);
            this.DataTable.TabIndex = 0;
            // 
            // NotebookTable
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.DataTable);
            this.Name = "Table";
            this.Size = new System.Drawing.Size(408, 299);
            ((System.ComponentModel.ISupportInitialize)(this.DataTable)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
