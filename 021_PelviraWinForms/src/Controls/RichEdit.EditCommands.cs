/*
 * Implements the editing commands of the rich edit control: bracket and reference insertion,
 * backspace, delete, copy and cut, paging, text effects, line spacing around super- and subscript,
 * and handling of clicks on embedded links. Most commands capture the caret position and selection
 * first, then give History a pair of delegates: the second makes the change and the first reverses
 * it from the captured values. Backspace, Delete, Cut and InsertReference also snapshot paragraph
 * references with GetRefObjectsFromPoints as a map from object id to paragraph number text, and
 * reattach them by number with SetRefObjectsToPoints. Embedded values pass through
 * GetFormattedEmbdValue, which renders them through a temporary RichEdit, before InsertReference
 * splices them into the parsed RTF tree.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Symbols;
using Pelvira.Text;
using Pelvira.Text.RTF;
using Renlelia;
using Pelvira.WinForms.Forms;
using System.Linq;

namespace Pelvira.WinForms.Controls
{
    /// <summary>
    /// Provides richedit control.
    /// </summary>
    public partial class RichEdit : UserControl
    {
        /// <summary>
        /// With a selection inside one paragraph, the redo delegate wraps it in a bracket pair and
        /// keeps the inner text selected. With no selection, it pastes an empty pair at the caret.
        /// The undo delegate removes the characters by position, using values the redo delegate
        /// left in the shared captured variables.
        /// </summary>
        public void InsertBigBrackets()
        {
            // The two characters are pasted as single units, and the undo delegate removes each
            // one with a selection of length 1.
            var sBigOpenBracket = "\uE75D";
            var sBigCloseBracket = "\uE75E";
            int pos = Caret.Position;
            int selLength = Caret.SelectionLength;
            int iSelStart = 0, iSelEnd = 0;
            // Set by the redo delegate only when brackets actually wrap a selection. The undo
            // delegate removes characters at the selection bounds only after this is true.
            bool bracketsInserted = false;
            Caret.GetSelectionPositions(out iSelStart, out iSelEnd);
            History.ExecuteAndStore(() => {
                // Example with selection 3..6: the opening bracket sits at 3, the text at 4..7 and
                // the closing bracket at 7. Removing position 3 shifts the closing bracket back to
                // 6, which is iSelEnd, so the second removal at iSelEnd hits it.
                if (iSelStart != iSelEnd)
                {
                    if (iSelStart > 0 && bracketsInserted)
                    {
                        Caret.SelectionStart = iSelStart;
                        Caret.SelectionLength = 1;
                        Caret.RemoveSelection();

                        Caret.SelectionStart = iSelEnd;
                        Caret.SelectionLength = 1;
                        Caret.RemoveSelection();
                    }
                }
                else
                {
                    // With no selection, selLength holds the number of positions the redo delegate
                    // pasted, so this removes exactly that run starting at pos.
                    Caret.Position = pos;
                    Caret.SelectionStart = pos;
                    Caret.SelectionLength = selLength;
                    Caret.RemoveSelection();
                }
                Refresh();
                return;
            }, () => {
                if (pos != Caret.Position)
                    Caret.Position = pos;
                if (selLength != 0)
                {
                    // A selection that spans a paragraph boundary gets no brackets. The tail of
                    // the delegate below still runs.
                    if (IsAnyParagraphSelected() == false)
                    {
                        bracketsInserted = true;
                        Caret.SelectionStart = Caret.Position;
                        Caret.SelectionLength = 0;
                        // The caret before the selection end means it sits at the start. The
                        // opening bracket goes in first, which pushes the end one position right,
                        // hence iSelEnd + 1. With the caret at the end, the closing bracket goes
                        // in first so that iSelStart stays valid for the opening one.
                        if (Caret.Position < iSelEnd)
                        {
                            Caret.Paste(sBigOpenBracket);
                            Caret.Position = iSelEnd + 1;
                            Caret.Paste(sBigCloseBracket);
                        }
                        else
                        {
                            Caret.Paste(sBigCloseBracket);
                            Caret.Position = iSelStart;
                            Caret.Paste(sBigOpenBracket);
                        }
                        // The original text now starts one position later, after the opening
                        // bracket.
                        Caret.SelectionStart = iSelStart + 1;
                        Caret.SelectionLength = selLength;
                        Refresh();
                    }
                }
                else
                {
                    // Example: caret at 5 with no selection, so both brackets land at 5 and 6 and
                    // the caret ends at 7.
                    Caret.Paste(sBigOpenBracket);
                    Caret.Paste(sBigCloseBracket);
                    Refresh();
                }
                // Measures how far the caret moved from pos and stores it in selLength for the
                // undo delegate, then collapses the selection. In the example above, selLength
                // becomes 7 - 5 = 2.
                Caret.SelectionStart = pos;
                Caret.SelectionLength = Caret.Position - pos;
                selLength = Caret.SelectionLength;
                Caret.SelectionLength = 0;
                Refresh();
                return;
            });
        }

        /// <summary>
        /// Passes straight to the caret. No History entry is recorded here.
        /// </summary>
        public void InsertTextBlock(string text)
        {
            Caret.InsertTextBlock(text);
        }

        /// <summary>
        /// Inserts an embedded reference by editing the parsed RTF tree rather than pasting through
        /// the caret. Any selected text is removed first. The undo delegate restores that text and
        /// removes the pasted length recorded by the redo delegate.
        /// </summary>
        public void InsertReference(McEmbed embd)
        {
            if (embd == null)
                return;

            int iPos = Caret.Position;
            int iCurrentSelLength = Caret.SelectionLength;
            int iCurrentSelStart = Caret.SelectionStart;
            int iPastedSelLength = 0;
            int iAbsPos = 0;

            // Captured before any change so both delegates can reattach the same references by
            // paragraph number.
            var dictRefsToPar = GetRefObjectsFromPoints();
            var elemsToDel = new List<Element>();

            History.ExecuteAndStore(() => {
                RestoreSelectedText(iPos, iPastedSelLength, iCurrentSelStart, iCurrentSelLength, elemsToDel);

                if (dictRefsToPar != null)
                    SetRefObjectsToPoints(dictRefsToPar);

                Refresh();

                return;
            },

            () => {
                // elemsToDel receives the removed elements here. The undo delegate reads the same
                // captured list to put them back.
                RemoveSelectedText(ref iPos, out elemsToDel);

                if (iPos != Caret.Position)
                    Caret.Position = iPos;
                // The tree insertion uses the caret's visible position, not Caret.Position.
                iAbsPos = Caret.VisiblePosition;

                var iNode = Pelvira.Text.RTF.Node.Parse (this.Rtf);
                // If the current RTF does not parse, the redo delegate stops after the selection
                // was removed, and nothing is inserted.
                if (iNode == null) return;

                iNode.InsertAtTextPosition(iAbsPos, Util.ObjectToString(embd));
                this.Rtf = "";

                Refresh();
                // The whole control content is replaced with the modified tree, so paragraph
                // references are reattached next from the snapshot.
                this.Rtf = Util.ObjectToString(iNode);

                if (dictRefsToPar != null)
                    SetRefObjectsToPoints (dictRefsToPar);

                // The embed occupies one caret position, so the caret goes just after it.
                Caret.Position = iPos + 1;
                Refresh();

                Caret.SelectionStart = iPos;
                // Example: iPos 10 and caret 11 give a pasted length of 1, which
                // RestoreSelectedText later uses.
                iPastedSelLength = Caret.Position - iPos;
                return;
            });
        }

        /// <summary>
        /// With no selection, selects the one character before the caret and deletes it. Otherwise
        /// it deletes the selection. The deletion is recorded in History, and paragraph references
        /// are reattached by number on undo.
        /// </summary>
        public void Backspace()
        {
            int iPos = Caret.Position;
            int iCurrentSelLenght = 0;
            int iCurrentSelStart = 0;
            bool saveSelection = false;

            var dictRefsToPar = GetRefObjectsFromPoints();
            var elemsToDel = new List<Element>();

            // Caret positions 0 and 1 count as the start here: without a selection nothing is
            // deleted.
            if ((Caret.SelectionLength == 0) && (Caret.Position <= 1)) return;

            // Example: caret at 5 with no selection gives a selection of start 4 and length 1.
            if (Caret.SelectionLength == 0)
            {
                if (Caret.Position > 1)
                {
                    Caret.SelectionStart = Caret.Position - 1;
                    Caret.SelectionLength = 1;
                }
                else return;
            }
            else
            {
                // A selection the user made is restored after undo. One flagged as
                // ProgramSelection, like the single character chosen above, collapses instead.
                saveSelection = !Caret.ProgramSelection;                
            }

            // Captured after the one-character case is set up, so each redo reselects exactly the
            // same range before removing it.
            iCurrentSelStart = Caret.SelectionStart;
            iCurrentSelLenght = Caret.SelectionLength;

            History.ExecuteAndStore(() => {
                RestoreSelectedText(iPos, 0, iCurrentSelStart, iCurrentSelLenght, elemsToDel);

                if (dictRefsToPar != null) SetRefObjectsToPoints(dictRefsToPar);

                if (saveSelection == false)
                    Caret.SelectionLength = 0;

                Refresh();

                return;
            },

            () => {
                Caret.SelectionStart = iCurrentSelStart;
                Caret.SelectionLength = iCurrentSelLenght;
                RemoveSelectedText(ref iPos, out elemsToDel);
                Refresh();
                return;
            });
        }

        /// <summary>
        /// The forward counterpart of Backspace. Without a selection it deletes the character at
        /// the caret. An existing selection is always restored on undo, with no ProgramSelection
        /// check.
        /// </summary>
        public void Delete()
        {
            int iPos = Caret.Position;
            int iCurrentSelLenght = 0;
            int iCurrentSelStart = 0;
            bool saveSelection = false;

            var dictRefsToPar = GetRefObjectsFromPoints();
            var elemsToDel = new List<Element>();

            // Nothing happens when there is no selection and the caret is at the end of the last
            // element, provided that element is a PrintElement.
            if ((Caret.SelectionLength == 0) && (Caret.CurrentElementIndex == Document.Elements.Count - 1) && (Caret.CurrentElement is PrintElement) && ((Caret.CurrentElement as PrintElement).Length == Caret.PositionInElement)) return;

            if (Caret.SelectionLength == 0)
            {
                // Example: caret at 8 gives a selection of start 8 and length 1.
                Caret.SelectionStart = Caret.Position;
                Caret.SelectionLength = 1;
            }
            else
                saveSelection = true;

            iCurrentSelStart = Caret.SelectionStart;
            iCurrentSelLenght = Caret.SelectionLength;

            History.ExecuteAndStore(() => {
                RestoreSelectedText(iPos, 0, iCurrentSelStart, iCurrentSelLenght, elemsToDel);

                if (dictRefsToPar != null) SetRefObjectsToPoints(dictRefsToPar);

                if (saveSelection == false)
                    Caret.SelectionLength = 0;

                Refresh();

                return;
            },

            () => {
                Caret.SelectionStart = iCurrentSelStart;
                Caret.SelectionLength = iCurrentSelLenght;
                RemoveSelectedText(ref iPos, out elemsToDel);
                Refresh();
                return;
            });
        }

        /// <summary>
        /// Moves the caret down by one visible-area height, measured from the caret's drawn point.
        /// Only a caret inside a PrintElement is handled.
        /// </summary>
        public void PageDown()
        {
            if (Caret.CurrentElement == null) return;

            if (Caret.CurrentElement is PrintElement)
            {
                PointF caretPosition = (Caret.CurrentElement as PrintElement).PointFromPosition(Caret.PositionInElement);
                PointF dest = caretPosition;
                // The target Y one page below the caret.
                float diff = caretPosition.Y + _visibleAreaSize.Height;
                float height = Document.GetDocumentHeight();
                // When the document is shorter than the target, the caret goes to the document
                // height instead.
                if (Util.FLT(height, diff))
                {
                    dest.Y = height;
                }
                else
                {
                    float firstElementTop = 0; // Get first element top to crobcat the top spaces at the document size.

                    if (Document.Elements.Count > 0 && Document.Elements[0] is PrintElement)
                        firstElementTop = (Document.Elements[0] as PrintElement).Location.Y;

                    // Example: caret Y 100, visible height 400, first element top 10 and document
                    // height 2000 give 100 + 400 - 20 = 480.
                    dest.Y = dest.Y + (_visibleAreaSize.Height);
                    dest.Y -= firstElementTop*2;
                }

                // The caret is moved only when the target differs from its current Y.
                if (Util.FNE(dest.Y, caretPosition.Y))
                    moveDownToPoint(dest, false);
            }
        }

        /// <summary>
        /// Mirror of PageDown: moves the caret up one visible-area height, clamped at the first
        /// element's top.
        /// </summary>
        public void PageUp()
        {
            if (Caret.CurrentElement == null) return;

            if (Caret.CurrentElement is PrintElement)
            {
                PointF caretPosition = (Caret.CurrentElement as PrintElement).PointFromPosition(Caret.PositionInElement);
                PointF dest = caretPosition;
                float diff = caretPosition.Y - _visibleAreaSize.Height;
                float height = Document.GetDocumentHeight();
                // Example: caret Y 300 and visible height 400 give -100, which is at or below
                // zero, so the target becomes the first element's top.
                if (Util.FLE(diff, 0f))
                {
                    float firstElementTop = 0; // Get first element top to crobcat the top spaces at the document size.

                    if (Document.Elements.Count > 0 && Document.Elements[0] is PrintElement)
                        firstElementTop = (Document.Elements[0] as PrintElement).Location.Y;

                    dest.Y = firstElementTop;
                }
                else
                {
                    dest.Y = dest.Y - (_visibleAreaSize.Height);
                }

                if (Util.FNE(dest.Y, caretPosition.Y))
                    moveUpToPoint(dest, false);
            }
        }

        /// <summary>
        /// Places the selection on the clipboard as the control's own format object, Unicode and
        /// ANSI plain text, and an RTF string. When an entity is bound and has references, a
        /// reference stream is added too. Any exception is passed to McContext.DebugOutputMessage,
        /// and the clipboard may then stay cleared.
        /// </summary>
        public void Copy()
        {
            if (Caret.SelectionLength != 0)
            {
                try
                {
                    System.Windows.Forms.Clipboard.Clear();

                    // SelectionLength may be negative, so the bounds are normalised. Example:
                    // start 10 and length -4 give 6..10.
                    int iBegin = Math.Min(Caret.SelectionStart, Caret.SelectionStart + Caret.SelectionLength);
                    int iEnd = Math.Max(Caret.SelectionStart, Caret.SelectionStart + Caret.SelectionLength);

                    int iSelectionLen = Caret.SelectionLength;
                    int iSelectionStart = Caret.SelectionStart;

                    int iCurrPos = Caret.Position;
                    // Splits at both bounds, then restores the selection and caret that the
                    // splitting moved, before the range is extracted.
                    Caret.Position = iBegin;
                    Caret.Split();
                    Caret.Position = iEnd;
                    Caret.Split();
                    Caret.SelectionStart = iSelectionStart;
                    Caret.SelectionLength = iSelectionLen;
                    Caret.Position = iCurrPos;

                    string sRtf = Document.GetRtf(iBegin, iEnd);
                    string sPlainText = Pelvira.Text.RTF.Node.Parse(sRtf).PlainText;

                    RichEditTextFormat rtf = new RichEditTextFormat(sRtf);
                    System.Windows.Forms.DataObject data = new System.Windows.Forms.DataObject();
                    data.SetData("RichEditFormat", rtf);
                    data.SetText(sPlainText, System.Windows.Forms.TextDataFormat.UnicodeText);
                    data.SetText(sPlainText, System.Windows.Forms.TextDataFormat.Text);

                    data.SetData(@"Rich Text Format", sRtf);

                    if (EntityObject != null)
                    {
                        const string propName = @"Text";

                        var entity = EntityObject.DbEntity;
                        Pelvira.DatabaseServices.ReferenceInfoCollection oRefColl = entity.GetReferences();
                        if (oRefColl != null)
                        {
                            // The references are serialised for the property named Text and
                            // attached only when the stream is non-empty.
                            Stream oHistoryStream = oRefColl.ToStream(propName);
                            if (oHistoryStream != null && oHistoryStream.Length > 0)
                                data.SetData(@"McEditReferencesData", oHistoryStream);
                        }
                    }

                    System.Windows.Forms.Clipboard.SetDataObject(data);
                }
                catch (Exception ex)
                {
                    McContext.DebugOutputMessage(ex);
                }


            }
        }

        /// <summary>
        /// Copies the selection, then deletes it as one History entry. Undo restores the text and
        /// reattaches paragraph references.
        /// </summary>
        public void Cut()
        {
            // Captured before Copy, which splits elements and restores the selection and caret
            // afterwards.
            int iPos = Caret.Position;
            int iCurrentSelLenght = Caret.SelectionLength;
            int iCurrentSelStart = Caret.SelectionStart;

            var dictRefsToPar = GetRefObjectsFromPoints();
            var elemsToDel = new List<Element>();

            Copy();

            if (System.Windows.Forms.Clipboard.ContainsData(@"RichEditFormat"))
            {
                var data = System.Windows.Forms.Clipboard.GetData(@"RichEditFormat") as RichEditTextFormat;
                var content = data.Content;
            }

            History.ExecuteAndStore(() => {
                RestoreSelectedText(iPos, 0, iCurrentSelStart, iCurrentSelLenght, elemsToDel);

                if (dictRefsToPar != null) SetRefObjectsToPoints(dictRefsToPar);

                Refresh();
                return;
            },

            () => {
                Caret.SelectionStart = iCurrentSelStart;
                Caret.SelectionLength = iCurrentSelLenght;
                RemoveSelectedText(ref iPos, out elemsToDel);
                Refresh();
                return;
            });
        }

        /// <summary>
        /// Counts paragraph delimiters, either all of them or only numerated ones. Example: three
        /// delimiters with one numerated give 3 with Include and 1 otherwise. A document with no
        /// delimiters counts as one paragraph.
        /// </summary>
        public int GetParagraphsCount(NonNumeratedParsMode mode)
        {
            int iCount = 0;
            for (int i = 0; i < Document.Elements.Count; i++)
            {
                if (Document.Elements[i] is ParagraphDelimiter)
                {
                    if (mode == NonNumeratedParsMode.Include)
                        iCount++;
                    else if ((Document.Elements[i] as ParagraphDelimiter).IsNumerated())
                        iCount++;
                }
            }

            if (iCount == 0) return 1;

            return iCount;
        }

        /// <summary>
        /// Undoes IncreaseMinLineSpacing. It applies only while the saved list exists and is
        /// non-empty, the flag is set, and no super- or subscript remains in the RTF.
        /// </summary>
        protected void RestoreLineSpacings()
        {
            if (_prevLineSpacingList != null && _prevLineSpacingList.Count() > 0 &&
                !HasSuperscript() && !HasSubscript() && IsLineSpacingIncreased )
            {
                SetLineSpacingToParagraphs(_prevLineSpacingList);
                IsLineSpacingIncreased = false;
            }
        }



        /// <summary>
        /// Saves the current spacings once, then raises every paragraph's line spacing to at least
        /// 1.5 while super- or subscript is present. The IsLineSpacingIncreased flag prevents a
        /// second save from overwriting the first.
        /// </summary>
        protected void IncreaseMinLineSpacing()
        {
            if ((HasSuperscript() || HasSubscript()))
            {                
                if (!IsLineSpacingIncreased)
                {
                    _prevLineSpacingList = getDocLineSpacings();
                    ChangeDocumentMinSpacing(1.5f);
                }
            }
        }

        /// <summary>
        /// Assigns spacings by walking the paragraph chain from the first element. It refuses with
        /// false when the list length differs from the count of all paragraphs, so a list saved
        /// before paragraphs were added or removed is not applied. If the first element is not a
        /// delimiter, nothing is assigned and the method still returns true.
        /// </summary>
        public bool SetLineSpacingToParagraphs(List<float> spacings)
        {
            if (spacings == null || GetParagraphsCount(NonNumeratedParsMode.Include) != spacings.Count)
                return false;
            var i = 0;
            for (ParagraphDelimiter par = Document.Elements[0] as ParagraphDelimiter;
                 par != null;
                 par = par.NextParagraph)
            {
                par.Properties.LineSpacing = spacings[i];
                i++;
            }
            return true;
        }

        /// <summary>
        /// Example: with minSpacing 1.5, spacing 1.0 becomes 1.5 and 2.0 is left alone. The flag is
        /// set even when no paragraph changed.
        /// </summary>
        public void ChangeDocumentMinSpacing(float minSpacing)
        {
            for (ParagraphDelimiter par = Document.Elements[0] as ParagraphDelimiter;
                 par != null;
                 par = par.NextParagraph)
            {
                if (Util.FLT(par.Properties.LineSpacing, minSpacing))
                    par.Properties.LineSpacing = minSpacing;

            }
            this.Refresh();
            IsLineSpacingIncreased = true;
        }

        /// <summary>
        /// A plain substring test on the RTF, so any control word beginning with these letters also
        /// matches.
        /// </summary>
        public bool HasSuperscript()
        {
            return Rtf.Contains(@"\super");
        }

        public bool HasSubscript()
        {
            return Rtf.Contains(@"\sub");
        }

        public bool AllowStrikeline
        {
            get { return _bAllowStrikeline; }
            set { _bAllowStrikeline = value; }
        }

        public bool AllowUnderline
        {
            get
            {
                return _bAllowUnderline;
            }

            set
            {
                _bAllowUnderline = value;
            }
        }

        /// <summary>
        /// Applies an effect to the selection, or to whatever ApplyEffect chooses when nothing is
        /// selected. The redo delegate rewrites pos, selStart, selLen and saveSelection with the
        /// range actually changed. Later undo and redo runs therefore use that range.
        /// </summary>
        public void SetEffect(Effects effect)
        {
            int pos = Caret.Position;
            int selLen = Caret.SelectionLength;
            int selStart = Caret.SelectionStart;
            var saveSelection = Caret.SelectionLength != 0;

            var prewElems = new List<Element>();

            History.ExecuteAndStore(() => {
               
                Caret.Position = pos;
                Caret.SelectionStart = selStart;
                Caret.SelectionLength = selLen;

                // If the first apply returned no previous elements, undo calls ApplyEffect again.
                // Otherwise it removes the changed range and puts the saved elements back.
                if (prewElems == null || prewElems.Count < 1)
                    Caret.ApplyEffect(effect, out prewElems);
                else
                {
                    Caret.RemoveSelection();
                    Caret.Undelete(prewElems);
                }

                if (saveSelection == true)
                {
                    Caret.SelectionStart = selStart;
                    Caret.SelectionLength = selLen;
                }
                else
                    Caret.SelectionLength = 0;

                Refresh();
                return;
            },

            () => {
                if (Caret.Position != pos)
                {
                    Caret.Position = pos;                   
                }
                Caret.SelectionStart = selStart;
                Caret.SelectionLength = selLen;
                Caret.ApplyEffect(effect, out prewElems);

                if (selLen != 0 & saveSelection == true)
                {
                    Caret.SelectionStart = selStart;
                    Caret.SelectionLength = selLen;
                }
                if (prewElems != null && prewElems.Count > 0)
                {
                    // Example: caret inside a word spanning 10..15 with no selection records
                    // selStart 10 and selLen 5, so undo targets the whole word while the caret
                    // keeps an empty selection.
                    if (Caret.SelectionLength == 0)
                    {
                        Caret.SelectCurrentWord();
                        selStart = Caret.SelectionStart;
                        selLen = Caret.SelectionLength;
                        Caret.SelectionLength = 0;
                    }
                    else
                    {
                        selStart = Caret.SelectionStart;
                        selLen = Caret.SelectionLength;
                        saveSelection = true;
                    }                                      
                }
                pos = Caret.Position;
                Refresh();
                return;
            });
        }

        /// <summary>
        /// Selects from just before the current paragraph's delimiter to the end of the paragraph.
        /// pred decides which elements continue the paragraph: with Include, only numerated
        /// delimiters end it; otherwise any delimiter does.
        /// </summary>
        protected void SelectCurrentParagraph(NonNumeratedParsMode mode)
        {
            if (Document == null) return;

            if (Document.Elements == null) return;

            if (Document.Elements.Count < 1) return;

            Func<int, bool> pred = (int el) => {
                if (mode == NonNumeratedParsMode.Include)
                    return !(Document.Elements[el] is ParagraphDelimiter) || !(Document.Elements[el] as ParagraphDelimiter).IsNumerated();
                return !(Document.Elements[el] is ParagraphDelimiter);
            };

            // Start of the current element, found by stepping back from the caret within its
            // element.
            var iPos = Caret.Position - Caret.PositionInElement;
            var iLen = 0;

            var iIndex = Caret.CurrentElementIndex - 1;

            // Walks backwards, subtracting lengths, until an element that ends the paragraph. If
            // the position goes negative, it gives up without selecting.
            for (;  iIndex > -1 && pred(iIndex) && (iPos >= 0); iIndex--)
            {

                if (Document.Elements[iIndex] is PrintElement)
                {
                    iPos -= (Document.Elements[iIndex] as PrintElement).Length;
                    if (iPos < 0) return;
                }
            }

            // Example, assuming delimiters of length 1: elements D(0), text(1..5), D(6),
            // text(7..10) with the caret at 9. The walk stops at index 2, the start becomes 7 - 1
            // = 6, and the end is 9 + 2 = 11, giving selection 6 with length 5.
            if (iIndex >= 0 && iIndex < Document.Elements.Count)
            {
                iPos -= (Document.Elements[iIndex] as PrintElement).Length;

                iIndex = Caret.CurrentElementIndex + 1;
                var iLenToParagraphEnd = 0;
                if (Caret.CurrentElement is PrintElement)
                    iLenToParagraphEnd = (Caret.CurrentElement as PrintElement).Length - Caret.PositionInElement;

                iLen = Caret.Position + iLenToParagraphEnd;

                for (; iIndex < Document.Elements.Count && pred(iIndex); iIndex++)
                    if (Document.Elements[iIndex] is PrintElement)
                        iLen += (Document.Elements[iIndex] as PrintElement).Length;

            }
            else
            {
                // When the walk reaches the first element, the selection is set empty at position
                // 0.
                iPos = iLen = 0;
            }
            Caret.SelectionStart = iPos;
            Caret.SelectionLength = iLen - iPos;
        }

        /// <summary>
        /// Maps each referenced object id to the raw number text of the paragraph that references
        /// it. If an id appears under several paragraphs, the later one wins. The map is empty when
        /// the first element is not a paragraph delimiter.
        /// </summary>
        public Dictionary<McObjectId, String> GetRefObjectsFromPoints()
        {
            var dictRefObjAndRefText = new Dictionary<McObjectId, String>();
            if (Document.Elements.Count < 1 || !(Document.Elements[0] is ParagraphDelimiter))
                return dictRefObjAndRefText;

            for (ParagraphDelimiter par = Document.Elements[0] as ParagraphDelimiter; par != null; par = par.NextParagraph)
            {
                var lRefObj = par.GetReferencedElems();

                if (lRefObj.Count > 0)
                {
                    var refText = par.GetRawNumber();
                    foreach (var objId in lRefObj)
                    {
                        if (dictRefObjAndRefText.ContainsKey(objId))
                            dictRefObjAndRefText[objId] = refText;
                        else
                            dictRefObjAndRefText.Add(objId, refText);
                    }
                }
            }

            return dictRefObjAndRefText;
        }

        /// <summary>
        /// Reattaches each id to the first paragraph whose raw number equals the saved text. The
        /// match is by number text, not paragraph identity, and ids whose number no longer exists
        /// are dropped.
        /// </summary>
        public void SetRefObjectsToPoints(Dictionary<McObjectId, String> dictRefObj)
        {
            if (Document.Elements.Count < 1 || !(Document.Elements[0] is ParagraphDelimiter))
                return;

            foreach (var refObjId in dictRefObj.Keys)
            {
                var refText = dictRefObj[refObjId];
                for (ParagraphDelimiter par = Document.Elements[0] as ParagraphDelimiter; par != null; par = par.NextParagraph)
                    if (par.GetRawNumber().Equals(refText))
                    {
                        par.AddReferencedElem(refObjId);
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns the input unchanged when it does not parse as RTF. Otherwise it strips embeds,
        /// loads the rest into a temporary RichEdit, and concatenates block text plus text elements
        /// as embedded RTF or as plain text. With bSaveScripts, the trailing control word ends
        /// super- and subscript after the value.
        /// </summary>
        public static string GetFormattedEmbdValue(string sRtfVal, bool bSaveScripts)
        {
            var sRetVal = new System.Text.StringBuilder();
            if (Pelvira.Text.RTF.Node.Parse(sRtfVal, true) != null)
            {
                sRtfVal = RichEditContentConverter.RemoveEmbds(sRtfVal);
                using (RichEdit embdVal = new RichEdit())
                {
                    embdVal.Rtf = sRtfVal;
                    var embdValElems = embdVal.Document.Elements;
                    for (int i = 0; i < embdValElems.Count; i++)
                    {
                        if (embdValElems[i] is PrintBlock)
                            sRetVal.Append((embdValElems[i] as PrintBlock).ToString());
                        if (embdValElems[i] is PrintText)
                            if (bSaveScripts)
                                sRetVal.Append((embdValElems[i] as PrintText).ToRtfInEmbedding());
                            else
                                sRetVal.Append((embdValElems[i] as PrintText).ToString());
                    }
                    if (bSaveScripts)
                        sRetVal.Append(@"\nosupersub ");
                }
            }
            else
                return sRtfVal;
            return sRetVal.ToString();
        }
        /// <summary>
        /// Callers request kept script formatting only when the caret itself is not in sub- or
        /// superscript. The form is shown and refreshed even if nothing was selected.
        /// </summary>
        public void EmbedGeometryFromDraw()
        {
            var selectedObjectGeomId = McObjectManager.SelectObject(RichEditResources.ObjectSelection);
            
            if (!selectedObjectGeomId.IsNull)
            {
                McEmbed value = McEmbedHelper.MakeGeometryRef(selectedObjectGeomId);
                var bIsFormattedText = Caret.IsSubscript || Caret.IsSuperscript;
                var formattedValue = GetFormattedEmbdValue(value.Value, !bIsFormattedText);

                value.Value = formattedValue;

                InsertReference(value);
            }
            Helpers.ShowForm(this);
            Refresh();
        }
        /// <summary>
        /// Requires EntityObject to be set. It returns silently if the field cannot be added or its
        /// value cannot be read.
        /// </summary>
        public void EmbedField()
        {
            string eeuid;
            string sFieldValue;
            if (!EntityObject.DbEntity.AddField(IntPtr.Zero, out eeuid))
                return;
            if (!EntityObject.DbEntity.GetFieldValue(eeuid, out sFieldValue))
                return;
             
            var bIsFormattedText = Caret.IsSubscript || Caret.IsSuperscript;
            sFieldValue = GetFormattedEmbdValue(sFieldValue, !bIsFormattedText);
            
            if (sFieldValue != "" || sFieldValue != string.Empty)
            {
                McEmbed value = Pelvira.Text.McEmbedHelper.MakeFieldRef(1, sFieldValue);
                InsertReference(value);
            }

            Refresh();
        }
        /// <summary>
        /// Only an OK result builds and inserts the hyperlink embed, using the dialog's address and
        /// its formatted display text.
        /// </summary>
        public void EmbedHyperlink()
        {
            using (var f = new HyperlinkForm())
            {
                var result = f.ShowDialog(this);
                if (result == DialogResult.OK)
                {
                    McEmbed hyperlinkEmbd = new McEmbed(); ;
                    var bIsFormattedText = Caret.IsSubscript || Caret.IsSuperscript;
                    var formattedValue = GetFormattedEmbdValue(f.LinkValue, !bIsFormattedText);
                    hyperlinkEmbd = McEmbedHelper.MakeHyperlinkRef(f.LinkAddress, formattedValue);
                    InsertReference(hyperlinkEmbd);
                    Refresh();
                    f.Close();
                }
            }
        }

        /// <summary>
        /// Only OLE-type embeds are edited. Those without an mcobj field go to editEmbeddedObject,
        /// and the rest go to editEmbeddedObjectDeprecated.
        /// </summary>
        void EditEmbedGeometry(McEmbededBlock embdGeom)
        {
            if (embdGeom.EmbedType != McEmbedType.OleObject)
                return;
            if (String.IsNullOrEmpty(McEmbedHelper.GetEmbedFieldInfo(embdGeom.Source, "mcobj")))
            {
                editEmbeddedObject(embdGeom);
                return;
            }
            else
                editEmbeddedObjectDeprecated(embdGeom);
        }

        /// <summary>
        /// Handles clicks on embedded blocks of a bound entity. Hyperlinks open through
        /// Process.Start, objects with an mcobj tag go to EditEmbedGeometry, and other references
        /// are resolved to an object id that the active view then shows.
        /// </summary>
        private void ClickOnLink(EventArgs<PrintElement> linkedElement)
        {
            if (EntityObject == null)
                return;

            if (linkedElement.Value is McEmbededBlock)
            {
                McEmbededBlock block = linkedElement.Value as McEmbededBlock;
                // Если это Embed объект-МапиКАДа, редактируем его.
                bool isEmbedObject = block.Source.Fragments.Any(el => el is Pelvira.Text.RTF.Tag && (el as Pelvira.Text.RTF.Tag).Name == "mcobj");

                if (McEmbedHelper.IsEmbedHyperlink(block.Source))
                {
                    // The address node is the child node carrying an mcaddress tag, or failing
                    // that an mchref tag.
                    var hyperlikNode = block.Source.Fragments.FirstOrDefault(el => el is Pelvira.Text.RTF.Node
                        && (el as Pelvira.Text.RTF.Node).Fragments.Any(elnode => elnode is Pelvira.Text.RTF.Tag
                            && (elnode as Pelvira.Text.RTF.Tag).Name == "mcaddress"));

                    if (hyperlikNode == null)
                        hyperlikNode = block.Source.Fragments.FirstOrDefault(el => el is Pelvira.Text.RTF.Node
                        && (el as Pelvira.Text.RTF.Node).Fragments.Any(elnode => elnode is Pelvira.Text.RTF.Tag
                            && (elnode as Pelvira.Text.RTF.Tag).Name == "mchref"));
                    if (hyperlikNode is Pelvira.Text.RTF.Node)
                    {
                        var address = "";
                        var node = hyperlikNode as Pelvira.Text.RTF.Node;
                        // The address is the concatenated Plain fragments from index 3 on. Only
                        // http, https or mailto addresses are opened, and any exception from
                        // starting them is swallowed.
                        for (int i = 3; i < node.Fragments.Count; i++)
                        {
                            if (node.Fragments[i] is Plain)
                            {
                                address += (node.Fragments[i] as Plain).Text;
                            }
                        }
                        try
                        {
                            Uri linkUri;
                            if (TryGetBrowsableUri(address, out linkUri))
                                Process.Start(linkUri.AbsoluteUri);
                        }
                        catch (System.Exception e)
                        {

                        }
                    }
                    return;
                }

                if (isEmbedObject)
                {
                    EditEmbedGeometry(block);
                    return;
                }

                McObjectId objId = McObjectId.Null;
                McEmbededBlock embeddedBlock = linkedElement.Value as McEmbededBlock;
                // Geometry embeds carry the object GUID in mcobj, and new Guid throws a
                // FormatException if it is malformed. Other embeds carry a numeric mcid that is
                // looked up in the entity's reference info.
                if (embeddedBlock.EmbedType == McEmbedType.Geometry)
                {
                    var fieldValue = McEmbedHelper.GetEmbedFieldInfo(embeddedBlock.Source, "mcobj");
                    objId = new McObjectId(new Guid(fieldValue));
                }
                else
                {
                    uint id = 0;

                    if (uint.TryParse(McEmbedHelper.GetEmbedFieldInfo(embeddedBlock.Source, "mcid"), out id))
                    {
                        ReferenceInfo refInfo;
                        EntityObject.DbEntity.GetReferenceInfo(id, out refInfo);
                        objId = refInfo.SourceObjectId;
                    }
                }

                // The view is moved only when the id is set, the object still exists, and there is
                // an active document with an active view.
                if (!objId.IsNull && McObjectManager.GetObject(objId) != null &&
                    McDocument.ActiveDocument != null && McDocument.ActiveDocument.ActiveView != null)
                    McDocument.ActiveDocument.ActiveView.MakeObjectVisible(objId);
            }
        }

        /// <summary>
        /// Trims the address and accepts only absolute URIs with an http, https or mailto scheme. A
        /// bare file name fails TryCreate, and an absolute file URI fails the scheme test.
        /// </summary>
        private static bool TryGetBrowsableUri(string address, out Uri uri)
        {
            uri = null;
            if (string.IsNullOrWhiteSpace(address))
                return false;
            if (!Uri.TryCreate(address.Trim(), UriKind.Absolute, out uri))
                return false;
            return uri.Scheme == Uri.UriSchemeHttp
                || uri.Scheme == Uri.UriSchemeHttps
                || uri.Scheme == Uri.UriSchemeMailto;
        }

        /// <summary>
        /// Rebuilds an entity from the embed's class GUID and serialised stream, then places it in
        /// the drawing with the form hidden. It is added to the container only for the duration of
        /// the placement and disposed afterwards.
        /// </summary>
        private void extractEmbeddedObject(McEmbededBlock embeddedBlock)
        {
            var embededNode = embeddedBlock.Source;
            var guid = Guid.Empty;
            var sgeometryClass = McEmbedHelper.GetEmbedFieldInfo(embededNode, "mcclass");
            if (string.IsNullOrEmpty(sgeometryClass)) return;
            
            // Backslashes are removed from the class field before it is parsed as a GUID.
            guid = new Guid(Util.ObjectToString(sgeometryClass.Replace("\\", "")));
            var sgeometryStream = McEmbedHelper.GetEmbedFieldInfo(embededNode, "mcstream");
            if (string.IsNullOrEmpty(sgeometryStream)) return;

            using (var mcEnt = GeometrySerializator.DeserializeObject(guid, sgeometryStream) as McEntity)
            {
                if (mcEnt == null) return;
                McObjectManager.Add2Container(mcEnt);

                Helpers.HideForm(this);
                mcEnt.PlaceObject(McEntity.PlaceFlags.ExplodePMCObject);
                Helpers.ShowForm(this);

                McObjectManager.RemoveFromContainer(mcEnt.ID);
            }
        }

        /// <summary>
        /// Changes only OLE-type embeds. The old alignment is captured before the History entry so
        /// that undo can restore it.
        /// </summary>
        void setVerticalAlignmemtToEmbedObject(McEmbededBlock embdBlock, VerticalAlignment va)
        {
            if (embdBlock == null)
                return;

            if (embdBlock.EmbedType != McEmbedType.OleObject)
                return;

            VerticalAlignment vaOld = embdBlock.Alignment;

            history.ExecuteAndStore(
                () =>
                {
                    embdBlock.Alignment = vaOld;
                },
                () =>
                {
                    embdBlock.Alignment = va;
                });

        }

        /// <summary>
        /// true maps to StyleOverriding.Inherit and false to StyleOverriding.None. Undo restores
        /// the value captured before the change.
        /// </summary>
        private void setStyleOverridingToEmbedObject(McEmbededBlock embdBlock, bool bUseOwnStyle)
        {
            if (embdBlock == null)
                return;

            if (embdBlock.EmbedType != McEmbedType.OleObject)
                return;


            StyleOverriding soOld = embdBlock.UseOwnStyle;
            history.ExecuteAndStore(() => {
                embdBlock.UseOwnStyle = soOld;
            }, () => {
                embdBlock.UseOwnStyle = bUseOwnStyle ? StyleOverriding.Inherit : StyleOverriding.None;
            });


        }

    }
}
