/*
 * Handles the form's add-element button and its two owner-drawn color combo boxes, one for fill
 * and one for lines. The add button appends a grid row holding an offset, a color name, a linetype
 * name and a linetype ObjectId, then selects the row that matches those values. Each combo draws a
 * small swatch beside its entries. Choosing an entry writes the color into shared StyleMLineCom
 * fields, and choosing the last entry opens a ColorDialog. A picked color is appended to the combo
 * and to parallel StyleMLineCom lists so that an item's index keeps addressing its list entries,
 * and the picker entry stays last. When their bodies run, the handlers increment
 * flgChangesParameters and enable btOKNew.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using lanrovo.My.StyleMLine;
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Teigha.Colors;
using Teigha.DatabaseServices;
using OpenMode = Teigha.DatabaseServices.OpenMode;
using Color = System.Drawing.Color;
using ColorDialog = HostMgd.Windows.ColorDialog;
using Resources = lanrovo.My.StyleMLine.Resources.StyleMLine_Resources;

namespace lanrovo
{
    internal partial class StyleMLineNewUI : Form
    {
        /// <summary>
        /// Adds one grid row for a new element at offset zero, using the layer color entry and the
        /// linetype named by Resources.The_Layer, then selects the matching row. Nothing happens
        /// unless flgAllowableValues is set, and the change counter and OK button are only touched
        /// inside that guard.
        /// </summary>
        private void btAdd_Click(object sender, EventArgs e)
        {
            if (flgAllowableValues)
            {
                // Index 1 of the line color lists is taken as the new element's default color. A
                // null entry falls back to default(Color), the empty color.
                StyleMLineCom.MLColorLine = (Color)(StyleMLineCom.arrlstColorLine[1] ?? default(Color));
                StyleMLineCom.MLColorLineACI = (Teigha.Colors.Color)RuntimeHelpers.GetObjectValue(RuntimeHelpers.GetObjectValue(StyleMLineCom.arrlstACIColorLine[1]));
                StyleMLineCom.MLTypeLine = Resources.The_Layer;
                using (Transaction transaction = curDb.TransactionManager.StartTransaction())
                {
                    checked
                    {
                        // C# binds & tighter than |, so this reads as (all four linetype-name
                        // tests true) | (cbColorLine has text). Any text in the line combo alone
                        // is enough to add the row. Every operand is evaluated because & and | do
                        // not short-circuit.
                        if (Operators.CompareString(StyleMLineCom.MLTypeLine, "", TextCompare: false) != 0 & Operators.CompareString(StyleMLineCom.MLTypeLine, " ", TextCompare: false) != 0 & Operators.CompareString(Strings.UCase(StyleMLineCom.MLTypeLine), "STANDARD", TextCompare: false) != 0 & Operators.CompareString(Strings.UCase(StyleMLineCom.MLTypeLine), Resources.STANDARD, TextCompare: false) == 0 | Strings.Len(cbColorLine.Text) > 0)
                        {
                            strTabElements = "";
                            // New elements always start at offset zero. The format "#0.000" yields
                            // "0.000", which then feeds both the offset cell and the match loop
                            // below.
                            tbRemoval.Text = Strings.Format(0, "#0.000");
                            // The stored linetype name goes through RestorationValuesVariables
                            // before the table lookup, while the grid cell further down shows the
                            // TranslationValuesVariables form.
                            ObjectId linetypeObjectId = ((LinetypeTable)transaction.GetObject(curDb.LinetypeTableId, OpenMode.ForRead))[clStyleMLine.RestorationValuesVariables(StyleMLineCom.MLTypeLine)];
                            flgDataGridViewSort = true;
                            DataGridViewTextBoxCell offsetCell = new DataGridViewTextBoxCell();
                            DataGridViewTextBoxCell colorCell = new DataGridViewTextBoxCell();
                            DataGridViewTextBoxCell linetypeCell = new DataGridViewTextBoxCell();
                            DataGridViewTextBoxCell linetypeIdCell = new DataGridViewTextBoxCell();
                            // The order of the cells fixes what each column means everywhere else:
                            // 0 is the offset, 1 the color name, 2 the linetype name and 3 the
                            // linetype ObjectId.
                            DataGridViewRow dataGridViewRow = new DataGridViewRow();
                            // Worked example: "0.000" converts to 0.0, and Math.Round(0.0, 3)
                            // gives 0.
                            offsetCell.Value = Math.Round(Conversions.ToDouble(tbRemoval.Text), 3);
                            colorCell.Value = Resources.The_Layer;
                            linetypeCell.Value = clStyleMLine.TranslationValuesVariables(StyleMLineCom.MLTypeLine);
                            linetypeIdCell.Value = linetypeObjectId;
                            dataGridViewRow.Cells.AddRange(offsetCell, colorCell, linetypeCell, linetypeIdCell);
                            DataGridView1.Rows.Add(dataGridViewRow);
                            DataGridView1.ClearSelection();
                            int lastRowIndex = DataGridView1.Rows.Count - 1;
                            for (int i = 0; i <= lastRowIndex; i++)
                            {
                                // The first row whose offset (compared as single) and whose
                                // upper-cased color and linetype names equal the new element
                                // becomes current. Because tbRemoval was just set to 0, an earlier
                                // row at offset 0 with the same color and linetype is chosen
                                // before the new last row.
                                if (Conversions.ToSingle(tbRemoval.Text) == Conversions.ToSingle(DataGridView1.Rows[i].Cells[0].Value) & Operators.CompareString(Strings.UCase(Resources.The_Layer), Strings.UCase(Conversions.ToString(DataGridView1.Rows[i].Cells[1].Value)), TextCompare: false) == 0 && Operators.CompareString(Strings.UCase(StyleMLineCom.MLTypeLine), Strings.UCase(Conversions.ToString(DataGridView1.Rows[i].Cells[2].Value)), TextCompare: false) == 0)
                                {
                                    DataGridView1.CurrentCell = DataGridView1.Rows[i].Cells[0];
                                    DataGridView1.Rows[i].Cells[0].Selected = true;
                                    DataGridView1.Rows[i].Cells[1].Selected = true;
                                    DataGridView1.Rows[i].Cells[2].Selected = true;
                                    // Whatever text this sets is replaced at the end of the branch
                                    // by Resources.The_Layer.
                                    cbColorLine.Text = clStyleMLine.TranslationValuesVariables(Conversions.ToString(cbColorLine.Items[1]));
                                    break;
                                }
                            }
                            // y and x keep the current cell's row and column for other handlers. Y
                            // is -1 when the grid has no current cell, and in that case the label
                            // is left empty.
                            y = DataGridView1.CurrentCellAddress.Y;
                            x = DataGridView1.CurrentCellAddress.X;
                            if (DataGridView1.CurrentCellAddress.Y < 0)
                            {
                                labSelectLine.Text = "";
                            }
                            else
                            {
                                labSelectLine.Text = Conversions.ToString(DataGridView1.CurrentCellAddress.Y);
                            }
                            // Moving rows needs at least two rows, so btMove is enabled only when
                            // RowCount is above 1.
                            if (DataGridView1.RowCount > 1)
                            {
                                btMove.Enabled = true;
                            }
                            else
                            {
                                btMove.Enabled = false;
                            }
                            cbColorLine.Text = Resources.The_Layer;
                        }
                        else
                        {
                            MessageBox.Show(Resources.btAdd_Click_Warning, Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                    }
                }
                // Inside checked, the counter throws on overflow instead of wrapping.
                flgChangesParameters = checked(flgChangesParameters + 1);
                btOKNew.Enabled = true;
            }
        }

        /// <summary>
        /// Owner-draw routine for the fill combo. Each item gets a white 209×15 frame, a 10×10
        /// swatch offset by (+4, +3), and its text prefixed with five spaces so the text starts to
        /// the right of the swatch.
        /// </summary>
        private void cbColorFill_DrawItem(object sender, DrawItemEventArgs e)
        {
            Brush brush = null;
            Font font = new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Regular);
            e.DrawBackground();
            e.DrawFocusRectangle();
            using (Pen pen = new Pen(Color.White, 1f))
            {
                e.Graphics.DrawRectangle(pen, new Rectangle(e.Bounds.X, e.Bounds.Y, 209, 15));
            }
            // An index of -1 means there is no item to draw, so only the background, focus
            // rectangle and frame appear.
            if (e.Index != -1)
            {
                rect[0] = new Rectangle((checked(e.Bounds.X + 4)), checked(e.Bounds.Y + 3), 10, 10);
                // The last item is the color-picker entry and gets no swatch. Every other index i
                // is painted from arrlstColorFill[i], so that list must stay aligned with the
                // combo items.
                if (e.Index < checked(cbColorFill.Items.Count - 1))
                {
                    brush = new SolidBrush((Color)(StyleMLineCom.arrlstColorFill[e.Index] ?? default(Color)));
                    e.Graphics.FillRectangles(brush, rect);
                    e.Graphics.DrawRectangles(pn, rect);
                }
                // Selected items are drawn in white over the highlight that DrawBackground paints,
                // and all others in black.
                if ((e.State & DrawItemState.Selected) != 0)
                {
                    e.Graphics.DrawString("     " + cbColorFill.Items[e.Index].ToString(), font, Brushes.White, (float)e.Bounds.X, checked((float)e.Bounds.Y));
                }
                else
                {
                    e.Graphics.DrawString("     " + cbColorFill.Items[e.Index].ToString(), font, Brushes.Black, (float)e.Bounds.X, checked((float)e.Bounds.Y));
                }
            }
        }

        /// <summary>
        /// Applies a fill color choice. A regular entry copies its stored color into StyleMLineCom,
        /// while the last entry, or no selection at all, opens a ColorDialog.
        /// </summary>
        private void cbColorFill_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The regular range is 0 to Items.Count-2. For example, with 8 items, indexes 0–6 are
            // colors and 7 is the picker.
            if (cbColorFill.SelectedIndex > -1 & cbColorFill.SelectedIndex < checked(cbColorFill.Items.Count - 1))
            {
                StyleMLineCom.MLColorFill = (Color)(StyleMLineCom.arrlstColorFill[cbColorFill.SelectedIndex] ?? default(Color));
                // A numeric ACI entry is skipped here, so MLColorFillACI and indexColorFill keep
                // their earlier values. Only a non-numeric entry, cast to a Teigha color, replaces
                // them.
                if (!Versioned.IsNumeric(RuntimeHelpers.GetObjectValue(StyleMLineCom.arrlstACIColorFill[cbColorFill.SelectedIndex])))
                {
                    StyleMLineCom.MLColorFillACI = (Teigha.Colors.Color)RuntimeHelpers.GetObjectValue(RuntimeHelpers.GetObjectValue(StyleMLineCom.arrlstACIColorFill[cbColorFill.SelectedIndex]));
                    indexColorFill = cbColorFill.SelectedIndex;
                }
                // Fill is switched off only when the upper-cased item text equals
                // Resources.UCase_No. Any other regular entry switches it on.
                if (Operators.CompareString(Strings.UCase(cbColorFill.Text), Resources.UCase_No, TextCompare: false) == 0)
                {
                    StyleMLineCom.MLFillOn = false;
                }
                else
                {
                    StyleMLineCom.MLFillOn = true;
                }
            }
            else
            {
                ColorDialog colorDialog = new ColorDialog();
                if (colorDialog.ShowDialog() == DialogResult.OK)
                {
                    // The new color is stored only when the picker entry itself is selected. The
                    // picker is removed, the color name is added at its index, the name, value and
                    // index are appended to the three StyleMLineCom lists, and the picker is
                    // re-added last. For example, with 8 items the picker at 7 is replaced by the
                    // new color, and the picker moves to 8.
                    if (cbColorFill.SelectedIndex == checked(cbColorFill.Items.Count - 1))
                    {
                        strNameColor = colorDialog.Color.ColorNameForDisplay;
                        cbColorFill.Items.RemoveAt(cbColorFill.SelectedIndex);
                        cbColorFill.Items.Add(clStyleMLine.TranslationValuesVariables(strNameColor));
                        StyleMLineCom.arrlstNameColorFill.Add(clStyleMLine.TranslationValuesVariables(strNameColor));
                        StyleMLineCom.arrlstColorFill.Add(colorDialog.Color.ColorValue);
                        StyleMLineCom.arrlstACIColorFill.Add(colorDialog.Color.ColorIndex);
                        cbColorFill.Items.Add(Resources.The_choice_of_color);
                    }
                    // These assignments run for any accepted dialog. When SelectedIndex was -1,
                    // only these fields change and the combo and lists are not extended.
                    StyleMLineCom.MLColorFill = colorDialog.Color.ColorValue;
                    StyleMLineCom.MLColorFillACI = colorDialog.Color;
                    StyleMLineCom.MLFillOn = true;
                    cbColorFill.Text = clStyleMLine.TranslationValuesVariables(strNameColor);
                }
            }
            // This also runs when the dialog was cancelled, so a cancelled pick still counts as a
            // change and enables OK.
            flgChangesParameters = checked(flgChangesParameters + 1);
            btOKNew.Enabled = true;
            labDescr.Focus();
        }

        /// <summary>
        /// Same layout as the fill combo's drawing, except that the swatch color source depends on
        /// the entry.
        /// </summary>
        private void cbColorLine_DrawItem(object sender, DrawItemEventArgs e)
        {
            Brush brush = null;
            Font font = new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Regular);
            e.DrawBackground();
            e.DrawFocusRectangle();
            using (Pen pen = new Pen(Color.White, 1f))
            {
                e.Graphics.DrawRectangle(pen, new Rectangle(e.Bounds.X, e.Bounds.Y, 209, 15));
            }
            if (e.Index != -1)
            {
                rect[0] = new Rectangle((checked(e.Bounds.X + 4)), checked(e.Bounds.Y + 3), 10, 10);
                if (e.Index < checked(cbColorLine.Items.Count - 1))
                {
                    // When the arrlstColorLine entry's text is numeric, the swatch comes from
                    // arrlstACIColorLine. A Teigha color entry gives its ColorValue, and any other
                    // entry is converted to a short and used as an ACI index. Non-numeric entries
                    // are cast directly to System.Drawing.Color, with null giving default(Color).
                    if (Versioned.IsNumeric(StyleMLineCom.arrlstColorLine[e.Index].ToString()))
                    {
                        object aciEntry = StyleMLineCom.arrlstACIColorLine[e.Index];
                        brush = new SolidBrush(aciEntry is Teigha.Colors.Color aciColor ? aciColor.ColorValue : Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, Conversions.ToShort(aciEntry)).ColorValue);
                    }
                    else
                    {
                        brush = new SolidBrush((Color)(StyleMLineCom.arrlstColorLine[e.Index] ?? default(Color)));
                    }
                    e.Graphics.FillRectangles(brush, rect);
                    e.Graphics.DrawRectangles(pn, rect);
                }
                if ((e.State & DrawItemState.Selected) != 0)
                {
                    e.Graphics.DrawString("     " + cbColorLine.Items[e.Index].ToString(), font, Brushes.White, (float)e.Bounds.X, checked((float)e.Bounds.Y));
                }
                else
                {
                    e.Graphics.DrawString("     " + cbColorLine.Items[e.Index].ToString(), font, Brushes.Black, (float)e.Bounds.X, checked((float)e.Bounds.Y));
                }
            }
        }

        /// <summary>
        /// Applies a line color choice and writes the chosen name into the color cell of the
        /// current grid row. It then reselects the row that matches tbRemoval, that color and
        /// MLTypeLine.
        /// </summary>
        private void cbColorLine_SelectedIndexChanged(object sender, EventArgs e)
        {
            // When flgcbColorLine_SelectedIndexChanged is false the whole body is skipped. The
            // last line sets the flag back to true, so clearing it suppresses exactly one call.
            if (StyleMLineCom.flgcbColorLine_SelectedIndexChanged)
            {
                if (cbColorLine.SelectedIndex > -1 & cbColorLine.SelectedIndex < checked(cbColorLine.Items.Count - 1))
                {
                    // For numeric entries, the display color is rebuilt from arrlstNameColorLine
                    // at the same index, read as a short ACI index. Other entries use the stored
                    // System.Drawing.Color.
                    if (Versioned.IsNumeric(StyleMLineCom.arrlstColorLine[cbColorLine.SelectedIndex].ToString()))
                    {
                        StyleMLineCom.MLColorLine = Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, Conversions.ToShort(StyleMLineCom.arrlstNameColorLine[cbColorLine.SelectedIndex])).ColorValue;
                    }
                    else
                    {
                        StyleMLineCom.MLColorLine = (Color)(StyleMLineCom.arrlstColorLine[cbColorLine.SelectedIndex] ?? default(Color));
                    }
                    // The ACI color is derived from the combo's displayed text, not from the
                    // parallel lists.
                    StyleMLineCom.MLColorLineACI = TranslationStrColorACI(cbColorLine.Text, "Line");
                }
                else
                {
                    ColorDialog colorDialog = new ColorDialog();
                    if (colorDialog.ShowDialog() == DialogResult.OK)
                    {
                        if (cbColorLine.SelectedIndex == checked(cbColorLine.Items.Count - 1))
                        {
                            strNameColor = colorDialog.Color.ColorNameForDisplay;
                            aciCodeColor = Conversions.ToString(colorDialog.Color.ColorIndex);
                            cbColorLine.Items.RemoveAt(cbColorLine.SelectedIndex);
                            cbColorLine.Items.Add(clStyleMLine.TranslationValuesVariables(strNameColor));
                            StyleMLineCom.arrlstNameColorLine.Add(clStyleMLine.TranslationValuesVariables(strNameColor));
                            StyleMLineCom.arrlstColorLine.Add(colorDialog.Color.ColorValue);
                            StyleMLineCom.arrlstACIColorLine.Add(colorDialog.Color.ColorIndex);
                            cbColorLine.Items.Add(Resources.The_choice_of_color);
                        }
                        StyleMLineCom.MLColorLine = colorDialog.Color.ColorValue;
                        // The fill combo stores the dialog's color object directly, but here the
                        // ACI value is rebuilt from the dialog's ColorIndex with ByAci.
                        StyleMLineCom.MLColorLineACI = Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, colorDialog.Color.ColorIndex);
                        cbColorLine.Text = clStyleMLine.TranslationValuesVariables(strNameColor);
                    }
                }
                // Grid work needs a current row. If rows exist but none is current, a warning is
                // shown; if there are no rows, nothing happens before the counter update.
                if (DataGridView1.RowCount > 0)
                {
                    if (DataGridView1.CurrentCellAddress.Y > -1)
                    {
                        y = DataGridView1.CurrentCellAddress.Y;
                        x = DataGridView1.CurrentCellAddress.X;
                        // The current row's previous offset, color and linetype text are saved in
                        // the old* fields before the color cell is overwritten.
                        oldRemovalLine = Conversions.ToString(DataGridView1.Rows[y].Cells[0].Value);
                        oldNameColorLine = Conversions.ToString(DataGridView1.Rows[y].Cells[1].Value);
                        oldTypeLine = Conversions.ToString(DataGridView1.Rows[y].Cells[2].Value);
                        // The transaction is only read from and is disposed without Commit. The
                        // linetype lookup result is discarded, and only the grid cell changes.
                        using (Transaction transaction = curDb.TransactionManager.StartTransaction())
                        {
                            _ = ((LinetypeTable)transaction.GetObject(curDb.LinetypeTableId, OpenMode.ForRead))[clStyleMLine.RestorationValuesVariables(StyleMLineCom.MLTypeLine)];
                            DataGridView1.Rows[y].Cells[1].Value = cbColorLine.Text;
                        }
                        checked
                        {
                            DataGridView1.ClearSelection();
                            int lastRowIndex = DataGridView1.Rows.Count - 1;
                            for (int i = 0; i <= lastRowIndex; i++)
                            {
                                // & binds before &&, so this reads as IsNumeric && (offset equal &
                                // color equal) && linetype equal. Because IsNumeric is tested
                                // first, ToSingle never sees non-numeric tbRemoval text, and such
                                // text selects no row instead of throwing.
                                if (Versioned.IsNumeric(tbRemoval.Text) && Conversions.ToSingle(tbRemoval.Text) == Conversions.ToSingle(DataGridView1.Rows[i].Cells[0].Value) & Operators.CompareString(Strings.UCase(cbColorLine.Text), Strings.UCase(Conversions.ToString(DataGridView1.Rows[i].Cells[1].Value)), TextCompare: false) == 0 && Operators.CompareString(Strings.UCase(StyleMLineCom.MLTypeLine), Strings.UCase(Conversions.ToString(DataGridView1.Rows[i].Cells[2].Value)), TextCompare: false) == 0)
                                {
                                    DataGridView1.CurrentCell = DataGridView1.Rows[i].Cells[0];
                                    DataGridView1.Rows[i].Cells[0].Selected = true;
                                    DataGridView1.Rows[i].Cells[1].Selected = true;
                                    DataGridView1.Rows[i].Cells[2].Selected = true;
                                    break;
                                }
                            }
                            // After the loop, y and x follow the row the search made current, or
                            // the previously current cell if nothing matched.
                            y = DataGridView1.CurrentCellAddress.Y;
                            x = DataGridView1.CurrentCellAddress.X;
                            if (DataGridView1.CurrentCellAddress.Y < 0)
                            {
                                labSelectLine.Text = "";
                            }
                            else
                            {
                                labSelectLine.Text = Conversions.ToString(DataGridView1.CurrentCellAddress.Y);
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show(Resources.cbColorLine_SelectedIndexChanged_Warning, Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
                flgChangesParameters = checked(flgChangesParameters + 1);
                btOKNew.Enabled = true;
                labDescr.Focus();
            }
            // The flag is reset on every call, including a suppressed one.
            StyleMLineCom.flgcbColorLine_SelectedIndexChanged = true;
        }
    }

}
