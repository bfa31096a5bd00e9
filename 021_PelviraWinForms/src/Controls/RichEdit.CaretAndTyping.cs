using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Symbols;
using Pelvira.Text.RTF;
using Pelvira;

using Renlelia;

namespace Pelvira.WinForms.Controls
{
	/// <summary>
	/// control for formatted editing of text with images and fractions support
	/// </summary>
	public partial class RichEdit : UserControl
	{
		#region events

		private void ScrollBars_ValueChanged(object sender, EventArgs e)
		{
			Refresh();
		}
		private void Caret_PositionChanged(object sender, EventArgs e)
		{
			ScrollToCaret();
		}
		private void Caret_PositionChanging(object sender, EventArgs e)
		{
			// With Shift held the far end of the current selection is kept as the anchor before
			// the caret moves; if the caret sits at the selection start, the anchor is its end.
			if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
			{
				_prevPos = Caret.Position;
				if (Caret.Position == Caret.SelectionStart)
				{
					_prevPos += Caret.SelectionLength;
				}
			}
		}

		private void ScrollBars_KeyPress(object sender, KeyPressEventArgs e)
		{
			OnKeyPress(e);
			e.Handled = true;
		}
		private void ScrollBars_KeyUp(object sender, KeyEventArgs e)
		{
			// Key events reaching the scroll bars are replayed as window messages on this control
			// so keyboard handling is the same whatever has focus.
			Message msg = Message.Create(Handle, (int)Util.Const.Win.WM_KEYUP, (IntPtr)e.KeyCode, IntPtr.Zero);
			PreProcessMessage(ref msg);
			
			e.Handled = true;
		}
		private void ScrollBars_KeyDown(object sender, KeyEventArgs e)
		{
			Message msg = Message.Create(Handle, (int)Util.Const.Win.WM_KEYDOWN, (IntPtr)e.KeyCode, IntPtr.Zero);
			PreProcessMessage(ref msg);
			
			e.Handled = true;
		}
		#endregion
		#region caret

