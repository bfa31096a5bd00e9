/*
 * Converts between colour names and ACI colour numbers held as strings, paints a colour swatch
 * into a picture box, and handles the form's Esc key, activation and grid events. Names go to
 * numbers in TranslationStrNameColorACI and back in TranslationColorACIStringName, and text
 * neither method recognises passes through unchanged. The grid handlers use the flags
 * flgDataGridViewSort and flgDataGridViewCellSort as one-shot requests: the next RowsAdded or
 * CellValueChanged event sorts by the StyleMLineNewUI_Removal column, descending, then clears the
 * flag. CellValueChanged also selects the row that matches the current inputs, and
 * CurrentCellChanged keeps all three cells of the current row selected while recording its address
 * in y and x.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Drawing;
using Teigha.Colors;
using System.Windows.Forms;

namespace lanrovo
{
    internal partial class StyleMLineNewUI : Form
    {
        /// <summary>
        /// Maps a colour name to its ACI number as a string by uppercasing both sides, so matching
        /// ignores case. Each branch accepts either the resource or StyleMLineCom text or the fixed
        /// English name. For example "RED" gives "1", "bylayer" gives "256", "ByBlock" gives "0",
        /// and "30" comes back as "30".
        /// </summary>
        internal string TranslationStrNameColorACI(string oldValue)
        {
            // The "?" start value is overwritten on every path, because the last else returns the
            // input.
            string retColorACI = "?";
            // The non-short-circuit | evaluates both comparisons every time; either one matching
            // selects the branch.
            if (Operators.CompareString(Strings.UCase(oldValue), Strings.UCase(My.StyleMLine.Resources.StyleMLine_Resources.Red), false) == 0 | Operators.CompareString(Strings.UCase(oldValue), Strings.UCase("red"), false) == 0)
            {
                retColorACI = "1";
            }
            else
            {
                // Yellow and green take their local names from StyleMLineCom rather than from the
                // resource class.
                if (Operators.CompareString(Strings.UCase(oldValue), Strings.UCase(StyleMLineCom.ColorYellow), false) == 0 | Operators.CompareString(Strings.UCase(oldValue), Strings.UCase("yellow"), false) == 0)
                {
                    retColorACI = "2";
                }
                else
                {
                    if (Operators.CompareString(Strings.UCase(oldValue), Strings.UCase(StyleMLineCom.ColorGreen), false) == 0 | Operators.CompareString(Strings.UCase(oldValue), Strings.UCase("green"), false) == 0)
                    {
                        retColorACI = "3";
                    }
                    else
                    {
                        if (Operators.CompareString(Strings.UCase(oldValue), Strings.UCase(My.StyleMLine.Resources.StyleMLine_Resources.Cyan), false) == 0 | Operators.CompareString(Strings.UCase(oldValue), Strings.UCase("cyan"), false) == 0)
                        {
                            retColorACI = "4";
                        }
                        else
                        {
                            if (Operators.CompareString(Strings.UCase(oldValue), Strings.UCase(My.StyleMLine.Resources.StyleMLine_Resources.Blue), false) == 0 | Operators.CompareString(Strings.UCase(oldValue), Strings.UCase("blue"), false) == 0)
                            {
                                retColorACI = "5";
                            }
                            else
                            {
                                if (Operators.CompareString(Strings.UCase(oldValue), Strings.UCase(My.StyleMLine.Resources.StyleMLine_Resources.Magenta), false) == 0 | Operators.CompareString(Strings.UCase(oldValue), Strings.UCase("magenta"), false) == 0)
                                {
                                    retColorACI = "6";
                                }
                                else
                                {
                                    if (Operators.CompareString(Strings.UCase(oldValue), Strings.UCase(My.StyleMLine.Resources.StyleMLine_Resources.White), false) == 0 | Operators.CompareString(Strings.UCase(oldValue), Strings.UCase("white"), false) == 0)
                                    {
                                        retColorACI = "7";
                                    }
                                    else
                                    {
                                        // Two resource texts, The_Layer and The_Layer_W, both lead
                                        // to 256, so either form of the layer name is accepted.
                                        if (Operators.CompareString(Strings.UCase(oldValue), Strings.UCase(My.StyleMLine.Resources.StyleMLine_Resources.The_Layer), false) == 0 | Operators.CompareString(Strings.UCase(oldValue), Strings.UCase("ByLayer"), false) == 0)
                                        {
                                            retColorACI = "256";
                                        }
                                        else
                                        {
                                            if (Operators.CompareString(Strings.UCase(oldValue), Strings.UCase(My.StyleMLine.Resources.StyleMLine_Resources.The_Layer_W), false) == 0 | Operators.CompareString(Strings.UCase(oldValue), Strings.UCase("ByLayer"), false) == 0)
                                            {
                                                retColorACI = "256";
                                            }
                                            else
                                            {
                                                // As with ByLayer, On_the_block and On_the_block_W
                                                // both give 0.
                                                if (Operators.CompareString(Strings.UCase(oldValue), Strings.UCase(My.StyleMLine.Resources.StyleMLine_Resources.On_the_block), false) == 0 | Operators.CompareString(Strings.UCase(oldValue), Strings.UCase("ByBlock"), false) == 0)
                                                {
                                                    retColorACI = "0";
                                                }
                                                else
                                                {
                                                    if (Operators.CompareString(Strings.UCase(oldValue), Strings.UCase(My.StyleMLine.Resources.StyleMLine_Resources.On_the_block_W), false) == 0 | Operators.CompareString(Strings.UCase(oldValue), Strings.UCase("ByBlock"), false) == 0)
                                                    {
                                                        retColorACI = "0";
                                                    }
                                                    else
                                                    {
                                                        // Unrecognised text is returned as given, so numeric
                                                        // ACI values and any other strings pass through
                                                        // untouched.
                                                        retColorACI = oldValue;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return retColorACI;
        }

        /// <summary>
        /// Reverse of TranslationStrNameColorACI, mapping "0"–"7" and "256" to English names. It
        /// never returns resource texts, so a localized name round-trips to English: the Red
        /// resource text gives "1", which comes back as "red". Any other value, such as "30", is
        /// returned unchanged.
        /// </summary>
        internal string TranslationColorACIStringName(string oldValue)
        {
            string retColorACI = "?";
            // UCase leaves a digit string as it is, so this is a plain string equality test.
            if (Operators.CompareString(Strings.UCase(oldValue), "1", false) == 0)
            {
                retColorACI = "red";
            }
            else
            {
                if (Operators.CompareString(Strings.UCase(oldValue), "2", false) == 0)
                {
                    retColorACI = "yellow";
                }
                else
                {
                    if (Operators.CompareString(Strings.UCase(oldValue), "3", false) == 0)
                    {
                        retColorACI = "green";
                    }
                    else
                    {
                        if (Operators.CompareString(Strings.UCase(oldValue), "4", false) == 0)
                        {
                            retColorACI = "cyan";
                        }
                        else
                        {
                            if (Operators.CompareString(Strings.UCase(oldValue), "5", false) == 0)
                            {
                                retColorACI = "blue";
                            }
                            else
                            {
                                if (Operators.CompareString(Strings.UCase(oldValue), "6", false) == 0)
                                {
                                    retColorACI = "magenta";
                                }
                                else
                                {
                                    if (Operators.CompareString(Strings.UCase(oldValue), "7", false) == 0)
                                    {
                                        retColorACI = "white";
                                    }
                                    else
                                    {
                                        if (Operators.CompareString(Strings.UCase(oldValue), "256", false) == 0)
                                        {
                                            retColorACI = "ByLayer";
                                        }
                                        else
                                        {
                                            if (Operators.CompareString(Strings.UCase(oldValue), "0", false) == 0)
                                            {
                                                retColorACI = "ByBlock";
                                            }
                                            else
                                            {
                                                retColorACI = oldValue;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return retColorACI;
        }

        /// <summary>
        /// Paints a 16×16 swatch at the box's top-left corner, filled with smpColor and outlined
        /// with the pn pen. The method always returns false.
        /// </summary>
        private bool DrawingSampleColor(PictureBox PicCreateGraphics, Teigha.Colors.Color smpColor)
        {
            // A new Graphics is obtained from the picture box on each call.
            var g = PicCreateGraphics.CreateGraphics();
            bool ret = default;

            Brush br;
            int w, h;
            w = 16;
            h = 16;
            // Only element 0 of the shared rect array is set here, but FillRectangles and
            // DrawRectangles draw every element in it.
            rect[0] = new Rectangle(0, 0, w, h);

            // ColorValue supplies the System.Drawing.Color equivalent of the Teigha colour for the
            // brush.
            br = new SolidBrush(smpColor.ColorValue);
            g.FillRectangles(br, rect);
            g.DrawRectangles(pn, rect);

            return ret;
        }

        private void StyleMLineNewUI_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyValue == Conversions.ToDouble(My.StyleMLine.Resources.StyleMLine_Resources.Code_of_button_Esc))
            {
                // Esc
                StyleMLineCom.MLNewStyleMLine = "";
                // Clearing the new style name and the operation kind in StyleMLineCom before
                // closing leaves no style or operation recorded for the caller to act on.
                StyleMLineCom.flgKindOperationStyle = "";
                // Close runs only when the key code matches; other keys are ignored.
                Close();
            }
        }

        private void StyleMLineNewUI_Activated(object sender, EventArgs e)
        {
            // Runs on every activation; starting a timer that is already running leaves it
            // running.
            TimerRenewal.Start();
        }

        /// <summary>
        /// Sorts once after rows are added, only when flgDataGridViewSort was set beforehand.
        /// </summary>
        private void DataGridView1_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            if (flgDataGridViewSort)
            {
                foreach (DataGridViewColumn column in DataGridView1.Columns)
                {
                    // Finds the column by header text equal to the StyleMLineNewUI_Removal
                    // resource, so a renamed header means no sort.
                    if (Operators.CompareString(column.HeaderText, My.StyleMLine.Resources.StyleMLine_Resources.StyleMLineNewUI_Removal, false) == 0)
                    {
                        DataGridView1.Sort(column, ListSortDirection.Descending);
                        break;
                    }
                }
                // The flag is cleared even when no column matched, so later row additions do not
                // sort.
                flgDataGridViewSort = false;
            }
        }

        /// <summary>
        /// Handles the one-shot sort like RowsAdded, then selects the first row matching the offset
        /// in tbRemoval, the colour text in cbColorLine and the linetype in
        /// StyleMLineCom.MLTypeLine.
        /// </summary>
        private void DataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (flgDataGridViewCellSort)
            {
                foreach (DataGridViewColumn column in DataGridView1.Columns)
                {
                    if (Operators.CompareString(column.HeaderText, My.StyleMLine.Resources.StyleMLine_Resources.StyleMLineNewUI_Removal, false) == 0)
                    {
                        DataGridView1.Sort(column, ListSortDirection.Descending);
                        break;
                    }
                }
                flgDataGridViewCellSort = false;
            }
            // The numeric check lets ToSingle on tbRemoval.Text below run without a conversion
            // error; when the text is not numeric, nothing is selected.
            if (!Information.IsNumeric(tbRemoval.Text))
            {
                return;
            }
            int loopTo = DataGridView1.Rows.Count - 1;
            for (int i = 0; i <= loopTo; i++)
            {
                // The grid row matches only if offset, colour text and linetype all agree; offset
                // is compared as Single, and the lookup is skipped when tbRemoval.Text is not
                // numeric.
                object condA = Conversions.ToSingle(tbRemoval.Text) == Conversions.ToSingle(DataGridView1.Rows[i].Cells[0].Value);
                // The combo text is compared as shown, without translation, so a localized name
                // matches only a cell holding the same localized text.
                string colorText = Strings.UCase(cbColorLine.Text);
                object colorValue = Strings.UCase(Conversions.ToString(DataGridView1.Rows[i].Cells[1].Value));
                object condB = Operators.AndObject(condA, Operators.CompareObjectEqual(colorText, colorValue, false));
                // The linetype comes from shared StyleMLineCom state, not from a control on this
                // form.
                string typeLineText = Strings.UCase(StyleMLineCom.MLTypeLine);
                object typeValue = Strings.UCase(Conversions.ToString(DataGridView1.Rows[i].Cells[2].Value));
                // The two AndObject calls combine the three tests; ToBoolean turns the boxed
                // result into the branch condition.
                if (Conversions.ToBoolean(Operators.AndObject(condB, Operators.CompareObjectEqual(typeLineText, typeValue, false))))
                {
                    // If this changes the current cell, the grid raises CurrentCellChanged, which
                    // empties cbColorLine.Text and reselects the row's three cells.
                    DataGridView1.CurrentCell = DataGridView1.Rows[i].Cells[0];
                    DataGridView1.Rows[i].Cells[0].Selected = true;
                    DataGridView1.Rows[i].Cells[1].Selected = true;
                    DataGridView1.Rows[i].Cells[2].Selected = true;
                    // Only the first matching row is selected.
                    break;
                }
            }
        }

        /// <summary>
        /// Empties the colour combo on each change of the current cell, then stores the new address
        /// in the y and x fields.
        /// </summary>
        private void DataGridView1_CurrentCellChanged(object sender, EventArgs e)
        {
            cbColorLine.Text = "";
            y = DataGridView1.CurrentCellAddress.Y;
            x = DataGridView1.CurrentCellAddress.X;
            // CurrentCellAddress is (-1, -1) when there is no current cell, for example on an
            // empty grid, so no selection is made then. Clicking column 2 of row 5 sets y = 5 and
            // x = 2 and selects cells 0–2 of row 5.
            if (y > -1)
            {
                DataGridView1.Rows[y].Cells[0].Selected = true;
                DataGridView1.Rows[y].Cells[1].Selected = true;
                DataGridView1.Rows[y].Cells[2].Selected = true;
            }
        }
    }
}
