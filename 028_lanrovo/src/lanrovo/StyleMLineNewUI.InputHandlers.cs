/*
 * Event handlers for the dialog that edits a multiline style. Each control writes its value either
 * into the shared StyleMLineCom settings or into the current row of DataGridView1. Most edits add
 * one to flgChangesParameters and enable btOKNew, so any change made through these controls makes
 * OK available. The angle and tbRemoval handlers set flgAllowableValues. btRepealNew and btMove
 * act only while that flag is true, so one invalid entry blocks cancelling and row removal until
 * the entry is corrected. Grid clicks load the selected row back into tbRemoval, the colour box
 * and the shared colour and line-type settings.
 */
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Teigha.Colors;
using Teigha.DatabaseServices;
using OpenMode = Teigha.DatabaseServices.OpenMode;
// End of using statements

namespace lanrovo
{
    internal partial class StyleMLineNewUI : Form
    {
        /// <summary>
        /// Resynchronises the character counter from the real text length each time the box is
        /// entered, because the key-press handler only adjusts the counter one key at a time.
        /// </summary>
        private void tbDescr_GotFocus(object sender, EventArgs e)
        {
            countLength = tbDescr.TextLength;
            labCount.Text = Conversions.ToString(countLength);
            // Puts the caret at the end of the text with nothing selected, so typing appends
            // rather than replacing the existing text.
            tbDescr.SelectionStart = tbDescr.TextLength;
            tbDescr.SelectionLength = 0;
        }

        /// <summary>
        /// Keeps countLength in step with the typed text and limits the description to 256
        /// characters by suppressing any character beyond that.
        /// </summary>
        private void tbDescr_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter saves the description and moves focus to the label, then returns early: the
            // counter, flgChangesParameters and btOKNew are not touched for this key.
            if (e.KeyChar == '\r')
            {
                StyleMLineCom.MLDescr = tbDescr.Text;
                labDescr.Focus();
                return;
            }
            else if (e.KeyChar == 8)
            {
                // Backspace lowers the count by one. Nothing here stops it from going below zero
                // when the box is already empty; the next GotFocus resets it.
                checked
                {
                    countLength += -1;
                }
            }
            else
            {
                // Every other key counts as one added character. Example: at 256 characters a
                // further key makes the count 257, which shows the warning, cancels the key by
                // setting KeyChar to '\0' and sets the count back to 256.
                checked
                {
                    countLength++;
                    if (countLength == 257)
                    {
                        MessageBox.Show(My.StyleMLine.Resources.StyleMLine_Resources.tbDescr_KeyPress_Warning, My.StyleMLine.Resources.StyleMLine_Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        e.KeyChar = '\0';
                        countLength = 256;
                    }
                }
            }
            // Shows the updated count. This and the change bookkeeping below also run for the
            // suppressed 257th key, so even a rejected key counts as a change.
            labCount.Text = Conversions.ToString(countLength);
            checked
            {
                flgChangesParameters++;
            }
            btOKNew.Enabled = true;
        }

        /// <summary>
        /// Saves the text when focus leaves by any route, including mouse clicks that never send
        /// Enter.
        /// </summary>
        private void tbDescr_LostFocus(object sender, EventArgs e)
        {
            StyleMLineCom.MLDescr = tbDescr.Text;
        }

        /// <summary>
        /// Copies the check box state straight into the shared style setting. The six handlers
        /// after this one follow the same pattern for their own settings, each counting the click
        /// as a change and enabling OK.
        /// </summary>
        private void cbBeginPiece_Click(object sender, EventArgs e)
        {
            if (cbBeginPiece.CheckState == CheckState.Checked)
            {
                StyleMLineCom.MLBeginPiece = true;
            }
            else
            {
                StyleMLineCom.MLBeginPiece = false;
            }

            checked
            {
                flgChangesParameters++;
            }
            btOKNew.Enabled = true;
        }

