// The missing half of RichEdit's document model, written from its callers: the print elements
// (PrintElement, PrintText, PrintBlock, tab and non-breaking space), the parts of
// ParagraphDelimiter, McEmbededBlock and RTFDocument that the other files call, the parse state
// the tag handlers of RichEdit.RTFDocument.cs fill (RtfDocumentState) and the writer state
// (RtfWriteHelper) that ToRtf reads back.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using Pelvira.Text;
using Pelvira.Text.RTF;
using Renlelia.GUI;

namespace Pelvira.WinForms.Controls
{
    /// <summary>Number kinds of a list level; values are RTF \levelnfc codes.</summary>
    public enum NumberType { Arabic = 0, Bullet = 23, HyphenBullet = 24, None = 255 }

    /// <summary>
    /// Base and Regular are both 0, so ToString may return either name, and a switch cannot list
    /// both.
    /// </summary>
    public enum ParagraphType { Regular = 0, Header = 1, Footer = 2, Base = Regular }

    public enum FontType { Default, TrueType }

    /// <summary>What follows a list number (RTF \levelfollow).</summary>
    public enum LevelTextNextSymbol { Tab, Space, Nothing }

    public delegate bool ContextMenuCommandsDelegate(out List<RichEditContextMenuElement> elements);

    public delegate void PropertyChangedHandler<T>(object sender, Renlelia.EventArgs<T> args);

    public delegate void PrintElementClickEventHandler(object sender, Renlelia.EventArgs<RichEdit.PrintElement> args);

    public partial class RichEdit
    {
        /// <summary>
        /// Flags combine, e.g. Bold|Underline is 5. Superscript and Subscript can both be set, and
        /// the writers then use superscript.
        /// </summary>
        [Flags]
        public enum Effects { None = 0, Bold = 1, Italic = 2, Underline = 4, Strikeout = 8, Superscript = 16, Subscript = 32 }

        public enum EffectMode { ModeOn, ModeOff }

        /// <summary>
        /// FRACTION_TEXT_SIZE_FORMATTING has the same value as Default (0).
        /// </summary>
        public enum FractionTextSize { Default, Basic, OneStepLess, FRACTION_TEXT_SIZE_FORMATTING = Default }

        public delegate SizeF MeasureDelegate(string text, Font font);

        /// <summary>
        /// A processor that returns false makes walk stop reading the rest of the current group.
        /// </summary>
        delegate bool tagProcessor(Node node, Tag tag, RtfDocumentState state, RTFDocument document);

        /// <summary>Printed element: formatting, place and size in the laid-out document.</summary>
        public abstract class PrintElement : Element
        {
            /// <summary>
            /// Set once, in the constructor. The Changed subscription there re-measures the element
            /// whenever its formatting changes.
            /// </summary>
            public TextProperties TextProperties { get; private set; }
            public PointF Location { get; set; }
            public virtual SizeF Size { get; protected set; }
            public float X => Location.X;
            public float Y => Location.Y;
            /// <summary>Caret positions the element takes.</summary>
            public abstract int Length { get; }
            /// <summary>
            /// Hidden elements keep their Length as caret positions but count 0 here.
            /// </summary>
            public int VisibleSymbolsCount => TextProperties.IsVisible ? Length : 0;

            protected PrintElement(RTFDocument parent) : base(parent)
            {
                TextProperties = new TextProperties();
                // The lambda calls the virtual Update, so subclasses re-measure with their own
                // override.
                TextProperties.Changed += (s, e) => Update();
            }

            /// <summary>Measures the element again.</summary>
            public virtual void Update() { }

            /// <summary>
            /// A base element has only two caret spots: position 0 or less is the left edge, and
            /// anything greater is the right edge.
            /// </summary>
            public virtual PointF PointFromPosition(int pos) => pos <= 0 ? Location : new PointF(Location.X + Size.Width, Location.Y);

