/*
 * Cell type whose edited content lives in a per-cell TableRichEdit, created on the first edit from
 * the stored plain text. At each edit start the grid's editing control receives that RTF and a
 * context-menu provider. For editable cells the provider adds a separator and a command that
 * embeds geometry from the drawing while the top-level form is hidden. Outside editing the cell
 * paints the rich edit's plain text, or the stored text if no editor was ever created.
 */
using Pelvira.WinForms.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Pelvira.WinForms.Controls;

namespace Pelvira.WinForms
{
    public class DataGridViewRichEditCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// Null until InitializeEditingControl first runs for this cell; after that the same object
        /// is also the cell's Value.
        /// </summary>
        private TableRichEdit _richEdit = null;
        /// <summary>
        /// Seed text for the first edit and the display text before it; once _richEdit exists it is
        /// no longer shown.
        /// </summary>
        private string _visibleText;

        private static Type defaultEditType = typeof(DataGridViewRichEditEditingControl);

        /// <summary>
        /// Свойство, хранящее RichEditControl. 
        /// </summary>
        public TableRichEdit RichEdit
        {
            get { return this._richEdit; }
            set { this._richEdit = value; }
        }

        /// <summary>
        /// Свойство, определяющее текст, который отображается в ячейке, если та не находится в режиме редактирования. 
        /// </summary>
        public string VisibleText
        {
            // The setter only updates the field, so after the rich edit is created a new value is
            // stored but not returned.
            get { return this.RichEdit != null ? this.RichEdit.Text : this._visibleText; }
            set { this._visibleText = value; }
        }

        /// <summary>
        /// Проинициализировать и добавить пункты контекстному меню DataGridViewRichEditEditingControl.
        /// </summary>
        /// <param name="commList"></param>
        /// <returns>True - контекстное меню инициализированно, false - нет.</returns>
        private bool InitContextMenu(out List<RichEditContextMenuElement> commList)
        {
            // Reads RichEdit.IsReadOnly, so it relies on InitializeEditingControl having created
            // RichEdit before the menu is requested. A read-only cell gets an empty list and
            // false.
            commList = new List<RichEditContextMenuElement>();

            if (RichEdit.IsReadOnly == false)
            {
                var toSeparator = new RichEditContextMenuSeparator();
                commList.Add(toSeparator);

                var toEmbedPropertyFromDraw = new RichEditContextMenuCommand(NetNotebookResources.GetFromDraw,
                                                                                () =>
                                                                                {
                                                                                    // The top-level form is hidden around the embed and
                                                                                    // shown again afterwards. Both steps are skipped
                                                                                    // when the top-level control is not a
                                                                                    // ContainerControl.
                                                                                    if ((DataGridView.TopLevelControl != null) &&
                                                                                        (DataGridView.TopLevelControl is ContainerControl))
                                                                                    {
                                                                                        Helpers.HideForm(DataGridView.TopLevelControl as ContainerControl);
                                                                                    }
                                                                                    (DataGridView.EditingControl as TableRichEdit).EmbedGeometryFromDraw();
                                                                                    if ((DataGridView.TopLevelControl != null) &&
                                                                                        (DataGridView.TopLevelControl is ContainerControl))
                                                                                    {
                                                                                        Helpers.ShowForm(DataGridView.TopLevelControl as ContainerControl);
                                                                                    }
                                                                                }, null);
                commList.Add(toEmbedPropertyFromDraw);
                
                return true;
            }

            return false;
        }

        /// <summary>
        /// The getter always reports TableRichEdit, whatever the setter passes to the base.
        /// </summary>
        public override Type ValueType
        {
            get
            {
                return typeof(TableRichEdit);
            }
            set
            {
                base.ValueType = value;
            }
        }

        protected override bool SetValue(int rowIndex, object value)
        {
            return base.SetValue(rowIndex, value);
        }

        /// <summary>
        /// Свойство, возвращающее тип редактора ячейки. 
        /// </summary>
        public override Type EditType { get { return defaultEditType; } }

        /// <summary>
        /// Метод для предварительной инициализации EditingControl перед его отображением. Иницализирует редактор 
        /// выбранной в данный момент ячейки для редактирования. Вызывается при каждом переходе в режим редактирования. 
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="initialFormattedValue"></param>
        /// <param name="dataGridViewCellStyle"></param>
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue,
                                                      DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            DataGridView.EditingControl.Invalidate();
            // The provider is reassigned at every edit start, so the menu reads the RichEdit of
            // the cell now being edited.
            if ((DataGridView.EditingControl != null) && (DataGridView.EditingControl is TableRichEdit))
            {
                (DataGridView.EditingControl as TableRichEdit).GetContextMenuCommands = InitContextMenu;

                // First edit only: _visibleText is wrapped into RTF by GetRtfByTableContent, the
                // caret is moved to the end of the text, and the new editor is stored as the
                // cell's Value.
                if (RichEdit == null)
                {
                    string vText = this._visibleText;
                    this.RichEdit = new TableRichEdit();
                    this.RichEdit.Caret.Position = 0;

                    this.RichEdit.Rtf = TableRichEdit.GetRtfByTableContent(vText);
                    this.RichEdit.ScrollBars = ScrollBars.None;
                    this.RichEdit.Caret.Position = this.RichEdit.Caret.GetEndTextPosition();
                    this.Value = this.RichEdit;
                }

                (DataGridView.EditingControl as TableRichEdit).Rtf = RichEdit.Rtf;

                (DataGridView.EditingControl as TableRichEdit).ScrollBars = ScrollBars.None;

                (DataGridView.EditingControl as TableRichEdit).Refresh();
            }
        }

        protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
        {
            // Base mouse-down runs only when at most one cell is selected and the clicked cell is
            // already selected; any other press does nothing at cell level.
            if (DataGridView.SelectedCells.Count <= 1
                && this.DataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Selected)
            {
                base.OnMouseDown(e);
            }
        }

        /// <summary>
        /// Empty, so the base cell's mouse-up handling never runs.
        /// </summary>
        protected override void OnMouseUp(DataGridViewCellMouseEventArgs e)
        {
        }

        protected override void OnClick(DataGridViewCellEventArgs e)
        {
            base.OnClick(e);
            // Repaints the clicked cell so its displayed text is redrawn after the click.
            DataGridView.InvalidateCell(e.ColumnIndex, e.RowIndex);
        }

        /// <summary>
        /// Метод, вызываемый при попытке возврата текущего отформатированного значения ячейки.
        /// Если RichEdit создан, возвращается его текст, иначе - VisibleText.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="rowIndex"></param>
        /// <param name="cellStyle"></param>
        /// <param name="valueTypeConverter"></param>
        /// <param name="formattedValueTypeConverter"></param>
        /// <param name="context"></param>
        protected override object GetFormattedValue(object value, int rowIndex,
                   ref DataGridViewCellStyle cellStyle,
                   TypeConverter valueTypeConverter,
                   TypeConverter formattedValueTypeConverter,
                   DataGridViewDataErrorContexts context)
        {
            // Ignores the passed value, style and converters and returns plain text, so RTF
            // formatting never appears in the painted cell.
            return RichEdit != null ? RichEdit.Text : VisibleText;
        }
    }
}