        private void cbEndingPiece_Click(object sender, EventArgs e)
        {
            if (cbEndingPiece.CheckState == CheckState.Checked)
            {
                StyleMLineCom.MLEndingPiece = true;
            }
            else
            {
                StyleMLineCom.MLEndingPiece = false;
            }

            checked
            {
                flgChangesParameters++;
            }
            btOKNew.Enabled = true;
        }

        private void cbBeginOutwardArc_Click(object sender, EventArgs e)
        {
            if (cbBeginOutwardArc.CheckState == CheckState.Checked)
            {
                StyleMLineCom.MLBeginOutwardArc = true;
            }
            else
            {
                StyleMLineCom.MLBeginOutwardArc = false;
            }

            checked
            {
                flgChangesParameters++;
            }
            btOKNew.Enabled = true;
        }

        private void cbEndingOutwardArc_Click(object sender, EventArgs e)
        {
            if (cbEndingOutwardArc.CheckState == CheckState.Checked)
            {
                StyleMLineCom.MLEndingOutwardArc = true;
            }
            else
            {
                StyleMLineCom.MLEndingOutwardArc = false;
            }

            checked
            {
                flgChangesParameters++;
            }
            btOKNew.Enabled = true;
        }

        private void cbBeginInnerAtcs_Click(object sender, EventArgs e)
        {
            if (cbBeginInnerAtcs.CheckState == CheckState.Checked)
            {
                StyleMLineCom.MLBeginInnerAtcs = true;
            }
            else
            {
                StyleMLineCom.MLBeginInnerAtcs = false;
            }

            checked
            {
                flgChangesParameters++;
            }
            btOKNew.Enabled = true;
        }

        private void cbEndingInnerAtcs_Click(object sender, EventArgs e)
        {
            if (cbEndingInnerAtcs.CheckState == CheckState.Checked)
            {
                StyleMLineCom.MLEndingInnerAtcs = true;
            }
            else
            {
                StyleMLineCom.MLEndingInnerAtcs = false;
            }

            checked
            {
                flgChangesParameters++;
            }
            btOKNew.Enabled = true;
        }
        
        private void cbDisplayButt_Click(object sender, EventArgs e)
        {
            if (cbDisplayButt.CheckState == CheckState.Checked)
            {
                StyleMLineCom.MLDisplayButt = true;
            }
            else
            {
                StyleMLineCom.MLDisplayButt = false;
            }

            checked
            {
                flgChangesParameters++;
            }
            btOKNew.Enabled = true;
        }

        /// <summary>
        /// Places the caret after the existing angle text so new digits are appended.
        /// </summary>
        private void tbBeginAngle_GotFocus(object sender, EventArgs e)
        {
            tbBeginAngle.SelectionStart = tbBeginAngle.TextLength;
            tbBeginAngle.SelectionLength = 0;
        }

        /// <summary>
        /// Validates and normalises the start angle when focus leaves. Non-numeric text, or a value
        /// of 10 or below or 170 or above, keeps focus in the box with the whole text selected and
        /// clears flgAllowableValues.
        /// </summary>
        private void tbBeginAngle_LostFocus(object sender, EventArgs e)
        {
            if (Information.IsNumeric(tbBeginAngle.Text))
            {
                // Rewrites the text with two decimals, for example 45.5 becomes "45.50", and then
                // stores the value parsed back from that text. The store happens before the range
                // check, so an out-of-range number still reaches MLBeginAngle.
                tbBeginAngle.Text = Strings.Format(Conversions.ToSingle(tbBeginAngle.Text), "#0.00");
                StyleMLineCom.MLBeginAngle = Conversions.ToSingle(tbBeginAngle.Text);
                // This check excludes the end points: both 10.00 and 170.00 are rejected here.
                if (Conversions.ToSingle(tbBeginAngle.Text) <= 10.0 | Conversions.ToSingle(tbBeginAngle.Text) >= 170.0)
                {
                    tbBeginAngle.Focus();
                    tbBeginAngle.Select(0, tbBeginAngle.Text.Length);
                    flgAllowableValues = false;
                }
                else
                {
                    flgAllowableValues = true;
                }
            }
            else
            {
                tbBeginAngle.Focus();
                tbBeginAngle.Select(0, tbBeginAngle.Text.Length);
                flgAllowableValues = false;
            }
        }