            /// <summary>
            /// Without a document MeasureDelegate, width is estimated at 0.6 of the font size per
            /// character and height is font.Height, e.g. 5 characters at size 10 give a width of
            /// 30.
            /// </summary>
            protected SizeF Measure(string text)
            {
                Font font = TextProperties.Font;
                if (Parent != null && Parent.MeasureDelegate != null)
                    return Parent.MeasureDelegate(text, font);
                return new SizeF(text.Length * font.Size * 0.6f, font.Height);
            }
        }

        /// <summary>A run of text with one formatting: a word or one blank.</summary>
        public class PrintText : PrintElement
        {
            private string _text = "";
            /// <summary>
            /// The setter turns null into an empty string, so Length and the string methods need no
            /// null check.
            /// </summary>
            public virtual string Text { get => _text; set { _text = value ?? ""; Update(); } }
            public override int Length => Text.Length;

            /// <summary>
            /// Measures the empty text once, so Size is set before any text arrives.
            /// </summary>
            public PrintText(RTFDocument parent) : base(parent) { Update(); }

            public static PrintText CreateEmptyPrintText(RTFDocument parent) => new PrintText(parent);

            /// <summary>
            /// Empty text does not count as whitespace here, while " " and "\t" do.
            /// </summary>
            public bool IsWhiteSpace() => Text.Length > 0 && Text.All(char.IsWhiteSpace);

            public override void Update() => Size = Measure(Text);

            /// <summary>
            /// Clamps pos to 0..Text.Length and measures the prefix, e.g. pos 2 in "word" measures
            /// "wo", and pos 9 measures the whole word.
            /// </summary>
            public override PointF PointFromPosition(int pos) =>
                new PointF(Location.X + Measure(Text.Substring(0, Math.Max(0, Math.Min(pos, Text.Length)))).Width, Location.Y);

            public override string ToString() => Text;

            /// <summary>
            /// The format prefix is empty when the helper has just written the same formatting, so
            /// runs with one formatting share a single set of control words.
            /// </summary>
            internal override string ToRtf(RtfWriteHelper sstate) => sstate.Format(TextProperties) + new Plain(Text).ToString(true);

            /// <summary>The text with the formatting of an embedded value (no font table).</summary>
            public string ToRtfInEmbedding()
            {
                // Only superscript or subscript is kept. Other effects, the font and the color are
                // not written.
                string s = new Plain(Text).ToString(true);
                if ((TextProperties.FontEffects & Effects.Superscript) != 0) return @"{\super " + s + "}";
                if ((TextProperties.FontEffects & Effects.Subscript) != 0) return @"{\sub " + s + "}";
                return s;
            }
        }

        /// <summary>Text inserted as one run (InsertTextBlock).</summary>
        public class TextBlock : PrintText
        {
            public TextBlock(RTFDocument parent) : base(parent) { }
        }

        /// <summary>Blank that never breaks a line.</summary>
        public class NonBreakingSpaceElement : PrintText
        {
            public NonBreakingSpaceElement(RTFDocument parent) : base(parent) { Text = "\u00A0"; }
        }

        /// <summary>Tab stop.</summary>
        public class TabElement : PrintText
        {
            public TabElement(RTFDocument parent) : base(parent) { Text = "\t"; }
        }

        /// <summary>Element made of other elements (paragraph marks, embedded blocks).</summary>
        public class PrintBlock : PrintElement
        {
            /// <summary>
            /// Children need not be PrintElements; only those count toward Length and size.
            /// </summary>
            public List<Element> Elements { get; set; } = new List<Element>();
            public override int Length => Elements.OfType<PrintElement>().Sum(e => e.Length);

            public PrintBlock(RTFDocument parent) : base(parent) { }

            public SizeF GetPrintBlockSize()
            {
                // Width is the sum of the children's widths on one line. Height is the tallest
                // child, but at least this block's font height, e.g. children 20x12 and 30x15 with
                // a 13-high font give 50x15.
                float w = 0, h = TextProperties.Font.Height;
                foreach (PrintElement e in Elements.OfType<PrintElement>())
                {
                    // Each child is re-measured first, so stale child sizes never reach the total.
                    e.Update();
                    w += e.Size.Width;
                    h = Math.Max(h, e.Size.Height);
                }
                return new SizeF(w, h);
            }

