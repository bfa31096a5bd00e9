/*
 * Draws a rounded progress line with a caption of the form "value из maximum" beside it or below
 * it, in place of the Label's own painting. Value, MaxValue and the look properties store into
 * backing fields and invalidate, and OnPaint rebuilds everything from those fields on each paint.
 * As the filled share grows, its colour steps from LineAccentColor to LineAccentAlmost to
 * LineAccentFull, and a full bar is drawn entirely in LineAccentFull.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace lanneren.Drive
{
    /// <summary>
    /// Кнопка просмотра прогресса выполнения работы компонента
    /// </summary>
    public class CustomProgressBar : Label
    {
        #region Fields

        /// <summary>
        /// Pixel gap used at the control's edge and between the line and the caption.
        /// </summary>
        private const int _margin = 3;

        /// <summary>
        /// Lowering the maximum below the current value pulls the value down with it, so together
        /// with the Value setter the stored value never exceeds the maximum.
        /// </summary>
        [DefaultValue(100)]
        public long MaxValue
        {
            get => _maxValue;
            set
            {
                if(_maxValue != value)
                {
                    _maxValue = value;

                    if(_value > _maxValue)
                        _value = _maxValue;

                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Values above MaxValue are stored as MaxValue; the change check runs before clamping, so
        /// a clamped assignment still repaints.
        /// </summary>
        [DefaultValue(0)]
        public long Value
        {
            get => _value;
            set
            {
                if(_value != value)
                {
                    _value = value;

                    if(_value > _maxValue)
                        _value = _maxValue;

                    Invalidate();
                } 
            }
        }
        /// <summary>
        /// Set to 100 and 0 in the constructor, which is also the exact pair that makes OnPaint
        /// show the calculating placeholder.
        /// </summary>
        private long _maxValue;
        private long _value;

        /// <summary>
        /// The thickness is both the line's height and the diameter of its rounded ends.
        /// </summary>
        [DefaultValue(4)]
        [Description("Толщина линии")]
        public int LineThickness
        {
            get => _lineThickness;
            set
            {
                if(_lineThickness != value)
                {
                    _lineThickness = value;
                    Invalidate();
                }
            }
        }
        private int _lineThickness;

        [Description("Цвет текста")]
        public Color TextColor
        {
            get => _textColor;
            set
            {
                if(_textColor != value)
                {
                    _textColor = value;
                    Invalidate();
                }
            }
        }
        private Color _textColor;

        [Description("Цвет фона линии")]
        public Color LineBackColor
        {
            get => _lineBackColor;
            set
            {
                if(_lineBackColor != value)
                {
                    _lineBackColor = value;
                    Invalidate();
                }
            }
        }
        private Color _lineBackColor;

        [Description("Цвет акцента линии")]
        public Color LineAccentColor
        {
            get => _lineAccentColor;
            set
            {
                if(_lineAccentColor != value)
                {
                    _lineAccentColor = value;
                    Invalidate();
                }
            }
        }
        private Color _lineAccentColor;

        /// <summary>
        /// Used while the filled share is at least 67% and below 85%.
        /// </summary>
        [Description("Цвет акцента линии (осталось менее 20% места)")]
        public Color LineAccentAlmost
        {
            get => _lineAccentAlmost;
            set
            {
                if(_lineAccentAlmost != value)
                {
                    _lineAccentAlmost = value;
                    Invalidate();
                }
            }
        }
        private Color _lineAccentAlmost;

        /// <summary>
        /// Used from 85% filled upward, and for the whole line when Value equals MaxValue.
        /// </summary>
        [Description("Цвет акцента линии (осталось менее 10% места)")]
        public Color LineAccentFull
        {
            get => _lineAccentFull;
            set
            {
                if(_lineAccentFull != value)
                {
                    _lineAccentFull = value;
                    Invalidate();
                }
            }
        }
        private Color _lineAccentFull;

        /// <summary>
        /// Changing the alignment only resizes MinimumSize height, keeping its width: two font
        /// heights for Bottom, where the line sits in the first row and the caption in the second,
        /// and one for Right.
        /// </summary>
        [Description("Выравнивание текста")]
        [DefaultValue(CustomProgressBarTextAlignment.Right)]
        public CustomProgressBarTextAlignment TextAlignment
        {
            get => _textAlignment;
            set
            {
                if(_textAlignment != value)
                {
                    _textAlignment = value;

                    var height = value == CustomProgressBarTextAlignment.Bottom ? FontHeight + FontHeight : FontHeight;
                    MinimumSize = new Size(MinimumSize.Width, height);
                }
            }
        }
        private CustomProgressBarTextAlignment _textAlignment;

        #endregion Fields

        /// <summary>
        /// Конструктор
        /// </summary>
        public CustomProgressBar()
        {
            // The backing fields are given the same values as the DefaultValue attributes, because
            // those attributes only tell the designer what to leave unserialized and assign
            // nothing themselves.
            DoubleBuffered = true;

            _maxValue = 100;
            _lineThickness = 4;
            _textAlignment = CustomProgressBarTextAlignment.Right;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if(DesignMode)
                base.OnPaint(e);
            else
            {
                Graphics graphics = e.Graphics;
                graphics.SmoothingMode = SmoothingMode.HighQuality;

                // Layout is computed from the control's full Size starting at (0, 0).
                var controlRectangle = new Rectangle(new Point(), Size);

                // Both numbers go through LongExtension.ToSizeString with the same flag, so their
                // endings can be compared below.
                var textFile = LongExtension.ToSizeString(_value, true);
                var textMaxValue = LongExtension.ToSizeString(_maxValue, true);

                // When both strings end in the same two characters, the value's text loses its
                // last three, so the shared ending is written only once, after the maximum.
                if(textFile.Substring(textFile.Length - 2) == textMaxValue.Substring(textMaxValue.Length - 2))
                    textFile = textFile.Substring(0, textFile.Length - 3);

                // The placeholder replaces the caption only for MaxValue 100 with Value 0, which
                // is also the state right after construction.
                var text = _maxValue == 100 && _value == 0 ? "Вычисляется..." : textFile + " из " + textMaxValue;
                // The caption is measured first because in the Right layout its width decides how
                // much room is left for the line.
                var textSize = graphics.MeasureString(text, Font);

                if(TextAlignment == CustomProgressBarTextAlignment.Right)
                {
                    var lineRectangle = new RectangleF(controlRectangle.X + _margin, controlRectangle.Y +
                        (controlRectangle.Height - _lineThickness) / 2, controlRectangle.Width - _margin -
                        _margin - textSize.Width - _margin - _margin, _lineThickness);
                    // The caption starts one margin after the line ends, at x = 214 in that
                    // example, and is centred vertically on its measured height.
                    var textRectangle = new RectangleF(lineRectangle.X + lineRectangle.Width + _margin,
                        controlRectangle.Y + (controlRectangle.Height - textSize.Height) / 2f, controlRectangle.Width -
                        lineRectangle.Width - _margin, textSize.Height);

                    using(GraphicsPath path = new GraphicsPath())
                    {
                        // Two half circles, the left one from 90° to 270° and the right one from
                        // 270° round to 90°, are joined by the path with straight edges, giving a
                        // capsule whose ends have the line's thickness as diameter.
                        path.AddArc(lineRectangle.X, lineRectangle.Y, _lineThickness, _lineThickness, 90f, 180f);
                        path.AddArc(lineRectangle.X + lineRectangle.Width - _lineThickness,
                            lineRectangle.Y, _lineThickness, _lineThickness, 270f, 180f);

                        // Because Value is kept at or below MaxValue, these two branches cover
                        // every state: a partial bar gets the background line plus an accent, and
                        // a full one is filled in the full colour. MaxValue 0 with Value 0 takes
                        // the full branch, so the division below is never reached with a zero
                        // maximum.
                        if(_value < _maxValue)
                        {
                            using(SolidBrush solidBrush = new SolidBrush(LineBackColor))
                                graphics.FillPath(solidBrush, path);

                            // The accent length is the ratio Value/MaxValue of this width, which
                            // is the control width minus three margins and the caption: with the
                            // example numbers and Value 50 of 100, 211 * 0.5 = 105.5 px.
                            var lineRectangleFull = controlRectangle.Width - _margin - _margin - textSize.Width - _margin;
                            var accentRectangle = lineRectangleFull * (1f * _value / _maxValue);

                            // A zero-length accent is skipped, so only the background line shows.
                            if(accentRectangle > 0)
                            {
                                using(GraphicsPath path2 = new GraphicsPath())
                                {
                                    path2.AddArc(lineRectangle.X, lineRectangle.Y, _lineThickness, _lineThickness, 90f, 180f);
                                    // The right cap is placed so that the accent ends exactly one
                                    // accent length from the line's start.
                                    path2.AddArc(lineRectangle.X + accentRectangle - _lineThickness,
                                        lineRectangle.Y, _lineThickness, _lineThickness, 270f, 180f);

                                    // The width cancels out, so percent equals 100 * Value /
                                    // MaxValue; e.g. 70 of 100 gives 70, which is at least 67 and
                                    // below 85, so LineAccentAlmost is used.
                                    var percent = (100 * accentRectangle / lineRectangleFull);

                                    void fill(Color color)
                                    {
                                        using(SolidBrush solidBrush = new SolidBrush(color))
                                            graphics.FillPath(solidBrush, path2);
                                    };

                                    if(percent >= 85f)
                                        fill(_lineAccentFull);
                                    else if(percent >= 67)
                                        fill(_lineAccentAlmost);
                                    else
                                        fill(LineAccentColor);
                                }
                            }
                        }
                        else if(_value == _maxValue)
                            using(SolidBrush solidBrush = new SolidBrush(_lineAccentFull))
                                graphics.FillPath(solidBrush, path);
                    }

                    // The caption is drawn last, over anything already in its rectangle.
                    using(SolidBrush solidBrush = new SolidBrush(TextColor))
                        graphics.DrawString(text, Font, solidBrush, textRectangle);
                }
                else if(TextAlignment == CustomProgressBarTextAlignment.Bottom)
                {
                    // Bottom layout: the line spans the width minus three margins and is centred
                    // vertically within the first font-height row.
                    var lineRectangle = new RectangleF(controlRectangle.X + _margin, controlRectangle.Y +
                        (FontHeight - _lineThickness) / 2, controlRectangle.Width - _margin - _margin - _margin,
                        _lineThickness);
                    // The caption is centred horizontally, shifted right by one margin, and
                    // centred vertically in the second font-height row.
                    var textRectangle = new RectangleF(controlRectangle.X + _margin + (controlRectangle.Width -
                        textSize.Width) / 2f, controlRectangle.Y + FontHeight + (FontHeight - textSize.Height) / 2f,
                        textSize.Width, textSize.Height);

                    using(GraphicsPath path = new GraphicsPath())
                    {
                        path.AddArc(lineRectangle.X, lineRectangle.Y, _lineThickness, _lineThickness, 90f, 180f);
                        path.AddArc(lineRectangle.X + lineRectangle.Width - _lineThickness, lineRectangle.Y,
                            _lineThickness, _lineThickness, 270f, 180f);

                        if(_value < _maxValue)
                        {
                            using(SolidBrush solidBrush = new SolidBrush(LineBackColor))
                                graphics.FillPath(solidBrush, path);

                            // Here the accent is scaled to the drawn line's own width, so 50 of
                            // 100 on a 300 px control fills 291 * 0.5 = 145.5 px.
                            var lineRectangleFull = lineRectangle.Width;
                            var accentRectangle = lineRectangleFull * (1f * _value / _maxValue);

                            using(GraphicsPath path2 = new GraphicsPath())
                            {
                                path2.AddArc(lineRectangle.X, lineRectangle.Y, _lineThickness, _lineThickness, 90f, 180f);
                                path2.AddArc(lineRectangle.X + accentRectangle - _lineThickness, lineRectangle.Y,
                                    _lineThickness, _lineThickness, 270f, 180f);

                                var percent = (100 * accentRectangle / lineRectangleFull);

                                void fill(Color color)
                                {
                                    using(SolidBrush solidBrush = new SolidBrush(color))
                                        graphics.FillPath(solidBrush, path2);
                                };

                                // Same colour steps as in the Right layout: the full colour from
                                // 85%, the almost colour from 67%, the accent colour below that.
                                if(percent >= 85f)
                                    fill(_lineAccentFull);
                                else if(percent >= 67)
                                    fill(_lineAccentAlmost);
                                else
                                    fill(LineAccentColor);
                            }
                        }
                        else if(_value == _maxValue)
                            using(SolidBrush solidBrush = new SolidBrush(_lineAccentFull))
                                graphics.FillPath(solidBrush, path);
                    }

                    using(SolidBrush solidBrush = new SolidBrush(TextColor))
                        graphics.DrawString(text, Font, solidBrush, textRectangle);
                }
            }
        }
    }
}
