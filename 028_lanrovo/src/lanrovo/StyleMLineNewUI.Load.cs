using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Teigha.DatabaseServices;
using OpenMode = Teigha.DatabaseServices.OpenMode;

namespace lanrovo
{
	internal partial class StyleMLineNewUI : Form
    {
		/// <summary>
		/// Fills the dialog from the base multiline style named by BazaStyleMLine. Its fill and
		/// element colors are merged into the shared color lists, and its settings load into the
		/// fields and the element grid.
		/// </summary>
		private void StyleMLineNewUI_Load(object sender, EventArgs e)
		{
            ObjectId objectId = default;
    		int i;
    		bool addDefaultElements = false;
    		bool baseStyleFound = false;

			// The form name must be set before the window title is built from it below.
			StyleMLineCom.nameStyleMLineNewUI = My.StyleMLine.Resources.StyleMLine_Resources.nameStyleMLineNewUI_Name;
			labDescr.Text = My.StyleMLine.Resources.StyleMLine_Resources.labDescr_Text;
			gbButtEnd.Text = My.StyleMLine.Resources.StyleMLine_Resources.gbButtEnd_Text;
			labBegin.Text = My.StyleMLine.Resources.StyleMLine_Resources.labBegin_Text;
			labEnding.Text = My.StyleMLine.Resources.StyleMLine_Resources.labEnding_Text;
			labOutwardArc.Text = My.StyleMLine.Resources.StyleMLine_Resources.labOutwardArc_Text;
			labInnerAtcs.Text = My.StyleMLine.Resources.StyleMLine_Resources.labInnerAtcs_Text;
			labAngle.Text = My.StyleMLine.Resources.StyleMLine_Resources.labAngle_Text;
			gbFilling.Text = My.StyleMLine.Resources.StyleMLine_Resources.gbFilling_Text;
			labColorFill.Text = My.StyleMLine.Resources.StyleMLine_Resources.labColorFill_Text;
			labButt.Text = My.StyleMLine.Resources.StyleMLine_Resources.labButt_Text;
			gbElements.Text = My.StyleMLine.Resources.StyleMLine_Resources.gbElements_Text;
			btAdd.Text = My.StyleMLine.Resources.StyleMLine_Resources.btAdd_Text;
			btMove.Text = My.StyleMLine.Resources.StyleMLine_Resources.btMoveNew_Text;
			labRemoval2.Text = My.StyleMLine.Resources.StyleMLine_Resources.labRemoval2_Text;
			labColor.Text = My.StyleMLine.Resources.StyleMLine_Resources.labColor_Text;
			labTypeLine.Text = My.StyleMLine.Resources.StyleMLine_Resources.labTypeLine_Text;
			btTypeLine.Text = My.StyleMLine.Resources.StyleMLine_Resources.btTypeLine_Text;
			btOKNew.Text = My.StyleMLine.Resources.StyleMLine_Resources.btOKNew_Text;
			btRepealNew.Text = My.StyleMLine.Resources.StyleMLine_Resources.btRepealNew_Text;
			btReferenceNew.Text = My.StyleMLine.Resources.StyleMLine_Resources.btReferenceNew_Text;

            // None keeps a modal form open; any other value would close it.
            DialogResult = DialogResult.None;
            Text = StyleMLineCom.nameStyleMLineNewUI + ": " + StyleMLineCom.MLNewStyleMLine;

            cbColorFill.Items.Clear();
            cbColorLine.Items.Clear();
            string stringNameColorFill;
			bool booleanMLFilled;
			short shortMLColorFill;
			ArrayList arrlstNameColorLineUCase;
			ArrayList arrlstPrimeLineColorIndex;
    		int nameColorIndex, tmpSaveACIIndex;
			bool found;

            // The combo items mirror the shared lists index for index.
            for (i = 0; i <= StyleMLineCom.arrlstNameColorFill.Count - 1; i++)
                cbColorFill.Items.Add(StyleMLineCom.arrlstNameColorFill[i]);

            for (i = 0; i <= StyleMLineCom.arrlstNameColorLine.Count - 1; i++)
                cbColorLine.Items.Add(StyleMLineCom.arrlstNameColorLine[i]);

            arrlstNameColorLineUCase = new ArrayList();
            arrlstPrimeLineColorIndex = new ArrayList();
            string nameColorIndexUCase = My.StyleMLine.Resources.StyleMLine_Resources.The_Layer;
            Transaction transaction = curDb.TransactionManager.StartTransaction();
            try
            {
                DBDictionary dBDictionary = (DBDictionary)transaction.GetObject(curDb.MLStyleDictionaryId, OpenMode.ForRead);
                if (dBDictionary.Contains(StyleMLineCom.BazaStyleMLine))
                {
                    object styleEntry = dBDictionary[StyleMLineCom.BazaStyleMLine];
                    ObjectId styleId = styleEntry == null ? default : (ObjectId)styleEntry;
                    MlineStyle mlineStyle = (MlineStyle)styleId.GetObject(OpenMode.ForRead);
                    shortMLColorFill = mlineStyle.FillColor.ColorIndex;
                    booleanMLFilled = mlineStyle.Filled;
                    // Index 256 is ACI ByLayer. A style that is not filled, or that is filled
                    // ByLayer, adds no fill color. Both operands are evaluated because & does not
                    // short-circuit.
                    if (shortMLColorFill != 256 & booleanMLFilled)
                    {
                        nameColorIndexUCase = Conversions.ToString((int)shortMLColorFill);
                        found = false;
                        int lastFillColorIndex = StyleMLineCom.arrlstNameColorFill.Count - 1;
                        for (i = 0; i <= lastFillColorIndex; i++)
                        {
                            string nameColorFillUCase = Strings.UCase(Conversions.ToString(StyleMLineCom.arrlstNameColorFill[i]));
                            // A color counts as present if the list holds its raw index, its name,
                            // or its translated name. This keeps the same color from being listed
                            // twice under different spellings.
                            if (nameColorFillUCase == Strings.UCase(nameColorIndexUCase) | nameColorFillUCase == Strings.UCase(TranslationColorACIStringName(nameColorIndexUCase)) | nameColorFillUCase == Strings.UCase(clStyleMLine.TranslationValuesVariables(TranslationColorACIStringName(nameColorIndexUCase))))
                            {
                                found = true;
                                break;
                            }
                        }
                        // The four shared fill lists are appended together so that one index names
                        // the same color in each of them.
                        if (!found)
                        {
                            cbColorFill.Items.Add(clStyleMLine.TranslationValuesVariables(nameColorIndexUCase));
                            StyleMLineCom.arrlstNameColorFill.Add(clStyleMLine.TranslationValuesVariables(nameColorIndexUCase));
                            StyleMLineCom.arrlstACIColorFill.Add(Conversions.ToShort(TranslationStrNameColorACI(clStyleMLine.TranslationValuesVariables(mlineStyle.FillColor.ColorNameForDisplay))));
                            StyleMLineCom.arrlstColorFill.Add(mlineStyle.FillColor.ColorValue);
                        }
                    }
                    int lastElementIndex = mlineStyle.Elements.Count - 1;
                    for (i = 0; i <= lastElementIndex; i++)
                    {
                        // All element colors are collected first and matched against the shared
                        // line list afterwards, so index i still refers to element i.
                        arrlstPrimeLineColorIndex.Add(mlineStyle.Elements[i].Color.ColorValue);
                        arrlstNameColorLineUCase.Add(Strings.UCase(clStyleMLine.RestorationValuesVariables(mlineStyle.Elements[i].Color.ColorNameForDisplay)));
                    }
                    int lastLineColorIndex = arrlstNameColorLineUCase.Count - 1;
                    for (i = 0; i <= lastLineColorIndex; i++)
                    {
                        nameColorIndexUCase = Conversions.ToString(arrlstNameColorLineUCase[i]);
                        found = false;
                        string nameColorLineUCase = Strings.UCase(Conversions.ToString(arrlstNameColorLineUCase[i]));
                        // ByLayer and ByBlock, in English or in the localized form, are never
                        // added as element colors.
                        if (nameColorLineUCase != "BYLAYER" & nameColorLineUCase != Strings.UCase(My.StyleMLine.Resources.StyleMLine_Resources.The_Layer) & nameColorLineUCase != "BYBLOCK" & nameColorLineUCase != Strings.UCase(My.StyleMLine.Resources.StyleMLine_Resources.On_the_block))
                        {
                            tmpSaveACIIndex = StyleMLineCom.arrlstNameColorLine.Count - 1;
                            for (nameColorIndex = 0; nameColorIndex <= tmpSaveACIIndex; nameColorIndex++)
                            {
                                string nameColorExistingUCase = Strings.UCase(Conversions.ToString(StyleMLineCom.arrlstNameColorLine[nameColorIndex]));
                                if (nameColorExistingUCase == Strings.UCase(nameColorIndexUCase) | nameColorExistingUCase == Strings.UCase(clStyleMLine.TranslationValuesVariables(nameColorIndexUCase)) | nameColorExistingUCase == Strings.UCase(clStyleMLine.RestorationValuesVariables(nameColorIndexUCase)))
                                {
                                    found = true;
                                    break;
                                }
                            }
                            // The name, ACI and color lists for lines grow together, and they keep
                            // their indices aligned with cbColorLine.
                            if (!found)
                            {
                                cbColorLine.Items.Add(clStyleMLine.TranslationValuesVariables(Conversions.ToString(arrlstNameColorLineUCase[i])));
                                StyleMLineCom.arrlstNameColorLine.Add(arrlstNameColorLineUCase[i]);
                                StyleMLineCom.arrlstACIColorLine.Add(mlineStyle.Elements[i].Color);
                                StyleMLineCom.arrlstColorLine.Add(arrlstPrimeLineColorIndex[i]);
                            }
                        }
                    }
                }
            }
            finally
            {
                // The transaction is disposed without a commit, so this pass only reads the
                // drawing.
                if (transaction != null)
                {
                    ((IDisposable)transaction).Dispose();
                }
            }
            // "Choose color" is added after all merged colors, so it stays the last item in both
            // lists.
            cbColorFill.Items.Add(My.StyleMLine.Resources.StyleMLine_Resources.The_choice_of_color);
            cbColorLine.Items.Add(My.StyleMLine.Resources.StyleMLine_Resources.The_choice_of_color);

            // Fill starts as ACI 0 and switched off, and a base style that is found overrides
            // both.
            StyleMLineCom.MLColorFill = Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 0).ColorValue;
            StyleMLineCom.MLColorFillACI = Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 0);
            // Until a base style is read, the fill name shown is the first fill combo item.
            stringNameColorFill = Conversions.ToString(cbColorFill.Items[0]);
            StyleMLineCom.MLFillOn = false;