            public override void Update() => Size = GetPrintBlockSize();

            /// <summary>
            /// Only PrintText children contribute, so nested blocks add nothing to the string.
            /// </summary>
            public override string ToString() => string.Concat(Elements.OfType<PrintText>().Select(t => t.Text));

            internal override string ToRtf(RtfWriteHelper sstate) => string.Concat(Elements.Select(e => e.ToRtf(sstate)));
        }

        public partial class ParagraphDelimiter
        {
            private bool _referenceView;

            /// <summary>
            /// Fixed at 1 caret position, whatever number text Elements holds.
            /// </summary>
            public override int Length => 1;

            /// <summary>Puts this paragraph between prev and next.</summary>
            public void MakeMiddle(ParagraphDelimiter prev, ParagraphDelimiter next)
            {
                // Sets only these four links. If prev or next is null, this paragraph becomes the
                // first or last one.
                PrevParagraph = prev;
                NextParagraph = next;
                if (prev != null) prev.NextParagraph = this;
                if (next != null) next.PrevParagraph = this;
            }

            /// <summary>
            /// Copies the list, so later changes to the caller's list do not reach this paragraph.
            /// </summary>
            void setReferencedElems(List<McObjectId> list) => _listReferencedElems = new List<McObjectId>(list);

            public void AddReferencedElem(McObjectId id)
            {
                // Ids already present are skipped, so each id appears once.
                if (!GetReferencedElems().Contains(id)) _listReferencedElems.Add(id);
            }

            /// <summary>
            /// Length of the number text, 0 when the paragraph is not numbered.
            /// </summary>
            int _getSymbolsCount() => GetRawNumber().Length;

            /// <summary>
            /// A paragraph is numbered only when its descriptor id is nonzero and known to the
            /// document. An id of 0, or one missing from NumerationDescriptors, means a plain
            /// paragraph.
            /// </summary>
            public bool IsNumerated() =>
                Properties.NumerationDescriptorID != 0 && Parent != null && Parent.NumerationDescriptors.ContainsKey(Properties.NumerationDescriptorID);

            public bool HasNumberDesignation() => IsNumerated() && GetRawNumber().Length > 0;

            public void MakeReferenceView(bool on) { _referenceView = on; Update(); }

            /// <summary>True when the paragraph holds any text that is not blank.</summary>
            public bool HasVisibleText()
            {
                if (Parent == null) return false;
                int i = Parent.Elements.IndexOf(this);
                for (i++; i < Parent.Elements.Count && !(Parent.Elements[i] is ParagraphDelimiter); i++)
                    if (Parent.Elements[i] is PrintElement pe && pe.TextProperties.IsVisible && pe.ToString().Trim().Length > 0)
                        return true;
                return false;
            }

            /// <summary>The number of the paragraph in its list ("1.2."), or "" when not numbered.</summary>
            public string GetRawNumber()
            {
                if (!IsNumerated()) return "";
                NumerationDescriptor nd = Parent.NumerationDescriptors[Properties.NumerationDescriptorID];
                // Clamps the level into the descriptor's levels, e.g. level 5 with 3 levels
                // becomes 2.
                int level = Math.Max(0, Math.Min(Properties.NumerationLevel, nd.Levels.Length - 1));
                int[] counters = new int[nd.Levels.Length];
                // Walks back through PrevParagraph from this paragraph, counting only paragraphs
                // with the same descriptor id. For example, this paragraph as the third level-0
                // one with StartIndex 1 gets the number 3.
                for (ParagraphDelimiter p = this; p != null; p = p.PrevParagraph)
                {
                    if (p.Properties.NumerationDescriptorID != Properties.NumerationDescriptorID) continue;
                    int l = p.Properties.NumerationLevel;
                    if (l < level && counters[l] == 0) counters[l] = 1;
                    if (l <= level) counters[l]++;
                    if (l < level) { }
                }
                NumerationLevel nl = nd.Levels[level];
                switch (nl.Mode)
                {
                    // Bullet levels return a fixed mark without formatting counters; None gives no
                    // number.
                    case NumberType.None: return "";
                    case NumberType.Bullet: return "\u2022";
                    case NumberType.HyphenBullet: return "-";
                }
                object[] nums = new object[level + 1];
                for (int i = 0; i <= level; i++)
                    nums[i] = (counters[i] == 0 ? 1 : counters[i] - (i < level ? 1 : 0)) + nd.Levels[i].StartIndex - 1 + (i < level ? 1 : 0);
                // Empty LevelText falls back to this level's number alone, e.g. "{0}" at level 0.
                string text = string.IsNullOrEmpty(nl.LevelText) ? "{" + level + "}" : nl.LevelText;
                // If the braces in LevelText do not form valid placeholders, the text is kept as
                // it is instead of throwing.
                try { text = string.Format(text, nums); } catch (FormatException) { }
                // The postfix is appended only when the text does not already end with it, e.g.
                // "3" with "." gives "3.", and "3." stays as it is. A null postfix adds nothing.
                return text.EndsWith(nl.Postfix ?? "") ? text : text + nl.Postfix;
            }

