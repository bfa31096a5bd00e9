/*
 * Extends the grid so that Tab pressed inside a rich-edit cell editor moves to the next cell, and
 * Ctrl+V raises PasteTableFire so a host can paste a table. A flag toggles on each mouse-up. If a
 * left press arrives while that flag is set and several cells are selected, or the current cell is
 * not selected, base cell handling is skipped and DragDropStart is set instead.
 */
using System;
using System.Windows.Forms;
using Pelvira.WinForms.Controls;

namespace Pelvira.WinForms
{
    public class DataGridViewRichEdit : DataGridView
    {
        /// <summary>
        /// Flips on every mouse-up, so it is true after an odd number of releases; only
        /// OnCellMouseDown reads it.
        /// </summary>
        private bool _isSelectionProcess = false;

        public bool DragDropStart;

        /// <summary>
        /// Событие вызываемое при вставке таблицы в ячейку. 
        /// </summary>
        public event EventHandler PasteTableFire;

        /// <summary>
        /// При показе редактора ячейки подписывается на его событие TabDown.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnEditingControlShowing(DataGridViewEditingControlShowingEventArgs e)
        {
            base.OnEditingControlShowing(e);

            var dataGriedViewRichEditEdit = EditingControl as DataGridViewRichEditEditingControl;
            // Subscribes only while the editor has no TabDown handler, so showing the same editor
            // again adds no second handler.
            if (dataGriedViewRichEditEdit != null && dataGriedViewRichEditEdit.IsTabDownEventNull())
            {
                (EditingControl as DataGridViewRichEditEditingControl).TabDown += DataGridViewRichEdit_TabDown;
            }
        }

        /// <summary>
        /// Осуществляет перемещение по таблице по нажатию Tab в редакторе ячейки.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridViewRichEdit_TabDown(object sender, EventArgs e)
        {
            ProcessTabKey(Keys.Tab);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // Takes keyboard focus when the pointer enters, so Ctrl+V reaches OnKeyDown without a
            // prior click.
            Focus();
        }

        protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
        {
            // A right or middle button skips base handling and only sets DragDropStart. So does a
            // left press while the toggle is set and either several cells are selected or the
            // current cell is not selected.
            if (e.Button != MouseButtons.Left || _isSelectionProcess && (SelectedCells.Count > 1 || CurrentCell != null && !this.Rows[CurrentCell.RowIndex].Cells[CurrentCell.ColumnIndex].Selected))
            {
                DragDropStart = true;
            }
            else
            {
                base.OnCellMouseDown(e);
                DragDropStart = false;
            }

            // Cells in row 0 or column 0 are not force-selected here.
            if (e.RowIndex > 0 && e.ColumnIndex > 0)
            {
                Rows[e.RowIndex].Cells[e.ColumnIndex].Selected = true;
            }

            var cell = this.SelectedCells;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            _isSelectionProcess = !_isSelectionProcess;
            base.OnMouseUp(e);
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            var cell = this.SelectedCells;
            base.OnSelectionChanged(e);
        }
        
        /// <summary>   
        /// Вызывает событие PasteTableFire по Ctrl+V. 
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e == null)
                return;
            base.OnKeyDown(e);
            // Fires only when base handling left the key unhandled, the grid is editable and there
            // is a subscriber.
            if (!e.Handled && (e.KeyCode == Keys.V && e.Control && !ReadOnly && PasteTableFire != null))
            {
                PasteTableFire(this, new EventArgs());
            }
        }
    }
}