            Font gridFont = new Font("Arial", 8f, FontStyle.Regular);
            DataGridViewTextBoxColumn dataGridViewColumnRemoval = new DataGridViewTextBoxColumn();
            dataGridViewColumnRemoval.HeaderText = My.StyleMLine.Resources.StyleMLine_Resources.StyleMLineNewUI_Removal;
            dataGridViewColumnRemoval.Name = "Removal";
            dataGridViewColumnRemoval.ReadOnly = true;
            // The widths keep the 80:100:105 split of a 285-pixel reference grid. A grid 570
            // pixels wide gives columns of 160, 200 and 210.
            dataGridViewColumnRemoval.Width = checked((int)Math.Round((double)(int)DataGridView1.Width / 285.0 * 80.0));
            DataGridView1.Columns.Add(dataGridViewColumnRemoval);
            DataGridViewTextBoxColumn dataGridViewColumnColorLine = new DataGridViewTextBoxColumn();
            dataGridViewColumnColorLine.HeaderText = My.StyleMLine.Resources.StyleMLine_Resources.StyleMLineNewUI_ColorLine;
            dataGridViewColumnColorLine.Name = "ColorLine";
            dataGridViewColumnColorLine.ReadOnly = true;
            dataGridViewColumnColorLine.Width = checked((int)Math.Round((double)(int)DataGridView1.Width / 285.0 * 100.0));
            DataGridView1.Columns.Add(dataGridViewColumnColorLine);
            DataGridViewTextBoxColumn dataGridViewColumnTypeLine = new DataGridViewTextBoxColumn();
            dataGridViewColumnTypeLine.HeaderText = My.StyleMLine.Resources.StyleMLine_Resources.StyleMLineNewUI_TypeLine;
            dataGridViewColumnTypeLine.Name = "TypeLine";
            dataGridViewColumnTypeLine.ReadOnly = true;
            dataGridViewColumnTypeLine.Width = checked((int)Math.Round((double)(int)DataGridView1.Width / 285.0 * 105.0));
            DataGridView1.Columns.Add(dataGridViewColumnTypeLine);
            DataGridViewTextBoxColumn dataGridViewColumnPointerLinetype = new DataGridViewTextBoxColumn();
            dataGridViewColumnPointerLinetype.HeaderText = My.StyleMLine.Resources.StyleMLine_Resources.StyleMLineNewUI_LinetypeId;
            dataGridViewColumnPointerLinetype.Name = "LinetypeId";
            dataGridViewColumnPointerLinetype.ReadOnly = true;
            // This hidden column carries each element's linetype ObjectId for later use. It is not
            // shown to the user.
            dataGridViewColumnPointerLinetype.Width = 100;
            dataGridViewColumnPointerLinetype.Visible = false;
            DataGridView1.Columns.Add(dataGridViewColumnPointerLinetype);