            /// <summary>Rebuilds the printed number of the paragraph.</summary>
            public override void Update()
            {
                // There is nothing to build before Properties is assigned.
                if (Properties == null) return;
                // Builds a new list each time: the number plus one blank, in the mark's own
                // formatting, so the number prints as the paragraph's first run.
                Elements = new List<Element>();
                string number = _referenceView ? "" : GetRawNumber();
                if (number.Length > 0)
                {
                    var pt = new PrintText(Parent) { Text = number + " " };
                    pt.TextProperties.CopyFrom(TextProperties);
                    Elements.Add(pt);
                }
                base.Update();
            }

            public object Clone()
            {
                // The clone starts with no prev and next links and gets its own Properties and
                // referenced-id list. Resetting Owner makes the copied properties point at the
                // clone.
                var pd = new ParagraphDelimiter(Parent);
                pd.Properties = Properties.Clone() as ParagraphProperties;
                pd.Properties.Owner = pd;
                pd.TextProperties.CopyFrom(TextProperties);
                pd._listReferencedElems = new List<McObjectId>(GetReferencedElems());
                return pd;
            }

            internal override string ToRtf(RtfWriteHelper sstate)
            {
                ParagraphProperties pp = Properties;
                var sb = new StringBuilder();
                // \par separates paragraphs, so the first mark writes none and each later mark
                // first closes the previous paragraph. The counter lives in the helper, so each
                // GetRtf call starts again at 0.
                if (sstate.ParagraphCount++ > 0) sb.Append(@"\par");
                sb.Append(@"\pard");
                // Values are scaled by 20 and rounded, e.g. an indent of 12.5 becomes \fi250. Zero
                // values are left out.
                if (pp.FirstLineIndent != 0) sb.Append(@"\fi").Append((int)Math.Round(pp.FirstLineIndent * 20));
                if (pp.LineIndent != 0) sb.Append(@"\li").Append((int)Math.Round(pp.LineIndent * 20));
                if (pp.TabIndent.HasValue) sb.Append(@"\tx").Append((int)Math.Round(pp.TabIndent.Value * 20));
                // Left alignment writes nothing, and RTF reads that as its default after \pard.
                switch (pp.HorizontalAlignment)
                {
                    case Pelvira.Text.HorizontalAlignment.Center: sb.Append(@"\qc"); break;
                    case Pelvira.Text.HorizontalAlignment.Right: sb.Append(@"\qr"); break;
                    case Pelvira.Text.HorizontalAlignment.Justify: sb.Append(@"\qj"); break;
                }
                if (pp.SpacingBefore != 0) sb.Append(@"\sb").Append((int)Math.Round(pp.SpacingBefore * 240));
                if (pp.SpacingAfter != 0) sb.Append(@"\sa").Append((int)Math.Round(pp.SpacingAfter * 240));
                // With LineSpacingMult the value is scaled by 240 and paired with \slmult1, e.g.
                // 1.5 gives \sl360. Otherwise a negative \sl is written, which RTF reads as exact
                // spacing, with \slmult0.
                if (pp.LineSpacing != 0)
                    sb.Append(@"\sl").Append(pp.LineSpacingMult ? (int)Math.Round(pp.LineSpacing * 240) : -(int)Math.Round(pp.LineSpacing * 50.8f))
                      .Append(@"\slmult").Append(pp.LineSpacingMult ? 1 : 0);
                // Carries the numeric type, e.g. \mcheader2 for Footer.
                if (pp.Type != ParagraphType.Regular) sb.Append(@"\mcheader").Append((int)pp.Type);
                // List data is written only when IsNumerated holds, so an id the document does not
                // know is left out of the output.
                if (IsNumerated()) sb.Append(@"\ls").Append(pp.NumerationDescriptorID).Append(@"\ilvl").Append(pp.NumerationLevel);
                // Forgets the last written character format, so the next run writes its full
                // control words instead of an empty prefix.
                sstate.Reset();
                // The trailing blank ends the last control word, so the text that follows is not
                // read as part of it.
                return sb.Append(' ').ToString();
            }
        }

