/*
 * Implements a text editor control that keeps an RTF document as a flat list of elements, lays the
 * elements out itself and paints them with its own text drawing. Assigning Rtf or Text parses the
 * input, rebuilds the document and its embedded blocks, resets the caret and calls
 * updateLocations. updateLocations gives every element a Location and closes each line through
 * updateLocations_newLine and calcAlignOffset, then sizes the scroll bars. draw and drawText walk
 * the same list, subtract the scroll values and highlight the caret's selection. Drawing depends
 * on the Location values from the last layout pass, so layout must run after any change to the
 * document or the wrap width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Pelvira.Text;
using Pelvira.Text.RTF;
using System.Drawing.Text;
using Pelvira;
using Pelvira.DatabaseServices;
using Renlelia;
using Renlelia.GUI;
using System.Diagnostics;
namespace Pelvira.WinForms.Controls {
    public partial class RichEdit: UserControl {
        private int _prevPos;
        private bool _bMouseSelectionProcess;
        private bool _bFirstSelMoving;
        private int _iClicksCount;
        private bool _bAllowStrikeline;
        private bool _bAllowUnderline;

        /// <summary>
        /// Created empty by the constructor after the initial document is set.
        /// </summary>
        protected List<float> _prevLineSpacingList { get; set; }
        public int ArabicPointNumDescriptorID { get; set; }
        public int BulletNumDescriptorID { get; set; }

        public int ArabicBracketNumDescriptorID { get; set; }

        public int ArabicSimpleNumDescriptorID { get; set; }

        public int HyphenBulletNumDescriptorID { get; set; }

        public int CustomNumDescriptorID { get; set; }

        /// <summary>
        /// The measuring function is stored on the document, not on the control. Replacing Document
        /// would lose it, so the Rtf setter copies it onto each new document. The setter writes
        /// only when a document exists and the value differs.
        /// </summary>
        private MeasureDelegate _measureDel {
            get {
                return Document.MeasureDelegate;
            }
            set {
                if(Document != null && Document.MeasureDelegate != value) {
                    Document.MeasureDelegate = value;
                }
            }
        }

        /// <summary>
        /// Gives the client area minus any visible scroll bar. For example, a 300x200 client area
        /// with a visible 17-pixel vertical bar gives 283x200. With word wrap set to ByWindow, this
        /// width is the wrap bound.
        /// </summary>
        private Size _visibleAreaSize {
            get {
                Size sz = this.ClientSize;
                if(this.vScrollBar.Visible)
                    sz.Width -= vScrollBar.Width;
                if(hScrollBar.Visible)
                    sz.Height -= hScrollBar.Height;
                return sz;
            }
        }
       
        public const String TargetPropertyName = @"Text";

        public OperationHistory History {
            get {
                return history;
            }
        }

        /// <summary>
        /// Doubles p from 1 until it reaches x, so the result is the smallest power of two not
        /// below x. For example, 5 goes through 1, 2, 4 and 8 and returns 8. Any x of 1 or less
        /// returns 1. For x above 2^30, p reaches 2^31, which the mask turns into 0.
        /// </summary>
        private static int uptopow2(int x)
        {
            long p = 1;
            while (p < x)
                p <<= 1;
            return (int)(p&0x7fffffff);
        }

        private PointF _ptStartSel = new PointF(0, 0);
        private Timer _timer = new Timer();

        /// <summary>
        /// Set by the constructor that takes a delegate; otherwise it stays null.
        /// </summary>
        public ContextMenuCommandsDelegate GetContextMenuCommands;

        public RTFDocument Document { get; private set; }
        public CaretManager Caret { get; private set; }

        Font _documentFont;
        /// <summary>
        /// Reads and writes go to the caret's font, so a font change is raised through the caret's
        /// FontChanged handler that the constructor wires. The fallback is a cached 10-point font
        /// and covers reads made before the constructor creates the caret. A null assignment is
        /// ignored.
        /// </summary>
        public override Font Font {
            get {
                if(Caret != null)
                    return Caret.Font;
                return FontCacher.GetFont(new FontDescriptor("CS Standard") { Size = 10 });
            }
            set {
                if(value != null)
                    Caret.Font = value;
            }
        }

        public RichEditContextMenu MainContextMenu { get; set; }

        public McEntity EntityObject { get; set; }

        #region Scrolls

        /// <summary>
        /// Maps the visibility of the two bars to ScrollBars flags in both directions. Both for
        /// example shows both bars, and None hides both.
        /// </summary>
        public ScrollBars ScrollBars {
            get {
                return (hScrollBar.Visible ? ScrollBars.Horizontal : ScrollBars.None)
                    | (vScrollBar.Visible ? ScrollBars.Vertical : ScrollBars.None);
            }
            set {
                hScrollBar.Visible = ((value & ScrollBars.Horizontal) != 0);
                vScrollBar.Visible = ((value & ScrollBars.Vertical) != 0);
            }
        }

        #endregion Scrolls

        #region Numeration

        /// <summary>
        /// The public position is one less than the caret's. Setting Position to 0 puts the caret
        /// at 1. The Rtf setter's Caret.Position = 0 reads back here as -1.
        /// </summary>
        public int Position {
            get { return Caret.Position - 1; }
            set { Caret.Position = value + 1; }
        }

        /// <summary>
        /// Walks back from the caret's element to the nearest ParagraphDelimiter. Decimal is
        /// returned for any nonzero descriptor ID that exists in the document's table, whatever the
        /// descriptor holds. None is returned if no delimiter precedes the caret, or if the ID is 0
        /// or missing from the table.
        /// </summary>
        public NumerationMode Numeration {
            get {
                int index = Caret.CurrentElementIndex;
                while(index >= 0 && !(Document.Elements[index] is ParagraphDelimiter))
                    index--;
                if(index >= 0) {
                    ParagraphDelimiter curDel = Document.Elements[index] as ParagraphDelimiter;
                    NumerationDescriptor nd;
                    if(curDel.Properties.NumerationDescriptorID != 0 && Document.NumerationDescriptors.TryGetValue(curDel.Properties.NumerationDescriptorID, out nd))
                        return NumerationMode.Decimal;
                }
                return NumerationMode.None;
            }
            set {
                int index = Caret.CurrentElementIndex;
                // Same backward search as the getter. If no delimiter precedes the caret, index
                // ends at -1 and nothing is changed.
                while(index >= 0 && !(Document.Elements[index] is ParagraphDelimiter))
                    index--;
                if(index < 0)
                    return;
                ParagraphDelimiter curDel = Document.Elements[index] as ParagraphDelimiter;
                // None only clears the ID; the descriptor stays in the table.
                if(value == NumerationMode.None)
                    curDel.Properties.NumerationDescriptorID = 0;
                else {
                    NumerationDescriptor nd;
                    // A paragraph that already has a valid descriptor keeps it. Otherwise it joins
                    // the previous paragraph's list when that paragraph has an ID present in the
                    // table, so consecutive paragraphs share one numbering. If the previous
                    // paragraph's ID is nonzero but missing from the table, nothing is assigned. A
                    // new descriptor is created only when the previous paragraph is absent or has
                    // ID 0.
                    if(curDel.Properties.NumerationDescriptorID == 0 || !Document.NumerationDescriptors.TryGetValue(curDel.Properties.NumerationDescriptorID, out nd)) {
                        if(curDel.PrevParagraph != null &&
                            curDel.PrevParagraph.Properties.NumerationDescriptorID != 0) {

                            NumerationDescriptor prevDescriptor;
                            if(Document.NumerationDescriptors.TryGetValue(curDel.PrevParagraph.Properties.NumerationDescriptorID, out prevDescriptor))
                                curDel.Properties.NumerationDescriptorID = curDel.PrevParagraph.Properties.NumerationDescriptorID;
                        }
                        else {
                            int newDescriptorId = GenerateUniqueNumDescriptorID();
                            this.Document.NumerationDescriptors.Add(newDescriptorId, new NumerationDescriptor());
                            curDel.Properties.NumerationDescriptorID = newDescriptorId;
                        }
                    }
                }
                // Updates the delimiter and repaints, even when nothing was changed.
                curDel.Update();
                this.Refresh();
            }
        }

        #endregion Numeration

        /// <summary>
        /// The constructor holds this true while it builds the caret, the first document and the
        /// measuring function, and clears it only at the end.
        /// </summary>
        public bool SuspendRefresh { get; set; }
        #region Text

        [System.ComponentModel.Browsable(false)]
        public string Rtf {
            get { return Document.Rtf; }
            set {
                // When the value does not parse, it is taken as plain text: it is wrapped into RTF
                // with plainToRtf and parsed again.
                Node payload = Node.Parse(value, true);
                if(payload == null) {
                    string rt = plainToRtf(value);
                    payload = Node.Parse(rt);
                }
                // The measuring function is taken from the old document before it is replaced, and
                // is put back after the embedded blocks are rebuilt. During construction, Document
                // is still null here, so the first document keeps its own default.
                MeasureDelegate md = null;
                if (Document != null)
                    md = Document.MeasureDelegate;
                Document = new RTFDocument(payload);
                for(int i = 0; i < Document.Elements.Count; i++) {
                    // Each embedded block is replaced in place by a new one built from its Source.
                    // The new block gets a copy of the old text properties and a visible value
                    // rebuilt from the embed text. The list length does not change, so the index
                    // loop stays valid. The control is refreshed once per replaced block.
                    if(Document.Elements[i] is McEmbededBlock) {
                        McEmbededBlock curBlock = Document.Elements[i] as McEmbededBlock;
                        string bodyStr = McEmbedHelper.GetVisibleEmbedTextWithTags(curBlock.Source);

                        // The visible value is RTF already: it is wrapped, not escaped.
                        bodyStr = plainToRtf(bodyStr, false);
                        McEmbededBlock eb = new McEmbededBlock(Document, curBlock.Source);
                        eb.TextProperties.CopyFrom(curBlock.TextProperties);
                        eb.UpdateVisibleValue(bodyStr);
                        Document.Elements[i] = eb;
                        this.Refresh();
                    }
                }
                if (md!=null)
                    Document.MeasureDelegate = md;
                // The caret is put at the start, the whole document is laid out, and TextChanged
                // is raised, in that order, so handlers see laid-out content.
                Caret.Position = 0;
                updateLocations(true);
                OnTextChanged(EventArgs.Empty);
            }
        }


        /// <summary>
        /// Reading gives the document's plain text. Writing goes through the Rtf setter, so it also
        /// resets the caret and re-runs layout.
        /// </summary>
        public override string Text {
            get { return Document.ToString(); }
            set { Rtf = plainToRtf(value); }
        }

        /// <summary>
        /// Starts from a copy of the control font. If the first element is a PrintElement, its font
        /// is used instead, with bold, italic, underline and strikeout removed. For example, a
        /// first element in Arial 12 Bold Italic gives Arial 12 Regular. The value is rebuilt on
        /// every read.
        /// </summary>
        public Font DocumentFont {
            get {
                _documentFont = this.Font.Clone() as Font;
                if(Document.Elements != null && Document.Elements.Count > 0) {
                    if(Document.Elements[0] is PrintElement) {
                        System.Drawing.Font docFont = (Document.Elements[0] as PrintElement)
                            .TextProperties.Font;
                        var docStyle = docFont.Style & (~(FontStyle.Bold | FontStyle.Italic | FontStyle.Underline | FontStyle.Strikeout));
                        _documentFont = FontCacher.GetFont(new FontDescriptor(docFont) {
                            Style = docStyle,
                        });
                    }
                }
                return _documentFont;
            }
            set {
                // Only top-level PrintElements get the font; children inside blocks are not
                // visited.
                for(int i = 0; i < Document.Elements.Count; i++) {
                    if(Document.Elements[i] is PrintElement) {
                        PrintElement el = Document.Elements[i] as PrintElement;
                        // The four flags compare the new font with the element's old font before
                        // it is overwritten. ChangeFontEffects is then called for strikeout or
                        // underline only when the two fonts differ in that style.
                        bool thisHasStrikeOut = value.Strikeout && !el.TextProperties.Font.Strikeout;
                        bool thisHasntStrikeOut = !value.Strikeout && el.TextProperties.Font.Strikeout;

                        bool thisHasUnderline = value.Underline && !el.TextProperties.Font.Underline;
                        bool thisHasntUnderline = !value.Underline && el.TextProperties.Font.Underline;

                        el.TextProperties.Font = value;
                        if(thisHasStrikeOut || thisHasntStrikeOut)
                            el.TextProperties.ChangeFontEffects(FontStyle.Strikeout);
                        if(thisHasUnderline || thisHasntUnderline)
                            el.TextProperties.ChangeFontEffects(FontStyle.Underline);
                    }
                }
                this.Refresh();
            }
        }

        #endregion Text

        bool _isLineSpacingIncreased;

        public bool IsLineSpacingIncreased {
            get { return _isLineSpacingIncreased; }
            set { _isLineSpacingIncreased = value; }
        }
        bool _bFractionSizeWasChanged; 

        public bool FractionSizeWasChanged {
            get { return _bFractionSizeWasChanged; }
            set { _bFractionSizeWasChanged = value; }
        }

        /// <summary>
        /// Chains to the default constructor first, so the delegate is stored only after the
        /// control is fully built.
        /// </summary>
        public RichEdit(ContextMenuCommandsDelegate cmCommands) : this () {
            GetContextMenuCommands = cmCommands;
        }

        /// <summary>
        /// The order of steps matters. The caret must exist before the first Rtf assignment,
        /// because the Rtf setter sets Caret.Position. The measuring function is installed only
        /// after that first document is built, and the repaint comes last, once SuspendRefresh is
        /// cleared.
        /// </summary>
        public RichEdit() {
            InitializeComponent();
            this.SuspendRefresh = true;

            this.DoubleBuffered = true;
            // Keyboard events that reach either scroll bar are routed to the control's ScrollBars_
            // handlers.
            this.vScrollBar.KeyDown += new KeyEventHandler(ScrollBars_KeyDown);
            this.hScrollBar.KeyDown += new KeyEventHandler(ScrollBars_KeyDown);

            this.vScrollBar.KeyPress += new KeyPressEventHandler(ScrollBars_KeyPress);
            this.hScrollBar.KeyPress += new KeyPressEventHandler(ScrollBars_KeyPress);

            this.vScrollBar.KeyUp += new KeyEventHandler(ScrollBars_KeyUp);
            this.hScrollBar.KeyUp += new KeyEventHandler(ScrollBars_KeyUp);

            // Clicks on document elements go to ClickOnLink.
            this.ElementClick += (object sender, Renlelia.EventArgs<PrintElement> args) => {
                this.ClickOnLink(args);
            };
            Caret = new CaretManager(this);
            Caret.FontChanged += (x, y) => {
                OnFontChanged(y);
            };
            Caret.PositionChanging += Caret_PositionChanging;
            Caret.PositionChanged += Caret_PositionChanged;
            // The starting document is a single empty paragraph.
            this.Rtf = "{\\rtf1 \\par}";
            _prevLineSpacingList = new List<float>();

            OnResize(new EventArgs());
            // A null font falls back to the caret's font. An empty string measures as zero width
            // and one font height. Once the control is disposed, a temporary Control supplies the
            // Graphics, so measuring still works. The layout box starts unbounded, so the text is
            // measured on one line, and the returned height is at least the font height.
            _measureDel = delegate (string str, Font font) {
                font = font ?? Caret.Font;

                try {
                    if(str.Length == 0)
                        return new SizeF(0f, font.Height);
                    Control ctrl = null;
                    if (IsDisposed)
                        ctrl = new Control() { };
                    System.Drawing.Graphics graph = ctrl != null ? ctrl.CreateGraphics() : CreateGraphics();
                    graph.TextRenderingHint = TextRenderingHint.AntiAlias;
                    graph.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
                    graph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    Size layout = new Size(int.MaxValue, int.MaxValue);
                    Win32Text.MeasureText(graph, font, str, ref layout);
                    graph.Dispose();
                    if (ctrl != null) ctrl.Dispose();
                    return new SizeF(layout.Width, Math.Max(layout.Height, font.Height));
                } catch (Exception ex) {
                    Console.WriteLine(ex);
                    throw;
                }
            };
            SuspendRefresh = false;
            this.Refresh();
        }

        #region MouseEvents
        /// <summary>
        /// Backs the read-only History property.
        /// </summary>
        private OperationHistory history = new OperationHistory();

        #endregion MouseEvents

        #region Context menu

        /// <summary>
        /// Takes the selected text, or the whole plain text when nothing is selected. It appends
        /// that text to a resource string and starts the result through the shell. The next two
        /// handlers do the same with other resource strings.
        /// </summary>
        private void normaCSTitleToolStripMenuItem_Click(object sender, EventArgs e) {
            string selText = "";
            if(Caret.SelectionLength != 0)
                selText = GetSelectedText();
            else
                selText = this.Text;
            System.Diagnostics.Process.Start(new ProcessStartInfo(RichEditResources.NormaCSTitlesSearchProcess + selText) { UseShellExecute = true});
        }

        /// <summary>
        /// Same as the handler above, using the text-search resource string.
        /// </summary>
        private void normaCSTextToolStripMenuItem_Click(object sender, EventArgs e) {
            string selText = "";
            if(Caret.SelectionLength != 0)
                selText = GetSelectedText();
            else
                selText = this.Text;
            System.Diagnostics.Process.Start(new ProcessStartInfo(RichEditResources.NormaCSTextSearchProcess + selText) { UseShellExecute = true });
        }

        /// <summary>
        /// Same again, using the symbol-search resource string.
        /// </summary>
        private void normaCSSymbolToolStripMenuItem_Click(object sender, EventArgs e) {
            string selText = "";
            if(Caret.SelectionLength != 0)
                selText = GetSelectedText();
            else
                selText = this.Text;
            System.Diagnostics.Process.Start(new ProcessStartInfo(RichEditResources.NormaCSSymbolSearchProcess + selText) { UseShellExecute = true });
        }
        #endregion

        /// <summary>
        /// Returns how far to shift the line that ends before element index. On entry, x is where
        /// the line's content ends. With wrapBound 400 and x 300, Center gives 50 and Right gives
        /// 100. Justify applies only when element index exists and is not a ParagraphDelimiter. The
        /// last line of a paragraph or of the document therefore falls through and gets 0, which
        /// leaves it left-aligned.
        /// </summary>
        private float calcAlignOffset(ref float x, ref float y, ref int prewDragedPos,
            float wrapBound, int index, float height,
            ref bool heightIsValid, ParagraphProperties pp) {
            float xOffset = 0f;
            if(pp != null) {
                Pelvira.Text.HorizontalAlignment align = pp.HorizontalAlignment;
                switch(pp.HorizontalAlignment) {
                    case Pelvira.Text.HorizontalAlignment.Center:
                        xOffset += (wrapBound - x) * 0.5f;
                        break;
                    case Pelvira.Text.HorizontalAlignment.Right:
                        xOffset += wrapBound - x;
                        break;
                    case Pelvira.Text.HorizontalAlignment.Justify:
                        int i = Document.Elements.Count;
                        if(i != index) {
                            if(i <= index || !(Document.Elements[index] is ParagraphDelimiter)) {
                                float newSpaceOffset = 0;
                                int nonSpaceChar = 0;
                                int spaces = 0;
                                xOffset += wrapBound - x; //новая длина строки с отступами
                                // Despite its name, nonSpaceChar sums the lengths of whitespace
                                // runs on the line. Each element's added offset grows with the
                                // number of spaces before it. With no whitespace on the line, no
                                // offset is added.
                                for(int j = prewDragedPos; j < index; j++) {
                                    if(Document.Elements[j] != null && Document.Elements[j] is PrintText &&
                                        ((Document.Elements[j] as PrintText).Text.Length > 0) && char.IsWhiteSpace((Document.Elements[j] as PrintText).Text[0]))
                                        nonSpaceChar += (Document.Elements[j] as PrintText).Text.Length;
                                }
                                for(int j = prewDragedPos; j < index; j++) {
                                    if(Document.Elements[j] != null && Document.Elements[j] is PrintElement) {
                                        PrintElement pe = Document.Elements[j] as PrintElement;
                                        if(pe is PrintText)
                                            if((pe as PrintText).Text.Length > 0 && char.IsWhiteSpace((pe as PrintText).Text[0]))
                                                spaces++;
                                        // Worked example: a leftover of 60 with two one-character
                                        // space runs gives nonSpaceChar 2. The first space and the
                                        // elements up to the next space move by 30, and everything
                                        // from the second space on moves by 60. Each element is
                                        // also moved down by the line height.
                                        newSpaceOffset = nonSpaceChar == 0 ? 0 : xOffset * spaces / nonSpaceChar;
                                        pe.Location = new PointF(pe.Location.X + newSpaceOffset, pe.Location.Y + height);
                                    }
                                }
                                // Justify places the line's elements itself and returns early;
                                // the caller advances y. The caller's loop starts from the
                                // updated prewDragedPos, so it does not shift them again.
                                prewDragedPos = index;
                                heightIsValid = false;
                                x = pp.LineIndent;
                                return xOffset;
                            }
                        }
                        break;
                }
            }
            return xOffset;
        }

        private void updateLocations_newLine(ref float x, ref float y, ref int prewDragedPos,
            float wrapBound, int index, float height,
            ref bool heightIsValid, ParagraphProperties pp) {
            // Closes the current line. Its elements get the alignment shift and are moved down by
            // the line height. Elements were placed while y was the line's top, so after this
            // shift Location.Y is the bottom of the line. drawText relies on this when it
            // subtracts the font height.
            float xOffset = calcAlignOffset(ref x, ref y, ref prewDragedPos, wrapBound, index, height, ref heightIsValid, pp);
            for(int j = prewDragedPos; j < index; j++) {
                PrintElement pe = Document.Elements[j] as PrintElement;
                if(pe != null)
                    pe.Location = new PointF(pe.Location.X + xOffset, pe.Location.Y + height);
            }

            // Space before the next paragraph is a fraction of the closing line's height. For
            // example, SpacingBefore 0.5 with a height of 20 adds 10.
            if(pp != null && pp.Owner.NextParagraph != null) {
                ParagraphProperties nextParagraphProp = pp.Owner.NextParagraph.Properties;
                y = y + nextParagraphProp.SpacingBefore * height;
            }
            prewDragedPos = index;
            // With LineSpacingMult set, the spacing is a multiplier: 1.5 times a height of 20
            // advances y by 30. Otherwise the spacing is a minimum advance, and the larger of it
            // and the line height is used. Before the first delimiter, pp is null and only the
            // height counts.
            if(pp != null && pp.LineSpacingMult) {
                y = y + height * pp.LineSpacing;
            }
            else
                y = y + Math.Max(pp == null ? 0 : pp.LineSpacing, height);
            // Clearing heightIsValid makes the next line measure its height from scratch, instead
            // of taking the maximum with this line's height.
            heightIsValid = false;
            if(pp != null)
                x = pp.LineIndent;
        }

        /// <summary>
        /// Moves x to the next multiple of 20 that is strictly greater. 0 gives 20, 20 gives 40 and
        /// 35 gives 40.
        /// </summary>
        private void updateLocations_tab(ref float x) {
            x = (float)((Math.Truncate(x / 20) + 1) * 20);
        }

        /// <summary>
        /// Walks back from iCurIndex to the start of the run that has to move as one piece when
        /// wrapping. The run is stopped by a paragraph delimiter, a tab, an embedded block or
        /// whitespace text, and the result is the index just after the stopper. Whitespace directly
        /// before a non-breaking space does not stop it. With [A][space][nbsp][C] and a start at 3,
        /// the result is 0. With no stopper at all, the result is also 0.
        /// </summary>
        private int getFirstIndexOfNonBreakingText(int iCurIndex) {
            int j = iCurIndex;
            int nonBreakIndex = -1;
            while(j >= 0) {
                if(Document.Elements[j] is NonBreakingSpaceElement)
                    nonBreakIndex = j;
                bool isParagraphDelimiter = Document.Elements[j] is ParagraphDelimiter;
                bool isTab = Document.Elements[j] is TabElement;
                bool isEmbeddedBlock = Document.Elements[j] is McEmbededBlock;
                bool isBreakingWhitespace = j != nonBreakIndex - 1 && Document.Elements[j] is PrintText && (Document.Elements[j] as PrintText).IsWhiteSpace();
                if(isParagraphDelimiter || isTab || isEmbeddedBlock || isBreakingWhitespace)
                    break;
                j--;
            }
            return j + 1;
        }

        private void updateLocations(bool lazy) {
            try {
                if(Document == null)
                    return;
                float y = 0f;
                float x = 0f;
                float drawWidth = 0f;
                int prewIndex = 0;
                bool heightIsValid = true;
                float lineHeight = 0f;
                int prewDragedPos = 0;
                bool isOldParagraph = false;
                bool isReadyToWrap = false;

                // The wrap bound comes from the document's mode. ByDocument uses WordWrapWidth,
                // ByWindow uses the visible width and ByDefault uses a fixed 612. Any other mode
                // never wraps.
                float wrapBound = Document.WordWrap == WordWrapMode.ByDocument ?
                    Document.WordWrapWidth :
                    (Document.WordWrap == WordWrapMode.ByWindow ?
                        (this._visibleAreaSize.Width) :
                    (Document.WordWrap == WordWrapMode.ByDefault ? 612 :
                    float.MaxValue));

                ParagraphProperties pp = null;
                for(int i = 0; i < Document.Elements.Count; i++) {
                    Element el = Document.Elements[i];
                    // The line before a delimiter is closed with the previous paragraph's
                    // properties, before pp switches to the new paragraph. So a paragraph's
                    // properties come from the delimiter that starts it. The new paragraph's first
                    // line begins at FirstLineIndent plus LineIndent.
                    if(el is ParagraphDelimiter) {
                        updateLocations_newLine(ref x, ref y, ref prewDragedPos, wrapBound,
                            i, lineHeight, ref heightIsValid, pp);
                        pp = (el as ParagraphDelimiter).Properties;
                        x = pp.FirstLineIndent;
                        x += pp.LineIndent;
                        isReadyToWrap = false;
                    }
                    if(el is PrintElement) {
                        #region ISBREAKING_TEXT
                        // isReadyToWrap turns true after a non-breaking space. It turns false at a
                        // tab, at whitespace, at an embedded block or at a new paragraph. On
                        // overflow, true means that the whole run back to the last break point
                        // moves down together, and false means that the line breaks just before
                        // the current element.
                        if(el is NonBreakingSpaceElement)
                            isReadyToWrap = true;
                        if(el is TabElement) {
                            isReadyToWrap = false;
                            updateLocations_tab(ref x);
                        }
                        if((el is PrintText) && (el as PrintText).IsWhiteSpace())
                            isReadyToWrap = false;
                        if(el is McEmbededBlock) {
                            isReadyToWrap = false;
                        }
                        #endregion
                        PrintElement elem = el as PrintElement;
                        bool isNeedNewLine = false;


                        // An element marked both subscript and superscript has both marks cleared.
                        if((elem.TextProperties.FontEffects & (Effects.Subscript | Effects.Superscript)) == (Effects.Subscript | Effects.Superscript))
                                elem.TextProperties.FontEffects &= ~(Effects.Subscript | Effects.Superscript);

                        if((x + elem.Size.Width) > wrapBound) {
                            if(isReadyToWrap) {
                                int firstIndex = getFirstIndexOfNonBreakingText(i);
                                updateLocations_newLine(ref x, ref y, ref prewDragedPos, wrapBound,
                                    firstIndex, lineHeight, ref heightIsValid, pp);
                                // elem.Location is still the value from the previous pass at this
                                // point. If the run fits, the loop restarts the run. i =
                                // firstIndex-- gives i the run's first index (the decrement only
                                // changes the local). The rest of this iteration places that first
                                // element on the new line, and i++ then re-places the remaining
                                // elements.
                                if(elem.Location.X + elem.Size.Width < wrapBound) {
                                    el = Document.Elements[firstIndex];
                                    elem = Document.Elements[firstIndex] as PrintElement;
                                    i = firstIndex--;
                                }
                                else {
                                    // If the run does not fit, the elements before i are aligned
                                    // and moved down once more. The current element keeps its X
                                    // and takes the Y of the run's first element. isNeedNewLine
                                    // then keeps the code below from placing it again or advancing
                                    // x.
                                    float xOffset = calcAlignOffset(ref x, ref y, ref prewDragedPos, wrapBound,
                                        i, lineHeight, ref heightIsValid, pp);
                                    for(int j = prewDragedPos; j < i; j++) {
                                        PrintElement lineElement = Document.Elements[j] as PrintElement;
                                        if(lineElement != null)
                                            lineElement.Location = new PointF(lineElement.Location.X + xOffset, lineElement.Location.Y + lineHeight);
                                    }

                                    elem.Location = new PointF(elem.Location.X,
                                        (Document.Elements[firstIndex] as PrintElement).Location.Y);
                                    prewDragedPos = i;
                                    y += lineHeight;
                                    isNeedNewLine = true;
                                }
                            }
                            else
                                updateLocations_newLine(ref x, ref y, ref prewDragedPos, wrapBound,
                                    i, lineHeight, ref heightIsValid, pp);
                        }
                        // The line height is the tallest element on the line: heights 14, 20 and
                        // 16 give 20. After a line break, heightIsValid is false, so the count
                        // restarts at the current element.
                        lineHeight = Math.Max((heightIsValid ? lineHeight : 0),
                            elem.Size.Height);
                        heightIsValid = true;
                        if(!isNeedNewLine) {
                            // y is still the line's top here; the close of the line adds the
                            // height later. TextProperties.Offset shifts the element vertically
                            // from that position.
                            elem.Location = new PointF(x, y - elem.TextProperties.Offset);
                            
                            x += elem.Size.Width;
                        }
                        // Child elements are not positioned; they only move x and update the wrap
                        // flag. paragr is non-null only when the block is also a
                        // ParagraphDelimiter. Only then can a child tab jump to the paragraph's
                        // TabIndent, and only if TabIndent lies beyond x; otherwise the tab moves
                        // x to the next multiple of 20.
                        if(el is PrintBlock) {
                            ParagraphDelimiter paragr = el as ParagraphDelimiter;
                            foreach(Element printElem in (el as PrintBlock).Elements) {
                                if(printElem is PrintElement) {
                                    if(printElem is TabElement) {
                                        if(paragr != null && paragr.Properties.TabIndent != null ) {
                                            if(Util.FGT(paragr.Properties.TabIndent.GetValueOrDefault(), x)) {
                                                x = paragr.Properties.TabIndent.GetValueOrDefault();
                                                continue;
                                            }
                                        }
                                        updateLocations_tab(ref x);
                                    }
                                }
                                else if(printElem is NonBreakingSpaceElement && !isReadyToWrap) {
                                    isReadyToWrap = true;
                                }
                                else if(isReadyToWrap && printElem is PrintText &&
                                    ((printElem as PrintText) as PrintText).IsWhiteSpace()) {
                                    isReadyToWrap = false;
                                }
                            }
                            isOldParagraph = true;
                        }
                        prewIndex += elem.Length;
                        drawWidth = Math.Max(x, drawWidth);
                        isOldParagraph = true;
                    }
                    isOldParagraph &= !(el is ParagraphDelimiter);
                }
                // Closes the final line, passing index Count, so Justify leaves that line
                // unstretched.
                updateLocations_newLine(ref x, ref y, ref prewDragedPos, wrapBound,
                    Document.Elements.Count, lineHeight, ref heightIsValid, pp);

                int height; 
                int verticalOverflow;
                // 100 pixels of extra width are added so the horizontal range reaches a little
                // past the longest line.
                drawWidth += 100;
                height = this.Height;

                if(this.hScrollBar.Visible) {
                    height -= this.hScrollBar.Height;
                }
                // Worked example: content height 900 in a 400-pixel view gives an overflow of 500,
                // SmallChange 45, LargeChange 90 and Maximum 590. A WinForms scroll bar's Value
                // reaches at most Maximum - LargeChange + 1, so adding LargeChange lets the view
                // reach the bottom of the content.
                verticalOverflow = (int)y - height;

                if(Math.Max(0, verticalOverflow) != this.vScrollBar.Maximum) {
                    this.vScrollBar.SmallChange = (int)y / 20;
                    int largeChange = (int)y / 10;
                    this.vScrollBar.LargeChange = largeChange;
                    this.vScrollBar.Maximum = Math.Max(0, verticalOverflow + largeChange);
                }
                this.vScrollBar.Enabled = verticalOverflow > 0;
                // The horizontal range is the drawn width minus the visible width, with no
                // LargeChange added. Enabled is updated only when the range changes.
                if(Math.Max(0, (int)drawWidth - this._visibleAreaSize.Width) != this.hScrollBar.Maximum) {
                    this.hScrollBar.Maximum = Math.Max(0, (int)drawWidth - this._visibleAreaSize.Width);
                    this.hScrollBar.Enabled = this.hScrollBar.Maximum != 0;
                }
            }
            catch(Exception ex) {
                // A failure during layout is logged and swallowed, and the elements keep whatever
                // locations they had been given.
                Pelvira.AplicationServices.McContext.DebugOutputMessage(ex);
            }
        }

        /// <summary>
        /// Converts a client point to document coordinates by adding the scroll values. It returns
        /// the first top-level PrintElement whose box strictly contains the point, using Location.Y
        /// as the box's bottom edge. An element at (10, 40) with size 30x15 covers x from 10 to 40
        /// and y from 25 to 40. Children inside blocks are not searched.
        /// </summary>
        private PrintElement getElemetByPoint(Point pt) {
            float x = pt.X + this.hScrollBar.Value;
            float y = pt.Y + this.vScrollBar.Value;
            List<Element> elements = this.Document.Elements;
            PrintElement printElem = null;
            for(int i = 0; i < elements.Count; i++) {
                if(elements[i] is PrintElement) {
                    printElem = elements[i] as PrintElement;
                    if(printElem.Location.Y - printElem.Size.Height < y) {
                        if(printElem.Location.Y > y) {
                            if(printElem.Location.X < x) {
                                if((printElem.Location.X + printElem.Size.Width) > x) {
                                    return printElem;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        private void drawText(System.Drawing.Graphics graphics, PrintText pt, int printedLength, int selStart, int selLength, Brush selectionBrush, float rYUpperLeft, float rLineSpacingCoef) {
            try {
                float x = pt.Location.X - this.hScrollBar.Value;
                float y = pt.Location.Y - this.vScrollBar.Value;
                // Text that lies entirely outside the visible area, or that is empty, is skipped.
                if(y > this.Height)
                    return;
                if(y + pt.Size.Height <= 0)
                    return;
                if(x >= this._visibleAreaSize.Width)
                    return;
                if(x + pt.Size.Width <= 0)
                    return;
                if(pt.Text == "")
                    return;
                // printedLength is the document offset of this text's first character. With
                // printedLength 10, a text length of 8, selStart 12 and selLength 3, characters 2
                // to 5 of this text are highlighted.
                if(selLength != 0 && printedLength + pt.Text.Length > selStart && printedLength < selStart + selLength) {
                    int mySelStart = Math.Max(0, selStart - printedLength);
                    int mySelEnd = Math.Min(pt.Text.Length, selStart + selLength - printedLength);
                    //
                    // compute at what coordinate the selection starts/ends. for this we need
                    // to meassure the portion of the string up to the area of interest.
                    //

                    float width = _measureDel(pt.Text, pt.TextProperties.Font).Width;

                    // The measured width can differ from the laid-out Size.Width. The prefix
                    // widths are scaled by this ratio, so the highlight lines up with where layout
                    // placed the text.
                    float mult = pt.Size.Width / width;

                    float selXBegin = pt.Location.X + _measureDel(pt.Text.Substring(0, mySelStart), pt.TextProperties.Font).Width * mult;
                    float selXEnd = pt.Location.X + _measureDel(
                        pt.Text.Substring(0, mySelEnd), pt.TextProperties.Font
                    ).Width * mult;

                    x = selXBegin - this.hScrollBar.Value;

                    float selWidth = selXEnd - selXBegin;
                    
                    // The highlight is one control-font line, scaled by the current paragraph's
                    // line spacing. It starts one pixel above rYUpperLeft. rYUpperLeft is passed
                    // by value, so the decrement stays in this call.
                    float selHeight = (this.Font.Height*rLineSpacingCoef);

                    rYUpperLeft--;

                    Brush brush = selectionBrush;
                    
                    if(selectionBrush == null) 
                    {
                        // With no brush supplied, a half-transparent system highlight colour is
                        // used.
                        brush = new SolidBrush(Color.FromArgb(128, SystemColors.Highlight));
                    }
                    
                    graphics.FillRectangle(brush, x, rYUpperLeft, selWidth, selHeight);
                }
                // Text that is only whitespace is drawn only when underlined, so underlined spaces
                // still show their line.
                bool hasText = pt.TextProperties.Font.Underline;
                for(int ii = 0; ii < pt.Text.Length && !hasText; ii++)
                    hasText |= !char.IsWhiteSpace(pt.Text[ii]);
                if(hasText) {
                    Font textFont = pt.TextProperties.Font;
                    Color fontColor = pt.TextProperties.Brush != null ? pt.TextProperties.Brush.Color : Color.Black;

                    Effects fontEffects = pt.TextProperties.FontEffects;
                    // Sub- and superscript use a font at 80 percent size, so size 10 becomes 8.
                    // The text is moved up or down by a fifth of that smaller font's height.
                    if((fontEffects & (Effects.Subscript | Effects.Superscript)) != 0) {
                        textFont = FontCacher.GetFont(new FontDescriptor(pt.TextProperties.Font) {
                            Size = (pt.TextProperties.Font.Size * 0.8f)
                        });
                        if((fontEffects & Effects.Superscript) != 0)
                            y -= textFont.Height * 0.2f;
                        else if((fontEffects & Effects.Subscript) != 0)
                            y += textFont.Height * 0.2f;
                    }
                    // Location.Y is the bottom of the line, and DrawText takes the top-left
                    // corner, so the font height is subtracted.
                    y -= textFont.Height;
                    Win32Text.DrawText(graphics, textFont, fontColor, pt.Text, (int)x, (int)y);
                }
            }
            catch(Exception ex) {
                Pelvira.AplicationServices.McContext.DebugOutputMessage(ex);
            }
        }

        private void draw(System.Drawing.Graphics graphics) {
            if(Document == null)
                return;
            if(graphics != null)
                graphics.Clear(System.Drawing.Color.White);
            int curPrintIndex = 0;
            Brush selectionBrush = null;
            try {
                // A negative selection length means the selection extends backwards from
                // SelectionStart. Start 10 with length -4 becomes start 6 with length 4.
                int rStartPosition = Caret.SelectionLength < 0 ? Caret.SelectionStart + Caret.SelectionLength : Caret.SelectionStart;
                int rLength = Math.Abs(Caret.SelectionLength);
                float rYUpperLeft = this.Font.Height;
                float rLineSpacingCoef = 1;
                float testY = 0;
                for(int i = 0; i < Document.Elements.Count; i++) {
                    Element curElem = Document.Elements[i];
                    // Hidden elements are not drawn, but their lengths are still added to
                    // curPrintIndex below, so offsets stay in document positions.
                    if(curElem is PrintElement && (curElem as PrintElement).TextProperties.IsVisible) {
                        if(curElem is ParagraphDelimiter) {
                            ParagraphDelimiter pd = curElem as ParagraphDelimiter;
                            // The line-spacing factor changes only at a delimiter whose
                            // LineSpacing is at least 1. A later paragraph with a smaller value
                            // keeps the previous factor.
                            if(Util.FGE(pd.Properties.LineSpacing, 1d))
                                rLineSpacingCoef = pd.Properties.LineSpacing;
                            rYUpperLeft = pd.Location.Y - this.Font.Height - this.vScrollBar.Value;
                            testY = pd.Location.Y;
                        }
                        else {
                            PrintElement pe = curElem as PrintElement;
                            var curY = pe.Location.Y;
                            var curHeight = pe.Size.Height;
                            // The top of the highlight is reset whenever an element lies lower
                            // than the last Y seen, so each wrapped line gets its own highlight
                            // row.
                            if(Util.FGT( pe.Location.Y, testY)) {
                                rYUpperLeft = pe.Location.Y - this.Font.Height - this.vScrollBar.Value;
                                testY = pe.Location.Y;
                            }
                        }
                        if(curElem is PrintText) {
                            PrintText curPT = curElem as PrintText;
                            drawText(graphics, curPT, curPrintIndex, rStartPosition, rLength,
                                selectionBrush, rYUpperLeft, rLineSpacingCoef);
                        }
                        else if(curElem is PrintBlock) {
                            int childPrintIndex = curPrintIndex;
                            int childRLength = rLength;
                            PrintBlock pb = (PrintBlock)curElem;
                            // Selection inside a block is decided once, from where the block
                            // starts. After that, childRLength grows by each child's length so every
                            // child falls inside the range.
                            bool hasSelection = rLength != 0 && rStartPosition <= childPrintIndex && rLength + rStartPosition > childPrintIndex;
                            for(int j = 0; j < pb.Elements.Count; j++) {
                                if(pb.Elements[j] is PrintText) {
                                    PrintText pt = pb.Elements[j] as PrintText;
                                    childRLength = !hasSelection ? rLength : childRLength + pt.Length;
                                    if(hasSelection)
                                        drawText(graphics, pt, childPrintIndex, rStartPosition, childRLength, selectionBrush, rYUpperLeft, rLineSpacingCoef);
                                    else
                                        drawText(graphics, pt, childPrintIndex, 0, 0, selectionBrush, rYUpperLeft, rLineSpacingCoef);
                                    childPrintIndex += pt.Length;
                                }
                            }
                        }
                    }
                    if(curElem is PrintElement)
                        curPrintIndex += (curElem as PrintElement).Length;
                }
            }
            catch(Exception ex) {
                // Painting errors are logged and swallowed, so one bad element stops the rest of
                // the paint instead of the control.
                Pelvira.AplicationServices.McContext.DebugOutputMessage(ex);
            }
            finally {
                if(selectionBrush != null)
                    selectionBrush.Dispose();
            }
        }

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        // Dispose(bool) stands in RichEdit.Caret.cs, which also disposes the caret.

        // InitializeComponent stands in RichEdit.Caret.cs (the version whose handlers the class holds).

        private System.Windows.Forms.HScrollBar hScrollBar;
        /// <summary>
        /// The two scroll bars' Values are pixel offsets. Drawing subtracts them from layout
        /// coordinates, and hit testing adds them to the mouse point.
        /// </summary>
        private System.Windows.Forms.VScrollBar vScrollBar;
    }
}
