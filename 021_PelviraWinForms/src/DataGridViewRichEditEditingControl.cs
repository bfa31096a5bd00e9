/*
 * Adapts TableRichEdit to the grid's editing-control contract. The grid's state is kept in plain
 * auto-properties, and the formatted value handed back is the control's plain Text.
 */
using System.Windows.Forms;

namespace Pelvira.WinForms
{    
    public class DataGridViewRichEditEditingControl : TableRichEdit, IDataGridViewEditingControl
    {
        public DataGridViewRichEditEditingControl()
        {
            this.TabStop = true;
        }

        #region IDataGridViewEditingControl Members

        public bool RepositionEditingControlOnValueChange { get; set; }

        public Cursor EditingPanelCursor { get; set; }

        public bool EditingControlValueChanged { get; set; }

        public int EditingControlRowIndex { get; set; }

        public object EditingControlFormattedValue { get; set; }

        public DataGridView EditingControlDataGridView { get; set; }

        /// <summary>
        /// Empty, so selectAll has no effect.
        /// </summary>
        public void PrepareEditingControlForEdit(bool selectAll)
        {
        }
        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return this.Text;
        }
        /// <summary>
        /// Home, End, paging and arrow keys always stay in the editor, so they move the caret
        /// instead of the current cell. Any other key goes to the editor only when the grid does
        /// not claim it.
        /// </summary>
        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Home:
                case Keys.End:
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                    return true;
            }
            return !dataGridViewWantsInputKey;
        }

        #endregion IDataGridViewEditingControl Members

        /// <summary>
        /// Empty, so grid cell styles such as font and colors are not applied to the editor.
        /// </summary>
        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
        }
    }
}