		private void setCursorPosInElem(PrintElement pe, int newPos)
		{
			float curElemRealBound = pe.Location.X;
			string elemText = (pe as PrintText).Text;

			float prevEdge = curElemRealBound;

			// An element starting right of the caret X cannot contain it, so the caret goes to the
			// element start.
			if (Util.FGT(pe.Location.X, Caret.Location.X))
			{
				Caret.Position = newPos;
				return;
			}

			// Measures growing prefixes of the text until the prefix edge reaches the caret's X,
			// then picks whichever of the two surrounding edges is nearer; e.g. edges at 10 and 18
			// with caret X 15 give distances 5 and 3, so the caret lands after that character.
			for (int i = 1; i <= elemText.Length; i++)
			{
				float bound = _measureDel(elemText.Substring(0, i), (pe as PrintText).TextProperties.Font).Width + curElemRealBound;			
				if (Util.FGE(bound, Caret.Location.X))
				{
					float dLeftBound = Math.Abs(Caret.Location.X - prevEdge);
					float dRigthBound = Math.Abs(bound - Caret.Location.X);
					if (Util.FLT(dLeftBound , dRigthBound))
					{
						break;
					}
					
					newPos++;
					break;
				}

				prevEdge = bound;
				newPos++;
			}

			Caret.Position = newPos;
		}
		private void setCursorType(PrintElement printElem)
		{
			if (printElem == null)
			{
				return;
			}
			
			bool bIsEmbeded = printElem is McEmbededBlock;

			bool bIsLink = false;
			if (printElem is ParagraphDelimiter)
			{
				bIsLink = (printElem as ParagraphDelimiter).GetReferencedElems().Count > 0;
			}
			
			if ((bIsEmbeded || bIsLink))
			{
				Cursor.Current = Cursors.Hand;
			}
			else
			{
				Cursor.Current = Cursors.IBeam;
			}
		}
		private void changeCursorPositionByMouseDown(MouseEventArgs e)
		{
			if (e == null)
			{
				return;
			}
			
			_bFirstSelMoving = true;
			_bMouseSelectionProcess = true;
			_ptStartSel = e.Location;
			
			bool bOutOfPar = false;
			int iPos = pointToTextpos(e.Location, out bOutOfPar);

			if (bOutOfPar == true)
			{
				Caret.Position = iPos + 1;
			}
			else
			{
				Caret.Position = iPos;
			}

			Caret.SelectionStart = iPos;
			Caret.SelectionLength = 0;
			
			Invalidate();
		}
		private bool moveUpToPoint(PointF pEndPoint, bool bMovePrevRow)
		{
			bool bRet = false;

			try
			{
				int iCurrentElemInd = Caret.CurrentElementIndex;
				int iTextPos = Caret.Position;

				PrintElement peCurrentPrintElem = Document.Elements[iCurrentElemInd] as PrintElement;
				if (peCurrentPrintElem == null)
				{
					return bRet;
				}

				// iTextPos is rebased to the start of the current element and then reduced by each
				// earlier element's Length as the scan goes back, so it always holds the start
				// position of the element being tested.
				iTextPos -= Caret.PositionInElement;
				--iCurrentElemInd;

				while (iCurrentElemInd > -1)
				{
					peCurrentPrintElem = Document.Elements[iCurrentElemInd] as PrintElement;
					if (peCurrentPrintElem != null)
					{
						// When moving to the previous row, elements on the same Y are skipped by
						// the strict comparison; otherwise an element on the point's own row is
						// accepted.
						if (bMovePrevRow == true ? Util.FLT(peCurrentPrintElem.Location.Y, pEndPoint.Y) : Util.FLE(peCurrentPrintElem.Location.Y, pEndPoint.Y))
						{
							bool bConditionAboveMouse = false;
							if (Util.FLT(peCurrentPrintElem.Location.X, pEndPoint.X))
							{
								bConditionAboveMouse = Util.FGT(peCurrentPrintElem.Location.X + peCurrentPrintElem.Size.Width, pEndPoint.X);
							}

							bool bConditionOnBorder = Util.FEQ(peCurrentPrintElem.Location.X, pEndPoint.X) || Util.FEQ(peCurrentPrintElem.Location.X + peCurrentPrintElem.Size.Width, pEndPoint.X);

							// Also accepts an element ending left of the point when the next
							// element starts a lower row, so a short row still takes the caret at
							// its end.
							bool bConditionAboveAbove = Util.FLT(peCurrentPrintElem.Location.X + peCurrentPrintElem.Size.Width, pEndPoint.X) &&
								Document.Elements[iCurrentElemInd + 1] is PrintElement && Util.FGE((Document.Elements[iCurrentElemInd + 1] as PrintElement).Location.Y, peCurrentPrintElem.Location.Y);

							if (bConditionAboveMouse || bConditionOnBorder || bConditionAboveAbove)
							{
								bRet = true;

								// Landing on a paragraph delimiter moves to the element after it,
								// whose text start iTextPos already holds.
								if (peCurrentPrintElem is ParagraphDelimiter && iCurrentElemInd + 1 < Document.Elements.Count)
								{
									peCurrentPrintElem = Document.Elements[iCurrentElemInd + 1] as PrintElement;
									break;
								}
								else
								{
									iTextPos -= peCurrentPrintElem.Length;
									break;
								}
							}
						}

						iTextPos -= peCurrentPrintElem.Length;
						--iCurrentElemInd;
					}

				}

				if (bRet)
				{
					int iCrPos = Caret.Position;

					setCursorPosInElem(peCurrentPrintElem, iTextPos);
				}

				return bRet;
			}
			catch (Exception e)
			{
				McContext.DebugOutputMessage(e);
				return bRet;
			}
		}
		private bool moveDownToPoint(PointF pEndPoint, bool bMoveNextRow)
		{
			bool bRet = false;

			try
			{
				int iCurrentElemInd = Caret.CurrentElementIndex;
				int iTextPos = Caret.Position;

				PrintElement peCurrentPrintElem = Document.Elements[iCurrentElemInd] as PrintElement;
				if (peCurrentPrintElem == null)
				{
					return bRet;
				}
				// move pos to last pos of row
				iTextPos += peCurrentPrintElem.Length - Caret.PositionInElement;

				++iCurrentElemInd;
				while (iCurrentElemInd < Document.Elements.Count)
				{
					peCurrentPrintElem = Document.Elements[iCurrentElemInd] as PrintElement;
					if (peCurrentPrintElem != null)
					{
						if (bMoveNextRow == true ? Util.FGT(peCurrentPrintElem.Location.Y, pEndPoint.Y) : Util.FGE(peCurrentPrintElem.Location.Y, pEndPoint.Y))
						{
							bool bConditionBelowMouse = false;
							if (Util.FLT(peCurrentPrintElem.Location.X, pEndPoint.X))
							{
								bConditionBelowMouse = Util.FGT(peCurrentPrintElem.Location.X + peCurrentPrintElem.Size.Width, pEndPoint.X);
							}

							bool bConditionOnBorder = Util.FEQ(peCurrentPrintElem.Location.X, pEndPoint.X) || Util.FEQ(peCurrentPrintElem.Location.X + peCurrentPrintElem.Size.Width, pEndPoint.X);

							bool bConditionBelowBelow = iCurrentElemInd + 1 < Document.Elements.Count && Document.Elements[iCurrentElemInd + 1] is PrintElement &&
								Util.FGT((Document.Elements[iCurrentElemInd + 1] as PrintElement).Location.Y, peCurrentPrintElem.Location.Y);

							// The last element always qualifies, so moving down from the final row
							// stops at the document end instead of failing.
							bool bConditionLastElement = iCurrentElemInd + 1 == Document.Elements.Count;

							if (bConditionBelowMouse || bConditionOnBorder || bConditionBelowBelow || bConditionLastElement)
							{
								if (peCurrentPrintElem is ParagraphDelimiter && iCurrentElemInd + 1 < Document.Elements.Count)
								{
									// Skipping a paragraph delimiter costs one text position
									// before entering the next paragraph's first element.
									++iTextPos;
									if (Document.Elements[iCurrentElemInd + 1] is PrintElement)
									{
										peCurrentPrintElem = Document.Elements[iCurrentElemInd + 1] as PrintElement;
									}
								}

								bRet = true;
								break;
							}
						}

						iTextPos += peCurrentPrintElem.Length;
						++iCurrentElemInd;
					}
				}

				--iCurrentElemInd;

				if (bRet)
				{
					int iCrPos = Caret.Position;

					setCursorPosInElem(peCurrentPrintElem, iTextPos);
				}

				return bRet;
			}
			catch (Exception e)
			{
				McContext.DebugOutputMessage(e);
				return bRet;
			}
		}

