/*
 * Places and sizes the editor caret over a flat list of document elements, and edits that list at
 * the caret: typing, tabs, non-breaking spaces, paragraph breaks, embedded print elements, text
 * blocks, pasted RTF or plain text, and undeleted elements. All methods share three pieces of
 * caret state: CurrentElementIndex (the element the caret sits in), m_posInElement (the offset
 * inside that element) and m_position (the offset in the whole document, counted over PrintElement
 * lengths). AcceptPosition turns a document offset into the first two and then calls
 * UpdateGeometry for the caret location and size. The editing methods mostly call Split first so
 * the caret lies on an element boundary, insert next to the current element, update the affected
 * paragraphs and then set Position. Paragraphs are ParagraphDelimiter elements chained through
 * NextParagraph and PrevParagraph, so an inserted delimiter is linked with MakeMiddle and every
 * later paragraph is updated after it.
 */
namespace Pelvira.WinForms.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Linq;
    using System.Windows.Forms;
    using Renlelia.GUI;
    using Pelvira.Runtime;
    using static Pelvira.WinForms.Helpers;
    using Pelvira.Text.RTF;

    public partial class RichEdit : UserControl
    {
        public sealed partial class CaretManager : IDisposable
        {
            #region Methods

            // Move caret pos need method update values by caret pos changed method or event 25.09.2013
            internal void AcceptPosition(int value)
            {
                // Checked 25.09.2013
                if (Parent.Document.Elements == null || Parent.Document.Elements.Count < 1)
                    return;

                // newPos holds the part of the requested offset still to be walked. It ends at 0
                // when the offset is reached and stays positive when the offset lies past the last
                // PrintElement, so the final m_position = value - newPos clamps to the document
                // end.
                int newPos = value;
                // emptyEl records the element a placement put the caret in; while it stays null,
                // the location is copied from the current element and UpdateGeometry is not
                // called.
                PrintElement emptyEl = null;

                // Fast path for a target inside the current element, which starts at m_position -
                // m_posInElement. Example: m_position 10, m_posInElement 3, length 5; the element
                // starts at 7, so value 12 gives 3 + 2 = 5 <= 5, and the caret moves to offset 5
                // of the same element without walking the list.
                if ((CurrentElement != null) && (m_posInElement <= (CurrentElement as PrintElement).Length) && (value >= m_position - m_posInElement) && (m_posInElement + value - m_position <= (CurrentElement as PrintElement).Length))
                {
                    newPos = 0;
                    emptyEl = CurrentElement as PrintElement;

                    m_posInElement += value - m_position;
                }
                else
                {
                    // Offset 0 sends the caret to the first PrintText, and value grows by the
                    // lengths of the print elements before it, so m_position counts them. If one
                    // print element of length 1 precedes the first PrintText, value becomes 1.
                    if (newPos == 0)
                    {
                        m_posInElement = 0;

                        // When the list holds no PrintText, the index stays where it was, while
                        // value has still grown by every print element's length.
                        int cei = CurrentElementIndex;

                        for (int i = 0; i < Parent.Document.Elements.Count; i++)
                        {
                            if (Parent.Document.Elements[i] is PrintElement)
                            {
                                if (Parent.Document.Elements[i] is PrintText)
                                {
                                    cei = i;
                                    break;
                                }
                                else
                                    value += (Parent.Document.Elements[i] as PrintElement).Length;
                            }
                        }
                        CurrentElementIndex = cei;
                        int x;
                        // Walks back from the caret element to the nearest ParagraphDelimiter; x
                        // ends at -1 when none precedes it.
                        for (x = CurrentElementIndex; x >= 0 && !(Parent.Document.Elements[x] is ParagraphDelimiter); x--)
                            // this simple loop bypass all elements up to the beginning of para.
                            ;

                        // CurrentParagraph changes only when the enclosing delimiter differs from
                        // it. When there is none and the caret is on element 0, a new delimiter is
                        // inserted at the front so the caret has a paragraph, and the index is
                        // bumped to keep pointing at the same element.
                        if ((x >= 0) && (Parent.Document.Elements[x] as ParagraphDelimiter != CurrentParagraph))
                            CurrentParagraph = Parent.Document.Elements[x] as ParagraphDelimiter;
                        else if (-1 == x && CurrentElementIndex == 0)
                        {
                            CurrentParagraph = new ParagraphDelimiter(Parent.Document);
                            Parent.Document.Elements.Insert(CurrentElementIndex, CurrentParagraph);
                            ++CurrentElementIndex;
                        }
                    }
                    else
                    {
                        m_posInElement = 0;

                        int cei = CurrentElementIndex;

                        // Walks the list, subtracting each PrintElement's length from newPos. When
                        // an element ends exactly at the offset, the caret stays at its end and
                        // the walk stops at the next non-empty element, so a zero-length element
                        // in between takes the caret instead. Example: lengths 4 and 3 with value
                        // 4 leave the caret at offset 4 of the first element; value 9 takes newPos
                        // to 5, then 2 with m_posInElement 3, and m_position becomes 7.
                        for (int i = 0; i < Parent.Document.Elements.Count && newPos >= 0; i++)
                        {
                            if (Parent.Document.Elements[i] is PrintElement)
                            {
                                if (newPos == 0 && (Parent.Document.Elements[i] as PrintElement).Length != 0)
                                    break;

                                emptyEl = Parent.Document.Elements[i] as PrintElement;
                                cei = i;
                                if (emptyEl.Length <= newPos)
                                {
                                    newPos -= emptyEl.Length;
                                    m_posInElement = emptyEl.Length;
                                }
                                else
                                {
                                    // The offset lies strictly inside this element, so the
                                    // remainder becomes the in-element offset and the walk ends.
                                    m_posInElement = newPos;
                                    newPos = 0;
                                    break;
                                }
                            }
                        }

                        CurrentElementIndex = cei;
                        int x;
                        // This is the same paragraph lookup as in the offset-0 branch, applied to
                        // the element the walk reached.
                        for (x = CurrentElementIndex; x >= 0 && !(Parent.Document.Elements[x] is ParagraphDelimiter); x--)// this simple loop bypass all elements up to the beginning of para.
                            ;

                        if ((x >= 0) && (Parent.Document.Elements[x] as ParagraphDelimiter != CurrentParagraph))
                            CurrentParagraph = Parent.Document.Elements[x] as ParagraphDelimiter;
                        else if (-1 == x && CurrentElementIndex == 0)
                        {
                            CurrentParagraph = new ParagraphDelimiter(Parent.Document);
                            Parent.Document.Elements.Insert(CurrentElementIndex, CurrentParagraph);
                            ++CurrentElementIndex;
                        }
                    }
                }

                // A fast-path or walked placement recomputes the location and caret size;
                // otherwise only the element's own location is used.
                if (null != emptyEl)
                    UpdateGeometry();
                else
                    Location = (CurrentElement as PrintElement).Location;

                // value minus the unwalked remainder is the offset actually reached. In the
                // offset-0 branch it is the grown value itself.
                m_position = value - newPos;
            }

            /// <summary>
            /// Derives the caret location from the current element and offset, drops a redundant
            /// trailing empty text element, and recreates the caret through CreateCaret only when
            /// its size changes.
            /// </summary>
            internal void UpdateGeometry()
            {
                PrintElement currentPE = CurrentElement as PrintElement;
                // The caret is not left on a delimiter; it moves to the element after it. When the
                // delimiter is the last element, an empty PrintText is appended first so a
                // trailing paragraph has somewhere to type. X comes from that next element and Y
                // from the delimiter.
                if (currentPE is ParagraphDelimiter)
                {
                    if (CurrentElementIndex + 1 == Parent.Document.Elements.Count)
                    {
                        PrintText previewText = PrintText.CreateEmptyPrintText(Parent.Document);
                        Parent.Document.Elements.Add(previewText);
                    }
                    ++CurrentElementIndex;
                    m_posInElement = 0;
                    Location = new PointF(((CurrentElement as PrintElement) as PrintElement).Location.X, currentPE.Location.Y);
                }
                else
                    Location = currentPE.PointFromPosition(m_posInElement);

                List<Element> elements = Parent.Document.Elements;
                int count = elements.Count;

                // Gotcha 10.07.2012 - we create symbol element & caret width & height
                if (count > 2 && elements[count - 2] is PrintText && elements[count - 1] is PrintText)
                {
                    PrintText pt = elements[count - 1] as PrintText;
                    Effects curEF = pt.TextProperties.FontEffects;
                    bool diffrEF = !((elements[count - 2] as PrintText).TextProperties.FontEffects == curEF);

                    // When the last two elements are PrintText and the last one is empty with the
                    // same font effects as the one before it, the last one adds nothing and is
                    // removed. A caret on it first moves to the end of the previous text, so the
                    // index stays valid after RemoveAt.
                    if (pt.Length == 0 && !diffrEF)
                    {
                        if (CurrentElementIndex == count - 1)
                        {
                            --CurrentElementIndex;
                            m_posInElement = (elements[count - 2] as PrintText).Length;
                        }
                        elements.RemoveAt(count - 1);
                    }
                }

                // here we should measure the caret height and wide
                //  wide is always = Math.Round(.342f * height);
                int h = (int)Math.Round(currentPE.Size.Height);
                // The height comes from the element's measured size. A zero-height element, such
                // as empty text, falls back to its font height.
                if (h == 0)
                    h = currentPE.TextProperties.Font.Height;
                // The width is 0 for upright fonts and about a third of the height for italic
                // ones: height 20 gives round(6.84) = 7. currentPE was captured on entry, so after
                // a move past a delimiter the size still comes from the delimiter.
                int w = currentPE.TextProperties.Font.Italic ? (int)Math.Round(h * .342f) : 0;

                // The cached size fields are compared first, so moving between same-sized
                // positions does not recreate the caret.
                if (w != _nCaretWidth || h != _nCaretHeight)
                {
                    _nCaretWidth = w;
                    _nCaretHeight = h;
                    CreateCaret();
                }
            }

            /// <summary>
            /// Освобождает ресурсы, используемые данным объектом 
            /// </summary>
            public void Dispose()
            {
                // Checked 25.09.2013
                DestroyCaret();

                // The handle is set to zero after DeleteObject, so a second Dispose call does not
                // free the bitmap again.
                if (_hbmItalicCaret != IntPtr.Zero)
                {
                    Win32.DeleteObject(_hbmItalicCaret);
                    _hbmItalicCaret = IntPtr.Zero;
                }
            }
            /// <summary>
            /// Вставляет в текст строку
            /// </summary>
            /// <param name="sStrToInsert"></param>
            public void Insert(string sStrToInsert)
            {
                // Checked 25.09.2013
                if (String.IsNullOrEmpty(sStrToInsert))
                {
                    return;
                }

                // An existing selection is removed first, so the inserted string replaces it.
                if (m_selectionLength != 0)
                {
                    RemoveSelection(false);
                }
                // Split leaves the caret on an element boundary, and the TabElement goes right
                // after the current element.
                if (sStrToInsert == "\t")
                {
                    Split();

                    TabElement te = new TabElement(Parent.Document);
                    Parent.Document.Elements.Insert(CurrentElementIndex + 1, te);
                }
                else if (sStrToInsert == "\u00A0".ToString())
                {
                    // The non-breaking space copies the text properties of the current print
                    // element so it matches the surrounding formatting. It is updated only after
                    // it is in the list.
                    Split();

                    NonBreakingSpaceElement nbse = new NonBreakingSpaceElement(Parent.Document);
                    if (Parent.Document.Elements[CurrentElementIndex] is PrintElement)
                    {
                        var props = (Parent.Document.Elements[CurrentElementIndex] as PrintElement).TextProperties;
                        nbse.TextProperties.CopyFrom(props);
                    }
                    Parent.Document.Elements.Insert(CurrentElementIndex + 1, nbse);
                    nbse.Update();
                }
                else if ((sStrToInsert == "\r")
                  || (sStrToInsert == "\r\n")
                  || (sStrToInsert == "\n\r")
                  || (sStrToInsert == "\n"))
                {
                    // Any of the four line-break spellings starts a new paragraph.
                    Split();

                    ParagraphDelimiter pd = null;

                    int i = CurrentElementIndex;
                    for (; i >= 0 && !(Parent.Document.Elements[i] is ParagraphDelimiter); i--)
                    {
                    }

                    if (i >= 0 && (Parent.Document.Elements[i] is ParagraphDelimiter))
                    {
                        ParagraphDelimiter pdTemp = Parent.Document.Elements[i] as ParagraphDelimiter;
                        // The new delimiter is a clone of the enclosing one, so the new paragraph
                        // inherits its properties. MakeMiddle links it between that paragraph and
                        // its next in the chain. With no enclosing delimiter, a default delimiter
                        // is made instead.
                        pd = pdTemp.Clone() as ParagraphDelimiter;

                        pd.MakeMiddle(pdTemp, pdTemp.NextParagraph);
                    }
                    else
                    {
                        pd = new ParagraphDelimiter(Parent.Document);
                    }

                    int d = 0;
                    if (CurrentElement is PrintElement)
                    {
                        d = (CurrentElement as PrintElement).Length;
                    }

                    // At offset 0 of a non-empty element, the break goes before that element,
                    // which then opens the new paragraph.
                    if ((m_posInElement == 0) && (d > 0))
                    {
                        Parent.Document.Elements.Insert(CurrentElementIndex, pd);

                        // If the break now directly follows another delimiter, an empty PrintText
                        // is put between the two so the paragraph being left still holds a text
                        // element.
                        if (CurrentElementIndex - 1 >= 0 && Parent.Document.Elements[CurrentElementIndex - 1] is ParagraphDelimiter)
                        {
                            Parent.Document.Elements.Insert(CurrentElementIndex, new PrintText(Parent.Document));
                        }
                    }
                    else
                    if ((CurrentElementIndex + 1 <= Parent.Document.Elements.Count - 1
                        && Parent.Document.Elements[CurrentElementIndex + 1] is ParagraphDelimiter)
                        || CurrentElementIndex + 1 == Parent.Document.Elements.Count)
                    {
                        // When the caret element is last or is followed by a delimiter, the new
                        // paragraph would be empty. So an empty PrintText is inserted first and
                        // the delimiter before it, giving current, delimiter, empty text.
                        Parent.Document.Elements.Insert(CurrentElementIndex + 1, new PrintText(Parent.Document));
                        Parent.Document.Elements.Insert(CurrentElementIndex + 1, pd);
                    }
                    else
                    {
                        // Otherwise the delimiter goes after the caret element, and the rest of
                        // the old paragraph follows it.
                        Parent.Document.Elements.Insert(CurrentElementIndex + 1, pd);
                    }

                    // The new delimiter and every later one are updated, because their content or
                    // position in the chain changed.
                    pd.Update();
                    pd = pd.NextParagraph;

                    for (; pd != null; pd = pd.NextParagraph)
                    {
                        pd.Update();
                    }
                }
                else
                {
                    // For ordinary text, the caret is first re-resolved from m_position when its
                    // index is out of range or not on a PrintText; this can move it onto a text
                    // element.
                    if (CurrentElementIndex >= Parent.Document.Elements.Count ||
                        !(Parent.Document.Elements[CurrentElementIndex] is PrintText))
                    {
                        AcceptPosition(m_position);
                    }
                    PrintText currentText = Parent.Document.Elements[CurrentElementIndex] as PrintText;
                    // With no text element at the caret, a new PrintText gets default visibility,
                    // offset and brush. It takes element 0's font through FontCacher, and an
                    // adjacent non-breaking space's properties override that font. The new element
                    // goes after the caret element.
                    if (currentText == null || Parent.Document.Elements.Count <= CurrentElementIndex)
                    {
                        var pt = new PrintText(Parent.Document)
                        {
                            Text = sStrToInsert,
                            Location = PointF.Empty
                        };
                        pt.TextProperties.IsVisible = true;
                        pt.TextProperties.Offset = 0.0f;
                        pt.TextProperties.Brush = RtfDocumentState.DefaultBrush;

                        if (Parent.Document.Elements.Count > 0)
                        {
                            pt.TextProperties.Font =
                                FontCacher.GetFont(
                                    new FontDescriptor((Parent.Document.Elements[0] as PrintElement)
                                    .TextProperties.Font));
                        }

                        if (CurrentElementIndex < Parent.Document.Elements.Count &&
                            Parent.Document.Elements[CurrentElementIndex] is NonBreakingSpaceElement)
                        {
                            pt.TextProperties.CopyFrom(
                                (Parent.Document.Elements[CurrentElementIndex] as NonBreakingSpaceElement)
                                .TextProperties);
                        }

                        Parent.Document.Elements.Insert(CurrentElementIndex + 1, pt);
                    }
                    else
                    {
                        // Gotcha 18.07.2012 - checking if text objects are different types from symbol
                        var whitespaceDiffers = char.IsWhiteSpace(sStrToInsert[0]) ^ (currentText.Text.Length > 0 && char.IsWhiteSpace(currentText.Text[0]));
                        // Whitespace and word characters are kept in separate elements. The test
                        // compares the typed character's class with that of the element's first
                        // character, with an empty element counting as non-whitespace. Typing a
                        // space into "word" differs; typing 'x' does not and is spliced into the
                        // text.
                        if (whitespaceDiffers)
                        {
                            // Typing a space after a word character, or a word character after a
                            // space, splits the element there, so the new character starts its own.
                            if (m_posInElement > 0 && char.IsWhiteSpace(sStrToInsert[0]) != char.IsWhiteSpace(currentText.Text[m_posInElement - 1]))
                            {
                                // Example: in "word" with the caret at 2, typing a space splits
                                // the element into "wo" and "rd". At the end of "word", Split
                                // changes nothing and the space simply follows.
                                Split();
                            }

                            // The new element starts at the right edge of the current one and
                            // copies its formatting.
                            var pt = new PrintText(Parent.Document) { Text = sStrToInsert };

                            var currentLocation = currentText.Location;
                            pt.Location = new PointF(currentLocation.X + currentText.Size.Width, currentLocation.Y);
                            var tmp = pt;
                            tmp.TextProperties.CopyFrom(currentText.TextProperties);

                            // At offset 0 the new element goes before the current one; otherwise
                            // it goes after it, which is after the head that Split left.
                            if (m_posInElement == 0)
                            {
                                Parent.Document.Elements.Insert(CurrentElementIndex, tmp);
                            }
                            else
                            {
                                Parent.Document.Elements.Insert(CurrentElementIndex + 1, tmp);
                            }
                        }
                        else
                            currentText.Text = currentText.Text.Substring(0, m_posInElement) + sStrToInsert + currentText.Text.Substring(m_posInElement);
                    }
                }
                // Position is incremented by one in every branch, then the selection is cleared
                // and TextChanged is raised.
                Position++;
                SelectionLength = 0;
                m_selectionStart = 0;
                Parent.OnTextChanged(EventArgs.Empty);
            }

            /// <summary>
            /// Inserts a non-empty PrintElement followed by a one-space PrintText at the caret,
            /// splitting text first; null or empty elements are ignored.
            /// </summary>
            public void InsertPrintElement(PrintElement pe)
            {
                if (pe == null || pe.Length <= 0)
                    return;

                Split();
                int docPos = m_position;
                int cElEL = 0;

                PrintText spc = new PrintText(Parent.Document);
                spc.Text = " ";

                if (CurrentElement is PrintElement)
                {
                    cElEL = (CurrentElement as PrintElement).Length;
                }

                // This uses the same placement rule as a paragraph break: before a non-empty
                // element when the caret is at its offset 0, otherwise after the caret element.
                if (m_posInElement == 0 && cElEL > 0)
                {
                    Parent.Document.Elements.Insert(CurrentElementIndex, pe);
                    Parent.Document.Elements.Insert(CurrentElementIndex + 1, spc);
                }
                else
                {
                    Parent.Document.Elements.Insert(CurrentElementIndex + 1, pe);
                    Parent.Document.Elements.Insert(CurrentElementIndex + 2, spc);
                }

                // The element is given the document as its parent before Update, so it is measured
                // in that document.
                pe.Parent = Parent.Document;
                pe.Update();
                // The caret target is the end of the inserted element. The trailing space is not
                // counted, so the caret sits between the element and the space.
                docPos += pe.Length;
                Parent.OnTextChanged(EventArgs.Empty);
                Parent.Refresh();
                this.Position = docPos;
            }

            public void InsertTextBlock(string str)
            {
                // Removes a selection, then either hands line breaks to Insert or adds a TextBlock
                // after the caret element.
                if (m_selectionLength != 0)
                {
                    RemoveSelection();
                }

                if (str == "\r" || str == "\r\n" || str == "\n\r" || str == "\n")
                {
                    this.Insert(str);
                }
                else
                {
                    // Assigning Position to itself re-resolves the caret when it is not on a
                    // PrintText, so the following Split works on text.
                    if (CurrentElementIndex >= Parent.Document.Elements.Count ||
                        !(Parent.Document.Elements[CurrentElementIndex] is PrintText))
                    {
                        this.Position = m_position;
                    }
                    Split();

                    // The block gets default visibility, offset and brush. The caret offset is not
                    // advanced here; the view is refreshed and UpdateCaretPosition is called
                    // instead.
                    TextBlock tb = new TextBlock(Parent.Document) { Text = str };

                    tb.TextProperties.IsVisible = true;
                    tb.TextProperties.Offset = 0.0f;
                    tb.TextProperties.Brush = RtfDocumentState.DefaultBrush;
                    Parent.Document.Elements.Insert(CurrentElementIndex + 1, tb);
                }
                Parent.Refresh();
                this.UpdateCaretPosition();
            }

            /// <summary>
            /// Вставляет из буфера
            ///    1. Вставляет переход в новый абзац перед текущим и копируем в него старый RtfDocState
            ///    2. Инициализируем ссылки на делегат долгой отрисовки и функцию измерения относительно текущего документа
            ///    3. Синхронизируем запись (аналогично remstart) по количеству переводов строки 
            ///    4. Вставляем все текст на новом контроле, измеряем и обрабатываем переводы строки
            ///    5. Обновляем парные ссылки на абзацы
            ///    6. Резаем пустые концы и записываем
            /// </summary>
            /// <param name="text">Текст из буфера</param>
            public void Paste(string text)
            {
                // mdv decides whether the first pasted paragraph's line spacing is applied to the
                // caret's paragraph; only a leading unnumbered delimiter clears it.
                bool mdv = true;

                // The text is first parsed as RTF. When that returns null, it is converted with
                // plainToRtf and parsed again.
                RTFDocument doc = new RTFDocument(Pelvira.Text.RTF.Node.Parse(text, true) ?? Pelvira.Text.RTF.Node.Parse(plainToRtf(text)));
                if (doc.Elements == null || doc.Elements.Count == 0)
                    return;

                // The pasted document takes the target's default indents, and every unnumbered
                // pasted paragraph is reset to them. Plain pasted paragraphs then line up with
                // existing ones, while numbered ones keep their list indents.
                doc.FirstLineIndentDefault = Parent.Document.FirstLineIndentDefault;
                doc.LineIndentDefault = Parent.Document.LineIndentDefault;
                if (doc != null && doc.Elements != null && doc.Elements.Count > 0)
                {
                    for (ParagraphDelimiter pd = doc.Elements[0] as ParagraphDelimiter; pd != null; pd = pd.NextParagraph)
                    {
                        if (!pd.IsNumerated())
                        {
                            if (pd.Properties.FirstLineIndent != doc.FirstLineIndentDefault)
                                pd.Properties.FirstLineIndent = doc.FirstLineIndentDefault;

                            if (pd.Properties.LineIndent != doc.LineIndentDefault)
                                pd.Properties.LineIndent = doc.LineIndentDefault;
                        }
                    }
                }

                if (doc.Elements[0] is ParagraphDelimiter && (doc.Elements[0] as ParagraphDelimiter).Properties.NumerationDescriptorID == 0)
                    mdv = false;

                // Sharing the target's measure delegate makes the pasted elements measure the same
                // way when they are updated after insertion.
                doc.MeasureDelegate = Parent.Document.MeasureDelegate;
                    
                
                this.Split();

                if (m_selectionLength != 0)
                    this.RemoveSelection();

                // position accumulates the lengths of the inserted print elements and becomes the
                // caret position after the paste.
                int position = m_position;
                ParagraphDelimiter currentParagraphDelimiter = CurrentParagraph;

                // emptyStr is set when the caret is inside an element and its index is in range;
                // empty texts directly after a pasted delimiter are then dropped.
                bool emptyStr = (m_posInElement > 0) && !(CurrentElementIndex > Parent.Document.Elements.Count - 1);

                // The loop runs from the last element down to index 1, so element 0 is never
                // inserted. Because every element goes to the same spot next to the caret, walking
                // backwards keeps the original order: pasting [P0, A, B] after caret element X
                // inserts B, then A, giving X, A, B.
                for (int i = doc.Elements.Count - 1; i > 0; i--)
                {
                    if (doc.Elements[i] is PrintElement)
                    {
                        if (doc.Elements[i] is PrintText && (doc.Elements[i] as PrintText).Length == 0)
                        {
                            // Empty text is also skipped when the pasted list starts delimiter,
                            // empty text, delimiter.
                            if (i - 1 >= 0 && ((doc.Elements[i - 1] is ParagraphDelimiter && emptyStr ||
                                 (i == 1 && doc.Elements[0] is ParagraphDelimiter &&
                                  doc.Elements.Count >= 3 && doc.Elements[2] is ParagraphDelimiter))))
                                continue;
                        }
                        if (doc.Elements[i] is PrintText && (doc.Elements[i] as PrintText).TextProperties != null && (doc.Elements[i] as PrintText).TextProperties.Font != null)
                        {
                            // Strikeout or underline that the control does not allow is passed
                            // with that style to ChangeFontEffects.
                            if ((doc.Elements[i] as PrintText).TextProperties.Font.Strikeout && !Parent.AllowStrikeline)
                                (doc.Elements[i] as PrintText).TextProperties.ChangeFontEffects(FontStyle.Strikeout);

                            if ((doc.Elements[i] as PrintText).TextProperties.Font.Underline && !Parent.AllowUnderline)
                                (doc.Elements[i] as PrintText).TextProperties.ChangeFontEffects(FontStyle.Underline);
                        }

                        // An embedded block is replaced by what MakeNewEmbedFromClipboard returns,
                        // and kept as it is when that is null.
                        if (doc.Elements[i] is McEmbededBlock)
                        {
                            McEmbededBlock block = MakeNewEmbedFromClipboard(doc.Elements[i] as McEmbededBlock);
                            if (block != null)
                                doc.Elements[i] = block;
                        }

                        // Non-empty elements are inserted, and so are empty ones that directly
                        // follow a delimiter, so a pasted empty paragraph keeps its text element.
                        if ((doc.Elements[i] as PrintElement).Length > 0 || i > 0 && doc.Elements[i - 1] is ParagraphDelimiter)
                        {
                            int cElEL = 0;
                            if (CurrentElement is PrintElement)
                            {
                                cElEL = (CurrentElement as PrintElement).Length;
                            }
                            
                            // An element goes before the caret element only at offset 0 of a
                            // non-empty element; otherwise it goes after it.
                            if (m_posInElement == 0 && cElEL > 0)
                                Parent.Document.Elements.Insert(CurrentElementIndex, doc.Elements[i]);
                            else
                                Parent.Document.Elements.Insert(CurrentElementIndex + 1, doc.Elements[i]);

                            if (doc.Elements[i] is ParagraphDelimiter)
                            {
                                ParagraphDelimiter pd = doc.Elements[i] as ParagraphDelimiter;
                                // Each pasted delimiter is linked right after CurrentParagraph.
                                // Since the loop runs backwards, later delimiters are already
                                // there, so the chain order matches the element order.
                                pd.MakeMiddle(CurrentParagraph, CurrentParagraph.NextParagraph);

                                // An unnumbered paragraph starts the updates at its successor. A
                                // numbered one pasted into an unnumbered paragraph makes the
                                // current paragraph take numbering from its neighbours. When both
                                // are numbered, it adopts the current descriptor; level and
                                // indents are captured first and written back afterwards, so only
                                // the descriptor ID changes.
                                if (pd.Properties.NumerationDescriptorID == 0)
                                    pd = pd.NextParagraph;
                                else
                                {
                                    if (CurrentParagraph.Properties.NumerationDescriptorID == 0)
                                        MakeCurrentParNumerated();
                                    else
                                    {
                                        int nl = pd.Properties.NumerationLevel;
                                        float? ti = pd.Properties.TabIndent;
                                        float li = pd.Properties.LineIndent;
                                        float fl = pd.Properties.FirstLineIndent;

                                        pd.Properties.NumerationDescriptorID = CurrentParagraph.Properties.NumerationDescriptorID;
                                        pd.Properties.NumerationLevel = nl;
                                        pd.Properties.TabIndent = ti;
                                        pd.Properties.FirstLineIndent = fl;
                                        pd.Properties.LineIndent = li;
                                    }
                                }
                                // Updates this paragraph and every one after it in the chain, so
                                // numbering and layout follow the insertion.
                                while (pd != null)
                                {
                                    pd.Update();

                                    pd = pd.NextParagraph;
                                }
                            }

                            // The element is moved to the target document before Update, and its
                            // length is added to the caret target.
                            doc.Elements[i].Parent = Parent.Document;
                            (doc.Elements[i] as PrintElement).Update();
                            position += (doc.Elements[i] as PrintElement).Length;
                        }
                    }
                    else
                    {
                        // Non-print elements go after the caret element, are moved to the target
                        // document and do not advance the caret.
                        Parent.Document.Elements.Insert(CurrentElementIndex + 1, doc.Elements[i]);
                        doc.Elements[i].Parent = Parent.Document;
                    }
                }

                if (mdv)
                {
                    // The line spacing comes from the first pasted delimiter; mdv is true only
                    // when that delimiter is numbered.
                    if (currentParagraphDelimiter != null)
                        currentParagraphDelimiter.Properties.LineSpacing = (doc.Elements[0] as ParagraphDelimiter).Properties.LineSpacing;
                }

                Parent.OnTextChanged(EventArgs.Empty);
                Parent.Refresh();
                // Setting Position last places the caret after the pasted content.
                this.Position = position;
            }

            /// <summary>
            /// clipboard paste for undelete
            /// </summary>
            /// <param name="elemsToUndel"></param>
            public void Undelete(List<Element> elemsToUndel)
            {
                // Re-inserts previously removed elements at the caret with the same skipping,
                // placement and paragraph rules as Paste. The measure delegate is saved here and
                // restored at the end.
                MeasureDelegate fu = Parent.Document.MeasureDelegate;
                int position = m_position;

                // The caret at offset 0 of any print element, even an empty one, puts the elements
                // before it; Paste also requires a non-zero length.
                bool atParBegin = false;
                if ((CurrentElement is PrintElement) && m_posInElement == 0)
                {
                    atParBegin = true;
                }
                bool emptyStr = (m_posInElement > 0) && !(CurrentElementIndex > Parent.Document.Elements.Count - 1);

                for (int i = elemsToUndel.Count - 1; i > 0; i--)
                {
                    // The document each element belongs to is given this document's measure
                    // delegate before the element is handled, so Update measures with it.
                    elemsToUndel[i].Parent.MeasureDelegate = Parent.Document.MeasureDelegate;

                    // first PE contains need Rtf params - so do not copy it
                    if (elemsToUndel[i] is PrintElement)
                    {
                        if (elemsToUndel[i] is PrintText && ((elemsToUndel[i]) as PrintText).Length == 0)
                        {
                            if (i - 1 >= 0 && ((elemsToUndel[i - 1] is ParagraphDelimiter && emptyStr ||
                                    i == 1 && elemsToUndel[0] is ParagraphDelimiter && 
                                    elemsToUndel.Count >= 3 && elemsToUndel[2] is ParagraphDelimiter)))
                            continue;
                        }
                        if ((elemsToUndel[i] as PrintElement).Length > 0 || i > 0 && elemsToUndel[i - 1] is ParagraphDelimiter)
                        {
                            // Walking backwards from the end to index 1 with a fixed insertion
                            // point keeps the elements' original order, and element 0 is not
                            // re-inserted.
                            if (atParBegin)
                                Parent.Document.Elements.Insert(CurrentElementIndex, elemsToUndel[i]);
                            else
                                Parent.Document.Elements.Insert(CurrentElementIndex + 1, elemsToUndel[i]);

                            if (elemsToUndel[i] is ParagraphDelimiter)
                            {
                                ParagraphDelimiter pd = elemsToUndel[i] as ParagraphDelimiter;
                                pd.MakeMiddle(CurrentParagraph, CurrentParagraph.NextParagraph);

                                if (pd.Properties.NumerationDescriptorID == 0)
                                    pd = pd.NextParagraph;
                                else
                                {
                                    if (CurrentParagraph.Properties.NumerationDescriptorID == 0)
                                        MakeCurrentParNumerated();
                                    else
                                    {
                                        int nl = pd.Properties.NumerationLevel;
                                        float? ti = pd.Properties.TabIndent;
                                        float fl = pd.Properties.FirstLineIndent;
                                        float li = pd.Properties.LineIndent;

                                        pd.Properties.NumerationDescriptorID = CurrentParagraph.Properties.NumerationDescriptorID;
                                        pd.Properties.NumerationLevel = nl;

                                        pd.Properties.TabIndent = ti;
                                        pd.Properties.FirstLineIndent = fl;
                                        pd.Properties.LineIndent = li;
                                    }
                                }
                                while (pd != null)
                                {
                                    pd.Update();

                                    pd = pd.NextParagraph;
                                }
                            }

                            elemsToUndel[i].Parent = Parent.Document;
                            (elemsToUndel[i] as PrintElement).Update();
                            // An embedded block is also updated through its McEmbededBlock type
                            // after the PrintElement update.
                            var block = elemsToUndel[i] as McEmbededBlock;
                            if (block != null)
                                block.Update();

                            position += (elemsToUndel[i] as PrintElement).Length;
                        }
                    }
                    else
                    {
                        Parent.Document.Elements.Insert(CurrentElementIndex + 1, elemsToUndel[i]);
                        elemsToUndel[i].Parent = Parent.Document;
                    }
                }

                // The saved delegate is written back after all inserted elements were updated.
                Parent.Document.MeasureDelegate = fu;
                Parent.OnTextChanged(EventArgs.Empty);
                // The pending undelete handler is cleared once the elements are back in the
                // document.
                Parent.UndelEventHandle = null;
                Parent.Refresh();
                // The caret is placed after the restored content.
                Position = position;
            }

            /// <summary>
            /// Делит текст, если символ находится в PrintText-элементе so caret switches in formats
            /// </summary>
            internal void Split()
            {
                // Checked 25.09.2013
                PrintText pt2 = null;
                // Only a caret strictly inside a PrintText cuts it. Example: "Hello" at offset 2
                // keeps "He", and "llo" is inserted after it with font, visibility, offset, brush
                // and effects copied. The caret index and offset stay put, so the caret ends at
                // the end of "He". At offset 0 or at the end, nothing changes.
                if (CurrentElementIndex < Parent.Document.Elements.Count && Parent.Document.Elements[CurrentElementIndex] is PrintText)
                {
                    PrintText pt = Parent.Document.Elements[CurrentElementIndex] as PrintText;
                    String oldTx = pt.Text;

                    if (m_posInElement >= oldTx.Length || m_posInElement <= 0)
                        return;

                    pt.Text = oldTx.Substring(0, m_posInElement);
                    pt2 = new PrintText(pt.Parent);
                    pt2.Text = oldTx.Substring(m_posInElement);
                    var pp = pt.Location;
                    // The tail starts at the right edge of the shortened head.
                    pt2.Location = new PointF(pp.X + pt.Size.Width, pp.Y);
                    pt2.TextProperties.Font = pt.TextProperties.Font;
                    pt2.TextProperties.IsVisible = pt.TextProperties.IsVisible;
                    pt2.TextProperties.Offset = pt.TextProperties.Offset;
                    pt2.TextProperties.Brush = pt.TextProperties.Brush;
                    pt2.TextProperties.FontEffects = pt.TextProperties.FontEffects;
                }
                else
                {
                    // When the caret is not on a PrintText, an empty PrintText is inserted only
                    // when the in-element offset is above 1.
                    if (m_posInElement <= 1)
                        return;

                    pt2 = new PrintText(Parent.Document);
                    pt2.Text = "";
                }

                // A document with at most one element gets the new text appended instead of
                // inserted after the index.
                if (Parent.Document.Elements.Count <= 1)
                {
                    Parent.Document.Elements.Add(pt2);
                }
                else
                {
                    Parent.Document.Elements.Insert(CurrentElementIndex + 1, pt2);
                }
            }

            /// <summary>
            /// Сделать текущий параграф с той же нумерацией, что и предыдущие
            /// </summary>
            public void MakeCurrentParNumerated()
            {
                // Walks back from the current paragraph, skipping paragraphs that are unnumbered
                // and hold no elements. The first one that is numbered or has elements, possibly
                // the current one itself, supplies the descriptor ID and level.
                ParagraphDelimiter neighbourPd = CurrentParagraph;
                for (; neighbourPd != null && neighbourPd.Properties.NumerationDescriptorID == 0 && 
                       neighbourPd.Elements.Count == 0; neighbourPd = neighbourPd.PrevParagraph) { }

                if (neighbourPd != null)
                {
                    CurrentParagraph.Properties.NumerationDescriptorID = neighbourPd.Properties.NumerationDescriptorID;
                    CurrentParagraph.Properties.NumerationLevel = neighbourPd.Properties.NumerationLevel;
                }

                if (CurrentParagraph != null)
                {
                    // Later paragraphs are updated so their numbering follows the change.
                    neighbourPd = CurrentParagraph.NextParagraph;
                    while (neighbourPd != null)
                    {
                        neighbourPd.Update();
                        neighbourPd = neighbourPd.NextParagraph;
                    }
                }
            }

            /// <summary>
            /// gotcha - metod inverts text underlining with split, underline at the beginning
            /// </summary>
            public void SwitchUnderline()
            {
                // Gotcha 10.07.2012 - first element is enumeration format
                if (CurrentElementIndex < 1 || CurrentElementIndex >= Parent.Document.Elements.Count)
                    return;

                // sS and sE are the selection's start and end positions.
                int sS, sE;

                sS = SelectionStart;
                sE = sS + SelectionLength;

                // A negative length means the selection runs backwards, and the XOR swap exchanges
                // the two ends: 8 and 5 become 5 and 8.
                if (m_selectionLength < 0)
                {
                    sS = sS ^ sE;
                    sE = sE ^ sS;
                    sS = sS ^ sE;
                }

                // Splitting at both ends puts the range on element boundaries so only the selected
                // text is restyled; the caret and selection are then restored.
                int posSave = Position;

                Position = sS;
                Split();

                Position = sE;
                Split();

                SelectionStart = sS;
                SelectionLength = sE - sS;
                Position = posSave;

                // c is the running position at the start of element i. It begins at 1 because the
                // loop starts at element 1.
                int c = 1;
                sS = SelectionStart;
                sE = sS + SelectionLength;

                if (m_selectionLength < 0)
                {
                    sS = sS ^ sE;
                    sE = sE ^ sS;
                    sS = sS ^ sE;
                }

                // The first print element at or past the start decides the mode. If it is
                // underlined, every element in the range loses the underline; otherwise every one
                // gains it, so a mixed range becomes uniform.
                int en = 0; // 0 - not defined, 1 - delete, 2 - insert

                for (int i = 1; i < Parent.Document.Elements.Count; i++)
                {
                    if (c >= sS && Parent.Document.Elements[i] is PrintElement)
                    {
                        if (en == 0)
                            en = (Parent.Document.Elements[i] as PrintElement).TextProperties.Font.Underline ? 1 : 2;

                        // A descriptor of the current font has its underline bit changed, and the
                        // resulting font is taken from FontCacher.
                        FontDescriptor fd = new FontDescriptor((Parent.Document.Elements[i] as PrintElement).TextProperties.Font);

                        switch (en)
                        {
                            case 1:
                                fd.Style &= ~FontStyle.Underline;
                                break;
                            case 2:
                                fd.Style |= FontStyle.Underline;
                                break;
                        }

                        (Parent.Document.Elements[i] as PrintElement).TextProperties.Font = FontCacher.GetFont(fd);
                    }
                    if (Parent.Document.Elements[i] is PrintElement)
                        c += (Parent.Document.Elements[i] as PrintElement).Length;

                    // The walk stops once the running position reaches the selection end.
                    if (c >= sE)
                        break;
                }
            }

            public void SelectAllText()
            {
                // Checked 25.09.2013
                SelectionStart = 0;
                // The selection spans from 0 to the summed length of all print elements.
                SelectionLength = GetEndTextPosition();
                Parent.Refresh();
            }

            /// <summary>
            /// Sums the Length of every PrintElement and skips other elements; an empty list gives
            /// 0, and lengths 1, 5 and 1 give 7.
            /// </summary>
            public int GetEndTextPosition()
            {
                int pos = 0;

                foreach (Element item in Parent.Document.Elements)
                {
                    if (item is PrintElement)
                    {
                        pos += (item as PrintElement).Length;
                    }
                }

                return pos;
            }

            /// <summary>
            /// The parameterless overload passes true; Insert calls RemoveSelection(false)
            /// directly, while InsertTextBlock and Paste use this overload.
            /// </summary>
            public bool RemoveSelection()
            {
                return RemoveSelection(true);
            }

            #endregion
        }
    }
}
