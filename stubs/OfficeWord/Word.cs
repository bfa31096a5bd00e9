// Stand-in for the Office Word interop (Microsoft.Office.Interop.Word, not served): only the members
// NoteRichEdit.FillWordDocument calls, over a small in-memory document (text, paragraphs, formats).
using System.Collections.Generic;
using System.Text;

namespace Microsoft.Office.Interop.Word
{
    public enum WdLineSpacing { wdLineSpaceSingle = 0, wdLineSpace1pt5 = 1, wdLineSpaceDouble = 2 }

    public partial class Document
    {
        internal readonly List<ParagraphFormat> Formats = new List<ParagraphFormat> { new ParagraphFormat() };
        internal readonly StringBuilder Text = new StringBuilder("\r");
        public Application Application { get; } = new Application();
        public Range Content { get; }
        public Document() { Content = new Range(this, -1, -1); }
        public Range Range(ref object start, ref object end) => new Range(this, (int)start, (int)end);
        public override string ToString() => Text.ToString();
    }

    public class Application { public Selection Selection { get; } = new Selection(); }

    public class Selection { public Font Font { get; } = new Font(); }

    public class Font
    {
        public int Superscript { get; set; }
        public int Subscript { get; set; }
        public void Reset() { Superscript = 0; Subscript = 0; }
    }

    /// <summary>A range of the document; the content range (-1, -1) follows the whole text.</summary>
    public class Range
    {
        private readonly Document _doc;
        private readonly int _start, _end;
        internal Range(Document doc, int start, int end) { _doc = doc; _start = start; _end = end; }
        public int End => _end < 0 ? _doc.Text.Length : _end;
        public Paragraphs Paragraphs => new Paragraphs(_doc);
        /// <summary>
        /// Does nothing here, so the shared Selection's Font is tied to no text. In Word, Select
        /// moves the selection to this range.
        /// </summary>
        public void Select() { }
        /// <summary>Inserts before the final paragraph mark.</summary>
        public void InsertAfter(string text) => _doc.Text.Insert(_doc.Text.Length - 1, text);
        public void InsertParagraphAfter() { _doc.Text.Append('\r'); _doc.Formats.Add(new ParagraphFormat()); }
    }

    public class Paragraphs
    {
        private readonly Document _doc;
        internal Paragraphs(Document doc) { _doc = doc; }
        public Paragraph Last => new Paragraph(_doc, _doc.Formats[_doc.Formats.Count - 1]);
        /// <summary>
        /// Only sets every paragraph to single line spacing. Word's Reset removes all manual
        /// paragraph formatting.
        /// </summary>
        public void Reset() { foreach (ParagraphFormat f in _doc.Formats) f.LineSpacingRule = WdLineSpacing.wdLineSpaceSingle; }
    }

    public class Paragraph
    {
        /// <summary>
        /// Paragraph.Range is the whole document's range in this stub, while in Word it covers only
        /// that paragraph.
        /// </summary>
        internal Paragraph(Document doc, ParagraphFormat format) { Range = new Range(doc, -1, -1); Format = format; }
        public Range Range { get; }
        public ParagraphFormat Format { get; }
    }

    public class ParagraphFormat
    {
        public float FirstLineIndent { get; set; }
        public float LeftIndent { get; set; }
        public object Alignment { get; set; }
        public WdLineSpacing LineSpacingRule { get; set; }
        public float SpaceAfter { get; set; }
        public float SpaceBefore { get; set; }
    }
}