		#endregion
		#region context menu

		/// <summary>
		/// add context menu by default
		/// </summary>
		protected void InitializeContextMenu()
		{
			List<RichEditContextMenuElement> menuElements = null;

			bool bRet = true;
			if (GetContextMenuCommands != null)
			{
				bRet = GetContextMenuCommands(out menuElements);
			}
			
			MainContextMenu = new RichEditContextMenu(menuElements, bRet, true);

			MainContextMenu.FractionSize = Document.FractionSize;

			if (bRet == true)
			{
				MainContextMenu.CutToolStripMenuItem.Click += (object sen, EventArgs args) =>
				{
					Cut();
				};

				MainContextMenu.CopyToolStripMenuItem.Click += (object sen, EventArgs args) =>
				{
					Copy();
				};

				MainContextMenu.PasteToolStripMenuItem.Click += (object sen, EventArgs args) =>
				{
					ClipboardPaste();
				};

				MainContextMenu.DeleteToolStripMenuItem.Click += (object sen, EventArgs args) =>
				{
					Delete();
				};

				MainContextMenu.SelectAllToolStripMenuItem.Click += (object sen, EventArgs args) =>
				{
					Caret.SelectAllText();
				};

				MainContextMenu.InsertBigBracketsMenuItem.Click += (object sen, EventArgs args) =>
				{
					InsertBigBrackets();
				};
				
				MainContextMenu.FractionSizeDefaultMenuItem.Click += (object sen, EventArgs args) =>
				{
					Document.FractionSize = RichEdit.FractionTextSize.Default;
					if (FractionSizeWasChanged == false)
					{
						FractionSizeWasChanged = true;
					}
				};
				
				MainContextMenu.FractionSizeBasicMenuItem.Click += (object sen, EventArgs args) =>
				{
					Document.FractionSize = RichEdit.FractionTextSize.Basic;
					if (FractionSizeWasChanged == false)
					{
						FractionSizeWasChanged = true;
					}
				};
			
				MainContextMenu.FractionSizeOneStepLessMenuItem.Click += (object sen, EventArgs args) =>
				{
					Document.FractionSize = RichEdit.FractionTextSize.OneStepLess;
					if (FractionSizeWasChanged == false)
					{
						FractionSizeWasChanged = true;
					}
				};
				
				InitializeSymbolContextMenu();
			
				MainContextMenu.NormaCSSymbolToolStripMenuItem.Click += new System.EventHandler(normaCSSymbolToolStripMenuItem_Click);
				
				MainContextMenu.NormaCSTextToolStripMenuItem.Click += new System.EventHandler(normaCSTextToolStripMenuItem_Click);
				
				MainContextMenu.NormaCSTitleToolStripMenuItem.Click += new System.EventHandler(normaCSTitleToolStripMenuItem_Click);
			}
		}
		private void InitializeSymbolContextMenu()
		{
			if (MainContextMenu == null)
			{
				return;
			}

			MainContextMenu.SymbolToleranceMMenuItem.Click += (object sen, EventArgs args) =>
			{
				InsertSpecSymbol('\uE710'.ToString());
			};
			
			MainContextMenu.SymbolTolerancePMenuItem.Click += (object sen, EventArgs args) =>
			{
				InsertSpecSymbol('\uE711'.ToString());
			};
			
			MainContextMenu.SymbolDiameterMenuItem.Click += (object sen, EventArgs args) =>
			{
				InsertSpecSymbol('\uE712'.ToString());
			};
			
			MainContextMenu.SymbolDegreeMenuItem.Click += (object sen, EventArgs args) =>
			{
				InsertSpecSymbol('°'.ToString());
			};
			
			MainContextMenu.SymbolPlusMinusMenuItem.Click += (object sen, EventArgs args) =>
			{
				InsertSpecSymbol('±'.ToString());
			};
			
			MainContextMenu.SymbolParagraphMenuItem.Click += (object sen, EventArgs args) =>
			{
				InsertSpecSymbol("§");
			};
			
			MainContextMenu.SymbolOpenBracketMenuItem.Click += (object sen, EventArgs args) =>
			{
				InsertSpecSymbol("«");
			};
			
			MainContextMenu.SymbolCloseBracketMenuItem.Click += (object sen, EventArgs args) =>
			{
				InsertSpecSymbol("»");
			};
			
			MainContextMenu.SymbolNumberMenuItem.Click += (object sen, EventArgs args) =>
			{
				InsertSpecSymbol('№'.ToString());
			};
			
			MainContextMenu.SymbolGradientLeftMenuItem.Click += (object sen, EventArgs args) =>
			{
				InsertSpecSymbol('\uE714'.ToString());
			};
			
			MainContextMenu.SymbolGradientRightMenuItem.Click += (object sen, EventArgs args) =>
			{
				InsertSpecSymbol('\uE715'.ToString());
			};
			
			MainContextMenu.SymbolTaperLeftMenuItem.Click += (object sen, EventArgs args) =>
			{
				InsertSpecSymbol('\uE716'.ToString());
			};
			
			MainContextMenu.SymbolTaperRightMenuItem.Click += (object sen, EventArgs args) =>
			{
				InsertSpecSymbol('\uE717'.ToString());
			};
			
			MainContextMenu.SymbolTableMenuItem.Click += (object sen, EventArgs args) =>
			{
				Process.Start("charmap.exe");
			};
		}

