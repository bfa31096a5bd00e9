using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using Pelvira;
using Pelvira.Text;
using Pelvira.WinForms.Controls;


namespace Pelvira.WinForms
{
    /// <summary>
    /// Caret, Document, History, Numeration and the descriptor ID properties used here are not
    /// declared in this class and come from the RichEdit base; the properties below mostly forward
    /// to Caret or to paragraph Properties.
    /// </summary>
    public class NoteRichEdit : Pelvira.WinForms.Controls.RichEdit
    {
        /// <summary>
        /// Left indent used by SetDefaultIndents and given to new header paragraphs; it is also
        /// truncated to int when seeding a new numeration descriptor's level indents, so 3f becomes
        /// 3.
        /// </summary>
        public float DefaultLineIndent = 3f;

        /// <summary>
        /// First-line indent: SetDefaultIndents adds DefaultLineIndent to it (18 + 3 = 21), while
        /// InsertTitle stores it unchanged (18); it is truncated to int for descriptor level
        /// indents.
        /// </summary>
        public float DefaultFirstLineIndent = 18f;

        /// <summary>
        /// Backing flag for IsReadOnly; the mouse and key overrides test this field directly rather
        /// than the property.
        /// </summary>
        private bool _isReadOnly;

        /// <summary>
        /// Setting true hides the caret and switches the input overrides to viewer behaviour, where
        /// a left press selects whole paragraphs and keys are ignored; setting false shows the
        /// caret again.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }

            set
            {
                _isReadOnly = value;
                Caret.ShowCaret = !value;
            }
        }

        /// <summary>
        /// The base mouse-move handling, which would extend a selection, runs only when editable;
        /// in read-only mode each move with the left button held raises ParagraphDrags once, so a
        /// drag of the paragraph selected in OnMouseDown can be started by a subscriber.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (!_isReadOnly)
            {
                base.OnMouseMove(e);
                return;
            }

            if (e.Button == MouseButtons.Left)
            {
                ParagraphDrags?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Raised only from OnMouseMove, only in read-only mode with the left button down; the
        /// sender is this control and the args are empty.
        /// </summary>
        public event EventHandler ParagraphDrags;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Focus is taken on every press, before the mode check, so that both modes receive
            // keyboard input afterwards.
            Focus();
            // Editable mode, and right clicks in read-only mode, get the base behaviour, so the
            // context menu keeps working while the text is locked.
            if (!_isReadOnly || (_isReadOnly && e.Button == MouseButtons.Right))
            {
                base.OnMouseDown(e);
                return;
            }

            // Read-only left or middle press: the point is mapped to a text index, and when
            // pointToTextpos sets bReplaceClosestChar the caret goes one position past that index,
            // otherwise onto it.
            bool bReplaceClosestChar;
            int iPoint = this.pointToTextpos(e.Location, out bReplaceClosestChar);
            if (bReplaceClosestChar)
                Caret.Position = iPoint + 1;
            else
                Caret.Position = iPoint;

            // The paragraph at the new caret position is then selected through
            // SelectCurrentParagraph with NonNumeratedParsMode.Include and the control is redrawn.
            SelectCurrentParagraph(NonNumeratedParsMode.Include);
            Refresh();
        }