        /// <summary>
        /// Filters keys so that only digits, comma and Backspace get through. Comma is the only
        /// decimal separator this handler lets through.
        /// </summary>
        private void tbBeginAngle_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (Operators.CompareString(Conversions.ToString(e.KeyChar), "0", false) == 0 | Operators.CompareString(Conversions.ToString(e.KeyChar), "1", false) == 0 | Operators.CompareString(Conversions.ToString(e.KeyChar), "2", false) == 0 | Operators.CompareString(Conversions.ToString(e.KeyChar), "3", false) == 0 | Operators.CompareString(Conversions.ToString(e.KeyChar), "4", false) == 0 | Operators.CompareString(Conversions.ToString(e.KeyChar), "5", false) == 0 | Operators.CompareString(Conversions.ToString(e.KeyChar), "6", false) == 0 | Operators.CompareString(Conversions.ToString(e.KeyChar), "7", false) == 0 | Operators.CompareString(Conversions.ToString(e.KeyChar), "8", false) == 0 | Operators.CompareString(Conversions.ToString(e.KeyChar), "9", false) == 0 | Operators.CompareString(Conversions.ToString(e.KeyChar), ",", false) == 0 | e.KeyChar == '\b')
            {
            }
            else if (Operators.CompareString(Conversions.ToString(e.KeyChar), ".", false) == 0)
            {
                // A typed period is replaced with a comma, so either key produces the same
                // separator.
                e.KeyChar = ',';
            }
            else if (e.KeyChar == '\r')
            {
                // Enter validates the current text without reformatting it. The range here
                // includes the end points, so exactly 10 or 170 is accepted and focus moves to
                // labDescr. Any other number outside 10–170 only clears the flag and leaves focus
                // in the box.
                if (Information.IsNumeric(tbBeginAngle.Text))
                {
                    if (Conversions.ToSingle(tbBeginAngle.Text) < 10.0 | Conversions.ToSingle(tbBeginAngle.Text) > 170.0)
                    {
                        flgAllowableValues = false;
                    }
                    else
                    {
                        labDescr.Focus();
                        flgAllowableValues = true;
                    }
                }
                else
                {
                    tbBeginAngle.Focus();
                    tbBeginAngle.Select(0, tbBeginAngle.Text.Length);
                    flgAllowableValues = false;
                }
            }
            else
            {
                // Any other key is cancelled by setting KeyChar to '\0'.
                e.KeyChar = '\0';
            }

            // Reached for every key, including cancelled ones and Enter, so each key press counts
            // as a change and enables OK.
            checked
            {
                flgChangesParameters++;
            }
            btOKNew.Enabled = true;
        }

        private void tbBeginAngle_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Same caret placement as for the start angle: append at the end, nothing selected.
        /// </summary>
        private void tbEndingAngle_GotFocus(object sender, EventArgs e)
        {
            tbEndingAngle.SelectionStart = tbEndingAngle.TextLength;
            tbEndingAngle.SelectionLength = 0;
        }

        /// <summary>
        /// Works the same way as the start-angle LostFocus, but writes MLEndingAngle. A value
        /// inside the range also resets the box background to white.
        /// </summary>
        private void tbEndingAngle_LostFocus(object sender, EventArgs e)
        {
            if (Information.IsNumeric(tbEndingAngle.Text))
            {
                tbEndingAngle.Text = Strings.Format(Conversions.ToSingle(tbEndingAngle.Text), "#0.00");
                StyleMLineCom.MLEndingAngle = Conversions.ToSingle(tbEndingAngle.Text);
                if (Conversions.ToSingle(tbEndingAngle.Text) <= 10.0 | Conversions.ToSingle(tbEndingAngle.Text) >= 170.0)
                {
                    tbEndingAngle.Focus();
                    tbEndingAngle.Select(0, tbEndingAngle.Text.Length);
                    flgAllowableValues = false;
                }
                else
                {
                    tbEndingAngle.BackColor = System.Drawing.Color.White;
                    flgAllowableValues = true;
                }
            }
            else
            {
                tbEndingAngle.Focus();
                tbEndingAngle.Select(0, tbEndingAngle.Text.Length);
                flgAllowableValues = false;
            }
        }