        public partial class McEmbededBlock
        {
            private bool _isActive = true;

            /// <summary>The {\mcembed ...} group the block was read from; it is written back as it is.</summary>
            public Node Source { get; private set; }
            public McEmbedType EmbedType { get; set; }
            public ZoomState Zoomed { get; set; }
            public VerticalAlignment Alignment { get; set; }
            public StyleOverriding UseOwnStyle { get; set; }

            public McEmbededBlock(RTFDocument parent, Node source) : base(parent)
            {
                Source = source;
                // The mctype field of the source group picks the type. A missing or non-numeric
                // value gives Field.
                string type = Pelvira.Text.McEmbedHelper.GetEmbedFieldInfo(source, "mctype");
                EmbedType = int.TryParse(type, out int t) ? (McEmbedType)t : McEmbedType.Field;
            }

            public void MakeReferenceView(bool active) => _isActive = active;
        }

        /// <summary>State of the RTF reader while RTFDocument walks the groups.</summary>
        public class RtfDocumentState
        {
            /// <summary>
            /// One shared brush. Clone and RestoreGroup copy the reference, so it must not be
            /// disposed or changed.
            /// </summary>
            public static readonly SolidBrush DefaultBrush = new SolidBrush(Color.Black);

            public List<Element> Elements;
            public ParagraphDelimiter LastParagraphDelemitter;
            public Dictionary<int, SolidBrush> ColorTable = new Dictionary<int, SolidBrush>();
            public Dictionary<int, FontDescriptor> FontTable = new Dictionary<int, FontDescriptor>();
            public FontDescriptor FontDescriptor = new FontDescriptor("CS Standard") { Size = 10 };
            public Font CurrentFont => FontCacher.GetFont(FontDescriptor);
            public SolidBrush Brush = DefaultBrush;
            public Effects Effects;
            public float Offset;
            public bool Visible = true;
            public float FirstLineIndent, LineIndent;
            public float? TabIndent;
            public int UnicodeAlternateLength = 1;
            public bool AfterU;
            public float PaperWidth;
            public WordWrapMode WordWrapMode = WordWrapMode.None;
            public Pelvira.Text.HorizontalAlignment HorizontalAlignment;
            public FontType FontType;
            public FractionTextSize FractionSize;
            public ParagraphType ParType;

            /// <summary>Copy kept for a group: what a group changes ends with it.</summary>
            public RtfDocumentState Clone() => (RtfDocumentState)MemberwiseClone();

            /// <summary>
            /// Only these fields revert when a group ends. Indents, alignment,
            /// LastParagraphDelemitter and the tables set inside a group stay in force. Clone is
            /// shallow, so Elements and Brush come back as the saved objects, which undoes a
            /// handler that pointed Elements at another list.
            /// </summary>
            public void RestoreGroup(RtfDocumentState saved)
            {
                Elements = saved.Elements;
                FontDescriptor = saved.FontDescriptor;
                Brush = saved.Brush;
                Effects = saved.Effects;
                Offset = saved.Offset;
                Visible = saved.Visible;
                UnicodeAlternateLength = saved.UnicodeAlternateLength;
            }
        }