        /// <summary>
        /// In read-only mode the base click handler does not run, so the selection made in
        /// OnMouseDown is not altered by the click.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (!_isReadOnly)
            {
                base.OnMouseClick(e);
            }
        }

        /// <summary>
        /// Mouse-up is skipped in read-only mode for the same reason as the click.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (!_isReadOnly)
            {
                base.OnMouseUp(e);
            }
        }

        /// <summary>
        /// While read-only every key-down is dropped, including those forwarded through
        /// CallKeyDown.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (!_isReadOnly)
            {
                base.OnKeyDown(e);
            }
        }

        /// <summary>
        /// Forwards an external key event through OnKeyDown so the read-only check still applies to
        /// it.
        /// </summary>
        public void CallKeyDown(KeyEventArgs e)
        {
            this.OnKeyDown(e);
        }

        /// <summary>
        /// Forwards an external key press through OnKeyPress and its read-only check.
        /// </summary>
        public void CallKeyPress(KeyPressEventArgs e)
        {
            this.OnKeyPress(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!_isReadOnly)
            {
                base.OnKeyPress(e);
            }
        }

        public NoteRichEdit() : base() { }

        public NoteRichEdit(ContextMenuCommandsDelegate comDelegate) : base(comDelegate) { }

        public void SetDefaultIndents()
        {
            LineIndent = DefaultLineIndent;
            FirstLineIndent = DefaultFirstLineIndent + DefaultLineIndent;
            TabIndent = null;
        }

        /// <summary>
        /// LineSpacing, LineIndent, FirstLineIndent and TabIndent only forward to the caret, so
        /// which paragraphs they affect is decided by the Caret implementation.
        /// </summary>
        public float LineSpacing
        {
            set { Caret.LineSpacing = value; }
            get { return Caret.LineSpacing; }
        }

        public float LineIndent
        {
            set { Caret.LineIndent = value; }
            get { return Caret.LineIndent; }
        }

        public float FirstLineIndent
        {
            set { Caret.FirstLineIndent = value; }
            get { return Caret.FirstLineIndent; }
        }

        public float? TabIndent
        {
            set { Caret.TabIndent = value; }
            get { return Caret.TabIndent; }
        }

        /// <summary>
        /// With no selection only the caret paragraph changes; with a selection each paragraph
        /// returned by GetSelectedParagraphs changes. Paragraphs already holding the value are not
        /// written to. The getter always reports the caret paragraph, even when a selection spans
        /// paragraphs with different values.
        /// </summary>
        public float SpacingBefore
        {
            set
            {
                if (Caret.SelectionLength == 0)
                {
                    if (value != Caret.CurrentParagraph.Properties.SpacingBefore)
                    {
                        Caret.CurrentParagraph.Properties.SpacingBefore = value;
                    }
                }
                else
                {
                    IEnumerable<Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter> pars = Caret.GetSelectedParagraphs();
                    foreach (Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter pd in pars)
                    {
                        if (value != pd.Properties.SpacingBefore)
                        {
                            pd.Properties.SpacingBefore = value;
                        }
                    }
                }
            }

            get { return Caret.CurrentParagraph.Properties.SpacingBefore; }
        }

        /// <summary>
        /// Same rule as SpacingBefore: the caret paragraph alone without a selection, every
        /// selected paragraph with one, writes skipped where the value already matches, getter
        /// reading the caret paragraph.
        /// </summary>
        public Pelvira.Text.HorizontalAlignment HorizontalAlignment
        {
            set
            {
                if (Caret.SelectionLength == 0)
                {
                    if (value != Caret.CurrentParagraph.Properties.HorizontalAlignment)
                    {
                        Caret.CurrentParagraph.Properties.HorizontalAlignment = value;
                    }
                }
                else
                {
                    IEnumerable<Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter> pars = Caret.GetSelectedParagraphs();
                    foreach (Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter pd in pars)
                    {
                        if (value != pd.Properties.HorizontalAlignment)
                        {
                            pd.Properties.HorizontalAlignment = value;
                        }
                    }
                }
            }

            get { return Caret.CurrentParagraph.Properties.HorizontalAlignment; }
        }

        /// <summary>
        /// True only when Elements[0] is a paragraph delimiter and every later element is a
        /// PrintText whose text is null, whitespace or a single NUL character; any other element
        /// kind after the first makes it false. A null or empty element list also returns false, so
        /// "empty" here means one paragraph holding no visible text.
        /// </summary>
        public bool VisibleTextIsEmpty()
        {
            if (Document.Elements != null && Document.Elements.Count > 0)
            {
                if (Document.Elements[0] is Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter)
                {
                    for (int o = 1; o < Document.Elements.Count; o++)
                    {
                        if (Document.Elements[o] is Pelvira.WinForms.Controls.RichEdit.PrintText)
                        {
                            // A lone NUL character counts as empty text, like whitespace.
                            if (!(Document.Elements[o] as Pelvira.WinForms.Controls.RichEdit.PrintText).Text.IsNullOrWhiteSpace() &&
                                (Document.Elements[o] as Pelvira.WinForms.Controls.RichEdit.PrintText).Text != "\u0000")
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Refreshes the cached descriptor IDs, then maps the caret paragraph's style to a mode:
        /// Arabic with "." gives DecimalWithDot, with ")" DecimalWithBracket, with an empty postfix
        /// Decimal, and Bullet and HyphenBullet map directly. A missing paragraph, a non-Base
        /// paragraph, ID 0, an unknown ID, an out-of-range level or any other type and postfix
        /// (Arabic with "-", say) all give None.
        /// </summary>
        public NoteRichEditNumerationMode GetNumeration()
        {
            FillNumDescriptorID();
            NoteRichEditNumerationMode resultMode = NoteRichEditNumerationMode.None;
            Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter pd = this.Caret.CurrentParagraph;
            if (pd == null)
            {
                return resultMode;
            }

            if (pd.Properties.Type != Pelvira.WinForms.Controls.ParagraphType.Base || pd.Properties.NumerationDescriptorID == 0)
            {
                return resultMode;
            }

            Pelvira.WinForms.Controls.RichEdit.NumerationDescriptor numDesc = null;
            if (this.Document.NumerationDescriptors.TryGetValue(pd.Properties.NumerationDescriptorID, out numDesc))
            {
                // The level can be -1 (PasteNote sets that) or beyond the descriptor's levels;
                // both give None instead of an index exception.
                int iNumLevel = pd.Properties.NumerationLevel;
                if (iNumLevel < 0 || iNumLevel >= numDesc.Levels.Length)
                {
                    return resultMode;
                }

                Pelvira.WinForms.Controls.NumberType numbType = numDesc.Levels[iNumLevel].Mode;
                string sPostfix = numDesc.GetLevelPostfix(iNumLevel);
                if (numbType == Pelvira.WinForms.Controls.NumberType.Arabic && sPostfix == ".")
                {
                    return NoteRichEditNumerationMode.DecimalWithDot;
                }
                else if (numbType == Pelvira.WinForms.Controls.NumberType.Arabic && sPostfix == ")")
                {
                    return NoteRichEditNumerationMode.DecimalWithBracket;
                }
                else if (numbType == Pelvira.WinForms.Controls.NumberType.Arabic && Util.IsEmpty(sPostfix))
                {
                    return NoteRichEditNumerationMode.Decimal;
                }
                else if (numbType == Pelvira.WinForms.Controls.NumberType.Bullet)
                {
                    return NoteRichEditNumerationMode.Bullet;
                }
                else if (numbType == Pelvira.WinForms.Controls.NumberType.HyphenBullet)
                {
                    return NoteRichEditNumerationMode.HyphenBullet;
                }
            }
            return resultMode;
        }

        /// <summary>
        /// Shifts left indents by value, which may be negative, and returns false without changing
        /// anything when a paragraph fails the check. A paragraph passes when LineIndent +
        /// FirstLineIndent + value and LineIndent + value are both above 0 and at most
        /// WordWrapWidth. Example: LineIndent 3, FirstLineIndent 18, value -5 gives 16 and -2, so
        /// the shift is refused.
        /// </summary>
        public bool AddLineIndents(float value)
        {
            if (Caret.SelectionLength == 0)
            {
                // With numbering active and no selection the whole document moves from the caret's
                // level downward: every paragraph whose level is at or deeper than the caret
                // paragraph's is checked, then shifted, while shallower levels stay put.
                if (Numeration != NumerationMode.None)
                {
                    int iCurLevel = this.Caret.CurrentParagraph.Properties.NumerationLevel;
                    Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter pd = this.Document.Elements[0] as Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter;
                    while (pd != null)
                    {
                        bool indentAboveZero = pd.Properties.LineIndent + pd.Properties.FirstLineIndent + value > 0;
                        indentAboveZero &= (pd.Properties.LineIndent + value > 0);
                        bool indentWithinWrapWidth = pd.Properties.LineIndent + pd.Properties.FirstLineIndent + value <= Document.WordWrapWidth;
                        indentWithinWrapWidth &= (pd.Properties.LineIndent + value <= Document.WordWrapWidth);
                        if (!indentAboveZero || !indentWithinWrapWidth)
                        {
                            // A shallower paragraph that would fail the check does not block the
                            // shift, because it is not moved in the second pass.
                            if (pd.Properties.NumerationLevel >= iCurLevel)
                            {
                                return false;
                            }
                        }

                        pd = pd.NextParagraph;
                    }

                    // Every paragraph is validated before any is changed, so the shift is all or
                    // nothing.
                    pd = this.Document.Elements[0] as Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter;
                    while (pd != null)
                    {
                        if (pd.Properties.NumerationLevel >= iCurLevel)
                        {
                            pd.Properties.LineIndent += value;
                        }

                        pd = pd.NextParagraph;
                    }
                }
                else if (Numeration == NumerationMode.None)
                {
                    Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter pd = this.Caret.CurrentParagraph;
                    bool indentAboveZero = pd.Properties.LineIndent + pd.Properties.FirstLineIndent + value > 0;
                    indentAboveZero &= (pd.Properties.LineIndent + value > 0);
                    bool indentWithinWrapWidth = pd.Properties.LineIndent + pd.Properties.FirstLineIndent + value <= Document.WordWrapWidth;
                    indentWithinWrapWidth &= (pd.Properties.LineIndent + value <= Document.WordWrapWidth);
                    if (!indentAboveZero || !indentWithinWrapWidth)
                    {
                        return false;
                    }

                    this.Caret.CurrentParagraph.Properties.LineIndent += value;
                }
                return true;
            }

            // With a selection the numbering levels are ignored: every selected paragraph is
            // validated in the first loop, and only if all pass does the second loop shift them.
            IEnumerable<Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter> pars = this.Caret.GetSelectedParagraphs();
            foreach (Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter pard in pars)
            {
                bool indentAboveZero = pard.Properties.LineIndent + pard.Properties.FirstLineIndent + value > 0;
                indentAboveZero &= (pard.Properties.LineIndent + value > 0);
                bool indentWithinWrapWidth = pard.Properties.LineIndent + pard.Properties.FirstLineIndent + value <= Document.WordWrapWidth;
                indentWithinWrapWidth &= (pard.Properties.LineIndent + value <= Document.WordWrapWidth);
                if (!indentAboveZero || !indentWithinWrapWidth)
                {
                    return false;
                }
            }

            foreach (Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter pard in pars)
            {
                pard.Properties.LineIndent += value;
            }

            return true;
        }

        /// <summary>
        /// Selects pdToSelect by character offsets: the start is the summed length of all print
        /// elements before it, and the end starts at start plus the delimiter's own length and
        /// grows over the following elements that hasUnnumParagraphs accepts. It returns without
        /// touching the selection when the document is missing or empty or does not contain the
        /// paragraph.
        /// </summary>
        public void SelectParagraph(ParagraphDelimiter pdToSelect, NonNumeratedParsMode mode)
        {
            if (Document == null)
            {
                return;
            }
            if (Document.Elements == null)
            {
                return;
            }
            if (Document.Elements.Count < 1)
            {
                return;
            }
            if (!Document.Elements.Contains(pdToSelect))
            {
                return;
            }

            // Decides whether element j still belongs to the selection: in Include mode the
            // selection runs on through unnumbered paragraphs and stops only at a numbered
            // delimiter; in any other mode it stops at the next delimiter of any kind. An index
            // past the end returns false.
            Func<int, bool> hasUnnumParagraphs = (int j) =>
            {
                if (j >= Document.Elements.Count)
                    return false;

                if (mode != NonNumeratedParsMode.Include)
                {
                    if (Document.Elements[j] is ParagraphDelimiter)
                        return false;
                }
                else
                {
                    if (Document.Elements[j] is ParagraphDelimiter &&
                        (Document.Elements[j] as ParagraphDelimiter).IsNumerated())
                        return false;
                }

                return true;
            };

            // Example with elements [P0 length 1, text length 5, P1 length 1, text length 4]:
            // selecting P1 gives start 1 + 5 = 6, end 6 + 1 = 7, then 7 + 4 = 11, so
            // SelectionLength is 5.
            int iSelStart = 0;
            int iEnd = 0;
            int iCurPos = 0;
            while (iCurPos < Document.Elements.Count)
            {
                if (Document.Elements[iCurPos] == pdToSelect)
                {
                    iEnd = iSelStart + pdToSelect.Length;
                    break;
                }

                if (Document.Elements[iCurPos] is Pelvira.WinForms.Controls.RichEdit.PrintElement)
                {
                    iSelStart += (Document.Elements[iCurPos] as Pelvira.WinForms.Controls.RichEdit.PrintElement).Length;
                }

                iCurPos++;
            }

            // Steps past pdToSelect itself, whose length is already in iEnd.
            iCurPos++;
            while (iCurPos < Document.Elements.Count && hasUnnumParagraphs(iCurPos))
            {
                if (Document.Elements[iCurPos] is Pelvira.WinForms.Controls.RichEdit.PrintElement)
                {
                    iEnd += (Document.Elements[iCurPos] as Pelvira.WinForms.Controls.RichEdit.PrintElement).Length;
                }

                iCurPos++;
            }

            Caret.SelectionStart = iSelStart;
            Caret.SelectionLength = iEnd - iSelStart;
        }

        /// <summary>
        /// Deletes whole paragraphs: with no selection the caret paragraph is selected through
        /// SelectCurrentParagraph(mode); with a selection it is widened to paragraph bounds by one
        /// of the two branches below. The deletion itself is a Backspace on that selection.
        /// </summary>
        public void RemoveParagraph(NonNumeratedParsMode mode)
        {
            if (Caret.SelectionLength == 0)
            {
                SelectCurrentParagraph(mode);
            }
            else
            {
                int iSelStart = 0;
                int iSelEnd = 0;
                int iCurPos = 0;

                // A negative SelectionLength branch: the start is the offset of the caret
                // element's first character, walked back over the paragraph's elements and finally
                // over its delimiter, so it lands on the caret paragraph's delimiter.
                if (Caret.SelectionLength < 0)
                {
                    iSelStart = Caret.Position - Caret.PositionInElement;
                    iCurPos = Caret.CurrentElementIndex - 1;
                    while (iCurPos >= 0 && !(Document.Elements[iCurPos] is ParagraphDelimiter) && iSelStart >= 0)
                    {
                        if (Document.Elements[iCurPos] is Pelvira.WinForms.Controls.RichEdit.PrintElement)
                            iSelStart -= (Document.Elements[iCurPos] as Pelvira.WinForms.Controls.RichEdit.PrintElement).Length;
                        iCurPos--;
                    }
                    // The loop stops on the delimiter without subtracting it, so its length is
                    // taken off here.
                    iSelStart -= (Document.Elements[iCurPos] as Pelvira.WinForms.Controls.RichEdit.PrintElement).Length;

                    // The end walks forward from the caret element, adding lengths, and stops at
                    // the first delimiter met after the running offset has passed
                    // Caret.SelectionStart.
                    iSelEnd = Caret.Position - Caret.PositionInElement;
                    iCurPos = Caret.CurrentElementIndex;
                    bool passedSelectionStart = false;
                    while (iCurPos < Document.Elements.Count && !(Document.Elements[iCurPos] is ParagraphDelimiter && passedSelectionStart))
                    {
                        if (Document.Elements[iCurPos] is Pelvira.WinForms.Controls.RichEdit.PrintElement)
                            iSelEnd += (Document.Elements[iCurPos] as Pelvira.WinForms.Controls.RichEdit.PrintElement).Length;
                        iCurPos++;
                        if (iSelEnd > Caret.SelectionStart)
                        {
                            passedSelectionStart = true;
                        }
                    }

                    Caret.SelectionStart = iSelStart;
                    Caret.SelectionLength = iSelEnd - iSelStart;
                }
                else
                {
                    // Positive branch: from a base offset derived from the caret position and the
                    // current element's length, lengths are subtracted backward until a delimiter
                    // is met after the running offset has reached Caret.SelectionStart or below;
                    // that delimiter's length is then subtracted as well.
                    iSelStart = Caret.Position - (Caret.CurrentElement is Pelvira.WinForms.Controls.RichEdit.PrintElement ? (Caret.CurrentElement as Pelvira.WinForms.Controls.RichEdit.PrintElement).Length - Caret.PositionInElement : 0);
                    iCurPos = Caret.CurrentElementIndex;
                    bool passedSelectionStart = false;
                    while (iCurPos >= 0 && !(Document.Elements[iCurPos] is ParagraphDelimiter && passedSelectionStart))
                    {
                        if (Document.Elements[iCurPos] is Pelvira.WinForms.Controls.RichEdit.PrintElement)
                            iSelStart -= (Document.Elements[iCurPos] as Pelvira.WinForms.Controls.RichEdit.PrintElement).Length;
                        iCurPos--;
                        if (iSelStart <= Caret.SelectionStart)
                        {
                            passedSelectionStart = true;
                        }
                    }
                    iSelStart -= (Document.Elements[iCurPos] as Pelvira.WinForms.Controls.RichEdit.PrintElement).Length;

                    // The end adds the lengths of the elements after the caret element up to the
                    // next delimiter, so it stops at the end of the caret paragraph.
                    iSelEnd = Caret.Position - (Caret.CurrentElement is Pelvira.WinForms.Controls.RichEdit.PrintElement ? (Caret.CurrentElement as Pelvira.WinForms.Controls.RichEdit.PrintElement).Length - Caret.PositionInElement : 0);
                    iCurPos = Caret.CurrentElementIndex + 1;
                    while (iCurPos < Document.Elements.Count && !(Document.Elements[iCurPos] is ParagraphDelimiter))
                    {
                        if (Document.Elements[iCurPos] is Pelvira.WinForms.Controls.RichEdit.PrintElement)
                            iSelEnd += (Document.Elements[iCurPos] as Pelvira.WinForms.Controls.RichEdit.PrintElement).Length;
                        iCurPos++;
                    }

                    Caret.SelectionStart = iSelStart;
                    Caret.SelectionLength = iSelEnd - iSelStart;
                }
            }

            // ProgramSelection is raised only for the Backspace call and lowered right after, so
            // the computed selection is what Backspace removes.
            Caret.ProgramSelection = true;
            Backspace();
            Caret.ProgramSelection = false;
        }

        /// <summary>
        /// Swaps the content of the caret paragraph with that of the next paragraph; both
        /// delimiters stay in place and only the elements between them move. Despite their names,
        /// LReplParagElems holds the caret paragraph's content and LCurParagElems the next
        /// paragraph's. In the last paragraph it returns with nothing changed.
        /// </summary>
        public void ReplacePointDown()
        {
            List<Pelvira.WinForms.Controls.RichEdit.Element> LReplParagElems = new List<Pelvira.WinForms.Controls.RichEdit.Element>();
            List<Pelvira.WinForms.Controls.RichEdit.Element> LCurParagElems = new List<Pelvira.WinForms.Controls.RichEdit.Element>();

            int iCurPos = this.Caret.CurrentElementIndex;
            // Walks back from the caret element to its paragraph's delimiter; this relies on a
            // delimiter existing at or before the caret element.
            while (!(this.Document.Elements[iCurPos] is Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter))
            {
                iCurPos--;
            }
            Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter pdCur = this.Document.Elements[iCurPos] as Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter;
            iCurPos++;
            int iNumPos = iCurPos;

            while (!(this.Document.Elements[iCurPos] is Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter))
            {
                LReplParagElems.Add(this.Document.Elements[iCurPos]);
                iCurPos++;
                // Running off the end before another delimiter means there is no next paragraph,
                // and the method returns before any edit.
                if (iCurPos >= this.Document.Elements.Count)
                {
                    return;
                }
            }
            int iReplParIndex = iCurPos;
            iCurPos++;
            while (!(this.Document.Elements[iCurPos] is Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter))
            {
                LCurParagElems.Add(this.Document.Elements[iCurPos]);
                iCurPos++;
                // The next paragraph may be the last one, so its content runs to the end of the
                // list.
                if (iCurPos >= this.Document.Elements.Count)
                {
                    break;
                }
            }

            Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter pdRepl = this.Document.Elements[iReplParIndex] as Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter;

            // The later range is replaced first so that iNumPos and iReplParIndex, which point
            // into the earlier part of the list, stay valid for the second replacement.
            this.Document.Elements.RemoveRange(iReplParIndex + 1, LCurParagElems.Count);
            this.Document.Elements.InsertRange(iReplParIndex + 1, LReplParagElems);
            this.Document.Elements.RemoveRange(iNumPos, iReplParIndex - iNumPos);
            this.Document.Elements.InsertRange(iNumPos, LCurParagElems);
            pdRepl.SwapReferencedElems(pdCur);
            // Elements[iNumPos - 1] is the caret paragraph's delimiter. Example with delimiters of
            // length 1, caret text "abc" and next text "de": the caret moves by 1 + 2 = 3, so an
            // offset k into "abc" stays k into "abc" after its new position behind the second
            // delimiter.
            int iLen = (this.Document.Elements[iNumPos - 1] as Pelvira.WinForms.Controls.RichEdit.PrintElement).Length;
            for (int i = 0; i < LCurParagElems.Count; i++)
            {
                if (LCurParagElems[i] is Pelvira.WinForms.Controls.RichEdit.PrintElement)
                {
                    iLen += (LCurParagElems[i] as Pelvira.WinForms.Controls.RichEdit.PrintElement).Length;
                }
            }
            this.Caret.Position += iLen;
        }

        /// <summary>
        /// Swaps the content of the caret paragraph with that of the previous paragraph, keeping
        /// both delimiters in place, so the caret paragraph's text moves up one paragraph.
        /// </summary>
        public void ReplacePointUp()
        {
            List<Pelvira.WinForms.Controls.RichEdit.Element> LReplParagElems = new List<Pelvira.WinForms.Controls.RichEdit.Element>();
            List<Pelvira.WinForms.Controls.RichEdit.Element> LCurParagElems = new List<Pelvira.WinForms.Controls.RichEdit.Element>();

            int iCurPos = this.Caret.CurrentElementIndex;
            while (!(this.Document.Elements[iCurPos] is Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter))
            {
                iCurPos--;
            }
            Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter pdCurrent = this.Document.Elements[iCurPos] as Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter;
            int iCurPar = iCurPos;

            iCurPos--;
            // Returns without change when the caret paragraph is the first one, or when it sits at
            // index 1, directly after the first delimiter.
            if (iCurPos <= 0)
                return;

            // Collects the previous paragraph's content backward; the first element found is added
            // and each later one is inserted at the front, so the list ends up in document order.
            // If the previous paragraph is empty the loop body never runs.
            while (!(this.Document.Elements[iCurPos] is Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter))
            {
                if (LReplParagElems.Count > 0)
                    LReplParagElems.Insert(0, Document.Elements[iCurPos]);
                if (LReplParagElems.Count == 0)
                    LReplParagElems.Add(Document.Elements[iCurPos]);
                iCurPos--;
            }
            Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter pdReplaced = this.Document.Elements[iCurPos] as Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter;

            // Index of the first content element of the previous paragraph.
            int iReplPar = iCurPos + 1;
            int iRowPos = iCurPar;
            iRowPos++;
            while (!(this.Document.Elements[iRowPos] is Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter))
            {
                LCurParagElems.Add(this.Document.Elements[iRowPos]);
                iRowPos++;
                if (iRowPos >= this.Document.Elements.Count)
                {
                    break;
                }
            }

            // The caret paragraph's range comes after the previous paragraph's, so it is edited
            // first to keep iReplPar valid.
            this.Document.Elements.RemoveRange(iCurPar + 1, LCurParagElems.Count);
            this.Document.Elements.InsertRange(iCurPar + 1, LReplParagElems);
            this.Document.Elements.RemoveRange(iReplPar, iCurPar - iReplPar);
            this.Document.Elements.InsertRange(iReplPar, LCurParagElems);
            pdReplaced.SwapReferencedElems(pdCurrent);
            // pdCurrent now follows the moved text. Its length plus the text moved down is
            // subtracted, so the caret follows the current text upward.
            int iLen = pdCurrent.Length;
            for (int i = 0; i < LReplParagElems.Count; i++)
            {
                if (LReplParagElems[i] is Pelvira.WinForms.Controls.RichEdit.PrintElement)
                {
                    iLen += (LReplParagElems[i] as Pelvira.WinForms.Controls.RichEdit.PrintElement).Length;
                }
            }
            this.Caret.Position -= iLen;
        }

        /// <summary>
        /// Undoable insert of optional text followed by an optional fraction at the caret,
        /// replacing any selection; it returns before creating a history entry when all three
        /// strings are null or whitespace. Caret, selection and the references from
        /// GetRefObjectsFromPoints are captured up front so the restoring lambda can put the
        /// removed text and the references back.
        /// </summary>
        public void InsertMaterial(string sText, string sNominator, string sDenominator)
        {
            bool textIsEmpty = sText.IsNullOrWhiteSpace();
            bool numIsEmpty = sNominator.IsNullOrWhiteSpace();
            bool denumIsEmpty = sDenominator.IsNullOrWhiteSpace();
            if (textIsEmpty & numIsEmpty & denumIsEmpty)
                return;

            int iPos = Caret.Position;
            int iCurrentSelLength = Caret.SelectionLength, iCurrentSelStart = Caret.SelectionStart;
            int iPastedSelLength = 0;

            var dictRefsToPar = GetRefObjectsFromPoints();
            List<Pelvira.WinForms.Controls.RichEdit.Element> elemsToDel = new List<Pelvira.WinForms.Controls.RichEdit.Element>();

            History.ExecuteAndStore(() =>
            {
                RestoreSelectedText(iPos, iPastedSelLength, iCurrentSelStart, iCurrentSelLength, elemsToDel);
                if (dictRefsToPar != null)
                    SetRefObjectsToPoints(dictRefsToPar);

                Refresh();
            }, () =>
            {
                // The selection is deleted first; iPos may move, so the caret is set to the
                // updated position before pasting.
                RemoveSelectedText(ref iPos, out elemsToDel);
                if (iPos != Caret.Position)
                    Caret.Position = iPos;

                // DocumentFont is saved and assigned back after the pastes, so it ends as it was
                // whatever the pastes and AddFraction did to it.
                Font f = DocumentFont;
                if (!textIsEmpty)
                    Caret.Paste(sText);

                if (!numIsEmpty || !denumIsEmpty)
                    AddFraction(sNominator, sDenominator, true);

                DocumentFont = f;
                // The pasted length is measured from iPos to the caret after the pastes; the
                // restoring lambda uses it to remove exactly what was inserted.
                Caret.SelectionStart = iPos;
                iPastedSelLength = Caret.Position - iPos;
                Refresh();
            });
        }

        /// <summary>
        /// Undoable fraction insert with the same capture, delete-selection and restore pattern as
        /// InsertMaterial; bDisplaySplitter decides whether a "|" is placed between numerator and
        /// denominator.
        /// </summary>
        public void InsertFraction(string sNominator, string sDenominator, bool bDisplaySplitter)
        {
            int iPos = Caret.Position;
            int iCurrentSelLength = Caret.SelectionLength, iCurrentSelStart = Caret.SelectionStart;
            int iPastedSelLength = 0;

            var dictRefsToPar = GetRefObjectsFromPoints();
            List<Pelvira.WinForms.Controls.RichEdit.Element> elemsToDel = new List<Pelvira.WinForms.Controls.RichEdit.Element>();

            History.ExecuteAndStore(() =>
            {
                RestoreSelectedText(iPos, iPastedSelLength, iCurrentSelStart, iCurrentSelLength, elemsToDel);
                if (dictRefsToPar != null)
                    SetRefObjectsToPoints(dictRefsToPar);

                Refresh();
            }, () =>
            {
                RemoveSelectedText(ref iPos, out elemsToDel);
                if (iPos != Caret.Position)
                    Caret.Position = iPos;

                AddFraction(sNominator, sDenominator, bDisplaySplitter);

                Caret.SelectionStart = iPos;
                iPastedSelLength = Caret.Position - iPos;
                Refresh();
            });
        }

        /// <summary>
        /// Builds a fraction from three pieces at the caret: the numerator is pasted, selected and
        /// made Superscript, an optional "|" follows, and the denominator is pasted, selected and
        /// made Subscript. A space with DocumentFont is then added so typing after the fraction is
        /// normal text. Example "3", "4", true gives superscript 3, plain |, subscript 4, then a
        /// space. The element lists from ApplyEffect are not used.
        /// </summary>
        public void AddFraction(string sNominator, string sDenominator, bool sDisplaySplitter)
        {
            string sSplitter = "|";
            int iPos = Caret.Position;

            Caret.Paste(sNominator);

            Caret.SelectionStart = iPos;
            Caret.SelectionLength = (Caret.Position - iPos);
            List<Pelvira.WinForms.Controls.RichEdit.Element> nomElemsToDel;
            Caret.ApplyEffect(Pelvira.WinForms.Controls.RichEdit.Effects.Superscript, out nomElemsToDel);

            if (sDisplaySplitter)
                Caret.Paste(sSplitter);

            int splitterIndex = -1;
            // The splitter's element index is remembered so its effects can be cleared at the end;
            // since it is pasted right after the superscript numerator it may carry that effect.
            if (sDisplaySplitter)
                splitterIndex = Caret.CurrentElementIndex;

            iPos = Caret.Position;
            Caret.Paste(sDenominator);
            Caret.SelectionStart = iPos;
            Caret.SelectionLength = (Caret.Position - iPos);
            Caret.ApplyEffect(Pelvira.WinForms.Controls.RichEdit.Effects.Subscript, out nomElemsToDel);

            // The selection is collapsed to the caret before the trailing space is pasted.
            Caret.SelectionStart = Caret.Position;
            Caret.SelectionLength = 0;
            Pelvira.WinForms.Controls.RichEdit.PrintText ptAdd = new Pelvira.WinForms.Controls.RichEdit.PrintText(Document) { Text = " " };
            Caret.Paste(ptAdd.Text);
            if (Caret.CurrentElement is Pelvira.WinForms.Controls.RichEdit.PrintElement)
            {
                (Caret.CurrentElement as Pelvira.WinForms.Controls.RichEdit.PrintElement).TextProperties.Font = DocumentFont;
            }

            // The remembered index is reused only if it is still in range and the element there is
            // still the "|" text; only then are its font effects reset to None.
            if (splitterIndex > -1 && splitterIndex < Document.Elements.Count)
            {
                Pelvira.WinForms.Controls.RichEdit.Element splitterElem = Document.Elements[splitterIndex];
                if (splitterElem is Pelvira.WinForms.Controls.RichEdit.PrintText && (splitterElem as Pelvira.WinForms.Controls.RichEdit.PrintText).Text == sSplitter)
                {
                    (splitterElem as Pelvira.WinForms.Controls.RichEdit.PrintElement).TextProperties.FontEffects = Pelvira.WinForms.Controls.RichEdit.Effects.None;
                }
            }
            Refresh();
        }

        /// <summary>
        /// Removes the header paragraphs at the start of the document, each a Header-type delimiter
        /// plus its elements up to the next delimiter, repeating while the new first element is
        /// another header delimiter. The removed elements are returned in their original order; the
        /// result is null when the document has no header. The selection is collapsed first and the
        /// caret set to 0 afterwards, since every offset has shifted.
        /// </summary>
        public List<Pelvira.WinForms.Controls.RichEdit.Element> DeleteTitle()
        {
            List<Pelvira.WinForms.Controls.RichEdit.Element> titleElements = null;
            if (Document.HasHeader)
            {
                if (Document == null || Document.Elements == null)
                {
                    return titleElements;
                }
                titleElements = new List<Pelvira.WinForms.Controls.RichEdit.Element>();
                if (Caret.SelectionLength != 0)
                {
                    Caret.SelectionLength = 0;
                }

                while (Document.Elements.Count > 0 && Document.Elements[0] is Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter &&
                      (Document.Elements[0] as Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter).Properties != null &&
                      (Document.Elements[0] as Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter).Properties.Type == Pelvira.WinForms.Controls.ParagraphType.Header)
                {
                    titleElements.Add(Document.Elements[0]);
                    Document.Elements.RemoveAt(0);

                    while (Document.Elements.Count > 0 && !(Document.Elements[0] is Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter))
                    {
                        titleElements.Add(Document.Elements[0]);
                        Document.Elements.RemoveAt(0);
                    }
                }

                this.Caret.Position = 0;
            }

            return titleElements;
        }

        public void InsertTitle()
        {
            if (!Document.HasHeader)
            {
                if (Document.Elements.Count == 0)
                {
                    return;
                }

                object firstPar = Document.Elements[0] as Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter;
                if (firstPar == null)
                {
                    return;
                }
                Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter newPar = new Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter(Document, Pelvira.WinForms.Controls.ParagraphType.Header);
                newPar.Properties.FirstLineIndent = DefaultFirstLineIndent;
                newPar.Properties.LineIndent = DefaultLineIndent;
                Pelvira.WinForms.Controls.RichEdit.PrintText emptyText = new Pelvira.WinForms.Controls.RichEdit.PrintText(Document) { Text = "" };
                Document.Elements.Insert(0, newPar);
                Document.Elements.Insert(1, emptyText);
                // After the insert MakeMiddle is called on the former first paragraph, with the
                // new header and that paragraph's NextParagraph as arguments.
                this.Caret.Position = 0;
                (firstPar as Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter).MakeMiddle(newPar, (firstPar as Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter).NextParagraph);
            }
        }

        /// <summary>
        /// Sets paragraphNumerated to the first delimiter in element order for which IsNumerated is
        /// true, or leaves it null when none is.
        /// </summary>
        public void GetFirstNumeratedPar(out ParagraphDelimiter paragraphNumerated)
        {
            paragraphNumerated = null;
            foreach (Pelvira.WinForms.Controls.RichEdit.Element elem in Document.Elements)
            {
                if (elem is Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter)
                {
                    if ((elem as Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter).IsNumerated())
                    {
                        paragraphNumerated = elem as Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the paragraph's elements up to, but not including, the next delimiter, with the
        /// delimiter itself first only in Include mode; null when the paragraph is not in the
        /// document.
        /// </summary>
        public List<Pelvira.WinForms.Controls.RichEdit.Element> GetParagraphElements(Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter paragraph, PasteParagraphElemsMode parMode)
        {
            int iPosOfParagraph = Document.Elements.IndexOf(paragraph);
            if (iPosOfParagraph > -1)
            {
                List<Pelvira.WinForms.Controls.RichEdit.Element> LElems = new List<Pelvira.WinForms.Controls.RichEdit.Element>();
                if (parMode == PasteParagraphElemsMode.Include)
                {
                    LElems.Add(Document.Elements[iPosOfParagraph]);
                }

                ++iPosOfParagraph;
                while (iPosOfParagraph < Document.Elements.Count)
                {
                    if (Document.Elements[iPosOfParagraph] is Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter)
                    {
                        break;
                    }

                    LElems.Add(Document.Elements[iPosOfParagraph]);
                    ++iPosOfParagraph;
                }
                return LElems;
            }
            return null;
        }

        /// <summary>
        /// Scans every descriptor and records its key in the cache property for its style: custom
        /// descriptors in CustomNumDescriptorID, others by the type and postfix of level 0. When
        /// several match one style, the last one enumerated wins. Styles with no matching
        /// descriptor keep their previous ID, since nothing is reset here, and an Arabic level with
        /// any other postfix is not recorded.
        /// </summary>
        public void FillNumDescriptorID()
        {
            foreach (KeyValuePair<int, Pelvira.WinForms.Controls.RichEdit.NumerationDescriptor> descrInfo in Document.NumerationDescriptors)
            {
                if (descrInfo.Value != null)
                {
                    NumerationDescriptor descr = descrInfo.Value;
                    if (descr.IsCustom())
                    {
                        CustomNumDescriptorID = descrInfo.Key;
                    }
                    else if (descr.Levels.Length > 0)
                    {
                        switch (descr.Levels[0].Mode)
                        {
                            case Pelvira.WinForms.Controls.NumberType.Arabic:
                                string sPostfix = descr.GetLevelPostfix(0);
                                if (sPostfix == ".")
                                {
                                    ArabicPointNumDescriptorID = descrInfo.Key;
                                }
                                else if (sPostfix == ")")
                                {
                                    ArabicBracketNumDescriptorID = descrInfo.Key;
                                }
                                else if (Util.IsEmpty(sPostfix))
                                {
                                    ArabicSimpleNumDescriptorID = descrInfo.Key;
                                }
                                break;
                            case Pelvira.WinForms.Controls.NumberType.Bullet:
                                BulletNumDescriptorID = descrInfo.Key;
                                break;
                            case Pelvira.WinForms.Controls.NumberType.HyphenBullet:
                                HyphenBulletNumDescriptorID = descrInfo.Key;
                                break;
                            default: break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets all six cached IDs to 0, so the next getSimpleDescriptorId call for a style creates
        /// a new descriptor rather than reusing one.
        /// </summary>
        public void ClearNumDescriptorIds()
        {
            ArabicBracketNumDescriptorID = 0;
            BulletNumDescriptorID = 0;
            HyphenBulletNumDescriptorID = 0;
            ArabicPointNumDescriptorID = 0;
            ArabicSimpleNumDescriptorID = 0;
            CustomNumDescriptorID = 0;
        }

        /// <summary>
        /// When false, SetNumerationType applies the change without a history entry; when true, the
        /// change is undoable through an RTF snapshot of the whole document.
        /// </summary>
        public bool m_bSetNumerationEnableHistory = false;

        public void SetNumerationType(Pelvira.WinForms.Controls.NumberType type, string postfix)
        {
            if (!m_bSetNumerationEnableHistory)
            {
                ChangeNumerationType(type, postfix);
                return;
            }

            // The snapshot, caret position and selection are taken before the change; the
            // restoring lambda reloads them only if the RTF actually differs from the snapshot.
            string sRtfOld = Rtf;
            int iPos = Caret.Position;
            int iSelLength = Caret.SelectionLength, iSelStart = Caret.SelectionStart;

            this.History.ExecuteAndStore(() =>
            {
                if (this.Rtf != sRtfOld)
                {
                    Rtf = "";
                    this.Refresh();

                    this.Rtf = sRtfOld;
                    Caret.Position = iPos;
                    Caret.SelectionStart = iSelStart;
                    Caret.SelectionLength = iSelLength;
                    this.Refresh();
                }
            },
            () =>
            {
                ChangeNumerationType(type, postfix);
                Refresh();
            });
        }

        /// <summary>
        /// Applies one simple style to the whole document, acting only when nothing is numbered yet
        /// or when level 0 of the first numbered paragraph's descriptor differs in type or postfix;
        /// if that descriptor is not found, nothing changes. When nothing was numbered, every
        /// paragraph from Elements[0] on gets the new ID; otherwise only those with a nonzero ID
        /// do.
        /// </summary>
        void ChangeNumerationTypeAllDocument(Pelvira.WinForms.Controls.NumberType type, string postfix)
        {
            Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter firstNumPar = null;
            this.GetFirstNumeratedPar(out firstNumPar);
            Pelvira.WinForms.Controls.RichEdit.NumerationDescriptor curDescr = null;
            if (firstNumPar != null)
            {
                this.Document.NumerationDescriptors.TryGetValue(firstNumPar.Properties.NumerationDescriptorID, out curDescr);
            }

            if (firstNumPar == null || (curDescr != null && (curDescr.Levels[0].Mode != type || curDescr.GetLevelPostfix(0) != postfix)))
            {
                int descriptorId = getSimpleDescriptorId(type, postfix);
                bool bAllUnnumerated = (firstNumPar == null);
                if (firstNumPar == null)
                {
                    if (Document.Elements == null || Document.Elements.Count == 0)
                        return;
                    if (!(Document.Elements[0] is Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter))
                        return;
                    firstNumPar = Document.Elements[0] as Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter;
                }

                while (firstNumPar != null)
                {
                    if (firstNumPar.Properties.NumerationDescriptorID != 0 || bAllUnnumerated)
                    {
                        changeParNumDescriptorID(firstNumPar, descriptorId);
                    }

                    firstNumPar = firstNumPar.NextParagraph;
                }
            }
        }

        /// <summary>
        /// Sets a paragraph's descriptor ID, ignoring null paragraphs, empty documents, non-Base
        /// (header) paragraphs and unknown nonzero IDs. Level, indents and tab indent are read
        /// before the ID change and written back after it, so they keep their old values whatever
        /// the ID assignment does to them.
        /// </summary>
        void changeParNumDescriptorID(Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter pd, int iNumDescrID)
        {
            if (pd == null)
                return;
            if (Document.Elements.Count < 1)
                return;
            if (pd.Properties.Type != Pelvira.WinForms.Controls.ParagraphType.Base)
                return;
            if (!Document.NumerationDescriptors.ContainsKey(iNumDescrID) && iNumDescrID != 0)
                return;

            int iCurLevel = pd.Properties.NumerationLevel;
            float lineInd = pd.Properties.LineIndent;
            float firstLineInd = pd.Properties.FirstLineIndent;
            float? tabInd = pd.Properties.TabIndent;
            pd.Properties.NumerationDescriptorID = iNumDescrID;
            pd.Properties.NumerationLevel = iCurLevel;
            pd.Properties.LineIndent = lineInd;
            pd.Properties.FirstLineIndent = firstLineInd;
            // The tab indent is kept only for numbered paragraphs; ID 0 clears it.
            pd.Properties.TabIndent = iNumDescrID != 0 ? tabInd : null;
            // Unnumbered and bullet styles drop the paragraph's star mark and turn reference view
            // off; other numbered styles turn reference view on only when the paragraph has
            // referenced elements.
            if (iNumDescrID == 0 || iNumDescrID == BulletNumDescriptorID || iNumDescrID == HyphenBulletNumDescriptorID)
            {
                DeleteMarkFromParagraph(pd);
                pd.MakeReferenceView(false);
            }
            else
            {
                List<McObjectId> refIds = pd.GetReferencedElems();
                if (refIds != null && refIds.Count > 0)
                {
                    pd.MakeReferenceView(true);
                }
            }
        }

        /// <summary>
        /// Changes one level of the custom descriptor, doing nothing unless descrBase is in the
        /// dictionary. With no custom descriptor yet, a clone of descrBase is edited, given default
        /// indents, stored under a new unique ID, made the custom one, and every paragraph using
        /// descrBase is moved onto it. When descrBase already is the custom descriptor it is edited
        /// in place and its paragraphs get Update; a custom descriptor that is a different one from
        /// descrBase leaves everything unchanged.
        /// </summary>
        void changeCustomDescriptor(Pelvira.WinForms.Controls.RichEdit.NumerationDescriptor descrBase, int iLevel, Pelvira.WinForms.Controls.NumberType numType, string sPostfix)
        {
            if (!Document.NumerationDescriptors.ContainsValue(descrBase))
                return;

            // Finds descrBase's key; the ContainsValue check above ensures one exists.
            int curDescId = Document.NumerationDescriptors.FirstOrDefault(x => x.Value == descrBase).Key;
            if (CustomNumDescriptorID == 0)
            {
                Pelvira.WinForms.Controls.RichEdit.NumerationDescriptor newDescr = descrBase.Clone();

                newDescr.ChangeLevelDescription(iLevel, numType, sPostfix);
                newDescr.SetLevelIndents((int)DefaultLineIndent, (int)DefaultFirstLineIndent);
                int iNewID = GenerateUniqueNumDescriptorID();
                Document.NumerationDescriptors[iNewID] = newDescr;
                CustomNumDescriptorID = iNewID;

                Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter pd = Document.Elements[0] as Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter;
                while (pd != null)
                {
                    if (pd.Properties.NumerationDescriptorID == curDescId)
                    {
                        changeParNumDescriptorID(pd, CustomNumDescriptorID);
                    }
                    pd = pd.NextParagraph;
                }
            }
            else
            {
                if (curDescId == CustomNumDescriptorID)
                {
                    descrBase.ChangeLevelDescription(iLevel, numType, sPostfix);
                    descrBase.SetLevelIndents((int)DefaultLineIndent, (int)DefaultFirstLineIndent);

                    Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter pd = Document.Elements[0] as Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter;
                    while (pd != null)
                    {
                        if (pd.Properties.NumerationDescriptorID == CustomNumDescriptorID)
                        {
                            pd.Update();
                        }
                        pd = pd.NextParagraph;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the cached ID for Arabic with "." or ")" or an empty postfix, Bullet or
        /// HyphenBullet when that ID is nonzero. Otherwise, for any type except None, a new
        /// descriptor is built from type and postfix, given default indents, stored under a new
        /// unique ID and returned. None always gives 0.
        /// </summary>
        int getSimpleDescriptorId(Pelvira.WinForms.Controls.NumberType numbType, string sPostfix)
        {
            int id = 0;
            if (numbType == Pelvira.WinForms.Controls.NumberType.Arabic && sPostfix == "." && ArabicPointNumDescriptorID != 0)
                id = ArabicPointNumDescriptorID;
            else if (numbType == Pelvira.WinForms.Controls.NumberType.Arabic && sPostfix == ")" && ArabicBracketNumDescriptorID != 0)
                id = ArabicBracketNumDescriptorID;
            else if (numbType == Pelvira.WinForms.Controls.NumberType.Arabic && Util.IsEmpty(sPostfix) && ArabicSimpleNumDescriptorID != 0)
                id = ArabicSimpleNumDescriptorID;
            else if (numbType == Pelvira.WinForms.Controls.NumberType.Bullet && BulletNumDescriptorID != 0)
                id = BulletNumDescriptorID;
            else if (numbType == Pelvira.WinForms.Controls.NumberType.HyphenBullet && HyphenBulletNumDescriptorID != 0)
                id = HyphenBulletNumDescriptorID;

            if (id == 0 && numbType != Pelvira.WinForms.Controls.NumberType.None)
            {
                Pelvira.WinForms.Controls.RichEdit.NumerationDescriptor newDescr = new Pelvira.WinForms.Controls.RichEdit.NumerationDescriptor(numbType, sPostfix);
                newDescr.SetLevelIndents((int)DefaultLineIndent, (int)DefaultFirstLineIndent);
                int descrId = GenerateUniqueNumDescriptorID();
                Document.NumerationDescriptors[descrId] = newDescr;
                id = descrId;
                // The new ID is cached only for the standard styles; Bullet and HyphenBullet are
                // cached only with a null postfix, and a combination that matches none of these
                // branches is stored and returned without being cached, so the next call with it
                // builds another descriptor.
                if (numbType == Pelvira.WinForms.Controls.NumberType.Arabic && sPostfix == ".")
                    ArabicPointNumDescriptorID = descrId;
                else if (numbType == Pelvira.WinForms.Controls.NumberType.Arabic && sPostfix == ")")
                    ArabicBracketNumDescriptorID = descrId;
                else if (numbType == Pelvira.WinForms.Controls.NumberType.Bullet && sPostfix == null)
                    BulletNumDescriptorID = descrId;
                else if (numbType == Pelvira.WinForms.Controls.NumberType.HyphenBullet && sPostfix == null)
                    HyphenBulletNumDescriptorID = descrId;
                else if (numbType == Pelvira.WinForms.Controls.NumberType.Arabic && Util.IsEmpty(sPostfix))
                    ArabicSimpleNumDescriptorID = descrId;
            }
            return id;
        }

        /// <summary>
        /// Central entry for list styles, with three paths: a selection over two or more paragraphs
        /// is restyled paragraph by paragraph; a document without visible text is restyled as a
        /// whole; otherwise the caret paragraph's style changes through the custom descriptor or
        /// through a run of neighbouring paragraphs.
        /// </summary>
        public void ChangeNumerationType(Pelvira.WinForms.Controls.NumberType numbType, string sPostfix)
        {
            // Each selected Base paragraph whose own level's type and postfix differ from the
            // request is moved to the simple descriptor for the new style, or to 0 when the
            // request is None with a null postfix.
            if (Caret.SelectionLength != 0 && Caret.TwoAndMoreParagraphsSelected())
            {
                IEnumerable<Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter> parsToChange = Caret.GetSelectedParagraphs();
                foreach (Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter pd in parsToChange)
                {
                    if (pd.Properties.Type == Pelvira.WinForms.Controls.ParagraphType.Base)
                    {
                        Pelvira.WinForms.Controls.NumberType parNumbType = Pelvira.WinForms.Controls.NumberType.None;
                        string sParPostfix = null;
                        int curId = pd.Properties.NumerationDescriptorID;
                        int parLevel = pd.Properties.NumerationLevel;
                        Pelvira.WinForms.Controls.RichEdit.NumerationDescriptor curDescr = null;
                        if (pd.IsNumerated())
                        {
                            Document.NumerationDescriptors.TryGetValue(curId, out curDescr);
                            // Type and postfix are read at the paragraph's own level, so a level-2
                            // item is compared with level 2 of its descriptor.
                            parNumbType = curDescr.Levels[parLevel].Mode;
                            sParPostfix = curDescr.GetLevelPostfix(parLevel);
                        }

                        if (parNumbType != numbType || sParPostfix != sPostfix)
                        {
                            bool bParIsNoneType = numbType == Pelvira.WinForms.Controls.NumberType.None && sPostfix == null;
                            int newDescID = 0;

                            if (!bParIsNoneType)
                            {
                                // When no custom descriptor exists and the document holds exactly
                                // one descriptor, changeCustomDescriptor is called with level -1
                                // on the paragraph's descriptor before the simple ID is chosen.
                                if (CustomNumDescriptorID == 0 && Document.NumerationDescriptors != null && Document.NumerationDescriptors.Count == 1)
                                {
                                    changeCustomDescriptor(curDescr, -1, numbType, sPostfix);
                                }
                                newDescID = getSimpleDescriptorId(numbType, sPostfix);
                            }
                            changeParNumDescriptorID(pd, newDescID);
                        }
                    }
                }

                // After the selection loop every paragraph gets Update, not only the changed ones.
                Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter paragraph = Document.Elements[0] as Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter;
                while (paragraph != null)
                {
                    paragraph.Update();
                    paragraph = paragraph.NextParagraph;
                }

                return;
            }

            if (Caret.CurrentParagraph == null)
                return;
            if (Caret.CurrentParagraph.Properties.Type != Pelvira.WinForms.Controls.ParagraphType.Base)
                return;

            // bPeparadescriditieIsSetted is false when the caret paragraph's ID has no descriptor,
            // ID 0 included; its current style then stays None with a null postfix.
            bool bPeparadescriditieIsSetted = true;
            Pelvira.WinForms.Controls.RichEdit.NumerationDescriptor curNumDescriptor = null;
            int currentNumberingDescriptorID = -1;

            currentNumberingDescriptorID = Caret.CurrentParagraph.Properties.NumerationDescriptorID;
            this.Document.NumerationDescriptors.TryGetValue(currentNumberingDescriptorID, out curNumDescriptor);
            int curLevel = Caret.CurrentParagraph.Properties.NumerationLevel;
            if (curNumDescriptor == null)
                bPeparadescriditieIsSetted = false;

            Pelvira.WinForms.Controls.NumberType curNumbType = Pelvira.WinForms.Controls.NumberType.None;
            string sCurPostfix = null;
            if (bPeparadescriditieIsSetted)
            {
                curNumbType = curNumDescriptor.Levels[curLevel].Mode;
                sCurPostfix = curNumDescriptor.GetLevelPostfix(curLevel);
            }

            // Requesting the style the caret paragraph already has is a no-op; this includes None
            // with null on an unnumbered paragraph.
            if (curNumbType == numbType && sCurPostfix == sPostfix)
                return;

            bool bIsNoneType = numbType == Pelvira.WinForms.Controls.NumberType.None && sPostfix == null;

            if (VisibleTextIsEmpty())
            {
                ChangeNumerationTypeAllDocument(numbType, sPostfix);
                return;
            }

            int descriptorId = 0;
            // Computed from CustomNumDescriptorID alone, before any of the branches below can
            // change it.
            bool bAllUnnumerated = (CustomNumDescriptorID == 0);

            // Requesting None removes the custom descriptor from the dictionary and forgets its
            // ID; descriptorId stays 0, so the pass below strips numbering from every Base
            // paragraph.
            if (bIsNoneType)
            {
                if (CustomNumDescriptorID != 0)
                {
                    Document.NumerationDescriptors.Remove(CustomNumDescriptorID);
                    CustomNumDescriptorID = 0;
                }
            }
            else
            {
                // Caret paragraph unnumbered: without a custom descriptor the whole document is
                // restyled; with one, the custom descriptor is fetched and descriptorId falls back
                // to its ID below.
                if (curNumDescriptor == null)
                {
                    if (CustomNumDescriptorID == 0)
                    {
                        ChangeNumerationTypeAllDocument(numbType, sPostfix);
                        return;
                    }
                    else
                    {
                        Document.NumerationDescriptors.TryGetValue(CustomNumDescriptorID, out curNumDescriptor);
                    }
                }
                else if (currentNumberingDescriptorID != CustomNumDescriptorID && CustomNumDescriptorID != 0)
                {
                    descriptorId = getSimpleDescriptorId(numbType, sPostfix);
                }
                else
                {
                    // The caret paragraph uses the custom descriptor, or none exists yet: the
                    // custom descriptor is edited or created at the caret's level.
                    changeCustomDescriptor(curNumDescriptor, curLevel, numbType, sPostfix);
                }
            }

            // Without a simple ID the target is the custom descriptor, or 0 for None.
            if (descriptorId == 0)
            {
                descriptorId = bIsNoneType ? 0 : CustomNumDescriptorID;
            }

            // Whole-document pass when the caret paragraph used the custom descriptor, when none
            // existed at the start, or for None. A Base paragraph is changed when it already has
            // descriptorId, which re-applies marks and reference view, or when descriptorId is 0,
            // which clears numbering from every Base paragraph.
            if (currentNumberingDescriptorID == CustomNumDescriptorID || bAllUnnumerated || bIsNoneType)
            {
                Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter pd = Document.Elements[0] as Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter;
                while (pd != null)
                {
                    if (pd.Properties.Type == Pelvira.WinForms.Controls.ParagraphType.Base && (pd.Properties.NumerationDescriptorID == descriptorId || descriptorId == 0))
                    {
                        changeParNumDescriptorID(pd, descriptorId);
                        pd = pd.NextParagraph;
                    }
                    else
                    {
                        pd = pd.NextParagraph;
                    }
                }
                return;
            }

            // Otherwise only the contiguous run around the caret is changed: the walk goes back
            // while the previous paragraph has the same ID and level, then reassigns forward while
            // that still holds. Example with [A/0, A/0, B/0, A/0] and the caret in the second
            // paragraph: the first two change and the fourth, a separate run, does not.
            Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter pdToChange = Caret.CurrentParagraph;

            while (pdToChange.PrevParagraph != null && pdToChange.PrevParagraph.Properties.NumerationDescriptorID == currentNumberingDescriptorID && pdToChange.PrevParagraph.Properties.NumerationLevel == curLevel)
            {
                pdToChange = pdToChange.PrevParagraph;
            }

            while (pdToChange != null && pdToChange.Properties.NumerationDescriptorID == currentNumberingDescriptorID && pdToChange.Properties.NumerationLevel == curLevel)
            {
                changeParNumDescriptorID(pdToChange, descriptorId);
                pdToChange = pdToChange.NextParagraph;
            }
        }

        /// <summary>List numbers reach Word as text: FillWordDocument takes the paragraph elements with their numbers.</summary>
        void SetListFormatToWordDocument(Microsoft.Office.Interop.Word.Document doc) { }

        /// <summary>
        /// Writes each paragraph into the Word document in order: the text of PrintText elements,
        /// and of PrintText inside embedded blocks, is appended to Word's last paragraph, then that
        /// paragraph's indents, alignment, spacing and line spacing are set. A new Word paragraph
        /// is added only when another paragraph follows, so no empty paragraph trails the export.
        /// Any exception is swallowed after Paragraphs.Reset is called on the content, and text
        /// written up to that point remains.
        /// </summary>
        public void FillWordDocument(Microsoft.Office.Interop.Word.Document doc)
        {
            try
            {
                Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter oPar = Document.Elements[0] as Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter;

                SetListFormatToWordDocument(doc);
                while (oPar != null)
                {
                    // Include mode puts the delimiter first in the list.
                    List<Pelvira.WinForms.Controls.RichEdit.Element> oElems = GetParagraphElements(oPar, PasteParagraphElemsMode.Include);
                    for (int i = 0; i < oElems.Count; i++)
                    {
                        if (oElems[i] is Pelvira.WinForms.Controls.RichEdit.McEmbededBlock)
                        {
                            // Selection font formatting is reset before each embedded block and
                            // each text element is written.
                            doc.Application.Selection.Font.Reset();
                            Pelvira.WinForms.Controls.RichEdit.McEmbededBlock b = oElems[i] as Pelvira.WinForms.Controls.RichEdit.McEmbededBlock;
                            for (int j = 0; j < b.Elements.Count; j++)
                            {
                                if (b.Elements[j] is Pelvira.WinForms.Controls.RichEdit.PrintText)
                                {
                                    doc.Content.Paragraphs.Last.Range.InsertAfter((b.Elements[j] as Pelvira.WinForms.Controls.RichEdit.PrintText).Text);
                                }
                            }
                        }

                        if (oElems[i] is Pelvira.WinForms.Controls.RichEdit.PrintText)
                        {
                            doc.Application.Selection.Font.Reset();
                            Pelvira.WinForms.Controls.RichEdit.PrintText textObj = oElems[i] as Pelvira.WinForms.Controls.RichEdit.PrintText;
                            doc.Content.Paragraphs.Last.Range.InsertAfter(textObj.Text);

                            // The range covers the text just appended, excluding Word's final
                            // paragraph mark. Example: content "hello" plus the mark has End 6;
                            // after appending "abc" End is 9, so the range is 9 - 3 - 1 = 5 to 8,
                            // which is "abc".
                            object oStart = doc.Content.End - textObj.Text.Length - 1;
                            object oEnd = doc.Content.End - 1;
                            Microsoft.Office.Interop.Word.Range range = doc.Range(ref oStart, ref oEnd);
                            range.Select();
                            Microsoft.Office.Interop.Word.Selection curSel = doc.Application.Selection;
                            // Superscript and subscript are each set to 1 or 0 from the element's
                            // effects.
                            if ((textObj.TextProperties.FontEffects & Pelvira.WinForms.Controls.RichEdit.Effects.Superscript) == Pelvira.WinForms.Controls.RichEdit.Effects.Superscript)
                            {
                                curSel.Font.Superscript = 1;
                            }
                            if ((textObj.TextProperties.FontEffects & Pelvira.WinForms.Controls.RichEdit.Effects.Subscript) == Pelvira.WinForms.Controls.RichEdit.Effects.Subscript)
                            {
                                curSel.Font.Subscript = 1;
                            }
                            if ((textObj.TextProperties.FontEffects & Pelvira.WinForms.Controls.RichEdit.Effects.Superscript) != Pelvira.WinForms.Controls.RichEdit.Effects.Superscript)
                            {
                                curSel.Font.Superscript = 0;
                            }
                            if ((textObj.TextProperties.FontEffects & Pelvira.WinForms.Controls.RichEdit.Effects.Subscript) != Pelvira.WinForms.Controls.RichEdit.Effects.Subscript)
                            {
                                curSel.Font.Subscript = 0;
                            }

                            // The selection is collapsed to the document start before the next
                            // element is written.
                            oStart = 0;
                            oEnd = 0;
                            range = doc.Range(ref oStart, ref oEnd);
                            range.Select();
                        }
                    }

                    doc.Content.Paragraphs.Last.Format.FirstLineIndent = oPar.Properties.FirstLineIndent;
                    doc.Content.Paragraphs.Last.Format.Alignment = oPar.Properties.HorizontalAlignment;
                    doc.Content.Paragraphs.Last.Format.LeftIndent = oPar.Properties.LineIndent;
                    // Line spacing is scaled by 10 and truncated: 1.0, 1.5 and 2.0 map to single,
                    // one-and-a-half and double, and any other value (1.2 gives 12) leaves Word's
                    // spacing rule unchanged.
                    switch ((int)(oPar.Properties.LineSpacing * 10))
                    {
                        case 10:
                            doc.Content.Paragraphs.Last.Format.LineSpacingRule = Microsoft.Office.Interop.Word.WdLineSpacing.wdLineSpaceSingle;
                            break;
                        case 15:
                            doc.Content.Paragraphs.Last.Format.LineSpacingRule = Microsoft.Office.Interop.Word.WdLineSpacing.wdLineSpace1pt5;
                            break;
                        case 20:
                            doc.Content.Paragraphs.Last.Format.LineSpacingRule = Microsoft.Office.Interop.Word.WdLineSpacing.wdLineSpaceDouble;
                            break;
                    }

                    doc.Content.Paragraphs.Last.Format.SpaceAfter = oPar.Properties.SpacingAfter;
                    doc.Content.Paragraphs.Last.Format.SpaceBefore = oPar.Properties.SpacingBefore;
                    oPar = oPar.NextParagraph;
                    if (oPar != null)
                    {
                        doc.Content.Paragraphs.Last.Range.InsertParagraphAfter();
                    }
                }
            }
            catch
            {
                doc.Content.Paragraphs.Reset();
            }
        }

        /// <summary>
        /// Places the caret under a screen point, converted with PointToClient and mapped with the
        /// same bReplaceClosestChar rule as the read-only mouse press, but without selecting
        /// anything.
        /// </summary>
        public void DefinePositionToPasteNote(Point p)
        {
            Focus();
            Point currentPoint = PointToClient(p);
            bool bReplaceClosestChar;
            int iPoint = pointToTextpos(currentPoint, out bReplaceClosestChar);
            if (bReplaceClosestChar)
                Caret.Position = iPoint + 1;
            else
                Caret.Position = iPoint;

            Refresh();
        }

        /// <summary>
        /// Strips from incoming RTF every star mark that some paragraph of this control already
        /// has, so pasted text does not duplicate marks. The RTF is parsed, with a plain-text
        /// fallback when parsing yields null, only to check for a leading delimiter; the real work
        /// is done in a scratch NoteRichEdit loaded from the same RTF, whose resulting RTF is
        /// returned before it is disposed. The input is returned unchanged when the checks fail.
        /// </summary>
        string deleteRepetitiveMarks(string sRtf)
        {
            string sRtfResult = sRtf;

            Pelvira.WinForms.Controls.RichEdit.RTFDocument parsedDoc = new Pelvira.WinForms.Controls.RichEdit.RTFDocument(Pelvira.Text.RTF.Node.Parse(sRtf, true) ?? Pelvira.Text.RTF.Node.Parse(Pelvira.WinForms.Controls.RichEdit.plainToRtf(sRtf)));
            if (parsedDoc.Elements == null || parsedDoc.Elements.Count == 0)
                return sRtfResult;
            if (!(parsedDoc.Elements[0] is Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter))
                return sRtfResult;

            NoteRichEdit scratchEdit = new NoteRichEdit();
            scratchEdit.Rtf = sRtf;

            NoteRichEdit thisEdit = this;
            // As a side effect this control's own selection is removed.
            if (thisEdit.Caret.SelectionLength != 0)
            {
                thisEdit.Caret.RemoveSelection();
            }

            if (scratchEdit == null || scratchEdit.Document == null || scratchEdit.Document.Elements == null || scratchEdit.Document.Elements.Count < 1 || !(scratchEdit.Document.Elements[0] is Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter))
            {
                return sRtfResult;
            }

            Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter incomingPar = scratchEdit.Document.Elements[0] as Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter;
            Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter ownPar;
            // For each incoming paragraph with a mark, this control's paragraphs are searched from
            // the start, and the incoming mark is deleted at the first one whose mark compares
            // equal.
            while (incomingPar != null)
            {
                List<Pelvira.WinForms.Controls.RichEdit.PrintText> incomingMark = scratchEdit.getParagraphMark(incomingPar);
                if (incomingMark != null && incomingMark.Count > 0)
                {
                    ownPar = thisEdit.Document.Elements[0] as Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter;
                    while (ownPar != null)
                    {
                        List<Pelvira.WinForms.Controls.RichEdit.PrintText> ownMark = thisEdit.getParagraphMark(ownPar);
                        if (ownMark != null && ownMark.Count() > 0)
                        {
                            if (ParagraphMarkHelper.CompareMarks(ownMark, incomingMark))
                            {
                                scratchEdit.DeleteMarkFromParagraph(incomingPar);
                                break;
                            }
                        }
                        ownPar = ownPar.NextParagraph;
                    }
                }

                incomingPar = incomingPar.NextParagraph;
            }

            sRtfResult = scratchEdit.Rtf;
            scratchEdit.Dispose();

            return sRtfResult;
        }

        /// <summary>
        /// Reads the clipboard in priority order: the control's own "RichEditFormat" object, then
        /// RTF converted by NoteRtfConverter, then Unicode text with tabs removed, then plain text.
        /// RTF is used only when no HTML is offered alongside it; RTF with HTML falls through to
        /// the Unicode text. Any exception leaves the result as the empty string.
        /// </summary>
        public override string GetClipboardContent()
        {
            string content = "";
            try
            {
                IDataObject data = Clipboard.GetDataObject();

                if (data.GetDataPresent("RichEditFormat"))
                {
                    content = (Clipboard.GetData("RichEditFormat") as RichEditTextFormat).Content;
                }
                else if (data.GetDataPresent(DataFormats.Rtf) && !data.GetDataPresent(DataFormats.Html))
                {
                    NoteRtfConverter rtfCon = new NoteRtfConverter();
                    string cont = (data.GetData(DataFormats.Rtf)).ToString();
                    content = rtfCon.ConvertToNoteRichText(cont);
                }
                else if (data.GetDataPresent(DataFormats.UnicodeText))
                {
                    string cont = (data.GetData(DataFormats.UnicodeText)).ToString();

                    content = cont.Replace("\t", "");
                }
                else if (data.GetDataPresent(DataFormats.Text))
                {
                    content = (data.GetData(DataFormats.Text)).ToString();
                }
            }
            catch
            {
            }
            return content;
        }

        /// <summary>
        /// Undoable clipboard paste at the caret, replacing the selection, with the same
        /// capture-and-restore pattern as InsertMaterial plus the document's fraction size, which
        /// is saved so the restoring lambda can put it back.
        /// </summary>
        public override void ClipboardPaste()
        {
            int iPos = Caret.Position;
            int iPastedSelLength = 0;
            int iCurrentSelLength = Caret.SelectionLength, iCurrentSelStart = Caret.SelectionStart;
            bool bContentIsOurRichEdit = false;

            var dictRefsToPar = GetRefObjectsFromPoints();
            List<Pelvira.WinForms.Controls.RichEdit.Element> elemsToDel = new List<Pelvira.WinForms.Controls.RichEdit.Element>();

            string strClipboardContent = GetClipboardContent();
            bool bDocumentHasFractions = this.HasSubscript() || this.HasSuperscript();
            // Fractions in the clipboard are detected by plain substring search for the RTF sub,
            // super, up and dn control words.
            bool bClipboardHasFractions = strClipboardContent.Contains("\\sub") || strClipboardContent.Contains("\\super") || strClipboardContent.Contains("\\up") || strClipboardContent.Contains("\\dn");

            Pelvira.WinForms.Controls.RichEdit.FractionTextSize fracSaved = this.Document.FractionSize;

            History.ExecuteAndStore(() =>
            {
                RestoreSelectedText(iPos, iPastedSelLength, iCurrentSelStart, iCurrentSelLength, elemsToDel);
                if (bClipboardHasFractions && !bDocumentHasFractions && !FractionSizeWasChanged)
                {
                    this.Document.FractionSize = fracSaved;
                }

                if (dictRefsToPar != null)
                    SetRefObjectsToPoints(dictRefsToPar);

                Refresh();
            }, () =>
            {
                RemoveSelectedText(ref iPos, out elemsToDel);
                if (iPos != Caret.Position)
                    Caret.Position = iPos;

                if (bContentIsOurRichEdit)
                {
                    strClipboardContent = deleteRepetitiveMarks(strClipboardContent);
                }

                Caret.Paste(strClipboardContent);

                // Only when the clipboard brings fractions into a document without any, and
                // FractionSizeWasChanged is false, does the document take the fraction size from
                // the pasted content.
                if (bClipboardHasFractions && !bDocumentHasFractions && !FractionSizeWasChanged)
                {
                    string key = "\\mcfts";
                    int ind = strClipboardContent.IndexOf(key);
                    // The single character after the key is parsed: 1 gives Basic, 2 OneStepLess,
                    // any other digit Default, and a non-digit leaves the size unchanged. A
                    // missing key, or a key at the very end of the content, gives Default.
                    // Example: "...\mcfts12..." reads only the 1 and gives Basic.
                    if (ind > -1 && ind + key.Length < strClipboardContent.Length)
                    {
                        int fracSize = -1;
                        if (int.TryParse(strClipboardContent[ind + key.Length].ToString(), out fracSize))
                        {
                            if (fracSize == 1)
                            {
                                this.Document.FractionSize = Pelvira.WinForms.Controls.RichEdit.FractionTextSize.Basic;
                            }
                            else if (fracSize == 2)
                            {
                                this.Document.FractionSize = Pelvira.WinForms.Controls.RichEdit.FractionTextSize.OneStepLess;
                            }
                            else
                            {
                                this.Document.FractionSize = Pelvira.WinForms.Controls.RichEdit.FractionTextSize.Default;
                            }
                        }
                    }
                    else
                    {
                        this.Document.FractionSize = Pelvira.WinForms.Controls.RichEdit.FractionTextSize.Default;
                    }
                }

                // The pasted length is measured before MakeRtfPlainBlack, which is run over all of
                // Document.Elements and not only the pasted part.
                iPastedSelLength = Caret.Position - iPos;
                NoteRtfConverter rtfCon = new NoteRtfConverter();
                rtfCon.MakeRtfPlainBlack(Document.Elements);
                Refresh();
            });

            Refresh();
        }

        /// <summary>
        /// Inserts note elements as plain text in a numbered paragraph. Unless the caret is already
        /// on an empty or whitespace element right after a delimiter, a newline opens a new
        /// paragraph first; either way that paragraph is made numbered. With pasteToStart the caret
        /// moves to 0 and no leading newline is inserted; if the document already had visible text,
        /// a trailing newline and numbered paragraph separate the note from it.
        /// </summary>
        public void PasteNote(List<Pelvira.WinForms.Controls.RichEdit.Element> elems, bool pasteToStart)
        {
            bool bNoForToStart = false;
            if (pasteToStart)
            {
                if (!VisibleTextIsEmpty())
                    bNoForToStart = true;

                Caret.Position = 0;
            }

            // The control's font is cloned before pasting and given to each pasted text element.
            Font curFont = (Font)this.Font.Clone();
            bool bCurElemIsSpace = Caret.CurrentElement is Pelvira.WinForms.Controls.RichEdit.PrintText && ((Caret.CurrentElement as Pelvira.WinForms.Controls.RichEdit.PrintText).Text.IsNullOrWhiteSpace() || (Caret.CurrentElement as Pelvira.WinForms.Controls.RichEdit.PrintText).Text == "\u0000");
            bool bNextToParDelim = (Caret.CurrentElementIndex - 1 > -1 && Document.Elements[Caret.CurrentElementIndex - 1] is Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter);
            if (!(bCurElemIsSpace && bNextToParDelim) && !pasteToStart)
            {
                Caret.Insert("\n");
                Caret.MakeCurrentParNumerated();
            }
            else if (bCurElemIsSpace && bNextToParDelim)
            {
                Caret.MakeCurrentParNumerated();
            }

            // A list holding only a single delimiter pastes nothing, although the newline above
            // may already have been inserted.
            if (elems.Count > 1 || (elems.Count == 1 && !(elems[0] is Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter)))
            {
                int iStartInd = 0;
                // The note's own leading delimiter, and the whitespace-only texts right after it,
                // are skipped so the note starts at its first visible text.
                if (elems[0] is Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter)
                {
                    iStartInd = 1;
                    while (iStartInd < elems.Count && elems[iStartInd] is Pelvira.WinForms.Controls.RichEdit.PrintText && (elems[iStartInd] as Pelvira.WinForms.Controls.RichEdit.PrintText).Text.IsNullOrWhiteSpace())
                    {
                        iStartInd++;
                    }
                }

                // Only PrintText and ParagraphDelimiter elements are carried over; elements of
                // other kinds are dropped.
                for (int i = iStartInd; i < elems.Count; i++)
                {
                    if (elems[i] is Pelvira.WinForms.Controls.RichEdit.PrintText)
                    {
                        Caret.Paste((elems[i] as Pelvira.WinForms.Controls.RichEdit.PrintText).Text);
                        if (Caret.CurrentElement is Pelvira.WinForms.Controls.RichEdit.PrintText && curFont != null)
                        {
                            ((Caret.CurrentElement as Pelvira.WinForms.Controls.RichEdit.PrintText).TextProperties.Font) = curFont;
                        }
                    }

                    if (elems[i] is Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter)
                    {
                        // Each delimiter becomes a newline, and the delimiter just created before
                        // the caret gets level -1, which GetNumeration reports as None.
                        Caret.Insert("\n");
                        if (Caret.CurrentElementIndex > 0 && Document.Elements[Caret.CurrentElementIndex - 1] is Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter)
                            (Document.Elements[Caret.CurrentElementIndex - 1] as Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter).Properties.NumerationLevel = -1;
                    }
                }
                if (pasteToStart && bNoForToStart)
                {
                    Caret.Insert("\n");
                    Caret.MakeCurrentParNumerated();
                }
                Refresh();
            }
        }

        /// <summary>
        /// Undoable insert of note RTF at the caret, replacing the selection, with the same
        /// capture-and-restore pattern as InsertMaterial; null or whitespace input returns before
        /// any history entry is made.
        /// </summary>
        public void AddNoteFromNoteBook(string noteRtfContent)
        {
            if (noteRtfContent.IsNullOrWhiteSpace())
            {
                return;
            }

            int iPos = Caret.Position;
            int iCurrentSelLength = Caret.SelectionLength, iCurrentSelStart = Caret.SelectionStart;
            int iPastedSelLength = 0;

            var dictRefsToPar = GetRefObjectsFromPoints();
            List<Pelvira.WinForms.Controls.RichEdit.Element> elemsToDel = new List<Pelvira.WinForms.Controls.RichEdit.Element>();

            History.ExecuteAndStore(() =>
            {
                RestoreSelectedText(iPos, iPastedSelLength, iCurrentSelStart, iCurrentSelLength, elemsToDel);
                if (dictRefsToPar != null)
                    SetRefObjectsToPoints(dictRefsToPar);

                Refresh();
            }, () =>
            {
                RemoveSelectedText(ref iPos, out elemsToDel);
                if (iPos != Caret.Position)
                    Caret.Position = iPos;

                if (!noteRtfContent.IsNullOrWhiteSpace())
                {
                    PasteNoteAsRtfString(noteRtfContent, false);
                    Focus();
                    Refresh();
                }

                Caret.SelectionStart = iPos;
                iPastedSelLength = Caret.Position - iPos;
                Refresh();
            });
        }

        /// <summary>
        /// Same paragraph-opening and pasteToStart rules as PasteNote, but the RTF goes in with a
        /// single Caret.Paste, and DocumentFont is saved beforehand and assigned back afterwards.
        /// </summary>
        public void PasteNoteAsRtfString(string sNoteRtf, bool bPasteToStart)
        {
            bool bNoForToStart = false;
            if (bPasteToStart)
            {
                if (!VisibleTextIsEmpty())
                    bNoForToStart = true;

                Caret.Position = 0;
            }

            bool bCurElemIsSpace = Caret.CurrentElement is Pelvira.WinForms.Controls.RichEdit.PrintText && ((Caret.CurrentElement as Pelvira.WinForms.Controls.RichEdit.PrintText).Text.IsNullOrWhiteSpace() || (Caret.CurrentElement as Pelvira.WinForms.Controls.RichEdit.PrintText).Text == "\u0000");
            bool bNextToParDelim = (Caret.CurrentElementIndex - 1 > -1 && Document.Elements[Caret.CurrentElementIndex - 1] is Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter);
            if (!(bCurElemIsSpace && bNextToParDelim) && !bPasteToStart)
            {
                Caret.Insert("\n");
                Caret.MakeCurrentParNumerated();
            }
            else if (bCurElemIsSpace && bNextToParDelim)
            {
                Caret.MakeCurrentParNumerated();
            }

            Font saveFont = this.DocumentFont;
            Caret.Paste(sNoteRtf);
            if (bPasteToStart && bNoForToStart)
            {
                Caret.Insert("\n");
                Caret.MakeCurrentParNumerated();
            }

            this.DocumentFont = saveFont;
        }

        /// <summary>
        /// Pastes text into a new paragraph whose descriptor ID is set to 0 directly on its
        /// Properties, one character per Insert call, each converted with Util.GetCulture.
        /// </summary>
        public void PasteTableAsString(string tableContent)
        {
            Caret.Insert("\n");
            Caret.CurrentParagraph.Properties.NumerationDescriptorID = 0;
            for (int i = 0; i < tableContent.Length; i++)
            {
                Caret.Insert(tableContent[i].ToString(Util.GetCulture()));
            }
            Refresh();
        }

        /// <summary>
        /// elems is a list of rows, each a list of cells, and a cell counts only when it is a List
        /// of Element; other cell objects paste nothing. A 1×1 table is pasted inline as the cell's
        /// text. Larger tables start a new unnumbered paragraph and put a tab after every cell, the
        /// last included, and a newline after every row. Example: a 2×2 table becomes
        /// "a\tb\t\nc\td\t\n".
        /// </summary>
        public void PasteTable(List<List<object>> elems)
        {
            if (elems != null)
            {
                if (elems.Count == 1 && elems[0].Count == 1)
                {
                    List<Pelvira.WinForms.Controls.RichEdit.Element> elements = elems[0][0] as List<Pelvira.WinForms.Controls.RichEdit.Element>;
                    if (elements != null && elements.Count > 0)
                    {
                        for (int k = 0; k < elements.Count; k++)
                        {
                            if (elements[k] is Pelvira.WinForms.Controls.RichEdit.PrintText)
                            {
                                Caret.Paste((elements[k] as Pelvira.WinForms.Controls.RichEdit.PrintText).Text);
                            }
                        }
                    }
                }
                else
                {
                    Caret.Insert("\n");
                    Caret.CurrentParagraph.Properties.NumerationDescriptorID = 0;
                    for (int i = 0; i < elems.Count; i++)
                    {
                        for (int j = 0; j < elems[i].Count; j++)
                        {
                            List<Pelvira.WinForms.Controls.RichEdit.Element> elements = elems[i][j] as List<Pelvira.WinForms.Controls.RichEdit.Element>;
                            if (elements != null && elements.Count > 0)
                            {
                                for (int k = 0; k < elements.Count; k++)
                                {
                                    if (elements[k] is Pelvira.WinForms.Controls.RichEdit.PrintText)
                                    {
                                        Caret.Paste((elements[k] as Pelvira.WinForms.Controls.RichEdit.PrintText).Text);
                                    }
                                }
                            }
                            Caret.Insert('\t'.ToString(Util.GetCulture()));
                        }
                        Caret.Insert("\n");
                        // Each row's newline opens a new paragraph, which is set unnumbered as
                        // well.
                        Caret.CurrentParagraph.Properties.NumerationDescriptorID = 0;
                    }
                }
                Refresh();
            }
        }

        /// <summary>
        /// Lazily yields, as RTF, each paragraph group whose text contains textToSearch, compared
        /// ordinally and case-insensitively. In Include mode a paragraph's text is joined with the
        /// unnumbered paragraphs that follow it, and the search resumes after that group. Each hit
        /// is selected in the control, so enumerating the results moves the caret selection;
        /// nothing runs until the sequence is enumerated.
        /// </summary>
        public IEnumerable<string> TextSearch(string textToSearch, NonNumeratedParsMode numerParMode)
        {
            Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter curPar = Document.Elements[0] as Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter;
            if (curPar != null)
            {
                while (curPar != null)
                {
                    string text = GetParagraphText(curPar, PasteParagraphElemsMode.Exclude);
                    var bufPar = curPar.NextParagraph;
                    if (numerParMode == NonNumeratedParsMode.Include)
                    {
                        while (bufPar != null && !bufPar.IsNumerated())
                        {
                            text += GetParagraphText(bufPar, PasteParagraphElemsMode.Exclude);
                            bufPar = bufPar.NextParagraph;
                        }
                    }

                    // When the query contains whitespace, every whitespace character in both the
                    // paragraph text and the query becomes a space, so a tab or line break in the
                    // text matches a space in the query.
                    if (textToSearch.Any(c => char.IsWhiteSpace(c)))
                    {
                        List<char> charList = new string(text.ToCharArray()).ToList();
                        for (int i = 0; i < charList.Count; i++)
                        {
                            if (Char.IsWhiteSpace(charList[i]))
                            {
                                charList[i] = ' ';
                            }
                        }
                        text = new string(charList.ToArray());


                        charList = new string(textToSearch.ToCharArray()).ToList();
                        for (int i = 0; i < charList.Count; i++)
                        {
                            if (Char.IsWhiteSpace(charList[i]))
                            {
                                charList[i] = ' ';
                            }
                        }
                        textToSearch = new string(charList.ToArray());
                    }

                    if (text.IndexOf(textToSearch, 0, StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        // The hit is selected with Include regardless of numerParMode, and the
                        // selection bounds become the fragment's bounds.
                        SelectParagraph(curPar, NonNumeratedParsMode.Include);
                        int selStart;
                        int selEnd;
                        Caret.GetSelectionPositions(out selStart, out selEnd);
                        var selPars = Caret.GetSelectedParagraphs();
                        if (selPars == null)
                        {
                            continue;
                        }
                        Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter st = selPars.First();
                        if (st == null)
                        {
                            continue;
                        }

                        // The start is moved past the first selected delimiter, so the fragment
                        // holds the paragraph content only. Example: selection 6 to 11 with a
                        // delimiter of length 1 yields GetRtf(7, 11).
                        int len = st.Length;
                        selStart += len;
                        if (selStart > selEnd)
                        {
                            continue;
                        }

                        yield return Document.GetRtf(selStart, selEnd);
                    }
                    curPar = bufPar;
                }
            }
            else
            {
                yield break;
            }
        }

        /// <summary>
        /// Concatenates the ToString of each print element in the paragraph; Exclude leaves the
        /// delimiter out. A null paragraph gives "".
        /// </summary>
        public string GetParagraphText(Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter pd, PasteParagraphElemsMode parMode)
        {
            string sParText = "";
            if (pd == null)
            {
                return sParText;
            }
            List<Pelvira.WinForms.Controls.RichEdit.Element> elems = GetParagraphElements(pd, parMode);
            for (int j = 0; j < elems.Count; j++)
            {
                if (elems[j] is Pelvira.WinForms.Controls.RichEdit.PrintElement)
                {
                    sParText += ((Pelvira.WinForms.Controls.RichEdit.PrintElement)elems[j]).ToString();
                }
            }
            return sParText;
        }

        public void InsertKeyWord(Pelvira.WinForms.Controls.RichEdit.PrintText keyWord)
        {
            Caret.InsertPrintElement(keyWord);
        }

        /// <summary>
        /// Linear search for the first paragraph whose GetRawNumber equals sNumb, compared
        /// ordinally; returns null when none matches, when the list is empty or when the first
        /// element is not a delimiter.
        /// </summary>
        public Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter GetParagraphByNumber(string sNumb)
        {
            Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter curPar = null;
            if (Document.Elements.Count < 1)
            {
                return curPar;
            }

            if (!(Document.Elements[0] is Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter))
            {
                return curPar;
            }

            curPar = Document.Elements[0] as Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter;
            while (curPar != null)
            {
                if (curPar.GetRawNumber().Equals(sNumb))
                {
                    return curPar;
                }

                curPar = curPar.NextParagraph;
            }
            return curPar;
        }

        /// <summary>
        /// Gives pdToMark the star mark sMark, returning false with no change unless the paragraph
        /// has a number designation, belongs to the document and sMark is a valid mark. The same
        /// mark on another paragraph is removed first, so a mark stays on one paragraph; the
        /// target's old mark is removed and the new elements are inserted right after its
        /// delimiter. TextChanged is raised on success.
        /// </summary>
        public bool RemarkParagraph(Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter pdToMark, string sMark)
        {
            if (pdToMark == null || !pdToMark.HasNumberDesignation())
            {
                return false;
            }
            if (Document == null || Document.Elements == null)
            {
                return false;
            }
            if (!Document.Elements.Contains(pdToMark))
            {
                return false;
            }

            // A valid mark always yields at least the star element and the trailing space; an
            // invalid one yields an empty list. Example: "**12" gives "**" and "12" in
            // superscript, then " ".
            List<Pelvira.WinForms.Controls.RichEdit.PrintText> listMarkElems = NoteRichEdit.ParagraphMarkHelper.GetMarkAsPrintText(sMark, Document);
            if (listMarkElems == null || listMarkElems.Count() < 2)
            {
                return false;
            }

            // This may be pdToMark itself, in which case the next delete finds nothing left to
            // remove.
            Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter pdMarkRepeted = documentHasMark(listMarkElems);
            if (pdMarkRepeted != null)
            {
                DeleteMarkFromParagraph(pdMarkRepeted);
            }
            DeleteMarkFromParagraph(pdToMark);
            int index = Document.Elements.IndexOf(pdToMark);
            for (int i = 0; i < listMarkElems.Count; i++)
            {
                Document.Elements.Insert(index + 1 + i, listMarkElems[i]);
            }

            OnTextChanged(EventArgs.Empty);
            Refresh();
            return true;
        }

        /// <summary>
        /// Removes the recognised mark elements directly after pd; returns true only when there
        /// were some to remove.
        /// </summary>
        public bool DeleteMarkFromParagraph(Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter pd)
        {
            if (pd == null || Document == null || Document.Elements == null ||
                Document.Elements.Count < 1 || !Document.Elements.Contains(pd))
            {
                return false;
            }

            List<Pelvira.WinForms.Controls.RichEdit.PrintText> markElems = getParagraphMark(pd);
            if (markElems != null && markElems.Count > 0)
            {
                int index = Document.Elements.IndexOf(pd);
                Document.Elements.RemoveRange(index + 1, markElems.Count);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads up to three PrintTexts after pd as star, number and space, and returns them when
        /// MarkRecognize accepts them. When the number slot is whitespace the mark is star plus
        /// space and only those two are returned; otherwise all three are. Example: "*" " " gives
        /// two elements, "*" "12" " " gives three. Anything else gives an empty list.
        /// </summary>
        List<Pelvira.WinForms.Controls.RichEdit.PrintText> getParagraphMark(Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter pd)
        {
            List<Pelvira.WinForms.Controls.RichEdit.PrintText> markTexts = new List<Pelvira.WinForms.Controls.RichEdit.PrintText>(); ;
            if (Document == null || Document.Elements == null || pd == null)
            {
                return markTexts;
            }

            if (!Document.Elements.Contains(pd))
            {
                return markTexts;
            }

            int index = Document.Elements.IndexOf(pd);
            if (index + 1 < Document.Elements.Count && Document.Elements[index + 1] is Pelvira.WinForms.Controls.RichEdit.PrintText)
            {
                Pelvira.WinForms.Controls.RichEdit.PrintText ptStar = Document.Elements[index + 1] as Pelvira.WinForms.Controls.RichEdit.PrintText;
                Pelvira.WinForms.Controls.RichEdit.PrintText ptNum = null, ptSpace = null;
                if (index + 2 < Document.Elements.Count && Document.Elements[index + 2] is Pelvira.WinForms.Controls.RichEdit.PrintText)
                {
                    ptNum = Document.Elements[index + 2] as Pelvira.WinForms.Controls.RichEdit.PrintText;
                    if (index + 3 < Document.Elements.Count && Document.Elements[index + 3] is Pelvira.WinForms.Controls.RichEdit.PrintText)
                    {
                        ptSpace = Document.Elements[index + 3] as Pelvira.WinForms.Controls.RichEdit.PrintText;
                    }
                }

                if (ParagraphMarkHelper.MarkRecognize(ptStar, ptNum, ptSpace))
                {
                    markTexts.Add(ptStar);
                    markTexts.Add(ptNum);
                    if (!ptNum.IsWhiteSpace())
                    {
                        markTexts.Add(ptSpace);
                    }
                    return markTexts;
                }
            }

            return markTexts;
        }

        /// <summary>
        /// Checks that listMark is a recognised mark of two or three elements, then returns the
        /// first paragraph from the start whose own mark compares equal to it; null otherwise.
        /// </summary>
        Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter documentHasMark(List<Pelvira.WinForms.Controls.RichEdit.PrintText> listMark)
        {
            Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter pd = null;
            if (Document == null || Document.Elements == null)
            {
                return pd;
            }
            if (Document.Elements.Count() < 1)
            {
                return pd;
            }
            if (!(Document.Elements[0] is Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter))
            {
                return pd;
            }
            if (listMark == null)
            {
                return pd;
            }
            if (listMark.Count < 2 || listMark.Count > 3)
            {
                return pd;
            }
            if (!ParagraphMarkHelper.MarkRecognize(listMark[0],
                                                  listMark[1],
                                                  listMark.Count() == 3 ? listMark[2] : null))
            {
                return pd;
            }

            pd = Document.Elements[0] as Pelvira.WinForms.Controls.RichEdit.ParagraphDelimiter;
            while (pd != null)
            {
                List<Pelvira.WinForms.Controls.RichEdit.PrintText> pars = getParagraphMark(pd);
                if (pars != null && pars.Count > 0)
                {
                    if (ParagraphMarkHelper.CompareMarks(listMark, pars))
                    {
                        return pd;
                    }
                }

                pd = pd.NextParagraph;
            }

            return pd;
        }

        /// <summary>
        /// Static helpers for star marks: a superscript run of '*' characters, an optional
        /// superscript unsigned number, then a whitespace element.
        /// </summary>
        static class ParagraphMarkHelper
        {
            /// <summary>
            /// Accepts strings that start with '*' where the part after the leading stars is empty
            /// or parses as uint. Example: "***" and "*7" pass, "7" and "*-7" fail.
            /// </summary>
            public static bool MarkStringRecognize(string sMark)
            {
                if (Util.IsEmpty(sMark))
                {
                    return false;
                }
                if (sMark[0] != '*')
                {
                    return false;
                }
                int index = 0;
                while (index < sMark.Length && sMark[index] == '*')
                {
                    ++index;
                }
                if (index >= sMark.Length)
                {
                    return true;
                }

                uint temp;
                if (uint.TryParse(sMark.Substring(index)/*рассматриваем только числовые пометки*/, out temp))
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// The star element must be superscript, and whatever follows its leading stars must
            /// parse as uint. A whitespace number element completes the star-only form. Otherwise a
            /// number element that is superscript must parse as uint, and the third element must be
            /// whitespace.
            /// </summary>
            public static bool MarkRecognize(Pelvira.WinForms.Controls.RichEdit.PrintText ptStar, Pelvira.WinForms.Controls.RichEdit.PrintText ptNumber, Pelvira.WinForms.Controls.RichEdit.PrintText ptWhitespace)
            {
                if (ptStar == null)
                {
                    return false;
                }

                string sMarkNum = ptStar.Text;
                bool isSup = (ptStar.TextProperties.FontEffects & Pelvira.WinForms.Controls.RichEdit.Effects.Superscript) == Pelvira.WinForms.Controls.RichEdit.Effects.Superscript;
                if (!isSup)
                {
                    return false;
                }

                int index = 0;
                while (index < sMarkNum.Length && sMarkNum[index] == '*')
                {
                    ++index;
                }

                uint temp;
                if (index < sMarkNum.Length)
                {
                    if (!uint.TryParse(ptStar.Text.Substring(index), out temp))
                    {
                        return false;
                    }
                }

                if (ptNumber == null)
                {
                    return false;
                }

                if (ptNumber.IsWhiteSpace())
                {
                    return true;
                }

                sMarkNum = ptNumber.Text;
                isSup = (ptNumber.TextProperties.FontEffects & Pelvira.WinForms.Controls.RichEdit.Effects.Superscript) == Pelvira.WinForms.Controls.RichEdit.Effects.Superscript;
                if (!uint.TryParse(sMarkNum, out temp) && isSup)
                {
                    return false;
                }

                if (ptWhitespace.IsWhiteSpace())
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Splits a valid mark string into a superscript star run, a superscript number when
            /// present, and a plain space; an invalid string gives an empty list. Example: "**5"
            /// gives "**", "5", " "; "*" gives "*", " ".
            /// </summary>
            public static List<Pelvira.WinForms.Controls.RichEdit.PrintText> GetMarkAsPrintText(string sMark, Pelvira.WinForms.Controls.RichEdit.RTFDocument doc)
            {
                List<Pelvira.WinForms.Controls.RichEdit.PrintText> markTexts = new List<Pelvira.WinForms.Controls.RichEdit.PrintText>();
                if (!MarkStringRecognize(sMark))
                {
                    return markTexts;
                }

                int index = 0;
                while (index < sMark.Length && sMark[index] == '*')
                {
                    ++index;
                }

                string sMarkType = sMark.Substring(0, index);
                Pelvira.WinForms.Controls.RichEdit.PrintText ptMark = new Pelvira.WinForms.Controls.RichEdit.PrintText(doc)
                {
                    Text = sMarkType
                };
                ptMark.TextProperties.FontEffects |= Pelvira.WinForms.Controls.RichEdit.Effects.Superscript;
                markTexts.Add(ptMark);
                if (index < sMark.Length)
                {
                    string temp = sMark.Substring(index);
                    Pelvira.WinForms.Controls.RichEdit.PrintText ptNum = new Pelvira.WinForms.Controls.RichEdit.PrintText(doc)
                    {
                        Text = temp
                    };
                    ptNum.TextProperties.FontEffects |= Pelvira.WinForms.Controls.RichEdit.Effects.Superscript;
                    markTexts.Add(ptNum);
                }

                Pelvira.WinForms.Controls.RichEdit.PrintText pt = new Pelvira.WinForms.Controls.RichEdit.PrintText(doc)
                {
                    Text = " "
                };
                markTexts.Add(pt);
                return markTexts;
            }

            /// <summary>
            /// Joins a recognised mark's texts, stopping at the first whitespace element, so the
            /// trailing space is left out: "*", "12", " " gives "*12" and "*", " " gives "*".
            /// Unrecognised marks or lists of the wrong size give the empty string.
            /// </summary>
            static string GetMarkAsString(List<Pelvira.WinForms.Controls.RichEdit.PrintText> listMark)
            {
                string sResult = string.Empty;
                if (listMark == null)
                {
                    return sResult;
                }
                if (listMark.Count < 2 || listMark.Count > 3)
                {
                    return sResult;
                }

                if (MarkRecognize(listMark[0], listMark[1], listMark.Count() == 3 ? listMark[2] : null))
                {
                    for (int i = 0; i < listMark.Count; i++)
                    {
                        if (listMark[i].IsWhiteSpace())
                        {
                            return sResult;
                        }

                        sResult += listMark[i] == null ? "" : listMark[i].Text;
                    }
                }

                return sResult;
            }

            /// <summary>
            /// Marks are equal when both join to the same non-empty string, compared
            /// case-sensitively and ordinally; an unrecognised mark therefore never matches
            /// anything.
            /// </summary>
            public static bool CompareMarks(List<Pelvira.WinForms.Controls.RichEdit.PrintText> listFirst, List<Pelvira.WinForms.Controls.RichEdit.PrintText> listSecond)
            {
                string sFirst = GetMarkAsString(listFirst);
                string sSecond = GetMarkAsString(listSecond);
                if (!Util.IsEmpty(sFirst) && !Util.IsEmpty(sSecond) && string.Equals(sFirst, sSecond))
                {
                    return true;
                }

                return false;
            }
        }
    }
}