        /// <summary>
        /// Key filter for the end angle: digits, comma and Backspace pass, a period becomes a
        /// comma, and Enter validates against 10–170 with the end points included.
        /// </summary>
        private void tbEndingAngle_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (Operators.CompareString(Conversions.ToString(e.KeyChar), "0", false) == 0 | Operators.CompareString(Conversions.ToString(e.KeyChar), "1", false) == 0 | Operators.CompareString(Conversions.ToString(e.KeyChar), "2", false) == 0 | Operators.CompareString(Conversions.ToString(e.KeyChar), "3", false) == 0 | Operators.CompareString(Conversions.ToString(e.KeyChar), "4", false) == 0 | Operators.CompareString(Conversions.ToString(e.KeyChar), "5", false) == 0 | Operators.CompareString(Conversions.ToString(e.KeyChar), "6", false) == 0 | Operators.CompareString(Conversions.ToString(e.KeyChar), "7", false) == 0 | Operators.CompareString(Conversions.ToString(e.KeyChar), "8", false) == 0 | Operators.CompareString(Conversions.ToString(e.KeyChar), "9", false) == 0 | Operators.CompareString(Conversions.ToString(e.KeyChar), ",", false) == 0 | e.KeyChar == '\b')
            {
            }
            else if (Operators.CompareString(Conversions.ToString(e.KeyChar), ".", false) == 0)
            {
                e.KeyChar = ',';
            }
            else if (e.KeyChar == '\r')
            {
                if (Information.IsNumeric(tbEndingAngle.Text))
                {
                    if (Conversions.ToSingle(tbEndingAngle.Text) < 10.0 | Conversions.ToSingle(tbEndingAngle.Text) > 170.0)
                    {
                        flgAllowableValues = false;
                    }
                    else
                    {
                        labDescr.Focus();
                        flgAllowableValues = true;
                    }
                }
                else
                {
                    tbEndingAngle.Focus();
                    tbEndingAngle.Select(0, tbEndingAngle.Text.Length);
                    flgAllowableValues = false;
                }
            }
            else
            {
                e.KeyChar = '\0';
            }