        /// <summary>State of the RTF writer: the formatting already written, the font and color tables.</summary>
        internal class RtfWriteHelper
        {
            public Effects FontEffects;
            /// <summary>
            /// Counts the paragraph marks written so far; ParagraphDelimiter.ToRtf uses it to skip
            /// \par before the first one.
            /// </summary>
            public int ParagraphCount;
            /// <summary>
            /// The last format string emitted; Format returns "" while the formatting repeats.
            /// </summary>
            private string _format;
            /// <summary>
            /// Fonts and Colors grow in first-use order, and each entry's index is the number
            /// written after \f or \cf.
            /// </summary>
            public readonly List<string> Fonts = new List<string>();
            public readonly List<Color> Colors = new List<Color>();

            public void Reset() { FontEffects = Effects.None; _format = null; }

            /// <summary>The control words that switch to the formatting, or "" when it is already on.</summary>
            public string Format(TextProperties tp)
            {
                Font f = tp.Font;
                // A font is identified by name only, so size and style changes reuse its \f index.
                int fi = Fonts.IndexOf(f.Name);
                if (fi < 0) { Fonts.Add(f.Name); fi = Fonts.Count - 1; }
                Color c = tp.Brush.Color;
                // Black is always color 0, the empty first entry in the color table. Other colors
                // are their 1-based position in Colors, e.g. the first non-black color found
                // becomes \cf1.
                int ci = c.ToArgb() == Color.Black.ToArgb() ? 0 : Colors.FindIndex(x => x.ToArgb() == c.ToArgb()) + 1;
                if (ci == 0 && c.ToArgb() != Color.Black.ToArgb()) { Colors.Add(c); ci = Colors.Count; }
                Effects e = tp.FontEffects;
                // \plain clears earlier character formatting, and \fs takes half-points, e.g. 10.5
                // pt gives \fs21.
                var sb = new StringBuilder(@"\plain\f").Append(fi).Append(@"\fs").Append((int)Math.Round(f.SizeInPoints * 2));
                if (f.Bold) sb.Append(@"\b");
                if (f.Italic) sb.Append(@"\i");
                // Underline comes from either the font or the effect flags, and both the on and
                // the off forms are written explicitly.
                sb.Append(f.Underline || (e & Effects.Underline) != 0 ? @"\ul" : @"\ulnone");
                sb.Append(f.Strikeout || (e & Effects.Strikeout) != 0 ? @"\mcol" : @"\mcol0");
                sb.Append((e & Effects.Superscript) != 0 ? @"\super" : (e & Effects.Subscript) != 0 ? @"\sub" : @"\nosupersub");
                sb.Append(@"\cf").Append(ci).Append(tp.IsVisible ? "" : @"\v");
                string s = sb.Append(' ').ToString();
                // Repeated formatting yields "", e.g. two bold words in a row get control words
                // only before the first.
                if (s == _format) return "";
                _format = s;
                FontEffects = e;
                // Visible runs get \v0 in front. That prefix is not part of the remembered string,
                // so it does not affect the comparison above.
                return (tp.IsVisible ? @"\v0" : "") + s;
            }

            /// <summary>
            /// Must be called after the body is formatted, because Format fills Fonts and Colors
            /// while runs are written.
            /// </summary>
            public string Header()
            {
                var sb = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl");
                for (int i = 0; i < Fonts.Count; i++) sb.Append(@"{\f").Append(i).Append(@"\fcharset204 ").Append(Fonts[i]).Append(";}");
                sb.Append(@"}{\colortbl ;");
                foreach (Color c in Colors) sb.Append(@"\red").Append(c.R).Append(@"\green").Append(c.G).Append(@"\blue").Append(c.B).Append(';');
                return sb.Append(@"}\viewkind4\uc1").ToString();
            }
        }

