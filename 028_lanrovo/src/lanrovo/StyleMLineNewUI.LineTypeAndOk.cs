/*
 * Edits a multiline style in the drawing from this form. The linetype button writes a chosen
 * linetype into the selected row of DataGridView1, whose columns hold offset, color, linetype name
 * and linetype ObjectId. The OK button checks the angle and offset boxes, then writes that grid
 * and the shared StyleMLineCom settings into an MlineStyle in curDb's multiline-style dictionary,
 * either creating it or changing the one with the same name. flgAllowableValues gates OK, and a
 * one-shot timer re-reads two shared color values. A helper turns a color name or number into a
 * Teigha ACI color through parallel lists.
 */
using HostMgd.ApplicationServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using lanrovo.My.StyleMLine;
using lanrovo.My.StyleMLine.Resources;
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Application = HostMgd.ApplicationServices.Application;

namespace lanrovo
{
    internal partial class StyleMLineNewUI : Form
    {
        /// <summary>
        /// Opens the linetype picker as a modal dialog and, on OK, puts the chosen linetype into
        /// the current grid row. It then reselects the row that matches the edit boxes and marks
        /// the form as changed.
        /// </summary>
        private void btTypeLine_Click(object sender, EventArgs e)
        {
            var styleMLineNewUI = this;
            // The picker gets this form as its argument.
            var typeLineSelectUI = new TypeLineSelectUI(styleMLineNewUI);
            Application.ShowModalDialog(typeLineSelectUI);
            if (typeLineSelectUI.DialogResult == DialogResult.OK)
            {
                // Starting the timer gives exactly one tick, because TimerRenewal_Tick stops it on
                // every path.
                TimerRenewal.Start();
                // The grid is touched only when the shared flag reports a linetype change. The
                // change counter and the OK button below are updated on any OK.
                if (StyleMLineCom.flgChangedMLTypeLine)
                {
                    if (DataGridView1.RowCount > 0)
                    {
                        // A Y of -1 means the grid has rows but no current cell, which leads to
                        // the warning instead.
                        if (DataGridView1.CurrentCellAddress.Y > -1)
                        {
                            // Saves the current cell position and the row's original offset, color
                            // and linetype text in fields before the row is overwritten.
                            y = DataGridView1.CurrentCellAddress.Y;
                            x = DataGridView1.CurrentCellAddress.X;
                            oldRemovalLine = Conversions.ToString(DataGridView1.Rows[y].Cells[0].Value);
                            oldNameColorLine = Conversions.ToString(DataGridView1.Rows[y].Cells[1].Value);
                            oldTypeLine = Conversions.ToString(DataGridView1.Rows[y].Cells[2].Value);
                            // The transaction only reads the linetype table and is disposed
                            // without Commit.
                            using (var transaction = curDb.TransactionManager.StartTransaction())
                            {
                                var linetypeTable = (Teigha.DatabaseServices.LinetypeTable)transaction.GetObject(curDb.LinetypeTableId, Teigha.DatabaseServices.OpenMode.ForRead);
                                // The table is indexed by the restored form of the name, while
                                // column 2 shows the translated form. Column 3 keeps the ObjectId,
                                // which btOKNew_Click later compares and uses to build elements.
                                var linetypeId = linetypeTable[clStyleMLine.RestorationValuesVariables(StyleMLineCom.MLTypeLine)];
                                DataGridView1.Rows[y].Cells[2].Value = clStyleMLine.TranslationValuesVariables(StyleMLineCom.MLTypeLine);
                                DataGridView1.Rows[y].Cells[3].Value = linetypeId;
                            }

                            // ClearSelection does not move the current cell. If no row matches
                            // below, the edited row stays current.
                            DataGridView1.ClearSelection();
                            int lastRowIndex = checked(DataGridView1.Rows.Count - 1);
                            for (int i = 0; i <= lastRowIndex; i = checked(i + 1))
                            {
                                // Find the row whose offset, color and linetype match the edit
                                // boxes and the chosen linetype, ignoring case. A non-numeric
                                // offset matches no row; otherwise, because the operator is the
                                // non-short-circuit &, all three conversions run for every row.
                                if (Versioned.IsNumeric(tbRemoval.Text) && Conversions.ToSingle(tbRemoval.Text) == Conversions.ToSingle(DataGridView1.Rows[i].Cells[0].Value)
                                    & Operators.CompareString(Strings.UCase(cbColorLine.Text), Strings.UCase(Conversions.ToString(DataGridView1.Rows[i].Cells[1].Value)), false) == 0
                                    & Operators.CompareString(Strings.UCase(StyleMLineCom.MLTypeLine), Strings.UCase(Conversions.ToString(DataGridView1.Rows[i].Cells[2].Value)), false) == 0)
                                {
                                    DataGridView1.CurrentCell = DataGridView1.Rows[i].Cells[0];
                                    DataGridView1.Rows[i].Cells[0].Selected = true;
                                    DataGridView1.Rows[i].Cells[1].Selected = true;
                                    DataGridView1.Rows[i].Cells[2].Selected = true;
                                    break;
                                }
                            }

                            // Reads the position again after the search may have moved the current
                            // cell.
                            y = DataGridView1.CurrentCellAddress.Y;
                            x = DataGridView1.CurrentCellAddress.X;
                            if (DataGridView1.CurrentCellAddress.Y < 0)
                            {
                                labSelectLine.Text = "";
                            }
                            else
                            {
                                // The label shows the zero-based row index, so the first row shows
                                // "0".
                                labSelectLine.Text = Conversions.ToString(DataGridView1.CurrentCellAddress.Y);
                            }
                        }
                        else
                        {
                            // Reached when the grid has rows but none is current.
                            MessageBox.Show(StyleMLine_Resources.tbTypeLine_TextChanged_Warning,
                                StyleMLine_Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                    }

                    labDescr.Focus();
                }

                // Counts accepted linetype dialogs. Checked arithmetic throws on overflow instead
                // of wrapping.
                flgChangesParameters = checked(flgChangesParameters + 1);
                btOKNew.Enabled = true;
                typeLineSelectUI.Dispose();
            }
        }

        /// <summary>
        /// Reads the two shared ACI color values and discards them, so only the work of their
        /// getters matters. A Teigha.Runtime.Exception from them is swallowed, any other exception
        /// still propagates, and the timer is stopped in every case.
        /// </summary>
        private void TimerRenewal_Tick(object sender, EventArgs e)
        {
            try
            {
                _ = StyleMLineCom.MLColorFillACI;
                _ = StyleMLineCom.MLColorLineACI;
                TimerRenewal.Stop();
            }
            catch (Teigha.Runtime.Exception)
            {
                TimerRenewal.Stop();
            }
            finally
            {
                TimerRenewal.Stop();
            }
        }

        /// <summary>
        /// Validates the begin angle, the end angle and the offset in that order, stopping at the
        /// first bad box. It then saves the grid and the shared settings as an MlineStyle and
        /// closes the form with OK. When flgAllowableValues is already false, it only sets
        /// DialogResult to None, so the form stays open.
        /// </summary>
        private void btOKNew_Click(object sender, EventArgs e)
        {
            var styleMLineNewUI = this;
            if (styleMLineNewUI.flgAllowableValues)
            {
                // Only "" and a single space count as empty and show a warning. Any other text,
                // including other whitespace, goes on to the numeric check.
                if (Operators.CompareString(styleMLineNewUI.tbBeginAngle.Text, "", false) != 0
                    & Operators.CompareString(styleMLineNewUI.tbBeginAngle.Text, " ", false) != 0)
                {
                    // A non-numeric angle only focuses and selects the text, with no message.
                    if (Versioned.IsNumeric(styleMLineNewUI.tbBeginAngle.Text))
                    {
                        // The inclusive range is 10 to 170 degrees. For example, 5 and 175 are
                        // rejected, while 10 and 90 pass.
                        if (Conversions.ToSingle(styleMLineNewUI.tbBeginAngle.Text) >= 10.0
                            && Conversions.ToSingle(styleMLineNewUI.tbBeginAngle.Text) <= 170.0)
                        {
                            styleMLineNewUI.tbBeginAngle.BackColor = Color.White;
                            styleMLineNewUI.flgAllowableValues = true;
                        }
                        else
                        {
                            styleMLineNewUI.tbBeginAngle.Focus();
                            styleMLineNewUI.tbBeginAngle.Select(0, styleMLineNewUI.tbBeginAngle.Text.Length);
                            styleMLineNewUI.flgAllowableValues = false;
                            // With the flag now false, later clicks take the outer else branch
                            // until other code sets it true again.
                            return;
                        }
                    }
                    else
                    {
                        styleMLineNewUI.tbBeginAngle.Focus();
                        styleMLineNewUI.tbBeginAngle.Select(0, styleMLineNewUI.tbBeginAngle.Text.Length);
                        styleMLineNewUI.flgAllowableValues = false;
                        return;
                    }
                }
                else
                {
                    styleMLineNewUI.tbBeginAngle.Focus();
                    styleMLineNewUI.tbBeginAngle.Select(0, styleMLineNewUI.tbBeginAngle.Text.Length);
                    styleMLineNewUI.flgAllowableValues = false;
                    MessageBox.Show(StyleMLine_Resources.btOKNew_Click_tbBeginAngle_Warning,
                        StyleMLine_Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                // The end angle follows the same rules as the begin angle: the same blank test,
                // numeric test and 10 to 170 range.
                if (Operators.CompareString(styleMLineNewUI.tbEndingAngle.Text, "", false) != 0
                    & Operators.CompareString(styleMLineNewUI.tbEndingAngle.Text, " ", false) != 0)
                {
                    if (Versioned.IsNumeric(styleMLineNewUI.tbEndingAngle.Text))
                    {
                        if (Conversions.ToSingle(styleMLineNewUI.tbEndingAngle.Text) >= 10.0
                            && Conversions.ToSingle(styleMLineNewUI.tbEndingAngle.Text) <= 170.0)
                        {
                            styleMLineNewUI.tbEndingAngle.BackColor = Color.White;
                            styleMLineNewUI.flgAllowableValues = true;
                        }
                        else
                        {
                            styleMLineNewUI.tbEndingAngle.Focus();
                            styleMLineNewUI.tbEndingAngle.Select(0, styleMLineNewUI.tbEndingAngle.Text.Length);
                            styleMLineNewUI.flgAllowableValues = false;
                            return;
                        }
                    }
                    else
                    {
                        styleMLineNewUI.tbEndingAngle.Focus();
                        styleMLineNewUI.tbEndingAngle.Select(0, styleMLineNewUI.tbEndingAngle.Text.Length);
                        styleMLineNewUI.flgAllowableValues = false;
                        return;
                    }
                }
                else
                {
                    styleMLineNewUI.tbEndingAngle.Focus();
                    styleMLineNewUI.tbEndingAngle.Select(0, styleMLineNewUI.tbEndingAngle.Text.Length);
                    styleMLineNewUI.flgAllowableValues = false;
                    MessageBox.Show(StyleMLine_Resources.btOKNew_Click_tbEndingAngle_Warning,
                        StyleMLine_Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                // The offset is only checked for being numeric. It has no range limit.
                if (Operators.CompareString(styleMLineNewUI.tbRemoval.Text, "", false) != 0
                    & Operators.CompareString(styleMLineNewUI.tbRemoval.Text, " ", false) != 0)
                {
                    if (Versioned.IsNumeric(styleMLineNewUI.tbRemoval.Text))
                    {
                        styleMLineNewUI.tbRemoval.BackColor = Color.White;
                        styleMLineNewUI.flgAllowableValues = true;
                    }
                    else
                    {
                        styleMLineNewUI.tbRemoval.Focus();
                        styleMLineNewUI.tbRemoval.Select(0, styleMLineNewUI.tbRemoval.Text.Length);
                        styleMLineNewUI.flgAllowableValues = false;
                        return;
                    }
                }
                else
                {
                    styleMLineNewUI.tbRemoval.Focus();
                    styleMLineNewUI.tbRemoval.Select(0, styleMLineNewUI.tbRemoval.Text.Length);
                    styleMLineNewUI.flgAllowableValues = false;
                    MessageBox.Show(StyleMLine_Resources.btOKNew_Click_tbRemoval_Warning,
                        StyleMLine_Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                // An empty description is stored as a single space.
                if (Operators.CompareString(StyleMLineCom.MLDescr, "", false) == 0)
                {
                    StyleMLineCom.MLDescr = " ";
                }

                string actionText;
                Teigha.DatabaseServices.MlineStyle mlineStyle;
                using (var transaction = styleMLineNewUI.curDb.TransactionManager.StartTransaction())
                {
                    var dictionary = (Teigha.DatabaseServices.DBDictionary)transaction.GetObject(styleMLineNewUI.curDb.MLStyleDictionaryId, Teigha.DatabaseServices.OpenMode.ForRead);
                    // The dictionary is opened for read and then upgraded, because SetAt needs
                    // write access.
                    dictionary.UpgradeOpen();
                    mlineStyle = new Teigha.DatabaseServices.MlineStyle();
                    // A name that is "" or a single space skips all writing, and the transaction
                    // is never committed. The form still closes with OK below.
                    if (Operators.CompareString(StyleMLineCom.MLNewStyleMLine, "", false) != 0
                        & Operators.CompareString(StyleMLineCom.MLNewStyleMLine, " ", false) != 0)
                    {
                        if (!styleMLineNewUI.clStyleMLine.IsDbDictionaryExist(dictionary, StyleMLineCom.MLNewStyleMLine))
                        {
                            // A new style enters the dictionary under its name before its
                            // properties are set. It is added to the transaction further down.
                            dictionary.SetAt(StyleMLineCom.MLNewStyleMLine, mlineStyle);
                            actionText = StyleMLine_Resources.Created;
                        }
                        else
                        {
                            // Opens each entry for write until one's name matches the new name,
                            // ignoring case. The fresh MlineStyle created above is then replaced
                            // by that entry.
                            using (var enumerator = dictionary.GetEnumerator())
                            {
                                while (enumerator.MoveNext())
                                {
                                    var entry = (DictionaryEntry)enumerator.Current;
                                    mlineStyle = (Teigha.DatabaseServices.MlineStyle)transaction.GetObject((Teigha.DatabaseServices.ObjectId)entry.Value, Teigha.DatabaseServices.OpenMode.ForWrite);
                                    if (Operators.CompareString(Strings.UCase(mlineStyle.Name), Strings.UCase(StyleMLineCom.MLNewStyleMLine), false) == 0)
                                    {
                                        break;
                                    }
                                }
                            }

                            actionText = StyleMLine_Resources.Edited_by;
                        }

                        mlineStyle.Description = StyleMLineCom.MLDescr;
                        // This ACI 0 color is overwritten for each grid row before any element is
                        // built.
                        var byLayer = Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 0);
                        bool flgComparison = false;
                        bool flgRemoved;
                        // Removes every stored element that matches no grid row. A match needs the
                        // offset rounded to 3 decimals, the display color name ignoring case, and
                        // the linetype ObjectId all to agree. Removing an element shifts the
                        // indices, so each removal ends the pass and a new pass starts. The loop
                        // ends after a pass with no removal. For a new style the collection is
                        // empty and no pass runs.
                        do
                        {
                            flgRemoved = false;
                            int lastElementIndex = checked(mlineStyle.Elements.Count - 1);
                            for (int i = 0; i <= lastElementIndex; i = checked(i + 1))
                            {
                                var lastRowIndex = checked(styleMLineNewUI.DataGridView1.RowCount - 1);
                                for (int j = 0; j <= lastRowIndex; j = checked(j + 1))
                                {
                                    var mlineStyleElement = mlineStyle.Elements[i];
                                    var cellValue = styleMLineNewUI.DataGridView1.Rows[j].Cells[3].Value;
                                    // Rounding absorbs float noise in the stored offset. For
                                    // example, 0.4999999 becomes 0.5 and matches a cell of 0.5. A
                                    // null column 3 compares as the default ObjectId.
                                    if (Math.Round((double)(float)mlineStyleElement.Offset, 3) == Conversions.ToSingle(styleMLineNewUI.DataGridView1.Rows[j].Cells[0].Value)
                                        & Operators.CompareString(Strings.UCase(mlineStyleElement.Color.ColorNameForDisplay), Strings.UCase(Conversions.ToString(styleMLineNewUI.DataGridView1.Rows[j].Cells[1].Value)), false) == 0
                                        & mlineStyleElement.LinetypeId == (cellValue == null ? default(Teigha.DatabaseServices.ObjectId) : (Teigha.DatabaseServices.ObjectId)cellValue))
                                    {
                                        flgComparison = true;
                                        break;
                                    }
                                }

                                // Example: elements [0.5 red, -0.5 blue] and a grid with only 0.5
                                // red. The first pass keeps index 0, removes index 1 and restarts.
                                // The second pass finds only matches and ends.
                                if (!flgComparison)
                                {
                                    mlineStyle.Elements.RemoveAt(i);
                                    flgRemoved = true;
                                    break;
                                }

                                flgComparison = false;
                            }
                        }
                        while (flgRemoved);

                        // For each grid row in order, drops one stored element that matches it,
                        // then appends a new element built from that row. Matched elements
                        // therefore end up re-added in grid order instead of staying in place.
                        // This comparison uses the exact float offset and the translated color
                        // name.
                        var lastGridRowIndex = checked(styleMLineNewUI.DataGridView1.RowCount - 1);
                        for (int i = 0; i <= lastGridRowIndex; i = checked(i + 1))
                        {
                            var lastElementIndex = checked(mlineStyle.Elements.Count - 1);
                            for (int j = 0; j <= lastElementIndex; j = checked(j + 1))
                            {
                                var mlineStyleElement = mlineStyle.Elements[j];
                                var cellValue = styleMLineNewUI.DataGridView1.Rows[i].Cells[3].Value;
                                if ((float)mlineStyleElement.Offset == Conversions.ToSingle(styleMLineNewUI.DataGridView1.Rows[i].Cells[0].Value)
                                    & Operators.CompareString(Strings.UCase(styleMLineNewUI.clStyleMLine.TranslationValuesVariables(mlineStyleElement.Color.ColorNameForDisplay)), Strings.UCase(Conversions.ToString(styleMLineNewUI.DataGridView1.Rows[i].Cells[1].Value)), false) == 0
                                    & mlineStyleElement.LinetypeId == (cellValue == null ? default(Teigha.DatabaseServices.ObjectId) : (Teigha.DatabaseServices.ObjectId)cellValue))
                                {
                                    mlineStyle.Elements.RemoveAt(j);
                                    break;
                                }
                            }

                            var elementOffset = Conversions.ToSingle(styleMLineNewUI.DataGridView1.Rows[i].Cells[0].Value);
                            short colorIndex;
                            // Column 1 may hold an ACI number or a color name. A name is turned
                            // into an index by TranslationStrNameColorACI, and Conversions.ToShort
                            // throws if the result cannot be converted.
                            if (Versioned.IsNumeric(RuntimeHelpers.GetObjectValue(styleMLineNewUI.DataGridView1.Rows[i].Cells[1].Value)))
                            {
                                colorIndex = Conversions.ToShort(styleMLineNewUI.DataGridView1.Rows[i].Cells[1].Value);
                            }
                            else
                            {
                                colorIndex = Conversions.ToShort(TranslationStrNameColorACI(Conversions.ToString(styleMLineNewUI.DataGridView1.Rows[i].Cells[1].Value)));
                            }

                            byLayer = Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, colorIndex);
                            // A row with no linetype id gets the default ObjectId.
                            var objectValue = RuntimeHelpers.GetObjectValue(styleMLineNewUI.DataGridView1.Rows[i].Cells[3].Value);
                            Teigha.DatabaseServices.ObjectId objectId;
                            if (objectValue == null)
                            {
                                objectId = default;
                            }
                            else
                            {
                                objectId = (Teigha.DatabaseServices.ObjectId)objectValue;
                            }

                            var linetypeId = objectId;
                            mlineStyle.Elements.Add(new Teigha.DatabaseServices.MlineStyleElement(elementOffset, byLayer, linetypeId), false);
                        }

                        // Degrees are turned into radians by multiplying by pi/180 and rounding to
                        // 14 decimals. For example, 90 gives 1.5707963267949.
                        mlineStyle.StartAngle = Math.Round(StyleMLineCom.MLBeginAngle * 0.0174532925199433, 14);
                        mlineStyle.EndAngle = Math.Round(StyleMLineCom.MLEndingAngle * 0.0174532925199433, 14);
                        // The caps, arcs, miters and fill all come from the shared StyleMLineCom
                        // values, not from this form's controls.
                        mlineStyle.EndInnerArcs = StyleMLineCom.MLEndingInnerAtcs;
                        mlineStyle.StartInnerArcs = StyleMLineCom.MLBeginInnerAtcs;
                        mlineStyle.StartRoundCap = StyleMLineCom.MLBeginOutwardArc;
                        mlineStyle.StartSquareCap = StyleMLineCom.MLBeginPiece;
                        mlineStyle.EndRoundCap = StyleMLineCom.MLEndingOutwardArc;
                        mlineStyle.EndSquareCap = StyleMLineCom.MLEndingPiece;
                        mlineStyle.ShowMiters = StyleMLineCom.MLDisplayButt;
                        mlineStyle.Filled = StyleMLineCom.MLFillOn;
                        mlineStyle.FillColor = StyleMLineCom.MLColorFillACI;
                        // Setting the name last also applies a changed letter case to an existing
                        // style found by the case-insensitive search.
                        mlineStyle.Name = StyleMLineCom.MLNewStyleMLine;
                        dictionary.DowngradeOpen();
                        // Only a style created in this call needs AddNewlyCreatedDBObject. An
                        // existing one was opened through GetObject and is already part of the
                        // transaction.
                        if (Operators.CompareString(actionText, StyleMLine_Resources.Created, false) == 0)
                        {
                            transaction.AddNewlyCreatedDBObject(mlineStyle, true);
                        }

                        _ = (Teigha.DatabaseServices.BlockTableRecord)transaction.GetObject(styleMLineNewUI.curDb.CurrentSpaceId, Teigha.DatabaseServices.OpenMode.ForWrite);
                        // Without Commit, disposing the transaction would discard every change
                        // made above.
                        transaction.Commit();
                    }
                }

                // The comparison is case-sensitive. On a match, the style becomes the host's
                // current multiline style through CMLSTYLE.
                if (Operators.CompareString(styleMLineNewUI.curStyleMLine, StyleMLineCom.MLNewStyleMLine, false) == 0)
                {
                    Application.SetSystemVariable("CMLSTYLE", styleMLineNewUI.curStyleMLine);
                }

                styleMLineNewUI.DialogResult = DialogResult.OK;
                // Clears the shared operation kind before the form closes.
                StyleMLineCom.flgKindOperationStyle = "";
                styleMLineNewUI.DialogResult = DialogResult.OK;
                styleMLineNewUI.Close();
            }
            else
            {
                styleMLineNewUI.DialogResult = DialogResult.None;
            }
        }

        /// <summary>
        /// Turns a color name or ACI number into a Teigha color. A numeric value becomes that ACI
        /// index directly. A name is looked up ignoring case in a combo box, and the color at the
        /// same position in the matching ArrayList is returned. "Fill" (case-sensitive) selects
        /// cbColorFill and arrlstACIColorFill, and any other colorObject uses the line pair. An
        /// unknown name returns the ACI 256 default.
        /// </summary>
        public Teigha.Colors.Color TranslationStrColorACI(string oldValue, string colorObject)
        {
            Teigha.Colors.Color result;
            // This default is returned unchanged when no combo item matches the name.
            var objectToStringColorACI = Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 256);
            if (Operators.CompareString(colorObject, "Fill", false) == 0)
            {
                if (!Versioned.IsNumeric(oldValue))
                {
                    var index = 0;
                    // The loop bound comes from the ArrayList, but the name is read from the combo
                    // box at the same index. The two must stay parallel, and the combo box needs
                    // at least as many items, or Items[index] throws.
                    var lastFillColorIndex = checked(StyleMLineCom.arrlstACIColorFill.Count - 1);
                    index = 0;
                    while (index <= lastFillColorIndex)
                    {
                        if (Operators.CompareString(Strings.UCase(Conversions.ToString(cbColorFill.Items[index])), Strings.UCase(oldValue), false) == 0)
                        {
                            // Example: if cbColorFill.Items[2] is "Cyan" and oldValue is "cyan",
                            // the result is arrlstACIColorFill[2].
                            objectToStringColorACI = (Teigha.Colors.Color)StyleMLineCom.arrlstACIColorFill[index];
                            break;
                        }
                        index = checked(index + 1);
                    }
                }
                else
                {
                    // For example, "7" gives ACI color 7. Conversions.ToShort throws for a number
                    // outside the short range.
                    objectToStringColorACI = Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, Conversions.ToShort(oldValue));
                }
            }
            else if (!Versioned.IsNumeric(oldValue))
            {
                // Line colors use the same lookup as fill colors, through cbColorLine and
                // arrlstACIColorLine.
                var index = 0;
                var lastLineColorIndex = checked(StyleMLineCom.arrlstACIColorLine.Count - 1);
                index = 0;
                while (index <= lastLineColorIndex)
                {
                    if (Operators.CompareString(Strings.UCase(Conversions.ToString(cbColorLine.Items[index])), Strings.UCase(oldValue), false) == 0)
                    {
                        objectToStringColorACI = (Teigha.Colors.Color)StyleMLineCom.arrlstACIColorLine[index];
                        break;
                    }
                    index = checked(index + 1);
                }
            }
            else
            {
                // A numeric line color becomes that ACI index directly, as for fill.
                objectToStringColorACI = Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, Conversions.ToShort(oldValue));
            }

            result = objectToStringColorACI;
            return result;
        }
    }
}