            checked
            {
                flgChangesParameters++;
            }
            btOKNew.Enabled = true;
        }

        private void tbEndingAngle_TextChanged(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Records the values of the current grid row (offset, colour, line type) in the old*
        /// fields when editing of the offset begins. The row index y is taken from the grid's
        /// current cell, so a current row must exist before this box is entered.
        /// </summary>
        private void tbRemoval_GotFocus(object sender, EventArgs e)
        {
            y = DataGridView1.CurrentCellAddress.Y;
            x = DataGridView1.CurrentCellAddress.X;

            oldRemovalLine = Conversions.ToString(DataGridView1.Rows[y].Cells[0].Value);
            oldNameColorLine = Conversions.ToString(DataGridView1.Rows[y].Cells[1].Value);
            oldTypeLine = Conversions.ToString(DataGridView1.Rows[y].Cells[2].Value);
            tbRemoval.SelectionStart = tbRemoval.TextLength;
            tbRemoval.SelectionLength = 0;
        }

        /// <summary>
        /// Offset keys: like the angle filter, but '-' is also accepted, so negative offsets can be
        /// typed. Enter only moves focus and does no validation of its own.
        /// </summary>
        private void tbRemoval_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (Operators.CompareString(Conversions.ToString(e.KeyChar), "0", false) == 0 | Operators.CompareString(Conversions.ToString(e.KeyChar), "1", false) == 0 | Operators.CompareString(Conversions.ToString(e.KeyChar), "2", false) == 0 | Operators.CompareString(Conversions.ToString(e.KeyChar), "3", false) == 0 | Operators.CompareString(Conversions.ToString(e.KeyChar), "4", false) == 0 | Operators.CompareString(Conversions.ToString(e.KeyChar), "5", false) == 0 | Operators.CompareString(Conversions.ToString(e.KeyChar), "6", false) == 0 | Operators.CompareString(Conversions.ToString(e.KeyChar), "7", false) == 0 | Operators.CompareString(Conversions.ToString(e.KeyChar), "8", false) == 0 | Operators.CompareString(Conversions.ToString(e.KeyChar), "9", false) == 0 | Operators.CompareString(Conversions.ToString(e.KeyChar), ",", false) == 0 | Operators.CompareString(Conversions.ToString(e.KeyChar), "-", false) == 0 | e.KeyChar == '\b')
            {
                // Only an accepted key sets this flag, and the flag is what lets the next
                // TextChanged write the text into the grid. Text set in code by
                // DataGridView1_Click or btMove is therefore not written back, as long as the flag
                // is not still set from an earlier key.
                flgtbRemoval_TextChanged = true;
            }
            else if (Operators.CompareString(Conversions.ToString(e.KeyChar), ".", false) == 0)
            {
                e.KeyChar = ',';
            }
            else if (e.KeyChar == '\r')
            {
                labDescr.Focus();
            }
            else
            {
                e.KeyChar = '\0';
            }

            checked
            {
                flgChangesParameters++;
            }
            btOKNew.Enabled = true;
        }

        /// <summary>
        /// Handles one text change after an accepted key and then clears the flag, so at most one
        /// change is written back to the grid per accepted key press.
        /// </summary>
        private void tbRemoval_TextChanged(object sender, EventArgs e)
        {
            y = DataGridView1.CurrentCellAddress.Y;
            x = DataGridView1.CurrentCellAddress.X;
            if (flgtbRemoval_TextChanged)
            {
                if (Information.IsNumeric(tbRemoval.Text))
                {
                    using (Transaction transaction = curDb.TransactionManager.StartTransaction())
                    {
                        // Opens the drawing's linetype table and looks up the entry for the
                        // current MLTypeLine name inside a transaction. The transaction is only
                        // disposed, never committed.
                        _ = ((LinetypeTable) transaction.GetObject(curDb.LinetypeTableId, OpenMode.ForRead))[clStyleMLine.RestorationValuesVariables(StyleMLineCom.MLTypeLine)];
                        // flgDataGridViewCellSort is set before the cell is assigned, so it is
                        // already true when the grid reacts to the new value.
                        flgDataGridViewCellSort = true;
                        // Stores the offset as a double in column 0 of the current row. Example:
                        // the text "1,5" becomes 1.5 where comma is the culture's decimal
                        // separator.
                        DataGridView1.Rows[y].Cells[0].Value = Conversions.ToDouble(tbRemoval.Text);
                    }

                    flgAllowableValues = true;
                }
                else
                {
                    // Non-numeric text, such as a lone "-" or ",", leaves the cell unchanged and
                    // blocks btRepealNew and btMove until a number is entered.
                    flgAllowableValues = false;
                }

                flgtbRemoval_TextChanged = false;
            }
        }

        /// <summary>
        /// Cancel closes the dialog only while the entered values are acceptable. Before closing it
        /// records the current row index, which can be -1 when there is no current cell, and clears
        /// the operation kind.
        /// </summary>
        private void btRepealNew_Click(object sender, EventArgs e)
        {
            if (flgAllowableValues)
            {
                StyleMLineCom.SelectIndexTabElement = DataGridView1.CurrentCellAddress.Y;
                StyleMLineCom.flgKindOperationStyle = "";
                DialogResult = DialogResult.Cancel;
                Close();
            }
            else
            {
                // Setting DialogResult to None keeps the modal form open, so the user must correct
                // the invalid value first.
                DialogResult = DialogResult.None;
            }
        }

        /// <summary>
        /// Loads the clicked row into the editing controls. A click that leaves no current row (y
        /// &lt; 0) only clears the row label.
        /// </summary>
        private void DataGridView1_Click(object sender, EventArgs e)
        {
            y = DataGridView1.CurrentCellAddress.Y;
            x = DataGridView1.CurrentCellAddress.X;
            if (y < 0)
            {
                labSelectLine.Text = "";
                return;
            }

            // Selects all three cells so the whole row appears highlighted, whichever column was
            // clicked.
            DataGridView1.Rows[y].Cells[0].Selected = true;
            DataGridView1.Rows[y].Cells[1].Selected = true;
            DataGridView1.Rows[y].Cells[2].Selected = true;
            if (DataGridView1.CurrentCellAddress.Y < 0)
            {
                labSelectLine.Text = "";
            }
            else
            {
                // The label shows the zero-based row index: the first row shows "0".
                labSelectLine.Text = Conversions.ToString(DataGridView1.CurrentCellAddress.Y);
            }

            oldRemovalLine = Conversions.ToString(DataGridView1.Rows[y].Cells[0].Value);
            oldNameColorLine = Conversions.ToString(DataGridView1.Rows[y].Cells[1].Value);
            oldTypeLine = Conversions.ToString(DataGridView1.Rows[y].Cells[2].Value);
            // Shows the offset with three decimals, for example 2 becomes "2.000". Whether
            // TextChanged writes this back to the grid depends on flgtbRemoval_TextChanged, as
            // described at the key-press handler.
            tbRemoval.Text = Strings.Format(Conversions.ToSingle(DataGridView1.Rows[y].Cells[0].Value), "#0.000");
            short lineColorAci;
            // Column 1 can hold an ACI number or a colour name. A number is used directly. A name
            // is converted to its index by TranslationStrNameColorACI, and the result must convert
            // to a short.
            if (Information.IsNumeric(RuntimeHelpers.GetObjectValue(DataGridView1.Rows[y].Cells[1].Value)))
            {
                lineColorAci = Conversions.ToShort(DataGridView1.Rows[y].Cells[1].Value);
            }
            else
            {
                lineColorAci = Conversions.ToShort(TranslationStrNameColorACI(Conversions.ToString(DataGridView1.Rows[y].Cells[1].Value)));
            }

            // Builds an ACI colour from the index and stores it together with the row's line-type
            // name, so the shared settings follow the selected row.
            StyleMLineCom.MLColorLineACI = Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, lineColorAci);
            StyleMLineCom.MLTypeLine = Conversions.ToString(DataGridView1.Rows[y].Cells[2].Value);
            // The colour box gets the cell text unchanged, a number or a name. btMove instead
            // passes the cell text through TranslationValuesVariables.
            cbColorLine.Text = Conversions.ToString(DataGridView1.Rows[y].Cells[1].Value);
        }

        /// <summary>
        /// Double-click only highlights the whole current row. It does not load the row into the
        /// controls.
        /// </summary>
        private void DataGridView1_DoubleClick(object sender, EventArgs e)
        {
            y = DataGridView1.CurrentCellAddress.Y;
            x = DataGridView1.CurrentCellAddress.X;
            if (y < 0)
                return;
            DataGridView1.Rows[y].Cells[0].Selected = true;
            DataGridView1.Rows[y].Cells[1].Selected = true;
            DataGridView1.Rows[y].Cells[2].Selected = true;
        }

        /// <summary>
        /// Removes the current row and then selects the row that takes its place. The whole action
        /// is skipped without any message while flgAllowableValues is false.
        /// </summary>
        private void btMove_Click(object sender, EventArgs e)
        {
            if (flgAllowableValues)
            {
                y = DataGridView1.CurrentCellAddress.Y;
                x = DataGridView1.CurrentCellAddress.X;
                if (DataGridView1.CurrentCellAddress.Y > -1)
                {
                    oldRemovalLine = Conversions.ToString(DataGridView1.Rows[y].Cells[0].Value);
                    oldNameColorLine = Conversions.ToString(DataGridView1.Rows[y].Cells[1].Value);
                    oldTypeLine = Conversions.ToString(DataGridView1.Rows[y].Cells[2].Value);
                    // After RemoveAt, the same index y points to the row that followed the removed
                    // one, when such a row exists.
                    DataGridView1.Rows.RemoveAt(DataGridView1.CurrentCellAddress.Y);
                    // Example: with three rows, removing index 0 leaves two rows and index 0 is
                    // still valid, so the former second row is selected. Removing index 2 leaves
                    // RowCount 2, so the else branch selects the last row, index 1.
                    if (y <= checked(DataGridView1.RowCount - 1))
                    {
                        DataGridView1.CurrentCell = DataGridView1.Rows[y].Cells[0];
                        DataGridView1.Rows[y].Cells[0].Selected = true;
                        DataGridView1.Rows[y].Cells[1].Selected = true;
                        DataGridView1.Rows[y].Cells[2].Selected = true;
                    }
                    else
                    {
                        DataGridView1.CurrentCell = DataGridView1.Rows[checked(DataGridView1.RowCount - 1)].Cells[0];
                        DataGridView1.Rows[checked(DataGridView1.RowCount - 1)].Cells[0].Selected = true;
                        DataGridView1.Rows[checked(DataGridView1.RowCount - 1)].Cells[1].Selected = true;
                        DataGridView1.Rows[checked(DataGridView1.RowCount - 1)].Cells[2].Selected = true;
                        // The row label is refreshed only in this last-row branch. When the same
                        // index stays valid, the label keeps its previous text.
                        if (DataGridView1.CurrentCellAddress.Y < 0)
                        {
                            labSelectLine.Text = "";
                        }
                        else
                        {
                            labSelectLine.Text = Conversions.ToString(DataGridView1.CurrentCellAddress.Y);
                        }
                    }

                    // Re-reads the position after the selection change and loads the newly
                    // selected row into the old* fields and the offset box.
                    y = DataGridView1.CurrentCellAddress.Y;
                    x = DataGridView1.CurrentCellAddress.X;
                    oldRemovalLine = Conversions.ToString(DataGridView1.Rows[y].Cells[0].Value);
                    oldNameColorLine = Conversions.ToString(DataGridView1.Rows[y].Cells[1].Value);
                    oldTypeLine = Conversions.ToString(DataGridView1.Rows[y].Cells[2].Value);
                    // Formats the raw cell object with three decimals without converting it to a
                    // number first.
                    tbRemoval.Text = Strings.Format(RuntimeHelpers.GetObjectValue(DataGridView1.Rows[y].Cells[0].Value), "#0.000");
                    string mLColor = Conversions.ToString(DataGridView1.Rows[y].Cells[1].Value);
                    // Turns the stored colour value into the text shown in the colour box through
                    // TranslationValuesVariables.
                    cbColorLine.Text = clStyleMLine.TranslationValuesVariables(mLColor);
                    // Disables the button once one row or fewer remains, so a removal is not
                    // offered that would leave the grid empty.
                    if (DataGridView1.RowCount > 1)
                    {
                        btMove.Enabled = true;
                    }
                    else
                    {
                        btMove.Enabled = false;
                    }

                    checked
                    {
                        flgChangesParameters++;
                    }

                    btOKNew.Enabled = true;
                }
                else
                {
                    // Shown when the grid has no current row, so there is no row to remove.
                    MessageBox.Show(My.StyleMLine.Resources.StyleMLine_Resources.btMove_Click_Warning, My.StyleMLine.Resources.StyleMLine_Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }
    }
}