            DataGridView1.DefaultCellStyle.Font = gridFont;
            DataGridView1.GridColor = Color.White;
            DataGridView1.RowHeadersVisible = false;
            DataGridView1.AllowUserToAddRows = false;
            DataGridView1.AllowUserToDeleteRows = false;
            DataGridView1.ReadOnly = true;
            DataGridView1.AllowUserToResizeColumns = false;
            DataGridView1.AllowUserToOrderColumns = false;
            DataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            DataGridView1.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
            DataGridView1.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.EnableResizing;

            flgDataGridViewSort = false;
            flgDataGridViewCellSort = false;

            flgAllowableValues = true;

            // This transaction stays open while the grid is built, because linetype records are
            // read through it and ObjectIds are stored in the cells.
            Transaction transaction2 = curDb.TransactionManager.StartTransaction();
			try
			{
				DBDictionary dBDictionary2 = (DBDictionary)transaction2.GetObject(curDb.MLStyleDictionaryId, OpenMode.ForRead);
				try
				{
					// The scan compares upper-cased names, so a stored style matches
					// BazaStyleMLine whatever its letter case.
					foreach (DictionaryEntry item in dBDictionary2)
					{
						DictionaryEntry dictionaryEntry = item;
						MlineStyle dictionaryStyle = (MlineStyle)transaction2.GetObject((ObjectId)dictionaryEntry.Value, OpenMode.ForRead);
						if (Operators.CompareString(Strings.UCase(dictionaryStyle.Name), Strings.UCase(StyleMLineCom.BazaStyleMLine), TextCompare: false) == 0)
						{
							baseStyleFound = true;
							break;
						}
					}
					// Without the base style, the grid gets two default rows further down, and the
					// fields keep the values already held in StyleMLineCom.
					if (!baseStyleFound)
					{
						addDefaultElements = true;
						MessageBox.Show(My.StyleMLine.Resources.StyleMLine_Resources.In_tekschem_document_lacks_style_multiline_Warning + StyleMLineCom.BazaStyleMLine, My.StyleMLine.Resources.StyleMLine_Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					else
					{
						object baseStyleEntry = dBDictionary2[StyleMLineCom.BazaStyleMLine];
						ObjectId baseStyleId = baseStyleEntry == null ? default : (ObjectId)baseStyleEntry;
						MlineStyle baseStyle = (MlineStyle)baseStyleId.GetObject(OpenMode.ForRead);
						if (Operators.CompareString(Strings.UCase(baseStyle.Name), Strings.UCase(StyleMLineCom.BazaStyleMLine), TextCompare: false) == 0)
						{
							StyleMLineCom.MLDescr = baseStyle.Description;
							StyleMLineCom.MLBeginPiece = baseStyle.StartSquareCap;
							StyleMLineCom.MLEndingPiece = baseStyle.EndSquareCap;
							StyleMLineCom.MLBeginOutwardArc = baseStyle.StartRoundCap;
							StyleMLineCom.MLEndingOutwardArc = baseStyle.EndRoundCap;
							StyleMLineCom.MLBeginInnerAtcs = baseStyle.StartInnerArcs;
							StyleMLineCom.MLEndingInnerAtcs = baseStyle.EndInnerArcs;
							// Dividing by pi/180 turns radians into degrees; for example, 1.5708
							// gives about 90.
							StyleMLineCom.MLBeginAngle = (float)(baseStyle.StartAngle / 0.0174532925199433);
							StyleMLineCom.MLEndingAngle = (float)(baseStyle.EndAngle / 0.0174532925199433);
							StyleMLineCom.MLColorFill = baseStyle.FillColor.ColorValue;
							StyleMLineCom.MLColorFillACI = baseStyle.FillColor;
							StyleMLineCom.MLFillOn = baseStyle.Filled;
							if (StyleMLineCom.MLFillOn)
							{
								stringNameColorFill = clStyleMLine.TranslationValuesVariables(baseStyle.FillColor.ColorNameForDisplay);
							}
							else
							{
								// For an unfilled style the combo shows the first name in the fill
								// list.
								stringNameColorFill = Conversions.ToString(StyleMLineCom.arrlstNameColorFill[0]);
							}
							StyleMLineCom.MLDisplayButt = baseStyle.ShowMiters;
							int lastStyleElementIndex = baseStyle.Elements.Count - 1;
							for (i = 0; i <= lastStyleElementIndex; i++)
							{
								LinetypeTableRecord linetypeTableRecord = transaction2.GetObject(baseStyle.Elements[i].LinetypeId, OpenMode.ForRead) as LinetypeTableRecord;
								DataGridViewTextBoxCell dataGridViewCellOffset = new DataGridViewTextBoxCell();
								DataGridViewTextBoxCell dataGridViewCellACIColor = new DataGridViewTextBoxCell();
								DataGridViewTextBoxCell dataGridViewCellTypeLine = new DataGridViewTextBoxCell();
								DataGridViewTextBoxCell dataGridViewCellLinetypeId = new DataGridViewTextBoxCell();
								DataGridViewRow dataGridViewRow = new DataGridViewRow();
								// Offsets are rounded to three decimals for display.
								dataGridViewCellOffset.Value = Math.Round((double)baseStyle.Elements[i].Offset, 3);
								dataGridViewCellACIColor.Value = clStyleMLine.TranslationValuesVariables(baseStyle.Elements[i].Color.ColorNameForDisplay);
								dataGridViewCellTypeLine.Value = clStyleMLine.TranslationValuesVariables(linetypeTableRecord.Name);
								dataGridViewCellLinetypeId.Value = baseStyle.Elements[i].LinetypeId;
								dataGridViewRow.Cells.AddRange(dataGridViewCellOffset, dataGridViewCellACIColor, dataGridViewCellTypeLine, dataGridViewCellLinetypeId);
								DataGridView1.Rows.Add(dataGridViewRow);
							}
							addDefaultElements = false;
						}
						else
						{
							addDefaultElements = true;
							MessageBox.Show(My.StyleMLine.Resources.StyleMLine_Resources.The_name_of_the_processed_multiline_style_does_not_match_the_SAMPLE_1 + baseStyle.Name + "\r" + My.StyleMLine.Resources.StyleMLine_Resources.The_name_of_the_processed_multiline_style_does_not_match_the_SAMPLE_2 + StyleMLineCom.BazaStyleMLine, My.StyleMLine.Resources.StyleMLine_Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Information);
						}
					}
					// These fields are filled whether or not the base style was found, so they
					// show either the base style or the values held beforehand.
					tbDescr.Text = StyleMLineCom.MLDescr;
					countLength = tbDescr.TextLength;
					labCount.Text = Conversions.ToString(countLength);
					if (StyleMLineCom.MLBeginPiece)
					{
						cbBeginPiece.CheckState = CheckState.Checked;
					}
					else
					{
						cbBeginPiece.CheckState = CheckState.Unchecked;
					}
					if (StyleMLineCom.MLEndingPiece)
					{
						cbEndingPiece.CheckState = CheckState.Checked;
					}
					else
					{
						cbEndingPiece.CheckState = CheckState.Unchecked;
					}
					if (StyleMLineCom.MLBeginOutwardArc)
					{
						cbBeginOutwardArc.CheckState = CheckState.Checked;
					}
					else
					{
						cbBeginOutwardArc.CheckState = CheckState.Unchecked;
					}
					if (StyleMLineCom.MLEndingOutwardArc)
					{
						cbEndingOutwardArc.CheckState = CheckState.Checked;
					}
					else
					{
						cbEndingOutwardArc.CheckState = CheckState.Unchecked;
					}
					if (StyleMLineCom.MLBeginInnerAtcs)
					{
						cbBeginInnerAtcs.CheckState = CheckState.Checked;
					}
					else
					{
						cbBeginInnerAtcs.CheckState = CheckState.Unchecked;
					}
					if (StyleMLineCom.MLEndingInnerAtcs)
					{
						cbEndingInnerAtcs.CheckState = CheckState.Checked;
					}
					else
					{
						cbEndingInnerAtcs.CheckState = CheckState.Unchecked;
					}
					tbBeginAngle.Text = Strings.Format(StyleMLineCom.MLBeginAngle, "#0.00");
					if (Versioned.IsNumeric(tbBeginAngle.Text))
					{
						// The accepted range is 10 to 170 degrees, inclusive. Outside it, or when
						// the text is not numeric, the box gets focus with its text selected and
						// the flag is cleared.
						if (Conversions.ToSingle(tbBeginAngle.Text) >= 10.0 & Conversions.ToSingle(tbBeginAngle.Text) <= 170.0)
						{
							tbBeginAngle.BackColor = Color.White;
							flgAllowableValues = true;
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
						tbBeginAngle.Focus();
						tbBeginAngle.Select(0, tbBeginAngle.Text.Length);
						flgAllowableValues = false;
					}
					tbEndingAngle.Text = Strings.Format(StyleMLineCom.MLEndingAngle, "#0.00");
					if (Versioned.IsNumeric(tbEndingAngle.Text))
					{
						// Both angle checks write flgAllowableValues, so the ending-angle check
						// decides the value the flag keeps.
						if (Conversions.ToSingle(tbEndingAngle.Text) >= 10.0 & Conversions.ToSingle(tbEndingAngle.Text) <= 170.0)
						{
							tbEndingAngle.BackColor = Color.White;
							flgAllowableValues = true;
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
						tbEndingAngle.Focus();
						tbEndingAngle.Select(0, tbEndingAngle.Text.Length);
						flgAllowableValues = false;
					}
					_ = (Teigha.Colors.Color)StyleMLineCom.arrlstACIColorLine[1];
					// The shared line color lists must hold at least two entries; entry 1 sets the
					// starting line color. A null entry gives the default Color.
					object colorLine = StyleMLineCom.arrlstColorLine[1];
					StyleMLineCom.MLColorLine = colorLine == null ? default : (Color)colorLine;
					StyleMLineCom.MLColorLineACI = (Teigha.Colors.Color)StyleMLineCom.arrlstACIColorLine[1];
					cbColorFill.Text = clStyleMLine.TranslationValuesVariables(stringNameColorFill);
					if (StyleMLineCom.MLDisplayButt)
					{
						cbDisplayButt.CheckState = CheckState.Checked;
					}
					else
					{
						cbDisplayButt.CheckState = CheckState.Unchecked;
					}
					strTabElements = "";
					// The default offset is 0.5, shown as "0.500". Both default rows read it back
					// from the text box.
					StyleMLineCom.MLRemoval = 0.5f;
					tbRemoval.Text = Strings.Format(StyleMLineCom.MLRemoval, "#0.000");
					if (addDefaultElements)
					{
						LinetypeTable linetypeTable = (LinetypeTable)transaction2.GetObject(curDb.LinetypeTableId, OpenMode.ForRead, false);
						try
						{
							// If the lookup fails, objectId keeps its default value.
							objectId = linetypeTable[My.StyleMLine.Resources.StyleMLine_Resources.The_Layer];
						}
						catch (Teigha.Runtime.Exception)
						{
							try
							{
								objectId = linetypeTable[My.StyleMLine.Resources.StyleMLine_Resources.The_Layer];
							}
							catch (Teigha.Runtime.Exception)
							{
							}
						}
						transaction2.GetObject(objectId, OpenMode.ForRead);
						DataGridViewTextBoxCell firstOffsetCell = new DataGridViewTextBoxCell();
						DataGridViewTextBoxCell firstColorCell = new DataGridViewTextBoxCell();
						DataGridViewTextBoxCell firstLinetypeCell = new DataGridViewTextBoxCell();
						DataGridViewTextBoxCell firstLinetypeIdCell = new DataGridViewTextBoxCell();
						DataGridViewRow firstDefaultRow = new DataGridViewRow();
						firstOffsetCell.Value = Math.Round(Conversions.ToDouble(tbRemoval.Text), 3);
						// Both default rows are drawn ByLayer (ACI 256) with the layer linetype,
						// and both take the same offset from tbRemoval.
						firstColorCell.Value = clStyleMLine.TranslationValuesVariables(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 256).ColorNameForDisplay);
						firstLinetypeCell.Value = My.StyleMLine.Resources.StyleMLine_Resources.The_Layer;
						firstLinetypeIdCell.Value = objectId;
						firstDefaultRow.Cells.AddRange(firstOffsetCell, firstColorCell, firstLinetypeCell, firstLinetypeIdCell);
						DataGridView1.Rows.Add(firstDefaultRow);
						transaction2.GetObject(objectId, OpenMode.ForRead);
						DataGridViewTextBoxCell secondOffsetCell = new DataGridViewTextBoxCell();
						DataGridViewTextBoxCell secondColorCell = new DataGridViewTextBoxCell();
						DataGridViewTextBoxCell secondLinetypeCell = new DataGridViewTextBoxCell();
						DataGridViewTextBoxCell secondLinetypeIdCell = new DataGridViewTextBoxCell();
						DataGridViewRow secondDefaultRow = new DataGridViewRow();
						secondOffsetCell.Value = Math.Round(Conversions.ToDouble(tbRemoval.Text), 3);
						secondColorCell.Value = clStyleMLine.TranslationValuesVariables(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 256).ColorNameForDisplay);
						secondLinetypeCell.Value = My.StyleMLine.Resources.StyleMLine_Resources.The_Layer;
						secondLinetypeIdCell.Value = objectId;
						secondDefaultRow.Cells.AddRange(secondOffsetCell, secondColorCell, secondLinetypeCell, secondLinetypeIdCell);
						DataGridView1.Rows.Add(secondDefaultRow);
					}
					// Row 0 must exist here. It comes from the base style's elements or from the
					// two default rows.
					DataGridView1.CurrentCell = DataGridView1.Rows[0].Cells[0];
					DataGridView1.Rows[0].Cells[0].Selected = true;
					DataGridView1.Rows[0].Cells[1].Selected = true;
					DataGridView1.Rows[0].Cells[2].Selected = true;
					y = DataGridView1.CurrentCellAddress.Y;
					x = DataGridView1.CurrentCellAddress.X;
					// A color cell holds either a numeric ACI index or a color name, and a name is
					// turned into its index.
					short lineColorAci = (Versioned.IsNumeric(DataGridView1.Rows[y].Cells[1].Value) ? Conversions.ToShort(DataGridView1.Rows[y].Cells[1].Value) : Conversions.ToShort(TranslationStrNameColorACI(Conversions.ToString(DataGridView1.Rows[y].Cells[1].Value))));
					StyleMLineCom.MLColorLineACI = Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, lineColorAci);
					StyleMLineCom.MLTypeLine = Conversions.ToString(DataGridView1.Rows[y].Cells[2].Value);
					cbColorLine.Text = Conversions.ToString(DataGridView1.Rows[y].Cells[1].Value);
					// The timer starts only after the grid and every field are filled.
					TimerRenewal.Start();
				}
				catch (Teigha.Runtime.Exception ex)
				{
					MessageBox.Show(My.StyleMLine.Resources.StyleMLine_Resources.StyleMLineNewUI_Load_Handling_Exceptions + StyleMLineCom.nameStyleMLineNewUI + ">\r" + ex.ToString(), My.StyleMLine.Resources.StyleMLine_Resources.Handling_Exceptions, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					// Clearing the operation kind makes the check below disable OK. Code after the
					// catch still runs, and the transaction is still disposed in the finally
					// block.
					StyleMLineCom.flgKindOperationStyle = "";
					Close();
				}
			}
			finally
			{
				if (transaction2 != null)
				{
					((IDisposable)transaction2).Dispose();
				}
			}
			flgChangesParameters = 0;
			// Y is -1 when there is no current cell, and then the label stays empty.
			if (DataGridView1.CurrentCellAddress.Y < 0)
			{
				labSelectLine.Text = "";
			}
			else
			{
				labSelectLine.Text = Conversions.ToString(DataGridView1.CurrentCellAddress.Y);
			}
			// OK is enabled only when a style is being created; the comparison is case-sensitive.
			if (Operators.CompareString(StyleMLineCom.flgKindOperationStyle, "Creation", TextCompare: false) == 0)
			{
				btOKNew.Enabled = true;
			}
			else
			{
				btOKNew.Enabled = false;
			}
			if (StyleMLineCom.flgOperation == 200)
			{
				tbDescr.Focus();
			}
			else
			{
				labDescr.Focus();
			}
			// Keeps the drawing's current multiline style name from the CMLSTYLE system variable.
			curStyleMLine = Conversions.ToString(HostMgd.ApplicationServices.Application.GetSystemVariable("CMLSTYLE"));
		}
    }
}
