/*
 * Normalises rich text for notes and handles the tab-separated table strings stored with them.
 * ConvertToNoteRichText has two paths. RTF containing "mcttf" is reloaded as is, with only the
 * font size and indents adjusted. Any other RTF has manually typed numbers such as "3. " turned
 * into real numbered paragraphs that share one new numeration descriptor. The table methods form a
 * round trip: CreateTableContentString writes a "header|width" line followed by rows, and
 * GetColumnInfo and GetTableContent read that format back. The remaining helpers recolour elements
 * and produce RTF for older consumers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Pelvira.AplicationServices;
using static Pelvira.WinForms.Controls.RichEdit;
using Pelvira.Text;
using Pelvira.Text.Rtf;

namespace Pelvira.WinForms
{
    public class NoteRtfConverter
    {
        #region Properties

        /// <summary>
        /// When true, the "mcttf" path keeps each paragraph's existing indents instead of resetting
        /// them to the control defaults.
        /// </summary>
        public bool LeaveIndentsAsIs { get; set; } = false;
        /// <summary>
        /// When true, each rebuilt paragraph delimiter copies the line spacing of the delimiter it
        /// replaces.
        /// </summary>
        public bool LeaveLineSpacingsAsIs { get; set; } = false;
        public bool NeedToSetHeader { get; set; } = false;
        /// <summary>
        /// Index of the last paragraph marked as a header when NeedToSetHeader is set. Counting is
        /// inclusive, so 1 marks the first two paragraphs and a negative value marks none.
        /// </summary>
        public int LastHeaderBlock { get; set; }

        #endregion

        /// <summary>
        /// The number is read from the delimiter's first child, which must be text ending in '.'
        /// with an integer before it. For example, "12." yields 12 and true, while "." or "a."
        /// yield false with number 0.
        /// </summary>
        public bool TryGetParagraphNumber(ParagraphDelimiter elem, out int number)
        {
            number = 0;
            if (elem != null && elem.Elements != null && elem.Elements.Count > 0)
            {
                PrintText pt = elem.Elements[0] as PrintText;
                if (pt.Text.Length > 0
                    && pt.Text[pt.Text.Length - 1] == '.'
                    && int.TryParse(pt.Text.Substring(0, pt.Text.Length - 1), out number))
                {
                    return true;
                }
            };
            return false;
        }
        /// <summary>
        /// Matches the three-element pattern [delimiter]["N."][blank text or tab], where the number
        /// and its dot sit in one text element, as in "7." followed by a tab.
        /// </summary>
        private bool ElementIsParagraphDelimiter(List<Element> elements, int index)
        {
            if (index >= elements.Count) { return false; }
            if (elements[index] is ParagraphDelimiter)
            {
                index++;
                if (index < elements.Count && elements[index] is PrintText)
                {
                    int n;
                    PrintText pt = elements[index] as PrintText;
                    if (pt.Text.Length > 0
                        && pt.Text[pt.Text.Length - 1] == '.'
                        && int.TryParse(pt.Text.Substring(0, pt.Text.Length - 1), out n)
                        && index + 1 < elements.Count)
                    {
                        bool spaceEl = elements[index + 1] is PrintText && (elements[index + 1] as PrintText).Text.IsNullOrWhiteSpace();
                        bool tabEl = elements[index + 1] is TabElement;
                        if (spaceEl || tabEl) { return true; }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Matches the four-element pattern [delimiter]["N"]["."][blank text or tab], where the
        /// number and the dot are separate text elements. The first guard returns false unless at
        /// least five elements start at index.
        /// </summary>
        private bool ElementsAreParagraphDelimiter(List<Element> elements, int index)
        {
            if (index >= elements.Count - 4) { return false; }
            if (elements[index] is ParagraphDelimiter)
            {
                index++;
                int n;
                if (elements[index] is PrintText && int.TryParse((elements[index] as PrintText).Text, out n))
                {
                    index++;
                    if (elements[index] is PrintText && (elements[index] as PrintText).Text == ".")
                    {
                        index++;
                        if (index < elements.Count)
                        {
                            bool spaceEl = elements[index] is PrintText && (elements[index] as PrintText).Text.IsNullOrWhiteSpace();
                            bool tabEl = elements[index] is TabElement;
                            if (spaceEl || tabEl) { return true; }
                        }
                    }
                }
            }
            return false;
        }
        public string ConvertToNoteRichText(string richText)
        {
            // Input that already carries "mcttf" is only reformatted, not rebuilt: the document
            // font is set to 10 points and indents are reset.
            if (richText.Contains("mcttf"))
            {
                NoteRichEdit richEdit = new NoteRichEdit
                {
                    Rtf = richText
                };
                if (richEdit.Font.Size != 10)
                {
                    richEdit.DocumentFont = new Font(richEdit.DocumentFont.FontFamily, 10);
                }
                // The defaults are copied onto the document first, so the loop below compares
                // against and assigns the control's defaults.
                richEdit.Document.FirstLineIndentDefault = richEdit.DefaultFirstLineIndent;
                richEdit.Document.LineIndentDefault = richEdit.DefaultLineIndent;
                if (!LeaveIndentsAsIs && richEdit.Document is not null && richEdit.Document.Elements is not null && richEdit.Document.Elements.Count > 0)
                {
                    // Walks the paragraph chain through NextParagraph, starting from the first
                    // element. If that element is not a delimiter, no paragraph is touched.
                    // Numbered paragraphs keep their indents.
                    for (ParagraphDelimiter pd = richEdit.Document.Elements[0] as ParagraphDelimiter; pd != null; pd = pd.NextParagraph)
                    {
                        if (!pd.IsNumerated())
                        {
                            if (pd.Properties.FirstLineIndent != richEdit.Document.FirstLineIndentDefault)
                            {
                                pd.Properties.FirstLineIndent = richEdit.Document.FirstLineIndentDefault;
                            }
                            if (pd.Properties.LineIndent != richEdit.Document.LineIndentDefault)
                            {
                                pd.Properties.LineIndent = richEdit.Document.LineIndentDefault;
                            }
                        }
                    }
                }
                // The Rtf is read before Dispose, because the control is no longer used
                // afterwards.
                string ret = richEdit.Rtf;
                richEdit.Dispose();
                return ret;
            }
            richText = McEmbedHelper.ConvertAllCxRefs(richText);

            string bufString = richText.Replace("\\u9?", "\\tab ");
            NoteRichEdit bufRichEdit = new NoteRichEdit();
            // Decimal numeration is set before the RTF is loaded, and only for non-blank input.
            if (!bufString.IsNullOrWhiteSpace())
            {
                bufRichEdit.Numeration = NumerationMode.Decimal;
            }
            bufRichEdit.Rtf = bufString;
            //параметры шрифта
            Font font = bufRichEdit.DocumentFont;
            // The 10-point font is built now but applied only after the element list has been
            // rebuilt.
            font = new Font(font.FontFamily, 10);
            //создание multilevel списка
            int actualNumID = bufRichEdit.GenerateUniqueNumDescriptorID();
            bufRichEdit.Document.NumerationDescriptors.Add(actualNumID, new NumerationDescriptor());
            bufRichEdit.Document.NumerationDescriptors[actualNumID].SetLevelIndents((int)bufRichEdit.DefaultLineIndent, (int)bufRichEdit.DefaultFirstLineIndent);
            //очистка
            List<Element> elems = bufRichEdit.Document.Elements;
            // Runs at the index just after the removed delimiter and number, where the separator
            // sits. If more elements follow, a blank text or a tab there is removed. If it is the
            // last element, a tab becomes a single space and blank text stays.
            Action<int> CheckTabOrSpace = (i) =>
            {
                if (elems == null || elems.Count < 2 || i >= elems.Count) { return; }
                bool isSpaceEl = elems[i] is PrintText && (elems[i] as PrintText).Text.IsNullOrWhiteSpace();
                bool isTabEl = elems[i] is TabElement;
                if (elems.Count > i + 1)
                {
                    if (isSpaceEl || isTabEl) { elems.RemoveAt(i); }
                }
                else if (isTabEl)
                {
                    elems.RemoveAt(i);
                    elems.Insert(i, new PrintText(bufRichEdit.Document) { Text = " " });
                }
            };
            // Holds the last delimiter created; each new delimiter receives it through MakeMiddle.
            ParagraphDelimiter prev = null;
            // The four-element form is tested before the three-element form. Each original
            // delimiter is replaced by a new one inserted at i, so the next iteration starts on
            // the paragraph's text. For example, [PD]["3"]["."][" "]["Text"] loses three elements,
            // then the space, leaving [new PD]["Text"] bound to actualNumID.
            for (int i = 0; i < elems.Count; i++)
            {
                if (ElementsAreParagraphDelimiter(elems, i))
                {
                    // The spacing is read before RemoveRange, because the original delimiter is
                    // gone afterwards.
                    float lineSpacing = (elems[i] as ParagraphDelimiter).Properties.LineSpacing;
                    elems.RemoveRange(i, 3);
                    CheckTabOrSpace(i);
                    ParagraphDelimiter newDelimiter = new ParagraphDelimiter(bufRichEdit.Document);
                    newDelimiter.MakeMiddle(prev, null);
                    newDelimiter.Properties.NumerationDescriptorID = actualNumID;
                    prev = newDelimiter;
                    if (LeaveLineSpacingsAsIs)
                    {
                        newDelimiter.Properties.LineSpacing = lineSpacing;
                    }
                    elems.Insert(i, newDelimiter);
                }
                else if (ElementIsParagraphDelimiter(elems, i))
                {
                    float lineSpacing = (elems[i] as ParagraphDelimiter).Properties.LineSpacing;
                    elems.RemoveRange(i, 2);
                    CheckTabOrSpace(i);
                    ParagraphDelimiter newDelimiter = new ParagraphDelimiter(bufRichEdit.Document);
                    newDelimiter.MakeMiddle(prev, null);
                    newDelimiter.Properties.NumerationDescriptorID = actualNumID;
                    prev = newDelimiter;
                    if (LeaveLineSpacingsAsIs)
                    {
                        newDelimiter.Properties.LineSpacing = lineSpacing;
                    }
                    elems.Insert(i, newDelimiter);
                }
                else if (elems[i] is ParagraphDelimiter)
                {
                    float lineSpacing = (elems[i] as ParagraphDelimiter).Properties.LineSpacing;
                    elems.RemoveRange(i, 1);
                    CheckTabOrSpace(i);
                    ParagraphDelimiter newDelimiter = new ParagraphDelimiter(bufRichEdit.Document);
                    newDelimiter.MakeMiddle(prev, null);
                    prev = newDelimiter;
                    if (LeaveLineSpacingsAsIs)
                    {
                        newDelimiter.Properties.LineSpacing = lineSpacing;
                    }
                    elems.Insert(i, newDelimiter);
                }
            }
            // Trailing clean-up applies only to lists of more than two elements. A final
            // [delimiter][blank text] pair is dropped first, then any delimiter left at the end.
            if (bufRichEdit.Document.Elements.Count > 2)
            {
                var el = bufRichEdit.Document.Elements[bufRichEdit.Document.Elements.Count - 1];
                if (bufRichEdit.Document.Elements[bufRichEdit.Document.Elements.Count - 2] is ParagraphDelimiter
                && el is PrintText
                && (el as PrintText).Text.IsNullOrWhiteSpace())
                {
                    elems.RemoveRange(elems.Count - 2, 2);
                }
                if (bufRichEdit.Document.Elements.Count > 0 && bufRichEdit.Document.Elements[bufRichEdit.Document.Elements.Count - 1] is ParagraphDelimiter)
                {
                    elems.RemoveRange(elems.Count - 1, 1);
                }
            }
            // Marks paragraphs from the first one onward, counting LastHeaderBlock down to 0. The
            // walk also stops when the paragraph chain ends.
            if (NeedToSetHeader && elems.Count > 0)
            {
                ParagraphDelimiter els = elems[0] as ParagraphDelimiter;
                for (int i = LastHeaderBlock; els != null && i > -1; els = els.NextParagraph, --i)
                {
                    els.Properties.Type = Controls.ParagraphType.Header;
                }
            }
            // Assigning the font last applies it to the rebuilt document before it is serialised.
            bufRichEdit.DocumentFont = font;
            return bufRichEdit.Rtf;
        }
        /// <summary>
        /// Works in place. Every PrintElement except an McEmbededBlock gets a black brush, and a
        /// null list is a no-op.
        /// </summary>
        public void MakeRtfPlainBlack(List<Element> elems)
        {
            if (elems == null) { return; }
            for (int i = 0; i < elems.Count; ++i)
            {
                if (elems[i] is PrintElement && !(elems[i] is McEmbededBlock))
                {
                    (elems[i] as PrintElement).TextProperties.Brush.Color = Color.Black;
                }
            }
        }

        /// <summary>
        /// Output format: one "header|width" plus tab per column, a newline, then each row with
        /// every cell followed by a tab and a newline at its end. For example, headers A and B,
        /// widths 30 and 50, and row x, y give "A|30\tB|50\t\nx\ty\t\n". The result is null when
        /// the first row's cell count differs from the width count.
        /// </summary>
        public string CreateTableContentString(List<List<string>> tableContent, List<int> tableWidth, List<string> tableHeaders)
        {
            string result = null;
            if (tableContent[0].Count != tableWidth.Count)
            {
                return result;
            }
            for (int i = 0; i < tableWidth.Count; ++i)
            {
                result += tableHeaders[i]; //param name
                result += '|';
                // Widths are formatted with the application culture. GetColumnInfo parses them
                // back with int.TryParse, which uses the current culture.
                result += tableWidth[i].ToString(McContext.GetCulture()); // param width
                result += '\t';
            }
            result += '\n';
            for (int r = 0; r < tableContent.Count; ++r)
            {
                for (int c = 0; c < tableContent[r].Count; ++c)
                {
                    result += tableContent[r][c];
                    result += '\t';
                }
                result += '\n';
            }
            return result;
        }

        /// <summary>
        /// Parses the first line written by CreateTableContentString. It returns false with null
        /// lists when that line is shorter than 3 characters or has no '|'.
        /// </summary>
        public bool GetColumnInfo(string content, out List<int> widths, out List<string> headers)
        {
            widths = null;
            headers = null;
            string firstString = content.Substring(0, content.IndexOf('\n'));
            if (firstString == null || firstString.Length < 3 || !firstString.Contains('|'))
            {
                return false;
            }

            widths = new List<int>();
            headers = new List<string>();

            // Each pass reads header characters up to '|', skips the '|', then reads width
            // characters up to the tab; the loop's ++s skips the tab. For example, "A|30\tB|50\t"
            // yields A/30 and B/50. Any width that is missing, non-numeric or not positive empties
            // both lists and returns false.
            for (int s = 0; s < firstString.Length; ++s)
            {
                string header = "";
                for (; firstString.Length > s && firstString[s] != '|'; ++s) { header += firstString[s]; }
                ++s;
                string width = "";
                for (; firstString.Length > s && firstString[s] != '\t'; ++s) { width += firstString[s]; }
                int widthInt = -1;
                if (int.TryParse(width, out widthInt) && widthInt > 0)
                {
                    widths.Add(widthInt);
                    headers.Add(header);
                }
                else
                {
                    widths.Clear();
                    headers.Clear();
                    return false;
                }
            }
            if (widths.Count != headers.Count) { widths.Clear(); headers.Clear(); }
            return true;
        }
        public List<int> GetTableColumnsWidth(string content)
        {
            // GetColumnInfo reads the same header line: null when there is none, empty when a
            // width is invalid.
            GetColumnInfo(content, out List<int> widths, out _);
            return widths;
        }
        /// <summary>
        /// Old content is plain text with one row per line. A final empty or "\0" piece left by the
        /// trailing newline is dropped. The result is null only when no rows remain.
        /// </summary>
        private List<string> GetTableContentRows(string content, bool isOld)
        {
            List<string> result = new List<string>();
            if (isOld)
            {
                result = content.Split('\n').ToList();
                if (result[result.Count - 1] == "\0" || result[result.Count - 1] == "\n" || result[result.Count - 1].Length < 1)
                {
                    //excessive EOL
                    result.RemoveAt(result.Count - 1);
                }
            }
            else
            {
                // In RTF content, each row is its own group starting with '{'. Splitting on "\n{"
                // consumes that brace, so it is put back on every non-empty piece that lacks it;
                // the first piece keeps its own.
                string[] delimits = { "\n{" };
                result = content.Split(delimits, StringSplitOptions.None).ToList();
                if (result[result.Count - 1] == "\0" || result[result.Count - 1] == "\n")
                {
                    //excessive EOL
                    result.RemoveAt(result.Count - 1);
                }
                for (int r = 0; r < result.Count; ++r)
                {
                    if (result[r].Length > 0 && result[r][0] != '{')
                    {
                        result[r] = "{" + result[r];
                    }
                }
            }
            if (result.Count > 0) { return result; }
            return null;
        }
        /// <summary>
        /// The first line is the column-info line and is skipped. The rest is treated as the old
        /// plain format when it contains no "\rtf". It returns null when there is no newline and an
        /// empty list when there are no rows.
        /// </summary>
        public List<List<string>> GetTableContent(string content, int colCount)
        {
            bool isOld = false;
            List<List<string>> result = null;
            int rtfBeginStart = content.IndexOf('\n');
            if (rtfBeginStart < 0) { return result; }

            result = new List<List<string>>();
            string colsInfo = content.Substring(0, rtfBeginStart);
            string rtfContent = content.Substring(rtfBeginStart + 1, content.Length - colsInfo.Length - 1);
            if (!rtfContent.Contains("\\rtf"))
            {
                isOld = true;
            }

            List<string> rows = GetTableContentRows(rtfContent, isOld);
            if (rows == null) { return result; }
            char[] elemDel = { '\t' };
            for (int r = 0; r < rows.Count; ++r)
            {
                List<string> rowContent = new List<string>();
                List<string> cellContent = rows[r].Split(elemDel).ToList();
                // Each cell is written with a trailing tab, so splitting yields one extra empty
                // piece, which is dropped. For example, "x\ty\t" with colCount 2 gives
                // ["x","y",""] and then ["x","y"].
                if (cellContent.Count > colCount)
                {
                    cellContent.RemoveAt(cellContent.Count - 1);
                }
                for (int c = 0; c < cellContent.Count; ++c)
                {
                    rowContent.Add(cellContent[c]);
                }
                result.Add(rowContent);
            }
            return result;
        }

        /// <summary>
        /// The result has the larger row count of the two tables. Its column count is the larger of
        /// the two first rows' lengths. Each cell comes from overTable if present, else underTable,
        /// else "". For example, over [[a,b]] and under [[1,2,3],[4,5,6]] give [[a,b,3],[4,5,6]].
        /// </summary>
        public List<List<string>> PasteTableOverTable(List<List<string>> overTable, List<List<string>> underTable)
        {
            List<List<string>> result = new List<List<string>>();

            if (overTable == null || underTable == null || overTable.Count < 1 || underTable.Count < 1)
            {
                return result;
            }

            int rowsMax = overTable.Count > underTable.Count ? overTable.Count : underTable.Count;
            int colsMax = overTable[0].Count > underTable[0].Count ? overTable[0].Count : underTable[0].Count;
            for (int r = 0; r < rowsMax; ++r)
            {
                for (int c = 0; c < colsMax; ++c)
                {
                    if (r < overTable.Count && c < overTable[r].Count)
                    {
                        if (result.Count <= r) { result.Add(new List<string>()); }
                        result[r].Add(overTable[r][c]);
                    }
                    else if (r < underTable.Count && c < underTable[r].Count)
                    {
                        if (result.Count <= r) { result.Add(new List<string>()); }
                        result[r].Add(underTable[r][c]);
                    }
                    else
                    {
                        if (result.Count <= r) { result.Add(new List<string>()); }
                        result[r].Add(""); //pad size up to max
                    }
                }
            }
            return result;
        }

        public List<List<string>> GetTableContentWithoutHeaders(string sContent)
        {
            List<List<string>> result = new List<List<string>>();
            char tableDelimiter = '\t';
            char[] lineDelimiters = { '\n' };

            // "\r\n" is replaced first so it becomes one newline, not two. "\n\r" and lone '\r'
            // follow.
            sContent = sContent.Replace("\r\n", "\n");
            sContent = sContent.Replace("\n\r", "\n");
            sContent = sContent.Replace("\r", "\n");

            List<string> lines = new List<string>();
            lines = sContent.Split(lineDelimiters).ToList();
            if (lines.Count < 1) { return result; }

            List<string> newLines = new List<string>(lines);

            // For example, "a\tb\r\n\r\n" gives lines ["a\tb","",""], which trim to ["a\tb"] and
            // produce [["a","b"]]. All-blank input keeps its original lines, so "" yields [[""]].
            for (int i = newLines.Count - 1; i >= 0; --i)
            {
                if (newLines[i].Length >= 1) { break; }
                newLines.RemoveAt(i);		// Удаляем крайние пустые строки, если НИ ОДНА строка после их подсчета не станет пустой, 
                                            // то есть если newLines != пустая в принципе.
            }
            if (newLines != null && newLines.Count > 0)
            {
                lines = newLines;
            }
            for (int i = 0; i < lines.Count; ++i)
            {
                List<string> lineEntries = new List<string>();  // ячейки строки
                List<string> cellEntries = lines[i].Split(tableDelimiter).ToList();
                for (int l = 0; l < cellEntries.Count; ++l)
                {
                    lineEntries.Add(cellEntries[l]);
                }
                result.Add(lineEntries);
            }
            return result;
        }
        public string MakeTagsCompatibleToOld(string oldRtf)
        {
            return oldRtf
                .Replace("\\sub", "\\dn4")
                .Replace("\\super", "\\up8")
                .Replace("\\nosupersub", "\\up0")
                .Replace("\\fi360", "")
                .Replace("\\li60", "")
                .Replace("\\sl240", "");
        }
        /// <summary>
        /// Writes only text and paragraph breaks. Superscript wins when both effects are set. A
        /// paragraph delimiter closes the current paragraph and opens the next one. Text inside a
        /// PrintBlock is written with whatever baseline the preceding text left set, and other
        /// element types are skipped.
        /// </summary>
        public string MakeNTBRecordContentForOld(List<Element> parElems)
        {
            RtfWriter bufWriter = new RtfWriter(RtfFormat.Builtin);
            bufWriter.AddContent(RtfWriterContent.RichText);
            bufWriter.OpenDocument();
            foreach (Element el in parElems)
            {
                if (el is PrintText)
                {
                    PrintText printText = el as PrintText;
                    if ((printText.TextProperties.FontEffects & Effects.Superscript) != 0)
                    {
                        bufWriter.State.TextFormat.BaselineAlignment = RtfBaselineAlignment.Superscript;
                    }
                    else if ((printText.TextProperties.FontEffects & Effects.Subscript) != 0)
                    {
                        bufWriter.State.TextFormat.BaselineAlignment = RtfBaselineAlignment.Subscript;
                    }
                    else
                    {
                        bufWriter.State.TextFormat.BaselineAlignment = RtfBaselineAlignment.Baseline;
                    }
                    bufWriter.Write(printText.Text);
                }
                else if (el is ParagraphDelimiter)
                {
                    bufWriter.CloseCurrentParagraph();
                    bufWriter.BeginNewParagraph();
                }
                else if (el is PrintBlock)
                {
                    foreach (Element els in (el as PrintBlock).Elements)
                    {
                        if (els is PrintText)
                        {
                            bufWriter.Write((els as PrintText).Text);
                        }
                    }
                }
            }
            bufWriter.CloseDocument();
            // RtfText is read only after CloseDocument has finished the document.
            return bufWriter.RtfText;
        }
    }
}