		private void InsertSpecSymbol(string sSymbol)
		{
			int iPos = Caret.Position;
			int iCurrentSelLength = Caret.SelectionLength;
			int iCurrentSelStart = Caret.SelectionStart;

			Dictionary<McObjectId, string> dictRefsToPar = GetRefObjectsFromPoints();

			List<Element> elemsToDel = new List<Element>();

			// The first action undoes and the second does; the do-action fills elemsToDel with the
			// removed selection so the undo-action can put it back after removing the one inserted
			// character.
			History.ExecuteAndStore(() =>
			{
				// Length 1 matches the single symbol inserted by the do-action.
				RestoreSelectedText(iPos, 1, iCurrentSelStart, iCurrentSelLength, elemsToDel);
				if (dictRefsToPar != null)
				{
					SetRefObjectsToPoints(dictRefsToPar);
				}

				Refresh();
			},
			() =>
			{
				RemoveSelectedText(ref iPos, out elemsToDel);
				if (iPos != Caret.Position)
				{
					Caret.Position = iPos;
				}
				
				int ipos = Caret.Position;

				if (sSymbol != null)
				{
					Caret.Paste(sSymbol);
				}

				Caret.SelectionStart = iPos;

				Refresh();
			});
		}
		#endregion
		#region rtf convert
		protected static string plainToRtf(string plain, bool escape = true)
		{
			StringBuilder rtfText = new StringBuilder(@"{\rtf1");
			rtfText.Append(@"\ansi");
			rtfText.Append(@"\deflang");
			// RTF header: the language id and ANSI code page come from the current thread culture
			// so non-Latin text decodes correctly.
			rtfText.Append(Thread.CurrentThread.CurrentCulture.KeyboardLayoutId);
			rtfText.Append(@"\ansicpg");
			rtfText.Append(Thread.CurrentThread.CurrentCulture.TextInfo.ANSICodePage);
			rtfText.Append(@"\pard ");

			if (!string.IsNullOrEmpty(plain))
			{
				string[] separators = { "\r\n", "\n\r", "\r", "\n" };
				// Empty lines are dropped by RemoveEmptyEntries, so consecutive line breaks
				// collapse into one paragraph break.
				string[] rows = plain.Split(separators, StringSplitOptions.RemoveEmptyEntries);
				if (rows != null)
				{
					for (int i = 0; i < rows.Length; i++)
					{
						if (i > 0)
						{
							rtfText.Append(" ");
						}

						rtfText.Append(escape ? rows[i].Replace(@"\", @"\\").Replace("{", @"\{").Replace("}", @"\}") : rows[i]);
						rtfText.Append(@"\par");
					}
					rtfText.Append("}");
				}
			}
			else
			{
				// Empty or null input still yields a valid document with a single empty paragraph.
				rtfText.Append(@"\par}");
			}

			return rtfText.ToString();
		}
		#endregion
		#region doc

		/// <summary>
		/// convert point on screen to position in text
		/// </summary>
		/// <param name="pt">point on Document</param>
		/// <param name="outOfParagraph">the point is beyond the bounds of the paragraph</param>
		/// <returns>position in text</returns>
		protected int pointToTextpos(Point pt, out bool outOfParagraph)
		{
			outOfParagraph = false;

			float x = pt.X + hScrollBar.Value;
			float y = pt.Y + vScrollBar.Value;

			List<Element> elemList = Document.Elements;

			int pos_text = 0;
			PrintElement printElem = null;

			// Walks elements in document order, adding each element's Length to pos_text until the
			// element under the point is found; a point below all text falls through to the end
			// and returns one past the last counted position.
			for (int i = 0; i < elemList.Count; i++)
			{
				if (elemList[i] is ParagraphDelimiter)
				{
					ParagraphDelimiter parDel = elemList[i] as ParagraphDelimiter;

					float parHeight = parDel.Size.Height;
		
					// A delimiter of an empty paragraph may have zero height, so a height is taken
					// from a measured space (or the font height) to keep the row hit-testable.
					if (Util.FLE(parHeight, 0.0))
					{
						if (_measureDel != null)
						{
							parHeight = _measureDel(" ", parDel.TextProperties.Font).Height;
						}
						else
						{
							parHeight = parDel.TextProperties.Font.Height;
						}
					}

					if ((elemList[i] as ParagraphDelimiter).Location.Y - parHeight > y)
					{
						break;
					}

					// Each paragraph delimiter after the first adds one text position; the first
					// delimiter opens the document and has no position of its own.
					if (i > 0)
					{
						++pos_text;
					}

					// The delimiter consumes this iteration: i is advanced here so the element
					// after the delimiter is tested in the same pass, and reaching the end stops
					// the walk before indexing past the list.
					++i;
					if (i == elemList.Count)
					{
						break;
					}
				}

				if (elemList[i] is PrintElement)
				{
					printElem = elemList[i] as PrintElement;

					if (printElem.Location.Y - printElem.Size.Height > y)
					{
						break;
					}

					if (printElem.Location.Y - printElem.Size.Height <= y)
					{
						if (printElem.Location.Y > y)
						{
							// Left of the paragraph's own X the point lies in the margin, which
							// the caller turns into a caret one position further on.
							if (i - 1 >= 0 && elemList[i - 1] is ParagraphDelimiter)
							{
								if (x >= (elemList[i - 1] as ParagraphDelimiter).Location.X)
								{
									outOfParagraph = false;
								}
								else
								{
									outOfParagraph = true;
								}
							}

							// A point left of the first element but right of the paragraph start
							// counts as a hit on that element, so clicking in an empty indent
							// places the caret at the row start.
							bool bIsEmptyText = x < printElem.Location.X && (i - 1 >= 0) && (elemList[i - 1] is ParagraphDelimiter) &&
																		x >= (elemList[i - 1] as ParagraphDelimiter).Location.X;

							if (((printElem.Location.X <= x) && (printElem.Location.X + printElem.Size.Width > x)) || bIsEmptyText)
							{
								++pos_text;

								if (printElem is PrintText)
								{
									string elemText = (printElem as PrintText).Text;
									int abscissa = 0;

									for (; abscissa < elemText.Length; abscissa++)
									{
										// The boundary for character abscissa is the width of the
										// first abscissa characters plus 0.3 of the font height,
										// so a click snaps to the next character once it passes
										// roughly a third of a line height beyond the glyph edge;
										// with a 20 px font the slack is 6 px.
										float wightToChar = _measureDel(elemText.Substring(0, abscissa), (printElem as PrintText).TextProperties.Font).Width +
										(printElem as PrintText).TextProperties.Font.Height * 0.3f + printElem.Location.X;

										if (wightToChar >= x)
										{
											break;
										}
									}
									pos_text += abscissa;
								}

								return pos_text;
							}
							else if (printElem.Location.X > x)
							{
								return pos_text;
							}
						}
					}

					pos_text += printElem.Length;
				}
			}

			++pos_text;
			return pos_text;
		}
		
		/// <summary>
		/// check if any paragraph is selected
		/// </summary>
		/// <returns></returns>
		public bool IsAnyParagraphSelected()
		{
			int iTextPos = 0;
			int iBegSel, iEndSel;
			Caret.GetSelectionPositions(out iBegSel, out iEndSel);

			if (iBegSel == iEndSel)
			{
				return false;
			}

			for (int i = 0; i < Document.Elements.Count; i++)
			{
				// Once iTextPos reaches the selection start, the selection covers a paragraph if
				// any delimiter inside it has visible text.
				if (iTextPos >= iBegSel)
				{
					if (Document.Elements[i] is ParagraphDelimiter && (Document.Elements[i] as ParagraphDelimiter).HasVisibleText())
					{
						return true;
					}

					iTextPos += (Document.Elements[i] as PrintElement).Length;
				}
				else
				{
					if (Document.Elements[i] is PrintElement)
					{
						// An element straddling the selection end before the start is reached
						// means the selection lies inside one element and holds no paragraph.
						if (iTextPos + (Document.Elements[i] as PrintElement).Length > iEndSel)
						{
							return false;
						}
						else
						{
							iTextPos += (Document.Elements[i] as PrintElement).Length;
						}
					}
				}

				if (iTextPos >= iEndSel)
				{
					break;
				}

			}

			return false;
		}

		#endregion
		#region draw and resize

		/// <summary>
		/// columns positions correction after resize
		/// </summary>
		/// <param name="e"></param>
		protected override void OnResize(EventArgs e)
		{
			if (Document != null)
			{
				ScrollToCaret();

				vScrollBar.Enabled = (Document.GetDocumentHeight() - ClientSize.Height) > 0;
			}

			base.OnResize(e);

		}

		/// <summary>
		/// drawing by graphics
		/// </summary>
		/// <param name="e"> graphic object</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			System.Drawing.Graphics dc = e.Graphics;
			dc.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			dc.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			dc.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

			draw(e.Graphics);
		}

		#endregion

		#region кнопки

		/// <summary>
		/// remove selected text
		/// </summary>
		/// <param name="iPos">default text pos</param>
		/// <param name="deletedElems">deleted text elements </param>
		public void RemoveSelectedText(ref int iPos, out List<Element> deletedElems)
		{
			deletedElems = new List<Element>();

			if (Caret.SelectionLength != 0)
			{
				int imin = 0;
				int imax = 0;
				Caret.GetSelectionPositions(out imin, out imax);

				// The selection is copied through RTF into a separate document before removal, so
				// deletedElems owns elements independent of the live document for a later undo.
				RTFDocument newDoc = new RTFDocument(Pelvira.Text.RTF.Node.Parse(Document.GetRtf(imin, imax)));

				deletedElems.Clear();
				deletedElems.AddRange(newDoc.Elements);

				Caret.RemoveSelection();

				iPos = Caret.Position;
			}
		}
		
		/// <summary>
		/// restore text after history operation
		/// </summary>
		/// <param name="iPos">default text position</param>
		/// <param name="iPastedTextLenght">text lenght</param>
		/// <param name="iNewSelStart">selection start pos after restore text</param>
		/// <param name="iNewSelLenght">selection length pos after restore text</param>
		/// <param name="elemsToRestore">the list of delted elements</param>
		public void RestoreSelectedText(int iPos, int iPastedTextLenght, int iNewSelStart, int iNewSelLenght, List<Element> elemsToRestore)
		{
			// Undo order matters: the inserted text is removed first at iPos, then deleted
			// elements are put back and the old selection restored.
			Caret.Position = iPos;

			Caret.SelectionStart = Caret.Position;
			Caret.SelectionLength = iPastedTextLenght;

			Caret.RemoveSelection();

			if (elemsToRestore != null)
			{
				Caret.Undelete(elemsToRestore);

				Caret.SelectionStart = iNewSelStart;
				Caret.SelectionLength = iNewSelLenght;
			}
		}

		private void InsertTextFromPressedKey(string sText)
		{
			int iPos = Caret.Position;
			int iCurrentSelLength = Caret.SelectionLength;
			int iCurrentSelStart = Caret.SelectionStart;

			Dictionary<McObjectId, string> dictRefsToPar = GetRefObjectsFromPoints();

			List<Element> elemsToDel = new List<Element>();

			// Shift+Enter inserts a break and clears numbering of the new paragraph by setting its
			// level to -1.
			if (sText == "\n" || sText == "\r" || sText == "\n\r" || sText == "\r\n")
			{
				if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
				{
					history.ExecuteAndStore(
					() =>
					{
						RestoreSelectedText(iPos, 1, iCurrentSelStart, iCurrentSelLength, elemsToDel);

						if (dictRefsToPar != null)
						{
							SetRefObjectsToPoints(dictRefsToPar);
						}

						Refresh();
					},
					() =>
					{
						RemoveSelectedText(ref iPos, out elemsToDel);
						if (Caret.Position != iPos)
						{
							Caret.Position = iPos;
						}
						Caret.Insert(sText);

						if (Caret.CurrentElementIndex > 0 && Document.Elements[Caret.CurrentElementIndex - 1] is ParagraphDelimiter)
						{
							(Document.Elements[Caret.CurrentElementIndex - 1] as ParagraphDelimiter).Properties.NumerationLevel = -1;
							Caret.OnCurrentParagraphChanged(this, EventArgs.Empty);
						}
						Refresh();
					});
					return;
				}
			}

			// не нажат Control && курсор не в начале текста
			if ((Control.ModifierKeys & Keys.Control) != Keys.Control && Caret.CurrentElementIndex > 0)
			{
				// нажата Tab или Enter
				if (sText == "\t" || sText == "\n" || sText == "\r" || sText == "\n\r" || sText == "\r\n")
				{
					// Tab or Enter at the very start of a numbered paragraph changes its numbering
					// level instead of inserting text.
					if (Caret.PositionInElement == 0 &&
					Document.Elements[Caret.CurrentElementIndex - 1] is ParagraphDelimiter &&
					(Document.Elements[Caret.CurrentElementIndex - 1] as ParagraphDelimiter).Properties.NumerationDescriptorID != 0)
					{
						bool bShiftPressed = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
						bool bLevelLowered = false;

						if (sText == "\t")
						{
							ParagraphDelimiter parDel = Document.Elements[Caret.CurrentElementIndex - 1] as ParagraphDelimiter;

							if (parDel.PrevParagraph == null)
							{
								return;
							}
							else
							{
								// Tab only indents when the previous paragraph has the same level,
								// so a level never goes more than one deeper than its predecessor.
								if (!bShiftPressed && parDel.PrevParagraph.Properties.NumerationLevel != parDel.Properties.NumerationLevel)
								{
									return;
								}
							}
						}
						
						history.ExecuteAndStore(
						() =>
						{
							if (Caret.SelectionLength > 1)
							{
								Caret.SelectionLength = 0;
							}
							if (Caret.Position != iPos)
							{
								Caret.Position = iPos;
							}
							ParagraphDelimiter parDel = Document.Elements[Caret.CurrentElementIndex - 1] as ParagraphDelimiter;
							if (parDel == null)
							{
								return;
							}

							if (sText == "\t")
							{
								if (bShiftPressed)
								{
									if (bLevelLowered)
									{
										parDel.Properties.NumerationLevel++;
									}
								}
								else
								{
									parDel.Properties.NumerationLevel--;
								}
							}
							else
							{
								if (parDel.Properties.NumerationDescriptorID == 0) 
								{
									Caret.MakeCurrentParNumerated();
								} 
								else {
									parDel.Properties.NumerationLevel++;
								}
							}
							
							parDel.Update();

							// Numbering of every following paragraph depends on earlier ones, so
							// all are updated after the level change.
							parDel = parDel.NextParagraph;
							while (parDel != null)
							{
								parDel.Update();
								parDel = parDel.NextParagraph;
							}
							
							if (elemsToDel != null)
							{
								Caret.Undelete(elemsToDel);

								Caret.SelectionStart = iCurrentSelStart;
								Caret.SelectionLength = iCurrentSelLength;
							}
							
							updateLocations(true);
							Invalidate();
							Caret.UpdateGeometry();
						},
						() =>
						{
							RemoveSelectedText(ref iPos, out elemsToDel);
							
							if (Caret.Position != iPos)
							{
								Caret.Position = iPos;
							}

							ParagraphDelimiter parDel = Document.Elements[Caret.CurrentElementIndex - 1] as ParagraphDelimiter;
							if (parDel == null)
							{
								return;
							}

							if (sText == "\t")
							{
								if (bShiftPressed)
								{
									// Levels are never lowered below zero by Shift+Tab.
									bLevelLowered = parDel.Properties.NumerationLevel > 0;
									if (bLevelLowered)
									{
										parDel.Properties.NumerationLevel--;
									}
								}
								else
								{
									parDel.Properties.NumerationLevel++;
								}
							}
							else 
							{
								if (parDel.Properties.NumerationLevel > 0) {
									parDel.Properties.NumerationLevel--;
								}
								else
								{
									parDel.Properties.NumerationLevel = -1;
								}
							}

							parDel.Update();

							parDel = parDel.NextParagraph;
							while (parDel != null)
							{
								parDel.Update();
								parDel = parDel.NextParagraph;
							}
							
							updateLocations(true);
							Invalidate();
							Caret.UpdateGeometry();
						});
						return;
					}
				}
			}

			history.ExecuteAndStore(
				() =>
				{
					// A plain Tab outside the numbered-paragraph case inserts nothing and stores
					// an empty history step.
					if (sText == "\t")
					{
						return;
					}
				
					RestoreSelectedText(iPos, 1, iCurrentSelStart, iCurrentSelLength, elemsToDel);

					if (dictRefsToPar != null)
					{
						SetRefObjectsToPoints(dictRefsToPar);
					}
				
					Refresh();
				},
				() =>
				{
					if (sText == "\t")
					{
						return;
					}

					RemoveSelectedText(ref iPos, out elemsToDel);
					if (Caret.Position != iPos)
					{
						Caret.Position = iPos;
					}

					ParagraphDelimiter parDelOld = Caret.CurrentParagraph;
					Caret.Insert(sText);

					// A new paragraph made by Enter takes numbering, and copies the previous
					// paragraph's tab indent when both share a level.
					if (Caret.CurrentParagraph != parDelOld && Caret.CurrentParagraph.Properties.NumerationDescriptorID == 0)
					{
						Caret.MakeCurrentParNumerated();
					}

					if (Caret.CurrentParagraph != parDelOld &&
						(Caret.CurrentParagraph.PrevParagraph != null &&
						Caret.CurrentParagraph.Properties.NumerationLevel == Caret.CurrentParagraph.PrevParagraph.Properties.NumerationLevel))
					{
						Caret.CurrentParagraph.Properties.TabIndent = Caret.CurrentParagraph.PrevParagraph.Properties.TabIndent;
						Caret.OnCurrentParagraphChanged(this, EventArgs.Empty);
					}

					Refresh();
				});
		}

		/// <summary>
		/// pressed key handling
		/// </summary>
		/// <param name="e">key info</param>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if (e.Handled)
			{
				return;
			}

			// Control characters such as backspace are filtered out here; only printable and
			// whitespace characters are inserted.
			if (char.IsLetterOrDigit(e.KeyChar) || char.IsPunctuation(e.KeyChar) || char.IsSeparator(e.KeyChar) || char.IsSymbol(e.KeyChar) || char.IsWhiteSpace(e.KeyChar))
			{
				string sText = e.KeyChar.ToString();
				InsertTextFromPressedKey(sText);
			}
		}
		#endregion
	}
}