        public sealed partial class RTFDocument
        {
            /// <summary>
            /// A SortedDictionary, so the descriptors come out ordered by id when enumerated.
            /// </summary>
            internal SortedDictionary<int, NumerationDescriptor> dictNumerationDescriptors = new SortedDictionary<int, NumerationDescriptor>();

            public float FirstLineIndentDefault { get; set; }
            public float LineIndentDefault { get; set; }
            public Color BackColor { get; set; } = Color.White;

            public event EventHandler WordWrapChanged;
            public event EventHandler WordWrapWidthChanged;
            void onWordWrapChanged(EventArgs e) => WordWrapChanged?.Invoke(this, e);
            void onWordWrapWidthChanged(EventArgs e) => WordWrapWidthChanged?.Invoke(this, e);

            /// <summary>Reads the document from a parsed RTF tree (an empty document when null).</summary>
            public RTFDocument(Node root)
            {
                // Every document starts with a paragraph mark and an empty run, even for a null
                // root. Content read from the RTF is appended after them.
                Elements = new List<Element>();
                var state = new RtfDocumentState { Elements = Elements };
                state.LastParagraphDelemitter = new ParagraphDelimiter(this, (ParagraphDelimiter)null);
                Elements.Add(state.LastParagraphDelemitter);
                Elements.Add(new PrintText(this));
                if (root != null)
                    walk(root, state);
                _fractionTextSize = state.FractionSize;
                // Word wrap is taken from the RTF only when one was read; otherwise the current
                // wordWrap stays.
                if (state.WordWrapMode != WordWrapMode.None) wordWrap = state.WordWrapMode;
                // Numbers depend on earlier paragraphs, so every mark is updated only after the
                // whole tree has been read.
                foreach (ParagraphDelimiter pd in Elements.OfType<ParagraphDelimiter>())
                    pd.Update();
            }

            void walk(Node node, RtfDocumentState state)
            {
                // The snapshot lets RestoreGroup undo the group's changes at its end, even when a
                // processor stops the loop early.
                RtfDocumentState saved = state.Clone();
                Fragment prev = null;
                // ToList iterates over a copy, so a processor that changes node.Fragments does not
                // disturb this loop.
                foreach (Fragment f in node.Fragments.ToList())
                {
                    // The parser keeps the blank that ends a control word as its own " "; it is no text.
                    bool delimiter = prev is Tag && f is Plain dp && dp.Text == " ";
                    // prev is updated before the skip. For example, fragments Tag, " ", "bold" add
                    // only "bold", and a second " " in a row is kept.
                    prev = f;
                    if (delimiter) continue;
                    if (f is Node n)
                        walk(n, state);
                    else if (f is MaskedPlain mp && mp.Original is Tag mt)
                    {
                        // A Tag wrapped in MaskedPlain goes to the processor of the wrapped tag's
                        // name. Names without a processor are ignored, and reading goes on.
                        if (processors.TryGetValue(mt.Name, out tagProcessor mproc) && !mproc(node, mt, state, this))
                            break;
                    }
                    else if (f is Tag t)
                    {
                        // A false return abandons only the rest of this group; the caller's loop
                        // goes on with the next fragment.
                        if (processors.TryGetValue(t.Name, out tagProcessor proc) && !proc(node, t, state, this))
                            break;
                    }
                    else if (f is Plain p)
                        addPlain(p.Text, state);
                }
                state.RestoreGroup(saved);
            }

            /// <summary>Adds text as words and single blanks in the current formatting.</summary>
            void addPlain(string text, RtfDocumentState state)
            {
                if (state.AfterU)
                {
                    text = text.Substring(Math.Min(text.Length, state.UnicodeAlternateLength));
                    state.AfterU = false;
                }
                var word = new StringBuilder();
                // CR and LF are not text in RTF and are removed. The appended '\n' flushes the
                // last word, e.g. "ab  c" gives the runs "ab", " ", " ", "c".
                foreach (char c in text.Where(ch => ch != '\r' && ch != '\n').Concat(new[] { '\n' }))
                {
                    if (c != '\n' && !char.IsWhiteSpace(c)) { word.Append(c); continue; }
                    if (word.Length > 0) addText(word.ToString(), state);
                    word.Clear();
                    if (c != '\n') addText(c.ToString(), state);
                }
            }

