/*
 * Crossfades between images passed to SetImage and can clip them to a circle with a hover
 * highlight; a second class paints a circular progress ring. SetImage posts into a BufferBlock,
 * and a background task started by the constructor takes one image at a time from it. It waits
 * while a fade timer exists, then moves _newImage to _oldImage. A UI timer moves the two alpha
 * fields, and OnPaint washes each image toward BackColor by those alphas. Stop ends the loop, and
 * later SetImage calls do nothing.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Timer = System.Windows.Forms.Timer;

namespace lanneren.Drive
{
    public class CustomPictureBox : PictureBox
    {
        /// <summary>
        /// Set by the ellipse hit test in OnMouseMove and cleared on leave; OnPaint reads it for
        /// the hover shading.
        /// </summary>
        private bool _isMouseOver;
        private bool _isClipCircle;
        private bool _isClickable;

        private Image _oldImage;
        private Image _newImage;
        /// <summary>
        /// Written by the background task and by the timer's Tick handler, read by OnPaint; 0 hides
        /// an image and 255 draws it fully.
        /// </summary>
        private volatile int _oldImageAlpha;
        private volatile int _newImageAlpha;
        private volatile byte _deltaAlpha;

        /// <summary>
        /// Carries images from SetImage callers to the background loop, which applies them in the
        /// order sent.
        /// </summary>
        private BufferBlock<Image> _imageBuffer;
        private CancellationTokenSource _cts;
        private Timer _timer;

        [Description("Подсвечивать изображение при наведении курсора")]
        [DefaultValue(false)]
        public bool IsClickable
        {
            get
            {
                return _isClickable;
            }
            set
            {
                if (_isClickable != value)
                {
                    // Only circle mode paints the hover shading, so only then does a change need a
                    // repaint.
                    _isClickable = value;
                    if (_isClipCircle)
                        Invalidate();
                }
            }
        }

        [Description("Обрезать изображение по форме круга")]
        [DefaultValue(false)]
        public bool IsClipCircle
        {
            get
            {
                return _isClipCircle;
            }
            set
            {
                if (_isClipCircle != value)
                {
                    _isClipCircle = value;
                    Invalidate();
                }
            }
        }

        public bool IsMouseOver
        {
            get { return _isMouseOver; }
        }

        public CustomPictureBox()
        {
            _isClipCircle = false;
            _isClickable = false;
            _isMouseOver = false;
            DoubleBuffered = true;
            _cts = new CancellationTokenSource();
            _imageBuffer = new BufferBlock<Image>();
            Task.Run(async () =>
            {
                while (!_cts.IsCancellationRequested)
                {
                    // Receive
                    Image newImage = await _imageBuffer.ReceiveAsync(_cts.Token);
                    if (_cts == null || _cts.IsCancellationRequested)
                        break;

                    // Apply
                    // A non-null _timer means a fade is still running. The next image waits,
                    // polling every 5 ms, until the Tick handler clears the timer.
                    while (_timer != null && _cts != null && !_cts.IsCancellationRequested)
                        await Task.Delay(5);
                    if (_cts == null || _cts.IsCancellationRequested) break;
                    // The previously current image becomes the one fading out; if there was none,
                    // the new image is shown at full alpha with no timer.
                    _oldImage = _newImage;
                    _newImage = newImage;
                    if (_oldImage == null)
                    {
                        _oldImageAlpha = 0;
                        _newImageAlpha = 255;
                        this.InvokeIfRequired(() =>
                        {
                            Invalidate();
                        });
                    }                    
                    else
                    {
                        this.InvokeIfRequired(() =>
                        {
                            // Created inside InvokeIfRequired; while this field is non-null, the
                            // loop waits before it takes the next image.
                            _timer = new Timer() { Interval = 5 };
                            _timer.Tick += (s, e) =>
                            {
                                if (_timer.Tag == null)
                                {
                                    // First tick sets up the fade: 255 / 24 = 10.625 rounds to a
                                    // step of 11, and the tick budget is 48, one half for fading
                                    // out and one for fading in.
                                    int k = 24;
                                    _deltaAlpha = Convert.ToByte(255.0f / k);
                                    _timer.Tag = k * 2;
                                    _oldImageAlpha = 255;
                                    _newImageAlpha = 0;
                                }
                                // Сбрасываем тик
                                int T = (int)_timer.Tag - 1;
                                _timer.Tag = T;
                                // Обновляем старое
                                if (_oldImageAlpha > 0)
                                {
                                    // Old alpha reaches 0 on tick 24: 255 - 24 * 11 = -9, clamped
                                    // to 0.
                                    _oldImageAlpha -= _deltaAlpha;
                                    if (_oldImageAlpha < 0) _oldImageAlpha = 0;
                                }
                                // Обновляем новое
                                if (_oldImageAlpha == 0 && _newImageAlpha < 255)
                                {
                                    // The new image starts rising on that same tick 24 and reaches
                                    // 255 on tick 47 after 24 steps (264, clamped).
                                    _newImageAlpha += _deltaAlpha;
                                    if (_newImageAlpha > 255) _newImageAlpha = 255;
                                }
                                // Перерисовываем
                                this.InvokeIfRequired(() =>
                                {                                    
                                    Invalidate();
                                });
                                // Тик на 0?
                                if (T == 0)
                                {
                                    // On the 48th tick the timer is disposed and nulled, which
                                    // ends the loop's wait for the next image.
                                    _timer.Stop();
                                    _timer.Dispose();
                                    _timer = null;
                                }
                            };
                            _timer.Start();
                        });
                    }
                }
            }, _cts.Token).ConfigureAwait(false);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // With clipping off, the base PictureBox paints its own Image property, which the fade
            // never sets, so SetImage images appear only in circle mode.
            if (DesignMode || !_isClipCircle)
            {
                base.OnPaint(e);
                return;
            }

            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.HighQuality;

            Rectangle rect;
            // For a non-square control, the smaller side is the circle's diameter and the circle
            // is shifted along the longer side by half the difference: 40x60 gives (0, 10, 40, 40).
            if (Size.Width == Size.Height)
                rect = new Rectangle(new Point(), Size);
            else
            {
                int x = Math.Abs(Size.Width - Size.Height) / 2;
                int size = Math.Min(Size.Width, Size.Height);
                rect = Size.Width > Size.Height ? new Rectangle(x, 0, size, size) : new Rectangle(0, x, size, size);
            }

            // Both images are stretched from their full pixel size into the centred square; before
            // the first SetImage both alphas are 0, so neither is drawn.
            using (Brush bgBrush = new SolidBrush(BackColor))
            {
                if (_oldImage != null)
                {
                    // An image fades by drawing it opaque and then washing it with BackColor at
                    // 255 minus its alpha; for example, alpha 200 gets a wash of alpha 55.
                    if (_oldImageAlpha > 0 && _oldImageAlpha <= 255)
                    {
                        // Рисуем
                        g.DrawImage(_oldImage, rect, new Rectangle(0, 0, _oldImage.Width, _oldImage.Height), GraphicsUnit.Pixel);
                        // Наносим заливку                            
                        using (Brush brush = new SolidBrush(Color.FromArgb(255 - _oldImageAlpha, BackColor.R, BackColor.G, BackColor.B)))
                        {
                            g.FillRectangle(brush, rect);
                        }
                    }
                    else if (_oldImageAlpha == 255)
                    {
                        g.DrawImage(_oldImage, rect, new Rectangle(0, 0, _oldImage.Width, _oldImage.Height), GraphicsUnit.Pixel);
                    }
                }
                if (_newImageAlpha > 0 && _newImageAlpha < 255)
                {
                    // Рисуем
                    g.DrawImage(_newImage, rect, new Rectangle(0, 0, _newImage.Width, _newImage.Height), GraphicsUnit.Pixel);
                    // Наносим заливку                            
                    using (Brush brush = new SolidBrush(Color.FromArgb(255 - _newImageAlpha, BackColor.R, BackColor.G, BackColor.B)))
                    {
                        g.FillRectangle(brush, rect);
                    }
                }
                else if (_newImageAlpha == 255)
                {
                    g.DrawImage(_newImage, rect, new Rectangle(0, 0, _newImage.Width, _newImage.Height), GraphicsUnit.Pixel);
                }

                // Corners outside the circle are filled with BackColor by subtracting the ellipse
                // from the square, and the circle's edge is traced in BackColor.
                using (Region region = new Region())
                {
                    // Делаем регион, в котором за кадром останутся углы 
                    region.Union(rect);
                    // Создаем графический путь
                    using (GraphicsPath gp = new GraphicsPath())
                    {
                        // Добавляем круг
                        gp.AddEllipse(rect);
                        // И объявляем его областью, где будем залеивать углы
                        region.Exclude(gp);
                        // Заполняем
                        g.FillRegion(bgBrush, region);
                        // Наносим на круг контур
                        using (Pen cPen = new Pen(BackColor))
                        {
                            g.DrawPath(cPen, gp);
                        }
                        // Если имеется наведение мыши, нанесем затенение
                        if (_isClickable && _isMouseOver)
                        {
                            // Hover shading is white at alpha 32 laid over the circle.
                            using (var brush = new SolidBrush(Color.FromArgb(32, 255, 255, 255)))
                            {
                                g.FillPath(brush, gp);
                            }
                        }
                    }
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            bool old = _isMouseOver;
            using (GraphicsPath gp = new GraphicsPath())
            {
                // Cursor.Position is in screen coordinates, so the ellipse over the whole control
                // bounds is moved to screen space before the test; on a non-square control this
                // ellipse differs from the drawn circle.
                gp.AddEllipse(RectangleToScreen(new Rectangle(new Point(), Size)));
                _isMouseOver = gp.IsVisible(Cursor.Position);
            }
            // Repaints only when the hover state flips while both circle mode and IsClickable are
            // on, the only case that draws the shading.
            if (_isClipCircle && _isClickable && old != _isMouseOver) Invalidate();
            // The hand cursor depends on IsClickable alone, not on circle mode.
            if (_isMouseOver && _isClickable) Cursor.Current = Cursors.Hand;
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            var old = _isMouseOver;
            _isMouseOver = false;
            if (_isClipCircle && _isClickable && old != _isMouseOver) Invalidate();
            Cursor.Current = Cursors.Default;
            base.OnMouseLeave(e);
        }

        public void SetImage(Image img)
        {
            // After Stop has set _cts to null, images are dropped; the send task is not awaited.
            if (_cts != null)
                _imageBuffer.SendAsync(img, _cts.Token).ConfigureAwait(false);
        }
        
        public void Stop()
        {
            if (_cts != null)
            {
                // Cancelling ends the loop at its receive or its fade wait; setting _cts to null
                // makes the loop's null checks break out and SetImage ignore new images.
                _cts.Cancel();
                _cts.Dispose();
                _cts = null;
            }
        }
    }

    public class CustomPictureBoxCircleProgressBar : PictureBox
    {
        /// <summary>
        /// The inner circle is _margin pixels smaller in each dimension than the outer one, which
        /// leaves a ring about _margin / 2 wide.
        /// </summary>
        private readonly int _margin;

        private int _progress;
        /// <summary>
        /// Below 0 shows the plain Image, 0 an empty ring, 1 to 99 a partial arc, and 100 or more a
        /// full ring in the success colour.
        /// </summary>
        public int Progress
        {
            get
            {
                return _progress;
            }
            set
            {
                if (_progress != value)
                {
                    _progress = value;
                    Invalidate();
                }
            }
        }


        public CustomPictureBoxCircleProgressBar()
        {
            DoubleBuffered = true;
            // -1 starts the control in image mode.
            _progress = -1;
            _margin = Animation.GetNotificationCornerRadius() / 3;            
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            if (DesignMode)
            {
                base.OnPaint(pe);
                return;
            }

            Graphics g = pe.Graphics;
            Rectangle rect = new Rectangle(new Point(), Size);
            if (_progress < 0)
            {
                if (Image != null)
                    g.DrawImage(Image, rect, new Rectangle(0, 0, Image.Width, Image.Height), GraphicsUnit.Pixel);
                return;
            }

            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            using (SolidBrush bgBrush = new SolidBrush(BackColor))
            {
                g.FillRectangle(bgBrush, rect);
            }
            // With an odd margin the ring is uneven: _margin 5 gives m = 2, so the inner circle
            // sits 2 pixels in on the left and top and 3 on the right and bottom.
            int m = _margin / 2;
            // The -1 keeps the outer circle's right and bottom edges inside the control.
            Rectangle rectOut = new Rectangle(rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
            Rectangle rectIn = new Rectangle(rectOut.X + m, rectOut.Y + m, rectOut.Width - _margin, rectOut.Height - _margin);
            using (SolidBrush disabledBrush = new SolidBrush(Colors.BorderDisabled))
            {
                g.FillEllipse(disabledBrush, rectOut);
            }
            using (Brush bgBrush = new SolidBrush(BackColor))
            {
                g.FillEllipse(bgBrush, rectIn);
            }

            if (_progress == 0)
                return;

            // Clamps the stored value directly, without Invalidate, because painting is already
            // under way.
            if (_progress > 100)
                _progress = 100;
            if (_progress < 100)
            {
                int rOut = rectOut.Width / 2;
                int rIn = rectIn.Width / 2;

                float cx = rectOut.X + rOut, cy = rectOut.Y + rOut;
                // GDI+ angles grow clockwise from the x axis with y pointing down, so 270 is
                // twelve o'clock; progress 25 gives beta 90 and gamma 360, which puts the cut at
                // three o'clock, (cx + rOut, cy).
                double alpha = 270;
                float per = _progress / 100.0f;
                double beta = 360 * per;
                double gamma = alpha + beta;
                double gammaRad = gamma * Math.PI / 180;
                float xOut = cx + (float)(rOut * Math.Cos(gammaRad));
                float yOut = cy + (float)(rOut * Math.Sin(gammaRad));
                float xIn = cx + (float)(rIn * Math.Cos(gammaRad));
                float yIn = cy + (float)(rIn * Math.Sin(gammaRad));
                using (GraphicsPath gpA = new GraphicsPath())
                {
                    // Outer arc, a radial line inward at gamma, the inner arc back with a negative
                    // sweep, then closed to the start.
                    gpA.AddArc(rectOut, (float)alpha, (float)beta);
                    gpA.AddLine(xOut, yOut, xIn, yIn);
                    gpA.AddArc(rectIn, (float)gamma, -(float)beta);
                    gpA.CloseFigure();
                    using (SolidBrush progressBrush = new SolidBrush(Colors.ButtonPressed))
                    {
                        g.FillPath(progressBrush, gpA);
                    }
                }                
            }
            else
            {
                // At 100 the whole ring is filled in the success colour, and the inner circle is
                // then cleared again.
                using (SolidBrush resultBrush = new SolidBrush(Colors.Success))
                {
                    g.FillEllipse(resultBrush, rectOut);
                }
                using (Brush bgBrush = new SolidBrush(BackColor))
                {
                    g.FillEllipse(bgBrush, rectIn);
                }
            }
        }
    }
}
