using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Pelvira.WinForms.Controls {
    /// <summary>
    /// The Ruler class is responsible for rendering and handling the user interactions with the ruler.
    /// </summary>
    /// <remarks>
    /// The ruler can be used to measure distances and locate points on the screen.
    /// </remarks>
    public partial class Ruler : UserControl {
        /// <summary>
        /// Represents an event that is triggered when a ruler value changes.
        /// </summary>
        public delegate void EventHandler(object? sender, EventArgs args);

        /// <summary>
        /// Represents an event that is triggered when the first line indent position of a ruler changes.
        /// </summary>
        public event EventHandler? FirstLineIndentPosChanged = (e, i) => { };

        /// <summary>
        /// Represents an event that is triggered when the position of the line indent changes.
        /// </summary>
        public event EventHandler? LineIndentPosChanged = (e, i) => { };

        /// <summary>
        /// TextWidthChanged is an event that occurs when the width of the text in the ruler changes.
        /// </summary>
        public event EventHandler? TextWidthChanged = (e, i) => { };

        /// <summary>
        /// Event triggered when the line and first line indent position changes.
        /// </summary>
        public event EventHandler? LineAndFirstLineIndentPosChanged = (e, i) => { };

        /// <summary>
        /// Event handler for the "TabIndentPosChanged" event.
        /// </summary>
        public event EventHandler? TabIndentPosChanged = (e, i) => { };

        // Private variables

        // Strings to Draw
        private string bigTick = 'ǀ'.ToString(); // bigTick = 'ǀ', for whole and half marks
        private string smallTick = '·'.ToString(); // smallTick = '·', for quarter marks


        // Size of offset (from the ruler's left edge to up and down thumb)
        private float offset;

        // Count of ticks
        private int tickCount;

        // In case the ruler has less than a whole step left, that is, a fraction 
        private float remainder;

        // Private bool variables for MouseEvents
        private bool _bMouseEventThumbDown;
        /// <summary>
        /// At most one of these is set per press, because MouseDown returns after the first hit.
        /// MouseUp clears all of them.
        /// </summary>
        private bool _bMouseEventThumbUp;
        private bool _bMouseEventThumbUp2;
        private bool _bMouseEventThumbBoth;
        private bool _bMouseEventThumbTab;

        // Size of thumb variables
        private float _fThumbDownHeight;
        private float _fThumbDownWidth;
        private float _fThumbUpHeight;
        private float _fThumbUpWidth;
        private float _fThumbBothHeight;
        private float _fThumbBothWidth;
        private float _fThumbTabHeight;
        private float _fThumbTabWidth;

        /// <summary>
        /// Represents a rectangle.
        /// </summary>
        public RectangleF rect;

        /// <summary>
        /// Gets or sets the number of pixels in one centimeter.
        /// </summary>
        public float PixelsInCent;

        /// <summary>
        /// Gets or sets the minimum ruler step.
        /// </summary>
        public float MinRulerStepInInches;

        // Positions of the thumbs
        private PointF _pThumbDown;
        /// <summary>
        /// A marker's X is the centre of its bitmap when drawn and hit-tested. The tab marker is
        /// the exception: it is drawn with X at its left edge.
        /// </summary>
        private PointF _pThumbUp;
        private PointF _pThumbUp2;
        private PointF _pThumbBoth;
        private PointF _pThumbTab;


        // Image Lists for rulers

        private Bitmap _bmThumbUp = rulerup;
        private Bitmap _bmThumbDown = rulerdown;
        private Bitmap _bmThumbBoth = rulerboth;
        private Bitmap _bmThumbTab = rulertab;
        /// <summary>
        /// Indicates whether the first line indent is visible.
        /// </summary>
        private bool _bFirstLineIndentVisibility = true;

        /// <summary>
        /// Indicates whether the line indent is visible.
        /// </summary>
        private bool _bLineIndentVisibility = true;

        /// <summary>
        /// Gets or sets the visibility of the line and first line indent.
        /// </summary>
        private bool _bLineAndFirstLineVisibility = true;

        /// <summary>
        /// Gets or sets the visibility of the TextWidth.
        /// </summary>
        private bool _bTextWidthVisibility = true;

        /// <summary>
        /// Gets or sets the visibility of the tab indent.
        /// </summary>
        private bool _bTabIndentVisibility = true;  // Visibility of the TabIdentButtom

        /// <summary>
        /// Gets or sets a value indicating whether to allow tab editing.
        /// </summary>
        private bool _bAllowThumbTab;  // Permissibility of the TabIndentButtom moving

        // Positions

        /// <summary>
        /// Gets the semi-offset value.
        /// </summary>
        public float SemiOffset => offset / 2;

        /// <summary>
        /// Gets or sets the first line indent position.
        /// </summary>
        public float FirstLineIndentPosition {
            get => _pThumbDown.X;
            // Setting a position in code only repaints. The change events are raised only by mouse
            // handling, InitThumbPositions and OnResize.
            set {
                if (value != _pThumbDown.X) {
                    _pThumbDown.X = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the line indent position.
        /// </summary>
        public float LineIndentPosition {
            get => _pThumbUp.X;
            set {
                if (value != _pThumbUp.X) {
                    _pThumbUp.X = value;
                    // Keeps the combined indent marker on the same X as the line indent, so the
                    // two move together when the indent is set in code.
                    this.LineAndFirstLinePosition = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the text width position.
        /// </summary>
        public float TextWidthPosition {
            get => _pThumbUp2.X;
            set {
                if (value != _pThumbUp2.X) {
                    _pThumbUp2.X = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the position of the line and first line element.
        /// </summary>
        public float LineAndFirstLinePosition {
            get => _pThumbBoth.X;
            set {
                // This setter does not repaint. LineIndentPosition calls it and then invalidates
                // for both markers.
                if (value != _pThumbBoth.X) {
                    _pThumbBoth.X = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the position of the tab indent.
        /// </summary>
        public float TabIndentPosition {
            get => _pThumbTab.X;
            set {
                if (value != _pThumbTab.X) {
                    _pThumbTab.X = value;
                    this.Invalidate();
                }
            }
        }

        // Visibility

        /// <summary>
        /// Gets or sets the visibility of the first line indent.
        /// </summary>
        public bool FirstLineIndentVisibility {
            get => _bFirstLineIndentVisibility;
            set {
                if (value != _bFirstLineIndentVisibility) {
                    _bFirstLineIndentVisibility = value;
                    // Hiding the first-line indent also hides the combined marker and turns off
                    // tab editing. Through AllowTabEdit, that also hides the tab marker.
                    _bLineAndFirstLineVisibility = value;
                    AllowTabEdit = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the visibility of the line indent.
        /// </summary>
        public bool LineIndentVisibility {
            get => _bLineIndentVisibility;
            set {
                if (value != _bLineIndentVisibility) {
                    _bLineIndentVisibility = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the visibility of the line and first line elements.
        /// </summary>
        public bool LineAndFirstLineVisibility {
            get => _bLineAndFirstLineVisibility;
            set {
                if (value != _bLineAndFirstLineVisibility) {
                    _bLineAndFirstLineVisibility = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the visibility of the text width.
        /// </summary>
        public bool TextWidthVisibility {
            get => _bTextWidthVisibility;
            set {
                if (value != _bTextWidthVisibility) {
                    _bTextWidthVisibility = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the visibility of the tab indent.
        /// </summary>
        public bool TabIndentVisibility {
            get => _bTabIndentVisibility;
            set {
                // While the first-line indent is hidden, the tab marker is cleared first. The
                // requested value is then applied by the comparison below.
                if (!_bFirstLineIndentVisibility) {
                    _bTabIndentVisibility = false;
                    this.Invalidate();
                }
                if (value != _bTabIndentVisibility) {
                    _bTabIndentVisibility = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether tab editing is allowed.
        /// </summary>
        public bool AllowTabEdit {
            get => _bAllowThumbTab;
            set {
                if (value != _bAllowThumbTab) {
                    _bAllowThumbTab = value;
                    // Turning tab editing off hides the tab marker. Turning it on does not show
                    // it; it appears on the next click on an empty part of the ruler.
                    if (!_bAllowThumbTab) {
                        _bTabIndentVisibility = false;
                        this.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Get RulerIndent, calculated using text's size on the ruler
        /// </summary>
        public float GetRulerIndent() {
            using (System.Drawing.Graphics gfx = this.CreateGraphics()) {
                // A third of the width of the whole-mark glyph in the ruler font.
                return gfx.MeasureString(bigTick, font).Width / 3;
            }
        }

        /// <summary>
        /// Sets font to editors font
        /// </summary>
        private Font font = new Font("Microsoft Sans Serif", 7.5f);

        /// <summary>
        /// Converts a value in millimeters to pixels.
        /// </summary>
        /// <param name="rVal">The value in millimeters to be converted.</param>
        /// <returns>The converted value in pixels.</returns>
        public double ConvertMilliMetersToPixels(double rVal) {
            using (System.Drawing.Graphics gfx = this.CreateGraphics()) {
                // Pixels per centimetre is DpiY / 2.54. At 96 dpi that is about 37.8, so 10 mm
                // gives about 37.8 px. This call also overwrites PixelsInCent on this instance.
                this.PixelsInCent = (float)(gfx.DpiY / 2.54);

                return this.PixelsInCent / 10 * rVal;
            }
        }

        /// <summary>
        /// Initializes the graphic elements of the ruler.
        /// </summary>
        /// <param name="rectWidth">The width of the rectangle.</param>
        public void InitGraphicElements(float rectWidth) {
            // The drawn band starts 5 px below the top of the control and is 15 px tall.
            rect = new RectangleF(0, 5, rectWidth, 15);
            font = new Font("Microsoft Sans Serif", 7.5f);
            _bmThumbUp = rulerup;
            _fThumbUpHeight = _bmThumbUp.Height;
            _fThumbUpWidth = _bmThumbUp.Width;
            _bmThumbDown = rulerdown;
            _fThumbDownHeight = _bmThumbDown.Height;
            _fThumbDownWidth = _bmThumbDown.Width;
            _bmThumbBoth = rulerboth;
            _fThumbBothHeight = _bmThumbBoth.Height;
            _fThumbBothWidth = _bmThumbBoth.Width;
            _bmThumbTab = rulertab;
            _fThumbTabHeight = _bmThumbTab.Height;
            _fThumbTabWidth = _bmThumbTab.Width;


            // Black pixels of the indent bitmaps become see-through. The tab bitmap uses white
            // instead.
            _bmThumbUp.MakeTransparent(Color.Black);
            _bmThumbDown.MakeTransparent(Color.Black);
            _bmThumbBoth.MakeTransparent(Color.Black);
            _bmThumbTab.MakeTransparent(Color.White);

            using (System.Drawing.Graphics gfx = this.CreateGraphics()) {
                // Half the width of the whole-mark glyph. Strings are drawn from their left edge,
                // so labels and markers are shifted by this amount to line up with the drawn
                // marks.
                offset = gfx.MeasureString(bigTick, font).Width / 2;

                PixelsInCent = (float)(gfx.DpiY / 2.54);

                // Holds a quarter centimetre in pixels; at 96 dpi about 9.45. Every marker drag
                // snaps to multiples of this.
                MinRulerStepInInches = PixelsInCent / 4;
                rect.Width = rectWidth;
                // For example, a width of 400 at 37.8 px/cm gives 10 whole centimetres and a
                // remainder of about 22 px.
                tickCount = (int)(rect.Width / PixelsInCent);
                remainder = rect.Width % PixelsInCent;
            }
        }

        /// <summary>
        /// Ruler Constructor
        /// </summary>
        public Ruler() {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the CreateParams object that contains the parameters necessary to create the control.
        /// </summary>
        /// <value>
        /// The CreateParams object that contains the parameters necessary to create the control.
        /// </value>
        /// <remarks>
        /// This property is used to specify extended window styles and information about the control's appearance and behavior.
        /// </remarks>
        protected override CreateParams CreateParams {
            get {
                CreateParams cp = base.CreateParams;
                // Windows paints the whole window double-buffered, which keeps marker drags from
                // flickering.
                cp.ExStyle |= 0x02000000; // WS_EX_COMPOSITED
                return cp;
            }
        }

        /// <summary>
        /// Initializes the default positions of the thumbs (sliders) on the ruler.
        /// </summary>
        public void InitThumbPositionsDefault() {
            // Default layout: the first-line marker sits on the top edge of the band, and the
            // line-indent marker one bitmap height lower. All indents start at the left edge plus
            // half the offset.
            _pThumbDown = new PointF(rect.X + offset / 2, rect.Y);
            _pThumbUp = new PointF(rect.X + offset / 2, rect.Y + _fThumbUpHeight);
            // The text-width marker defaults to half a centimetre before the last whole mark. With
            // 10 whole marks it sits at 9.5 cm.
            _pThumbUp2 = new PointF((tickCount - 0.5f) * PixelsInCent + offset / 2, rect.Y + _fThumbUpHeight);
            // The combined marker sits 1.5 marker heights below the band top, plus one pixel, so
            // it lies under the line-indent marker.
            _pThumbBoth = new PointF(rect.X + offset / 2, rect.Y + (_fThumbUpHeight) * 3 / 2 + 1);
            _pThumbTab = new PointF(rect.X + offset / 2, rect.Y + (_fThumbTabHeight));
        }

        /// <summary>
        /// Initializes the positions of the thumbs on the ruler.
        /// </summary>
        /// <param name="fDownPos">The position of the down thumb.</param>
        /// <param name="fUpPos">The position of the up thumb.</param>
        /// <param name="fUp2Pos">The position of the up2 thumb.</param>
        /// <param name="fTabPos">The position of the tab thumb.</param>
        public void InitThumbPositions(float fDownPos, float fUpPos, float fUp2Pos, float fTabPos) {
            // The text width is stored and announced before the other values are checked. In the
            // default branch it is then replaced by the default position.
            _pThumbUp2 = new PointF(fUp2Pos, rect.Y + _fThumbUpHeight);
            TextWidthChanged.Invoke(this, new EventArgs());

            // Accepted only if all of these hold: tab ≥ 0, 0 ≤ line indent ≤ text width, and the
            // first-line position (line indent + fDownPos) in (0, text width]. For example, fUpPos
            // 20 with fDownPos −10 gives 10 and is accepted, while fDownPos −20 gives 0 and is
            // rejected. Any failure resets every marker.
            if (fTabPos < 0 ||
                fUpPos < 0 ||
                fUpPos > fUp2Pos ||
                fUpPos + fDownPos <= 0 ||
                fUpPos + fDownPos > fUp2Pos) {
                InitThumbPositionsDefault();
            }
            else {
                // fDownPos is relative to the line indent, not to the ruler edge.
                _pThumbDown = new PointF(fUpPos + fDownPos, rect.Y);
                _pThumbUp = new PointF(fUpPos, rect.Y + _fThumbUpHeight);
                _pThumbBoth = new PointF(fUpPos, rect.Y + (_fThumbUpHeight) * 3 / 2);
                _pThumbUp2 = new PointF(fUp2Pos, rect.Y + _fThumbUpHeight);
                _pThumbTab = new PointF(fTabPos, rect.Y + _fThumbTabHeight);
            }
            this.Invalidate();
        }

        /// <summary>
        /// Draws the border of the ruler on the specified graphics.
        /// </summary>
        /// <param name="graphics">The graphics on which to draw the border.</param>
        private void DrawBorder(System.Drawing.Graphics graphics) {
            var pen = new Pen(new SolidBrush(Color.LightGray), (float)0.2);
            graphics.DrawLine(pen, new PointF(rect.X, rect.Y), new PointF(rect.Right, rect.Y));
            graphics.DrawLine(pen, new PointF(rect.X, rect.Bottom), new PointF(rect.Right, rect.Bottom));
            graphics.DrawLine(pen, new PointF(rect.X, rect.Y), new PointF(rect.X, rect.Bottom));
            // The right edge is drawn one pixel in so the line falls inside the client area.
            graphics.DrawLine(pen, new PointF(rect.Right - 1, rect.Y), new PointF(rect.Right - 1, rect.Bottom));
        }

        /// <summary>
        /// Called when the control needs to be repainted.
        /// </summary>
        /// <param name="e">An object that contains paint event data.</param>
        protected override void OnPaint(PaintEventArgs e) {
            // This code creates graphics, sets brushes properties, draws thumbs

            System.Drawing.Graphics graphics = e.Graphics;

            // Normalize DpiY
            PixelsInCent = (float)(graphics.DpiY / 2.54);

            PointF p;

            var fillBrush = new SolidBrush(Color.Black);
            var background = new SolidBrush(Color.White);

            graphics.FillRectangle(background, rect);

            DrawBorder(graphics);

            // Recomputed here because the width may have changed since InitGraphicElements.
            tickCount = (int)(rect.Width / PixelsInCent);
            remainder = rect.Width % PixelsInCent;

            for (var i = 0; i < tickCount; i++) {
                // Mark 0 is drawn as a bar. Later whole marks show their number, centred on the
                // mark: minus half the text width, plus offset.
                if (i == 0) {
                    p = new PointF(rect.X + i * PixelsInCent, rect.Y);
                    graphics.DrawString(bigTick, font, fillBrush, p);
                }

                if (i >= 1) {
                    var tickLabel = i.ToString();
                    SizeF sz = graphics.MeasureString(tickLabel, font);
                    p = new PointF(rect.X + i * PixelsInCent - sz.Width / 2 + offset, rect.Y);
                    graphics.DrawString(tickLabel, font, fillBrush, p);
                }

                // Each centimetre gets a bar at the half and dots at the quarter and three-quarter
                // points.
                p = new PointF(rect.X + i * PixelsInCent + PixelsInCent / 2, rect.Y);
                graphics.DrawString(bigTick, font, fillBrush, p);

                p = new PointF(rect.X + i * PixelsInCent + PixelsInCent / 4, rect.Y);
                graphics.DrawString(smallTick, font, fillBrush, p);

                p = new PointF(rect.X + i * PixelsInCent + 3 * (PixelsInCent / 4), rect.Y);
                graphics.DrawString(smallTick, font, fillBrush, p);
            }

            // The loop stops before the last whole mark, so its number is drawn here.
            var lastTickLabel = tickCount.ToString();
            SizeF sz2 = graphics.MeasureString(lastTickLabel, font);

            var fCurrWidth = tickCount * PixelsInCent;
            p = new PointF(rect.X + fCurrWidth - sz2.Width / 2 + offset, rect.Y);
            graphics.DrawString(lastTickLabel, font, fillBrush, p);

            // Marks for the final partial centimetre are drawn only where they fit inside the
            // remainder. Each larger fraction implies the smaller one fits, hence the nesting.
            // With a remainder of 22 px at 37.8 px/cm, the dot at 9.45 and the bar at 18.9 are
            // drawn, but not the dot at 28.35.
            if (PixelsInCent / 4 < remainder) {
                p = new PointF(rect.X + fCurrWidth + PixelsInCent / 4, rect.Y);
                graphics.DrawString(smallTick, font, fillBrush, p);

                if (PixelsInCent / 2 < remainder) {
                    p = new PointF(rect.X + fCurrWidth + PixelsInCent / 2, rect.Y);
                    graphics.DrawString(bigTick, font, fillBrush, p);

                    if (3 * (PixelsInCent / 4) < remainder) {
                        p = new PointF(rect.X + fCurrWidth + 3 * (PixelsInCent / 4), rect.Y);
                        graphics.DrawString(smallTick, font, fillBrush, p);
                    }
                }
            }

            if (_bFirstLineIndentVisibility) {
                graphics.DrawImage(_bmThumbDown, new PointF(_pThumbDown.X - (_fThumbDownWidth / 2), _pThumbDown.Y - (_fThumbDownHeight / 2)));
            }
            if (_bLineIndentVisibility) {
                graphics.DrawImage(_bmThumbUp, new PointF(_pThumbUp.X - (_fThumbUpWidth / 2), _pThumbUp.Y - (_fThumbUpHeight / 2)));
            }
            if (_bTextWidthVisibility) {
                graphics.DrawImage(_bmThumbUp, new PointF(_pThumbUp2.X - (_fThumbUpWidth / 2), _pThumbUp2.Y - (_fThumbUpHeight / 2)));
            }
            if (_bLineAndFirstLineVisibility) {
                graphics.DrawImage(_bmThumbBoth, new PointF(_pThumbBoth.X - (_fThumbBothWidth / 2), _pThumbBoth.Y - (_fThumbBothHeight / 2)));
            }
            if (_bTabIndentVisibility) {
                // The tab marker uses its X as the left edge and borrows the line-indent marker's
                // Y.
                graphics.DrawImage(_bmThumbTab, new PointF(_pThumbTab.X, _pThumbUp.Y));
            }

            base.OnPaint(e);
        }

        /// <summary>
        /// Handles the MouseDown event of the Ruler control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        public void Ruler_MouseDown(object? sender, MouseEventArgs e) {
            // This code detects mouse movement, changes of thumb position, and reflects them
            if ((e.X >= _pThumbDown.X - (_fThumbDownWidth / 2))
                && (e.X <= _pThumbDown.X + (_fThumbDownWidth / 2))
                && (e.Y >= _pThumbDown.Y - (_fThumbDownHeight / 2))
                && (e.Y <= _pThumbDown.Y + (_fThumbDownHeight / 2))
                && _bFirstLineIndentVisibility) {
                // Hit tests run in a fixed order and stop at the first match: first-line, line
                // indent, text width, combined, tab. Where markers overlap, the earlier one is
                // grabbed. Hidden markers cannot be grabbed.
                _bMouseEventThumbDown = true;
                return;
            }

            if ((e.X >= _pThumbUp.X - (_fThumbUpWidth / 2))
                && (e.X <= _pThumbUp.X + (_fThumbUpWidth / 2))
                && (e.Y >= _pThumbUp.Y - (_fThumbUpHeight / 2))
                && (e.Y <= _pThumbUp.Y + (_fThumbUpHeight / 2))
                && _bLineIndentVisibility) {
                _bMouseEventThumbUp = true;
                return;
            }
            if ((e.X >= _pThumbUp2.X - (_fThumbUpWidth / 2))
                && (e.X <= _pThumbUp2.X + (_fThumbUpWidth / 2))
                && (e.Y >= _pThumbUp2.Y - (_fThumbUpHeight / 2))
                && (e.Y <= _pThumbUp2.Y + (_fThumbUpHeight / 2))
                && _bTextWidthVisibility) {
                _bMouseEventThumbUp2 = true;
                return;
            }

            if ((e.X >= _pThumbBoth.X - (_fThumbBothWidth / 2))
                && (e.X <= _pThumbBoth.X + (_fThumbBothWidth / 2))
                && (e.Y >= _pThumbBoth.Y - (_fThumbBothHeight / 2))
                && (e.Y <= _pThumbBoth.Y + (_fThumbBothHeight / 2))
                && _bLineAndFirstLineVisibility) {
                _bMouseEventThumbBoth = true;
                return;
            }

            // The tab hit box reaches a full bitmap height below its Y but only half a height
            // above.
            if ((e.X >= _pThumbTab.X - (_fThumbTabWidth / 2))
                && (e.X <= _pThumbTab.X + (_fThumbTabWidth / 2))
                && (e.Y >= _pThumbTab.Y - (_fThumbTabHeight / 2))
                && (e.Y <= _pThumbTab.Y + (_fThumbTabHeight))
                && _bTabIndentVisibility) {
                _bMouseEventThumbTab = true;
                return;
            }

            // A click on no marker, with tab editing allowed and no tab shown, shows the tab
            // marker. It is moved to the snapped click position only if the click is in range and
            // leaves room before the text width.
            if (AllowTabEdit && !_bTabIndentVisibility) {
                _bTabIndentVisibility = true;

                // Clicks are accepted from just past half the offset up to half a centimetre
                // before the right edge.
                if (e.X > offset / 2 && e.X < Width - PixelsInCent / 2) {
                    var fResidual = e.X % MinRulerStepInInches;

                    if (fResidual < MinRulerStepInInches) {
                        // Snaps down to the quarter-centimetre step, then shifts by half the
                        // offset. With a step of 9.45 and a click at X 30, the residual is 1.65,
                        // so the result is 28.35 + offset/2.
                        var fBaseMinRulerStep = e.X - fResidual + offset / 2;
                        // The tab must stay at least one centimetre left of the text-width marker.
                        if (fBaseMinRulerStep + PixelsInCent <= _pThumbUp2.X) {
                            _pThumbTab.X = fBaseMinRulerStep;
                            TabIndentPosChanged.Invoke(this, new EventArgs());
                        }
                    }
                    else {
                        var fBaseMinRulerStep = e.X + (MinRulerStepInInches - fResidual) + offset / 2;
                        if (fBaseMinRulerStep + PixelsInCent <= _pThumbTab.X) {
                            _pThumbTab.X = fBaseMinRulerStep;
                            TabIndentPosChanged.Invoke(this, new EventArgs());
                        }
                    }

                    Invalidate();
                }
            }
        }


        /// <summary>
        /// Handles the MouseMove event of the Ruler control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        public void Ruler_MouseMove(object? sender, MouseEventArgs e) {
            // Only left-button drags move markers. The flag set by MouseDown picks the marker.
            if (e.Button == MouseButtons.Left) {

                if (_bMouseEventThumbDown && (e.X > offset / 2 && e.X < Width - PixelsInCent / 2)) {
                    var fResidual = e.X % MinRulerStepInInches;
                    if (fResidual < MinRulerStepInInches) {
                        var fBaseMinRulerStep = e.X - fResidual + offset / 2;
                        // The first-line indent must stay at least one centimetre left of the
                        // text-width marker.
                        if (fBaseMinRulerStep + PixelsInCent <= _pThumbUp2.X) {
                            _pThumbDown.X = fBaseMinRulerStep;
                            FirstLineIndentPosChanged.Invoke(this, new EventArgs());
                        }
                    }
                    else {
                        var fBaseMinRulerStep = e.X + (MinRulerStepInInches - fResidual) + offset / 2;
                        if (fBaseMinRulerStep + PixelsInCent <= _pThumbUp2.X) {
                            _pThumbDown.X = fBaseMinRulerStep;
                            FirstLineIndentPosChanged.Invoke(this, new EventArgs());
                        }
                    }
                    Invalidate();
                }
                if (_bMouseEventThumbUp && (e.X > offset / 2 && e.X < Width - PixelsInCent / 2)) {
                    var fResidual = e.X % MinRulerStepInInches;
                    if (fResidual < MinRulerStepInInches) {
                        var fBaseMinRulerStep = e.X - fResidual + offset / 2;
                        if (fBaseMinRulerStep + PixelsInCent <= _pThumbUp2.X) {
                            _pThumbUp.X = fBaseMinRulerStep;
                            LineIndentPosChanged.Invoke(this, new EventArgs());
                            _pThumbBoth.X = fBaseMinRulerStep;
                        }
                    }
                    else {
                        var fBaseMinRulerStep = e.X + (MinRulerStepInInches - fResidual) + offset / 2;
                        if (fBaseMinRulerStep + PixelsInCent <= _pThumbUp2.X) {
                            _pThumbUp.X = fBaseMinRulerStep;
                            LineIndentPosChanged.Invoke(this, new EventArgs());
                            _pThumbBoth.X = fBaseMinRulerStep;
                        }
                    }


                    Invalidate();
                }
                if (_bMouseEventThumbUp2 && (e.X > offset / 2 && e.X < Width - PixelsInCent / 2)) {
                    var fResidual = e.X % MinRulerStepInInches;
                    if (fResidual < MinRulerStepInInches) {
                        var fBaseMinRulerStep = e.X - fResidual + offset / 2;
                        // The text width must stay at least one centimetre right of whichever
                        // indent lies further right.
                        if (fBaseMinRulerStep - PixelsInCent >= Math.Max(_pThumbDown.X, _pThumbUp.X)) {
                            _pThumbUp2.X = fBaseMinRulerStep;
                            TextWidthChanged.Invoke(this, new EventArgs());
                        }
                    }
                    else {
                        var fBaseMinRulerStep = e.X + (MinRulerStepInInches - fResidual) + offset / 2;
                        if (fBaseMinRulerStep - PixelsInCent >= Math.Max(_pThumbDown.X, _pThumbUp.X)) {
                            _pThumbUp2.X = fBaseMinRulerStep;
                            TextWidthChanged.Invoke(this, new EventArgs());
                        }
                    }
                    Invalidate();
                }
                if (_bMouseEventThumbBoth && (e.X > offset / 2 && e.X < Width - PixelsInCent / 2)) {
                    var fResidual = e.X % MinRulerStepInInches;
                    if (fResidual < MinRulerStepInInches) {
                        // Dragging both keeps the first-line marker at the same distance from the
                        // line indent. With first-line at 40, line at 20 and a snapped X of 60,
                        // they move to 80 and 60.
                        var fBaseMinRulerStepDown = _pThumbDown.X - _pThumbUp.X + e.X - fResidual + offset / 2;
                        var fBaseMinRulerStepUp = e.X - fResidual + offset / 2;
                        // Both new positions must lie between (offset/2 − one step) and one
                        // centimetre before the text width. Otherwise neither marker moves, so
                        // their gap is preserved.
                        if (fBaseMinRulerStepDown >= offset / 2 - MinRulerStepInInches && fBaseMinRulerStepDown + PixelsInCent <= _pThumbUp2.X &&
                            fBaseMinRulerStepUp >= offset / 2 - MinRulerStepInInches && fBaseMinRulerStepUp + PixelsInCent <= _pThumbUp2.X) {
                            _pThumbDown.X = fBaseMinRulerStepDown;
                            _pThumbUp.X = fBaseMinRulerStepUp;
                            _pThumbBoth.X = fBaseMinRulerStepUp;
                            LineAndFirstLineIndentPosChanged.Invoke(this, new EventArgs());
                        }
                    }
                    else {
                        var fBaseMinRulerStepDown = _pThumbDown.X - _pThumbUp.X + e.X + (MinRulerStepInInches - fResidual) + offset / 2;
                        var fBaseMinRulerStepUp = e.X + (MinRulerStepInInches - fResidual) + offset / 2;

                        // Frames for thumbs
                        if (fBaseMinRulerStepDown >= offset / 2 - MinRulerStepInInches &&
                            fBaseMinRulerStepDown + PixelsInCent <= _pThumbUp2.X &&
                            fBaseMinRulerStepUp >= offset / 2 - MinRulerStepInInches &&
                            fBaseMinRulerStepUp + PixelsInCent <= _pThumbUp2.X) {

                            _pThumbDown.X = fBaseMinRulerStepDown;
                            _pThumbUp.X = fBaseMinRulerStepUp;
                            _pThumbBoth.X = fBaseMinRulerStepUp;
                            LineAndFirstLineIndentPosChanged.Invoke(this, new EventArgs());
                        }
                    }

                    Invalidate();
                }
                if (_bMouseEventThumbTab) {
                    if (e.X < Width - PixelsInCent / 2 && e.X > offset / 2) {
                        var fResidual = e.X % MinRulerStepInInches;

                        if (fResidual < MinRulerStepInInches) {
                            var fBaseMinRulerStep = e.X - fResidual + offset / 2;
                            if (fBaseMinRulerStep + PixelsInCent <= _pThumbUp2.X) {
                                _pThumbTab.X = fBaseMinRulerStep;
                                TabIndentPosChanged.Invoke(this, new EventArgs());
                            }
                        }
                        else {
                            var fBaseMinRulerStep = e.X + (MinRulerStepInInches - fResidual) + offset / 2;
                            if (fBaseMinRulerStep + PixelsInCent <= _pThumbTab.X) {
                                _pThumbTab.X = fBaseMinRulerStep;
                                TabIndentPosChanged.Invoke(this, new EventArgs());
                            }
                        }

                        Invalidate();
                    }
                    // Dragging the tab marker well above or below the band removes it. The drag
                    // ends, the marker is hidden, and TabIndentPosChanged is raised;
                    // TabIndentVisibility is then false.
                    if (e.Y > (_pThumbTab.Y + _fThumbTabHeight) * 2 || e.Y < (_pThumbTab.Y - _fThumbTabHeight)) {
                        _bMouseEventThumbTab = false;
                        _bTabIndentVisibility = false;
                        TabIndentPosChanged.Invoke(this, new EventArgs());
                        Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Handles the MouseUp event of the Ruler control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The MouseEventArgs instance containing the event data.</param>
        /// <returns>None</returns>
        public void Ruler_MouseUp(object? sender, MouseEventArgs e) {
            // Every drag flag is cleared whatever button was released.
            _bMouseEventThumbDown = false;
            _bMouseEventThumbUp = false;
            _bMouseEventThumbBoth = false;
            _bMouseEventThumbUp2 = false;
            _bMouseEventThumbTab = false;
        }

        /// <summary>
        /// Handles the Resize event of the Ruler control.
        /// </summary>
        /// <param name="e">The EventArgs instance containing the event data.</param>
        /// <returns>None</returns>
        protected override void OnResize(EventArgs e) {
            // On resize, the text-width marker is placed one centimetre before the last whole
            // mark, and its previous position is not kept. At a width of 400 and 37.8 px/cm that
            // is the 9 cm mark plus offset/2. This uses PixelsInCent from the last
            // InitGraphicElements or paint.
            rect.Width = Width;
            tickCount = (int)(rect.Width / PixelsInCent);
            _pThumbUp2 = new PointF(((tickCount) - 1) * PixelsInCent + offset / 2, rect.Y + _fThumbUpHeight);
            TextWidthChanged.Invoke(this, new EventArgs());
            base.OnResize(e);
        }
    }


    /// <summary>
    /// Extension class for the Ruler control, providing additional functionality.
    /// </summary>
    public static class RulerExtensions {
        /// <summary>
        /// Gets the ruler indent.
        /// </summary>
        public static float GetRulerIndent() {
            // A new Ruler is built on each call only to obtain a Graphics to measure with. The
            // result depends on the display and the ruler font, not on any ruler on screen.
            using Ruler RulerIndent = new() { };
            return RulerIndent.GetRulerIndent();
        }

        /// <summary>
        /// Converts millimeters to pixels.
        /// </summary>
        /// <param name="rVal">The value in millimeters to convert.</param>
        /// <returns>The corresponding value in pixels.</returns>
        public static double ConvertMilliMetersToPixels(double rVal) {
            // A new Ruler is built on each call only to read the display DPI. PixelsInCent is
            // updated on that new instance only.
            using Ruler milliMetersToPixels = new() { };
            return milliMetersToPixels.ConvertMilliMetersToPixels(rVal);
        }
    }
}