            void addText(string text, RtfDocumentState state)
            {
                var e = new PrintText(this) { Text = text };
                FontStyle st = state.FontDescriptor.Style;
                e.TextProperties.Font = state.CurrentFont;
                e.TextProperties.IsVisible = state.Visible;
                e.TextProperties.Offset = state.Offset;
                e.TextProperties.Brush = state.Brush;
                // Bold and italic from the font style are also added to the effect flags, so
                // FontEffects carries them along with the Font.
                e.TextProperties.FontEffects = state.Effects | ((st & FontStyle.Bold) != 0 ? Effects.Bold : 0) | ((st & FontStyle.Italic) != 0 ? Effects.Italic : 0);
                // Appends to state.Elements, which is the document's list unless a handler
                // redirected it for the group.
                state.Elements.Add(e);
            }

            /// <summary>The document as RTF.</summary>
            public string Rtf => GetRtf(0, int.MaxValue);

            /// <summary>RTF of the text between two caret positions.</summary>
            public string GetRtf(int start, int end)
            {
                // A new helper for each call, so the format memory, paragraph count and tables
                // start empty every time.
                var helper = new RtfWriteHelper();
                var body = new StringBuilder();
                int pos = 0;
                foreach (Element e in Elements)
                {
                    // Positions are caret positions: elements that are not PrintElements take
                    // none, a paragraph mark takes one, and a text run takes its length.
                    int len = e is PrintElement pe ? pe.Length : 0;
                    // from..to is the part of this element inside the range, e.g. a run at 10 of
                    // length 5 with range 12..20 gives 12..15. Zero-length elements are written
                    // when their position lies within the range, bounds included.
                    int from = Math.Max(start, pos), to = Math.Min(end, pos + len);
                    // A run that is only partly inside is copied into a new PrintText holding the
                    // cut text with the same formatting; in the example above that is 3 characters
                    // from offset 2.
                    if (e is PrintText pt && !(from == pos && to == pos + len))
                    {
                        if (to > from)
                            body.Append(new PrintText(this) { Text = pt.Text.Substring(from - pos, to - from) }.WithFormat(pt).ToRtf(helper));
                    }
                    else if (to > from || (len == 0 && pos >= start && pos <= end))
                        body.Append(e.ToRtf(helper));
                    // pos moves by the full length, even for elements that were cut or skipped.
                    pos += len;
                }
                return helper.Header() + " " + body + "}";
            }

            public float GetDocumentHeight()
            {
                // The lowest bottom edge of any printed element, 0 when there are none. It relies
                // on Location from layout, and unplaced elements sit at 0.
                float h = 0;
                foreach (PrintElement pe in Elements.OfType<PrintElement>())
                    h = Math.Max(h, pe.Location.Y + pe.Size.Height);
                return h;
            }

            /// <summary>Plain text: paragraphs on lines of their own.</summary>
            public override string ToString()
            {
                var sb = new StringBuilder();
                foreach (Element e in Elements)
                {
                    // The first element is the constructor's paragraph mark and writes no line
                    // break, so n paragraphs give n-1 breaks. Hidden runs are included.
                    if (e is ParagraphDelimiter) { if (e != Elements[0]) sb.AppendLine(); }
                    else if (e is PrintElement) sb.Append(e.ToString());
                }
                return sb.ToString();
            }
        }
    }

    internal static class PrintTextExtensions
    {
        public static RichEdit.PrintText WithFormat(this RichEdit.PrintText pt, RichEdit.PrintText from)
        {
            // Font is set before CopyFrom and IsVisible after it, so both hold the source's values
            // whatever CopyFrom copies. pt is returned so that calls can chain, as GetRtf does.
            pt.TextProperties.Font = from.TextProperties.Font;
            pt.TextProperties.CopyFrom(from.TextProperties);
            pt.TextProperties.IsVisible = from.TextProperties.IsVisible;
            return pt;
        }
    }
}
